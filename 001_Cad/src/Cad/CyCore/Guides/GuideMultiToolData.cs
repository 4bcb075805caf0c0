using System;
using System.Runtime.Serialization;
using Cad.CyUtil;
using Cad.CyUtil.Attributes;
using Cad.CyUtil.Configuration;
using Cad.CyGUI;
using ResourceHelper = Cad.CyCore.Resources.ResourceHelper;
using Cad.CyGUI.Base;
using Cad.CyGUI.Controls;
using Cad.CyGUI.Drawing;

namespace Cad.CyCore.Guides
{
    /// <summary>
    /// Parameters of the multiple guide line tool
    /// </summary>
    [Serializable]
    [ClassVersion(3)]
    public class GuideMultiToolData : CyDialogData, ICyDialogDefaultsProvider
    {
        #region Fields

        private double distance;
        private Boolean rememberDistance;
        private LineProperties lineProps;

        #endregion

        #region Constructor/Destructor

        /// <summary>
        /// constructor, needed for serialization
        /// </summary>
        public GuideMultiToolData()
        {
            //increment whenever the version changes
            this.DataVersion = 3;

            // Default distance of 1 for new data; ReadDefaults uses the same value when no stored
            // distance exists.
            this.distance = 1;

            // Needed because the control binds its preview to LineProps at construction, and it
            // must not be null there.
            this.LineProps = new LineProperties();
		}

        /// <summary>
        /// creates a new GuideMultiToolData instance as copy of the current one
        /// </summary>
        public GuideMultiToolData(GuideMultiToolData source)
            : base(source)
        {
            source.CopyValuesTo(this);
        }

        /// <summary>
        /// deserializes the GuideMultiToolData
        /// </summary>
        public GuideMultiToolData(SerializationInfo info, StreamingContext context)
        {
            //read previously serialized stuff
            this.distance = (double)info.GetValue("Distance", typeof(double));

            //data version 2 or lower didn't have the RememberDistance property
            if (this.DataVersion <= 2)
            {
                // Streams of version 2 or lower have no RememberDistance entry, so reading it
                // would throw; the field then stays false.
                return;
            }
            this.rememberDistance = info.GetBoolean("RememberDistance");
        }

        #endregion

        #region Public Fields/Properties

        /// <summary>
        /// Distance property
        /// </summary>
        public double Distance
        {
            get
            {
                return this.distance;
            }
            set
            {
                this.distance = value;
            }
        }

        /// <summary>
        /// RememberDistance property
        /// </summary>
        public Boolean RememberDistance
        {
            get
            {
                return this.rememberDistance;
            }
            set
            {
                this.rememberDistance = value;
            }
        }

        public LineProperties LineProps
        {
            get { return lineProps; }
            set { lineProps = value; }
        }


		/// <see cref="CyDialogData.DialogType"/>
		public override Type DialogType
        {
            get { return typeof(GuideDistanceDialog); }
        }

        /// <see cref="CyDialogData.DialogTitle"/>
        public override String DialogTitle
        {
            get
            {
                return ResourceHelper.GetString("strGuideLineParallel");
            }
        }

        #endregion

        #region Public Methods

        /// <see cref="CyDialogData.CopyValuesTo"/>
        public override void CopyValuesTo(CyDialogData destination)
        {
            if (destination == null)
            {
                // A null destination throws, a copy onto itself does nothing, and a destination of
                // another type throws.
                throw new BaseArgumentNullException("destination");
            }

            if (destination == this)
            {
                return;
            }

            GuideMultiToolData typedDestination = destination as GuideMultiToolData;

            if (typedDestination == null)
            {
                throw new BaseInvalidOperationException("Copy values to object with wrong type.");
            }

            CopyValuesInto(typedDestination);
        }

        /// <see cref="ICyDialogDefaultsProvider.ReadDefaults"/> 
        public Boolean ReadDefaults(CyDialogDefaultsEventArgs eventArgs)
        {
            CyConfigCategory category = eventArgs.ConfigCategory;

            if (category != null)
            {
                CyConfigOption option;

                option = category.Options["RememberDistance"];
                // Missing or null options leave the current values; only a missing distance is
                // reset to 1, RememberDistance is left unchanged.
                if (option != null && option.Value != null)
                {
                    this.rememberDistance = (Boolean)option.Value;
                }

                option = category.Options["Distance"];
                if (option != null && option.Value != null)
                {
                    this.distance = (Double)option.Value;
                }
                else
                {
                    this.distance = 1;
                }
            }

            // Returns false even when values were read.
            return false;
        }

        /// <see cref="ICyDialogDefaultsProvider.WriteDefaults"/> 
        public Boolean WriteDefaults(CyDialogDefaultsEventArgs eventArgs)
        {
            CyConfigCategory category = eventArgs.ConfigCategory;

            if (category == null)
            {
                return false;
            }

            CyConfigOption option;

            // The second index argument requests creating the option when it is missing, so the
            // write can proceed on a first run.
            option = category.Options["Distance", true];
            if (option != null)
            {
                option.Value = this.distance;
            }

            option = category.Options["RememberDistance", true];
            if (option != null)
            {
                option.Value = this.rememberDistance;
            }

            // The result reports whether the configuration was persisted.
            return category.Configuration.PersistChanges();
        }

        /// <see cref="ISerializable.GetObjectData"/>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            //serialize base class
            base.GetObjectData(info, context);

            //only needed for serialization
            info.AddValue("LineProperties", this.lineProps);
            // Keys must match the names read by the deserializing constructor: "Distance" and
            // "RememberDistance".
            info.AddValue("RememberDistance", this.rememberDistance);
            info.AddValue("Distance", this.distance);
        }

        /// <see cref="ICloneable.Clone"/>
        public override Object Clone()
        {
            return new GuideMultiToolData(this);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Copy Values from this to destination
        /// </summary>
        private void CopyValuesInto(GuideMultiToolData destination)
        {
            //simple properties
            destination.distance = this.distance;
            // Only distance and the remember flag are copied; LineProps is not copied, so a copy
            // keeps its own line properties.
            destination.rememberDistance = this.rememberDistance;
        }
        #endregion
    }
}
