using System;
using System.Runtime.Serialization;
using System.Security.Permissions;


using Cad.CyGUI.Base;
using Cad.CyUtil;
using Cad.CyUtil.Attributes;



namespace Cad.CyCore.Export
{	
	/// <summary>
	/// Class declaration for the PartsListProperties
	/// </summary>
	[Serializable, ClassVersion(PartsListProperties.CLASS_VERSION)]
	public class PartsListProperties : BaseProperties, ICyDialogPageProvider
	{
		#region constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="type"></param>
		/// <param name="subType"></param>
		public PartsListProperties(Type type, int subType) : base(type, subType)
		{
			// The parts list is created here, so PartsList is non-null after construction.
			partsList = new BasePartsList();
		}

		/// <summary>
		/// Copy ctor
		/// </summary>
		/// <param name="source">Source instance to copy.</param>
		public PartsListProperties(PartsListProperties source) : base(source)
		{
		    if (source == null)
		    {
		        throw new BaseArgumentNullException("source", "Trying to initialize a 'PartsListProperties' object using a null reference.");
		    }

			// Cloning the list keeps the copy independent, so edits to one instance's items do not
			// show in the other.
			this.partsList = (BasePartsList)source.partsList.Clone();
        }

		/// <summary>
		/// Contructor used by serialisation.
		/// </summary>
		/// <param name="info">SerializationInfo.</param>
		/// <param name="context">StreamingContext.</param>
		protected PartsListProperties(SerializationInfo info, StreamingContext context) : base(info, context) 
		{
			// The result is null if the stored value is not a BasePartsList.
			partsList = info.GetValue("PartsList", typeof(BasePartsList)) as BasePartsList;
		}
		
		#endregion constructors

		#region properties

		/// <summary>
		/// Gets or sets the partslist.
		/// </summary>
		public BasePartsList PartsList
		{
			get { return partsList; }
			set { partsList = value; }
		}

		#endregion properties

		#region interface ICyDialogData

		/// <summary>
		/// Copy all instance values to another object that implements 
		/// the ICyDialogData interface.
		/// </summary>
		/// <param name="destination">Reference to the destination instance to copy values to.</param>
		public override void CopyValuesTo(CyDialogData destination)
		{
			if(destination == null)
			{
				throw new BaseArgumentNullException("destination");
			}

			if(destination == this)
			{
				return;
			}

			// Only a PartsListProperties can receive these values; any other CyDialogData throws.
			PartsListProperties dest = destination as PartsListProperties;
			if(dest == null)
			{
                throw new BaseArgumentException("Parameter 'destination' is not of type 'PartsListProperties'.");
			}

		    // Only the parts list is copied here. The destination must already hold a non-null
		    // parts list.
		    this.CopyDataTo(dest);
		}

		#endregion interface ICyDialogData

        #region interface ICyDialogPageProvider

		/// <summary>
		/// Implementation of the ICyDialogPageProvider interface.
		/// </summary>
		/// <param name="args">The CyDialogPageArgs.</param>
		/// <returns>True if dialog pages were added.</returns>
		public bool AddDialogPages(CyDialogPageArgs args)
		{
			AddDialogPagesEventArgs eventArgs = new AddDialogPagesEventArgs(args);

			// This class adds no pages itself. Handlers of the adding and added events supply
			// them, and the result is always true.
			FireAddingDialogPages(eventArgs);
			FireAddedDialogPages(eventArgs);

			return true;
		}

        #endregion interface ICyDialogPageProvider
        
        #region interface IClonable

        /// <summary>
        /// Clone this instance.
        /// </summary>
        public override object Clone()
		{
			// The copy constructor clones the parts list, so the clone does not share items with
			// this instance.
			return new PartsListProperties(this);
		}
		#endregion

        #region interface ISerializable

        /// <summary>
		/// Implementation of the ISerializable interface.
		/// </summary>
		/// <param name="info">The SerializationInfo.</param>
		/// <param name="context">The StreamingContext.</param>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Serialize base class
			base.GetObjectData(info, context);

			// Store own fields...
			info.AddValue("PartsList", this.partsList);
		}

        #endregion interface ISerializable

        #region private methods

		/// <summary>
		/// Copy all instance values... internal use only.
		/// </summary>
		/// <param name="destination">Reference to the destination instance to copy values to.</param>
		private void CopyDataTo(PartsListProperties destination)
        {
			// Items are copied into the destination's existing list, whose reference stays
			// unchanged.
			this.partsList.CopyValuesTo(destination.partsList);
		}
        
        #endregion private methods

        /// <summary>
        /// Update after deserialization.
        /// </summary>
        public virtual void Update()
        {
            
        }

        #region fields

		/// <summary>
		/// Reference to the PartsList used.
		/// </summary>
	    protected BasePartsList						partsList;
		
		/// <summary>
		/// Version of the class.
		/// </summary>
		private const int CLASS_VERSION = 1;
		#endregion fields

    }
}
