using System;
using System.Drawing;
using System.IO;
using Cad.CyUtil;
using Cad.CyUtil.Update;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Update
{
    /// <summary>
    /// Encapsulates a <see cref="CommonInfoListBox"/> item that holds an <see cref="ICommonInfo"/> instance.
    /// </summary>
    public class CommonInfoListBoxItem : IDisposable
    {
        Image itemImage;
        bool itemChecked;
        readonly ICommonInfo commonInfo;
        Image toolTipImage;
        string toolTipFile;
        bool suspendedDownload;
        bool disposed;

        /// <summary>
        /// Built once per process, so a later change of UI language does not alter the prefix.
        /// </summary>
        static readonly string versionTag = ResourceHelper.GetString("strVersion") + " ";

        /// <summary>
        /// Initializes a new instance of the <see cref="CommonInfoListBoxItem"/> class.
        /// </summary>
        /// <param name="commonInfo">The <see cref="ICommonInfo"/> object.</param>
        public CommonInfoListBoxItem(ICommonInfo commonInfo)
        {
            if (commonInfo == null)
            {
                // commonInfo is required because the name, description, version and image all come
                // from it.
                throw new BaseArgumentNullException("commonInfo");
            }

            this.commonInfo = commonInfo;

            // define an item image

            switch (commonInfo.InfoType)
            {
                case CommonInfoType.Plugin:
                    this.itemImage = ResourceHelper.LoadBitmap("imgPlugIn32");
                    break;
                case CommonInfoType.AddOn:
                    this.itemImage = ResourceHelper.LoadBitmap("imgAddOn32");
                    break;
                case CommonInfoType.News:
                    this.itemImage = ResourceHelper.LoadBitmap("imgNews32");
                    break;
                default:
                    // Unknown kinds, including updates, fall back to the update icon.
                    this.itemImage = ResourceHelper.LoadBitmap("imgUpdate32");
                    break;
            }
        }

        void InternalDispose(bool disposing)
        {
            try
            {
                if (!this.disposed)
                {
                    if (disposing)
                    {
                        if (this.itemImage != null)
                        {
                            this.itemImage.Dispose();
                        }
                        if (this.toolTipImage != null)
                        {
                            this.toolTipImage.Dispose();
                        }
                        // release the tool tip file
                        try
                        {
                            // File.Exists returns false for a null path, so items without a tool
                            // tip file skip the delete.
                            if (File.Exists(this.toolTipFile))
                            {
                                File.Delete(this.toolTipFile);
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failed delete, such as a file still open elsewhere, is logged so
                            // that disposing the list can go on.
                            Logging.Log(this, ex);
                        }
                    }

                    this.disposed = true;
                }
            }
            finally
            {
                // The item counts as disposed even after an exception, so a second Dispose does
                // not release the images again.
                this.disposed = true;
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            InternalDispose(true);
        }

        #endregion

        /// <summary>
        /// Gets or sets the item image.
        /// </summary>
        public Image ItemImage
        {
            get
            {
                return this.itemImage;
            }
            set
            {
                // The setter disposes the old image, so callers must not keep using an image once
                // it has been replaced, and must not pass in an image they still share.
                if (this.itemImage != null)
                {
                    this.itemImage.Dispose();
                }
                this.itemImage = value;
            }
        }

        /// <summary>
        /// Gets the item name.
        /// </summary>
        public string ItemName
        {
            get { return this.commonInfo.Name; }
        }

        /// <summary>
        /// Gets the item description.
        /// </summary>
        public string ItemDescription
        {
            get { return this.commonInfo.Description; }
        }

        /// <summary>
        /// Gets a value indicating whether the item has a version.
        /// </summary>
        public bool HasVersion
        {
            get
            {
                // Only News items have no version.
                if ((this.commonInfo != null) && (this.commonInfo.InfoType != CommonInfoType.News))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Gets the item version text.
        /// </summary>
        public string ItemVersion
        {
            get
            {
                UpdateInfo updateInfo = this.commonInfo as UpdateInfo;
                if (updateInfo != null)
                {
                    // The null-conditional operator turns a missing Version into just the label
                    // prefix; types other than UpdateInfo give an empty string.
                    return versionTag + updateInfo.Version?.ToString();
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets or sets an <see cref="System.Drawing.Image"/> to show as a tool tip.
        /// </summary>
        public Image ToolTipImage
        {
            get
            {
                return this.toolTipImage;
            }
            set
            {
                // As with ItemImage, the previous tool tip image is disposed when it is replaced.
                if (this.toolTipImage != null)
                {
                    this.toolTipImage.Dispose();
                }
                this.toolTipImage = value;
            }
        }

        /// <summary>
        /// Gets or sets the location of a file to show as a tool tip.
        /// </summary>
        public string ToolTipFile
        {
            get { return this.toolTipFile; }
            // Setting a new path does not delete the old file; only the last path set is removed
            // on Dispose.
            set { this.toolTipFile = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the item is checked.
        /// </summary>
        /// <remarks>
        /// Usually, this value is being toggled when the item is clicked.
        /// </remarks>
        public bool ItemChecked
        {
            get { return this.itemChecked; }
            set { this.itemChecked = value; }
        }

        /// <summary>
        /// Gets the <see cref="ICommonInfo"/> instance.
        /// </summary>
        public ICommonInfo CommonInfo
        {
            get { return this.commonInfo; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the download is suspended.
        /// </summary>
        public bool SuspendedDownload
        {
            get { return this.suspendedDownload; }
            set { this.suspendedDownload = value; }
        }
    }
}
