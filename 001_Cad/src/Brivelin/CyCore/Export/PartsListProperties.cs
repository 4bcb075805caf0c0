/*
 * Attaches a BasePartsList to an object's dialog-editable properties, with copy, clone and
 * serialization built on BaseProperties. CopyValuesTo checks that the destination is a
 * PartsListProperties and then copies only the parts list into the destination's existing list.
 * AddDialogPages raises the adding and added events with one shared event object and returns true
 * without adding a page itself.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Brivelin.CyGUI.Base;
using Brivelin.CyGUI.Controls;
using Brivelin.CyMath;
using Brivelin.CyUtil;
using Brivelin.CyUtil.Attributes;

namespace Brivelin.CyCore.Export
{
	/// <summary>
	///   Contains PartsList data for an object.
	/// </summary>
	[Serializable()]
	[ClassVersion(1)]
	public class PartsListProperties : BaseProperties, ICyDialogPageProvider
	{
		#region structors

		public PartsListProperties(Type type, int subType) : base(type, subType) {
			this.partsList = new BasePartsList();
		}

		// Copy constructor
		public PartsListProperties(PartsListProperties source) : base(source) {
			// Check parameter
			if (source == null) {
				throw new BaseArgumentNullException(
					"source", "Trying to initialize a 'PartsListProperties' object using a null reference.");
			}
			// Copy data
			this.partsList = (BasePartsList) source.partsList.Clone();
		}

		#region serialization

		protected PartsListProperties(SerializationInfo info, StreamingContext context) : base(info, context) {
			// The as-cast gives null if the stored value is not a BasePartsList.
			this.partsList = info.GetValue("PartsList", typeof (BasePartsList)) as BasePartsList;
		}

		#endregion serialization

		#endregion structors

		#region properties

		public BasePartsList PartsList {
			get { return this.partsList; }
			set { this.partsList = value; }
		}

		#endregion properties

		#region fields

		protected BasePartsList partsList;

		private const int currentVersion = 1;

		#endregion fields

		#region interfaces

		#region ICopyable

		// CopyValuesTo
		public override void CopyValuesTo(CyDialogData destination) {
			// Check parameter
			if (destination == null) {
				throw new BaseArgumentNullException("destination");
			}
			// Check whether destination is this object
			if (destination == this) {
				return;
			}
			// Check parameter type
			PartsListProperties lDestPProps = destination as PartsListProperties;
			// After this check, the call with lDestPProps resolves to the private
			// PartsListProperties overload because its parameter type is more specific, so this
			// method does not call itself again.
			if (lDestPProps == null) {
				throw new BaseArgumentException(
					"Parameter 'destination' is not of type 'PartsListProperties'.");
			}
			// Call own CopyValues method
			this.CopyValuesTo(lDestPProps);
		}

		#endregion ICopyable

		#region ICyDialogDataProvider

		// Raise the events for adding dialog pages using the args.
		public bool AddDialogPages(CyDialogPageArgs args) {
			// Both events receive the same args object, so the added handlers see anything the
			// adding handlers set on it.
			AddDialogPagesEventArgs e = new AddDialogPagesEventArgs(args);
			this.FireAddingDialogPages(e);
			this.FireAddedDialogPages(e);
			return true;

		}

		#endregion ICyDialogDataProvider

		#region ICloneable

		// Clone
		public override object Clone() {
			return new PartsListProperties(this);
		}

		#endregion ICloneable

		#region ISerializable

		/// <summary>
		/// The "PartsList" key written here must match the one the deserialization constructor
		/// reads.
		/// </summary>
		public override void GetObjectData(SerializationInfo info, StreamingContext context) {
			// Serialize base class
			base.GetObjectData(info, context);
			// Serialize own members
			info.AddValue("PartsList", this.partsList);
		}

		#endregion ISerializable

		#endregion interfaces

		#region methods

		private void CopyValuesTo(PartsListProperties destination) {
			// Copies into the destination's existing list, so the destination's partsList must not
			// be null.
			this.partsList.CopyValuesTo(destination.partsList);
		}

		#endregion methods

		#region update methods

		public virtual void Update() {
		}

		#endregion update methods
	}
}
