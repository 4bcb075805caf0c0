/*
 * Saves the 2D view as an image file, with the settings collected in a page dialog. The
 * constructor requires a view whose ViewMap is a ViewMap2D and creates one RenderSettings carrying
 * the view name and a default file name in the picture folder. After the dialog, ApplyDataToObject
 * draws the whole view into a 32-bit ARGB bitmap of the chosen size and saves it. JPEG output uses
 * Compression as encoder quality. WMF and EMF are refused.
 */
using System;
using System.Collections;
using Brivelin.CyUtil;
using Brivelin.CyCore.Settings;
using Brivelin.CyGUI.Base;
using System.Drawing.Imaging;
using System.Drawing;
using System.IO;
using Brivelin.CyUtil.IO;

namespace Brivelin.CyCore.Graphics2D
{
	/// <summary>
	///  Class to save a bitmap from a 2D view.
	/// </summary>
	public class SaveBitmapHandler : CyDialogObject
	{
		private readonly ViewMap2D _viewMap2D = null;

		/// <summary>
		/// Initializes a new instance of the <see cref="SaveBitmapHandler"/> class.
		/// </summary>
		/// <param name="view">The 2D view for which the bitmap is saved.</param>
		public SaveBitmapHandler(IView view)
		{
			if (view == null)
			{
				throw new BaseArgumentNullException("view");
			}

			this._viewMap2D = view.ViewMap as ViewMap2D;
			if (_viewMap2D == null)
			{
				throw new BaseInvalidOperationException("View must be a 2D-View!");
			}

			RenderSettings s = new RenderSettings();
			s.Parent = this;
			s.DisableAntialiasGroup = true;
			s.Create = true;

			// ": " is removed from the view name, e.g. "View: 1" becomes "View1", and the result
			// is used as the title and file name.
			string viewName = view.ViewName.Replace(": ", "");
			s.CustomizeText(0, viewName);
			string path;
			// The user path is used only when no last-used path exists and a user path is set;
			// otherwise GetLastUsedPath decides.
			if (string.IsNullOrEmpty(Brivelin.CyUtil.IO.IOManager.IORegistry[CyFileType.PictureFile].DefaultPaths.LastUsedPath) && 
                !string.IsNullOrEmpty(Brivelin.CyUtil.IO.IOManager.IORegistry[CyFileType.PictureFile].DefaultPaths.UserPath))
			{
				path = Brivelin.CyUtil.IO.IOManager.IORegistry[CyFileType.PictureFile].DefaultPaths.UserPath;
			}
			else
			{
				path = Brivelin.CyUtil.IO.IOManager.IORegistry[CyFileType.PictureFile].DefaultPaths.GetLastUsedPath();
			}
			// JPEG gets ".jpg"; other formats use the lower-case format name, e.g. Png gives
			// ".png".
			s.FileName = Equals(s.CurrentFileFormat, ImageFormat.Jpeg) ?
				Path.Combine(path, viewName + ".jpg") : Path.Combine(path, viewName + "." + s.CurrentFileFormat.ToString().ToLower());

			dataObjects.Add(s);
		}

		/// <summary>
		/// See <see cref="CyDialogObject.PreparePageDialog"/>.
		/// </summary>
		public override IList PreparePageDialog(CyDialogPageArgs args)
		{
			args.PageDialog.Text = ResourceHelper.GetString("strTitleSaveBitmapDlg");
			args.PageDialog.DataEventHandling = PageEventHandlingType.Disabled;
			args.PageDialog.DefaultsEventHandling = PageEventHandlingType.Disabled;
			args.PageDialog.PreviewEventHandling = PageEventHandlingType.Disabled;

			return base.PreparePageDialog(args);
		}

		/// <summary>
		/// See <see cref="CyDialogData.ApplyDataToObject"/>.
		/// </summary>
		public override bool ApplyDataToObject(IList modifiedDataObjects, CyDialogChangeEventArgs eventArgs)
		{
			// The base applies the handler's own dataObjects, then the first modified object must
			// be a RenderSettings.
			if (!base.ApplyDataToObject(dataObjects, eventArgs))
			{
				return false;
			}

			if (modifiedDataObjects.Count < 1)
			{
				return false;
			}

			RenderSettings settings = modifiedDataObjects[0] as RenderSettings;

			if (settings == null)
			{
				return false;
			}

			Image img;
			// Vector formats are rejected before any drawing.
			if (settings.CurrentFileFormat != System.Drawing.Imaging.ImageFormat.Wmf && settings.CurrentFileFormat != System.Drawing.Imaging.ImageFormat.Emf)
			{
				img = new Bitmap(settings.ImageWidth, settings.ImageHeight, PixelFormat.Format32bppArgb);
			}
			else
			{
				return false;
			}

			// The bitmap is disposed when drawing fails.
			if (!_viewMap2D.DrawAllToImage(img))
			{
				img.Dispose();
				return false;
			}

			if (settings.CurrentFileFormat == ImageFormat.Jpeg)
			{
				EncoderParameters encoderParameters = new EncoderParameters(1);
				ImageCodecInfo jpgEncoder = null;
				// The JPEG encoder is found by its MIME type and given one Quality parameter.
				foreach (ImageCodecInfo i in ImageCodecInfo.GetImageEncoders())
				{
					if (i.MimeType == "image/jpeg")
					{
						jpgEncoder = i;
						break;
					}
				}
				encoderParameters.Param[0] = new EncoderParameter(Encoder.Quality, (long)settings.Compression);
				img.Save(settings.FileName, jpgEncoder, encoderParameters);
				img.Dispose();
				return true;
			}
			else
			{
				img.Save(settings.FileName, settings.CurrentFileFormat);
				img.Dispose();
				return true;
			}
		}

	}
}
