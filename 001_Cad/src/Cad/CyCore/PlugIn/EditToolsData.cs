/*
 * Extends the base tool data with an object type filter that is created along with each instance
 * and exposed read-only.
 */
using System;
using Cad.MiveTro.PlugIn;

namespace Cad.CyCore.PlugIn
{
	public class EditToolsData : ToolsData
	{
		#region Fields (1) 
		private readonly ObjectTypeFilter mTypeFilter = new ObjectTypeFilter();
		#endregion 

		public EditToolsData(Guid newToolID) : base(newToolID)
		{
		}
			
		#region Properties (1) 

		public ObjectTypeFilter TypeFilter
		{
			get { return mTypeFilter; }
		}
		#endregion 
	}
}
