/*
 * Holds the settings for saving a group: target file, logical name, embed flags and a writer. It
 * is the data object that SaveGroupOptionsDialog edits, and it can be copied and cloned. Its embed
 * flags are kept as a remembered default in a configuration category, and only the flags and
 * logical name are serialized.
 */
using System;
using System.Runtime.Serialization;

using Cad.CyMath;
using Cad.CyMath.Collections;
using Cad.CyGUI;
using Cad.CyGUI.Base;
using Cad.CyUtil.IO;
using Cad.CyUtil;
using Cad.CyUtil.Configuration;

namespace Cad.CyCore.Groups
{
    [Serializable()]
    public class SaveGroupOptions : CyDialogData, ICyDialogDefaultsProvider
    {
        #region fields and properties.
        private string fileName = "";
        private GroupImbedFlags imbedFlags;
        private string logicalName;
        private IWriter writer;

        public SaveGroupOptions() : base()
        {// stup some useful defaults.
            // TexturesNotFound is the starting flag set, the same value the dialog uses as its
            // base before adding checked options.
            this.imbedFlags = GroupImbedFlags.TexturesNotFound;
        }
        /// <summary>
        /// Constructor with options to copy.
        /// </summary>
        public SaveGroupOptions(SaveGroupOptions source)
            : base(source)
        {
            this.CopyValuesFrom(source);
        }

        /// <summary>
        /// Deserialization reads only the two stored values, so the file name stays empty and the
        /// writer null. If reading fails, the flags fall back to TexturesNotFound; when the flags
        /// entry was the one that failed, the logical name is not read at all.
        /// </summary>
        public SaveGroupOptions(SerializationInfo info, StreamingContext context)
            : base()
        {
            try
            {
                this.imbedFlags = (GroupImbedFlags)info.GetInt32("ImbedFlags");
                this.logicalName = info.GetString("logicalName");
            }
            catch
            {// safe head in storm!
                this.imbedFlags = GroupImbedFlags.TexturesNotFound;
            }
        }
        public string FileName
        {
            get
            {
                return this.fileName;
            }
            set
            {
                this.fileName = value;
            }
        }
        public GroupImbedFlags ImbedFlags
        {
            get
            {
                return this.imbedFlags;
            }
            set
            {
                this.imbedFlags = value;
            }
        }
        public string LogicalName
        {
            get
            {
                return this.logicalName;
            }
            set
            {
                this.logicalName = value;
            }
        }
        public IWriter Writer
        {
            get
            {
                return this.writer;
            }
            set
            {
                this.writer = value;
            }
        }

        public override Type DialogType
        {
            get
            {
                return (typeof(SaveGroupOptionsDialog));
            }
        }
        public override string DialogTitle
        {
            get
            {
                return Cad.CyCore.Resources.Strings.strSaveGroup;
            }
        }
        #endregion


        #region ICopyable Member
        /// <summary>
        /// Copies the file name, flags and logical name, but not the writer. Copying onto itself
        /// does nothing, and a destination of another type raises an invalid-operation error.
        /// </summary>
        public override void CopyValuesTo(CyDialogData destination)
        {
            if (destination == null)
            {
                throw new BaseArgumentNullException("destination");
            }

            if (destination == this)
            {
                return;
            }

            SaveGroupOptions target = destination as SaveGroupOptions;
            if (!(destination is SaveGroupOptions))
            {
                throw new BaseInvalidOperationException("Copy values to object with wrong type.");
            }
            target.fileName = this.fileName;
            target.imbedFlags = this.imbedFlags;
            target.logicalName = this.logicalName;
        }
        #endregion


        #region ICyDialogDefaultsProvider Member
        /// <summary>
        /// Uses the stored ImbedFlags when present. Without a stored value, only the bits the
        /// current flags share with Textures are kept. Returns false only when no category is
        /// given.
        /// </summary>
        public bool ReadDefaults(CyDialogDefaultsEventArgs eventArgs)
        {
            CyConfigCategory configCat = eventArgs.ConfigCategory;
            if (configCat != null)
            {
                CyConfigOption option = configCat.Options["ImbedFlags"];
                if (option != null && option.Value != null)
                {
                    this.imbedFlags = (GroupImbedFlags)option.Value;
                }
                else
                {
                    this.imbedFlags = this.ImbedFlags & GroupImbedFlags.Textures;
                }

                return (true);
            }
            return (false);
        }
        public bool WriteDefaults(CyDialogDefaultsEventArgs eventArgs)
        {
            CyConfigCategory configCat = eventArgs.ConfigCategory;
            if (configCat != null)
            {
                // Writes the current flags and returns what PersistChanges reports, so a failed
                // save of the configuration shows up as false.
                CyConfigOption option = configCat.Options["ImbedFlags", true];
                if (option != null)
                {
                    option.Value = this.imbedFlags;
                }
                return (configCat.Configuration.PersistChanges());
            }
            return (false);
        }
        #endregion


        #region ISerializable Member
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            // Flags are stored as an int to match the GetInt32 read in the serialization
            // constructor, and the key names must stay in step with it.
            info.AddValue("ImbedFlags", (int)this.imbedFlags);
            info.AddValue("logicalName", this.logicalName);
        }
        #endregion


        #region IClonable Member
        /// <summary>
        /// The clone is built by the copy constructor, so it gets the same three values and no
        /// writer.
        /// </summary>
        public override object Clone()
        {
            return new SaveGroupOptions(this);
        }
        #endregion
    }
}
