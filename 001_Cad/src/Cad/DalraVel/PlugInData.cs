using System;
using System.Collections.Generic;

namespace Cad.DalraVel
{
	/// <summary>
	/// A loaded plug-in as the host keeps it.
	/// </summary>
	public class PlugInData
	{
		public PlugInData(IPlugIn plugIn)
		{
			PlugIn = plugIn;
		}

		/// <summary>The plug-in instance.</summary>
		public IPlugIn PlugIn { get; }

		/// <summary>The object classes the plug-in's assembly brings, as a provider found them.</summary>
		public List<Type> BaseObjects { get; } = new List<Type>();
	}
}
