/*
 * Carries a page's applied-data result to its handlers: either a list of data objects or a single
 * dialog data object, plus the dialog change arguments that led to it. Each constructor fills only
 * one of the two payloads.
 */
using System;
using System.Collections;
using Cad.CyGUI.Base;

namespace Cad.CyCore
{
	/// <summary>
	/// EventArgs to AppliedData-Event for pages.
	/// </summary>
	public class AppliedDataEventArgs : EventArgs
	{
		#region fields
		private IList dataObjects;
		private CyDialogData data;
		private CyDialogChangeEventArgs eventArgs;
		#endregion

		#region constructors
		/// <summary>
		/// This form leaves Data null, so handlers read DataObjects instead.
		/// </summary>
		public AppliedDataEventArgs(IList dataObjects, CyDialogChangeEventArgs eventArgs)
		{
			this.dataObjects = dataObjects;
			this.data = null;
			this.eventArgs = eventArgs;
		}

		public AppliedDataEventArgs(CyDialogData data, CyDialogChangeEventArgs eventArgs)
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
