/*
 * Holds the same payload as the applied-data arguments but derives from CancelEventArgs, so a
 * handler of the applying-data event can set Cancel. Each constructor stores only one of
 * DataObjects or Data and leaves the other null.
 */
using System.Collections;
using Cad.CyGUI.Base;

namespace Cad.CyCore
{
	/// <summary>
	/// Cancel EventArgs to ApplyingData-Event for pages.
	/// </summary>
	public class ApplyingDataCancelEventArgs : System.ComponentModel.CancelEventArgs
	{
		#region fields
		private IList dataObjects;
		private CyDialogData data;
		private CyDialogChangeEventArgs eventArgs;
		#endregion

		#region constructors
		public ApplyingDataCancelEventArgs(IList dataObjects, CyDialogChangeEventArgs eventArgs)
		{
			this.dataObjects = dataObjects;
			this.data = null;
			this.eventArgs = eventArgs;
		}

		/// <summary>
		/// Single dialog-data form; DataObjects stays null, so handlers must check which payload is
		/// present.
		/// </summary>
		public ApplyingDataCancelEventArgs(CyDialogData data, CyDialogChangeEventArgs eventArgs)
		{
			this.dataObjects = null;
			this.data = data;
			this.eventArgs = eventArgs;
		}
		#endregion

		#region public properties 
		public IList DataObjects
		{
			get {return this.dataObjects;}
		}

		public CyDialogData Data
		{
			get {return this.data;}
		}

		public CyDialogChangeEventArgs EventArgs
		{
			get {return this.eventArgs;}
		}
		#endregion
	}
}
