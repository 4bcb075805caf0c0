using System;

using Brivelin.CyCore.Collections;

namespace Brivelin.CyCore
{
	/// <summary>
	/// Event args for paste <see cref="CyCore.Document"/>
	/// </summary>
	public class PasteObjectEventArgs : EventArgs
	{
		/// <summary>
		/// Stored as passed, without copying.
		/// </summary>
		private readonly BaseObjectCollList m_PastedObjects;

		/// <summary>
		/// Initializes a new instance of the <see cref="PasteObjectEventArgs"/> class.
		/// </summary>
		/// <param name="sender"></param>
		public PasteObjectEventArgs(BaseObjectCollList sender)
		{
			this.m_PastedObjects = sender;
		}

		/// <summary>
		/// Gets the list of the pasted objects.
		/// </summary>
		public BaseObjectCollList Sender
		{
			get
			{
                return m_PastedObjects;
			}
		}

		/// <summary>
		/// Gets or sets the active view.
		/// </summary>
		public IView ActiveView
		{
		    get;
		    set;
		}

    }
}
