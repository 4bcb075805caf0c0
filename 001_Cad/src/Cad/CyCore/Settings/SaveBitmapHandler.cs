using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using Cad.CyUtil;
using Cad.CyUtil.IO;
using Cad.CyGUI.Base;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Settings
{
    /// <summary>
    /// <para>Handles a page dialog that lets the user customize the
    /// <see cref="RenderSettings"/> of a 2D view and then renders the view
    /// into an image file using those settings.</para>
    ///</summary>
    public class SaveBitmapHandler: CyDialogObject
    {
        private readonly ViewMap2D viewMap;

        /// <summary>
        /// <para>Constructor. It intializes the dialog with default value. It neither
        /// creates a file nor a dialog.</para>
        /// </summary>
        /// <param name="view">View which is used to modify its settings.</param>
        /// <exception cref="BaseArgumentNullException">
        /// <para>The given view is a null reference.</para>
        /// </exception>
        public SaveBitmapHandler(IView view)
        {
            if (view == null)
            {
                throw new BaseArgumentNullException("view");
            }

            this.viewMap = view.ViewMap as ViewMap2D;
            if (this.viewMap == null)
            {
                throw new BaseInvalidOperationException("View must be a 2D-View!");
            }

            RenderSettings saveOptions = new RenderSettings();
            saveOptions.Parent = this;
            saveOptions.DisableAntialiasGroup = true;
            saveOptions.Create = true;

            // The view name, with ": " removed, is the default base name of the file.
            string viewName = view.ViewName.Replace(": ", "");
            saveOptions.CustomizeText(0, viewName);

            // Use LastUsedPath for opening dialogs at the last folder of the last used file
            // or use UserPath for opening the dialog at the user data folder.
            string path;
            // The user folder is used only when there is no last-used folder and the user folder
            // is set. Otherwise the last-used path is used.
            if (string.IsNullOrEmpty(IOManager.IORegistry[CyFileType.RasterFile].DefaultPaths.LastUsedPath) &&
                !string.IsNullOrEmpty(IOManager.IORegistry[CyFileType.RasterFile].DefaultPaths.UserPath))
            {
                path = IOManager.IORegistry[CyFileType.RasterFile].DefaultPaths.UserPath;
            }
            else
            {
                path = IOManager.IORegistry[CyFileType.RasterFile].DefaultPaths.GetLastUsedPath();
            }
            // JPEG needs an explicit ".jpg" extension. Other formats use their ImageFormat name in
            // lower case, such as "png".
            if (Object.Equals(saveOptions.CurrentFileFormat, ImageFormat.Jpeg))
            {
                saveOptions.FileName = System.IO.Path.Combine(path, viewName + ".jpg");
            }
            else
            {
                saveOptions.FileName = System.IO.Path.Combine(path, viewName + "." +
                    saveOptions.CurrentFileFormat.ToString().ToLower());
            }

            dataObjects.Add(saveOptions);
        }

        /// <summary>
        /// <para>Prepares the page dialog. The passed <see cref="IPageDialog"/> is
        /// used to configure some settings and to create all dialog pages.</para>
        /// </summary>
        /// <param name="args">This <see cref="CyDialogPageArgs"/> contains all necessary
        /// information to build the page dialog.</param>
        /// <returns>The <see cref="System.Collections.IList"/> containing
        /// the control data objects.</returns>
        public override System.Collections.IList PreparePageDialog(CyDialogPageArgs args)
        {
            ((Form)args.PageDialog).Text = ResourceHelper.GetString("strTitleSaveBitmapDlg");
            // Data, defaults and preview events are turned off, so the dialog only gathers
            // settings and the rendering happens on apply.
            args.PageDialog.DataEventHandling = PageEventHandlingType.None;
            args.PageDialog.DefaultsEventHandling = PageEventHandlingType.None;
            args.PageDialog.PreviewEventHandling = PageEventHandlingType.None;
            return base.PreparePageDialog(args);
        }

        /// <summary>
        /// <para>Applies the contained <see cref="RenderSettings"/> and lets the
        /// associated <see cref="ViewMap2D"/> render a bitmap image with those
        /// settings.</para>
        /// </summary>
        /// <param name="modifiedDataObjects">Contains the <see cref="CyDialogData"/>
        /// objects whose <see cref="CyDialogData.Tag"/> value are matching any
        /// <see cref="CyDialogData.Tag"/> value of the DataObjects contained in this
        /// <see cref="CyDialogObject"/>.</param>
        /// <param name="eventArgs">Contains the event object that was used to
        /// trigger applying the values from the page dialogs controls.</param>
        /// <returns><b>true</b> if the <see cref="CyDialogData"/> objects could be
        /// successfully applied.</returns>
        public override bool ApplyDataToObject(System.Collections.IList modifiedDataObjects, CyDialogChangeEventArgs eventArgs)
        {
            // The handler's own data objects are applied first. The settings to render are then
            // taken from the first modified object.
            if (!base.ApplyDataToObject(this.dataObjects, eventArgs))
            {
                return false;
            }

            if (modifiedDataObjects.Count < 1)
            {
                return false;
            }

            RenderSettings opts = modifiedDataObjects[0] as RenderSettings;
            if (null == opts)
            {
                return false;
            }

            Image outImages;

            // Vector formats are rejected here, so only raster bitmaps are produced.
            if (opts.CurrentFileFormat == ImageFormat.Wmf ||
                opts.CurrentFileFormat == ImageFormat.Emf)
            {
                return false; // Not supported yet.
            }
            else
            {
                // The image is a 32-bit ARGB bitmap at the requested pixel size. It is
                // disposed in this method.
                outImages = new Bitmap(opts.ImageWidth, opts.ImageHeight,
                    PixelFormat.Format32bppArgb);
            }

            if (!this.viewMap.DrawAllToImage(outImages))
            {
                outImages.Dispose();
                return false;
            }

            #region Save Bitmap

            if (opts.CurrentFileFormat == ImageFormat.Jpeg)
            {
                EncoderParameters eps = new EncoderParameters(1);
                ImageCodecInfo ici = null;

                //Through all the endcoders available, we look for the jpeg one
                foreach (ImageCodecInfo enc in ImageCodecInfo.GetImageEncoders())
                {
                    if (enc.MimeType == "image/jpeg")
                    {
                        ici = enc;
                        break;
                    }
                }

                //We save the image
                eps.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, opts.Compression);
                outImages.Save(opts.FileName, ici, eps);
            }
            else
            {
                outImages.Save(opts.FileName, opts.CurrentFileFormat);
            }
            #endregion
            outImages.Dispose();
 
            return true;
        }
    }
}
