using System;
using System.Runtime.Serialization;
using Cad.CyGUI.Base;
using Cad.CyUtil;
using Cad.CyUtil.Configuration;
using Cad.CyUtil.Attributes;
using Cad.CyCore.Resources;

namespace Cad.CyCore
{
    /// <summary>
    /// Provides the whole document data.
    /// </summary>
    [Serializable]
    [ClassVersion(1)]
    public class DocumentData :
                CyDialogData,
                ICyDialogPageProvider,
                ICyDialogDefaultsProvider
    {
        private string documentName;
        private string lastEditUser;
        private DateTime lastEditDate;


        /// <summary>
        /// Creates a new <see cref="DocumentData"/> instance.
        /// </summary>
        public DocumentData()
            : base()
        {
            // Fresh instances start at the current format version, so a new instance and a freshly
            // deserialized one agree.
            this.DataVersion = 1;

            this.documentName = string.Empty;
            this.lastEditUser = string.Empty;
            // The edit date starts as local now, not a fixed value, so two new instances rarely
            // compare equal on this field.
            this.lastEditDate = DateTime.Now;
        }

        /// <summary>
        /// Creates a new <see cref="DocumentData"/> instance.
        /// </summary>
        /// <param name="source">the source <see cref="DocumentData"/>
        /// instance to copy values from</param>
        public DocumentData(DocumentData source)
            : base(source)
        {
            // The base copy runs first through the constructor chain, then the three document
            // fields are copied from the source.
            source.CopyFieldsTo(this);
        }

        /// <summary>
        /// Deserializes a new <see cref="DocumentData"/> instance.
        /// </summary>
        /// <param name="info">the serialization info</param>
        /// <param name="context">the serialization context</param>
        protected DocumentData(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // DocName is read for every stored version, so every saved form must carry it or
            // deserialization throws.
            this.documentName = (string)info.GetValue("DocName", typeof(string));

            // Version 0 data carries only the name, so the edit fields fall back to the same
            // values the default constructor uses.
            if (this.DataVersion >= 1)
            {
                this.lastEditUser = (string)info.GetValue("LastEditUser", typeof(string));
                this.lastEditDate = (DateTime)info.GetValue("LastEditDate", typeof(DateTime));
            }
            else
            {
                this.lastEditUser = string.Empty;
                this.lastEditDate = DateTime.Now;
            }
        }


        /// <summary>
        /// Gets or sets the name of the document.
        /// </summary>
        public string Name
        {
            get { return this.documentName; }
            set { this.documentName = value; }
        }

        /// <summary>
        /// Gets or sets the user who performed the last edit to the document.
        /// </summary>
        public string LastEditUser
        {
            get { return this.lastEditUser; }
            set { this.lastEditUser = value; }
        }

        /// <summary>
        /// Gets or sets the date of the last edit to the document.
        /// </summary>
        public DateTime LastEditDate
        {
            get { return this.lastEditDate; }
            set { this.lastEditDate = value; }
        }


        /// <summary>
        /// Copies the values of this instance to the destination.
        /// </summary>
        /// <param name="destination">the destination data</param>
        public override void CopyValuesTo(CyDialogData destination)
        {
            if (destination == null)
                throw new BaseArgumentNullException("destination");

            // Copying onto itself is a no-op, which avoids needless work and keeps the fields
            // untouched.
            if (destination == this)
                return;


            DocumentData documentDataDes = destination as DocumentData;
            // A destination of another dialog data type is silently ignored rather than rejected.
            if (documentDataDes == null) return;

            this.CopyFieldsTo(documentDataDes);
        }

        public bool AddDialogPages(CyDialogPageArgs args)
        {
            // A null argument means no page is added; false tells the caller nothing was
            // contributed.
            if (args == null) return false;

            DocumentDataPage documentDataPage = new DocumentDataPage();
            documentDataPage.SetDataReference(this);
            documentDataPage.ListImage = ResourceHelper.LoadBitmap("imgDocument32");
            documentDataPage.TreeImage = ResourceHelper.LoadBitmap("imgDocument16");

            // The page goes under the parent node when one is given, otherwise at the top level of
            // the container.
            if (args.ParentPageNode != null)
                args.ParentPageNode.PageNodes.Add(documentDataPage);
            else
                args.PageContainer.PageNodes.Add(documentDataPage);

            return true;
        }

        public bool ReadDefaults(CyDialogDefaultsEventArgs eventArgs)
        {
            CyConfigCategory configCategory = eventArgs.ConfigCategory;
            if (configCategory == null) return false;

            // A missing or null stored name resets the name to empty, so stale names never survive
            // a read.
            CyConfigOption cyOption = configCategory.Options["Name"];
            if (cyOption != null && cyOption.Value != null)
            {
                this.documentName = (string)cyOption.Value;
            }
            else
            {
                this.documentName = string.Empty;
            }

            cyOption = configCategory.Options["LastEditUser"];
            // Unlike the name, a missing user keeps the current value; the edit date is never read
            // from defaults.
            if (cyOption != null && cyOption.Value != null)
            {
                this.lastEditUser = (string)cyOption.Value;
            }

            return true;
        }

        public bool WriteDefaults(CyDialogDefaultsEventArgs eventArgs)
        {
            CyConfigCategory configCategory = eventArgs.ConfigCategory;
            if (configCategory == null) return false;

            // The true argument asks the collection to supply the option when absent, so a first
            // write can still store it.
            CyConfigOption cyOption = configCategory.Options["Name", true];
            if (cyOption != null)
            {
                cyOption.Value = this.documentName;
            }

            cyOption = configCategory.Options["LastEditUser", true];
            if (cyOption != null)
            {
                cyOption.Value = this.lastEditUser;
            }

            // The result reflects whether persisting succeeded, not just whether the options were
            // set.
            return configCategory.Configuration.PersistChanges();
        }

        /// <summary>
        /// Returns a copy of this instance.
        /// </summary>
        /// <returns>a copy of this instance</returns>
        public override object Clone()
        {
            return new DocumentData(this);
        }

        /// <summary>
        /// Gets the data about serializing a document.
        /// </summary>
        /// <param name="info">the serialization info</param>
        /// <param name="context">the serialization context</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The version is forced to current before the base writes it, so saved data always
            // claims the layout written below.
            this.DataVersion = 1;

            base.GetObjectData(info, context);
            info.AddValue("DocName", this.documentName);
            info.AddValue("LastEditUser", this.lastEditUser);
            info.AddValue("LastEditDate", this.lastEditDate);
        }

        /// <summary>
        /// Shared by the copy constructor, CopyValuesTo and Clone so all three copy the same field
        /// set.
        /// </summary>
        private void CopyFieldsTo(DocumentData destination)
        {
            destination.documentName = this.documentName;
            destination.lastEditUser = this.lastEditUser;
            destination.lastEditDate = this.lastEditDate;
        }
    }
}
