using System;
using Cad.CyCore.Collections;

namespace Cad.CyCore
{
	/// <summary>
	/// EventArgs for invoking the pasted objects pairer
	/// </summary>
	public class PasteObjectEventArgs : EventArgs
	{
		/// <summary>
		/// The collection passed in is exposed as Sender.
		/// </summary>
		private readonly BaseObjectCollList collList;
		public PasteObjectEventArgs(BaseObjectCollList sender)
		{ 
			this.collList = sender;
		}

		public BaseObjectCollList Sender
		{
			get
			{
				return collList;
			}
		}

		public IView ActiveView { get; set; }
	}
}
