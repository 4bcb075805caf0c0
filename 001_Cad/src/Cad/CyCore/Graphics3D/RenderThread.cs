using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using Cad.CyUtil;
using Cad.CyUtil.IO;
using Cad.CyUtil.Threading;
using Cad.CyGUI;
using ResourceHelper = Cad.CyCore.Resources.ResourceHelper;
using Cad.CyMath;
using Cad.CyVisu;
using Cad.CyVisu.Public;
using Cad.MiveTro;

namespace Cad.CyCore.Graphics3D
{
	/// <summary>Renders a sequence of images from the 3D scene.</summary>
	public class RenderThread:ThreadBase, IProgressDataProvider, IDisposable
	{
		/// <summary>
		/// Shared progress data for rendering BViewPoint objects as pictures.
		/// </summary>
		private readonly SharedProgressData progData;

		/// <summary>
		/// List of ViewPoint objects to be rendered as pictures.
		/// </summary>
		private readonly IList<BViewPoint> viewPoints;
		
		/// <summary>The renderer that will create the image.</summary>
		private IRendererImage renderer;

		
		/// <summary>The clone of the scene graph from the most recently active view.</summary>
		private ISceneGraph sceneGraph;
		
		/// <summary>
		/// Number of view points processed so far.
		/// </summary>
		private int doneAmount;

		/// <summary>
		/// True when the RenderThread object has been disposed explicitly using the IDisposable pattern.
		/// </summary>
		private bool disposed = false;
		
		/// <summary>
		/// Initializes a new RenderThread instance for rendering BViewPoints.
		/// </summary>
		/// <param name="viewPoints">The ViewPoints to be rendered as images.</param>
		public RenderThread(IList<BViewPoint> viewPoints)
		{
			this.progData = new SharedProgressData();
			this.viewPoints = viewPoints;

			// Only a 3D active view yields a scene graph and renderer; otherwise both stay null
			// and Run would fail on its first view point.
			var view = Application.ActiveView.ViewMap as ViewMap3D;
			if (view != null) {
				// The scene graph is cloned so rendering works on a snapshot that later edits in
				// the live view cannot change.
				sceneGraph = view.SceneGraph.Clone();
				renderer = SceneManager.CreateRenderer("RendererImage") as IRendererImage;
				// Background settings start as a copy of the active view; each view point may
				// override them in Run.
				renderer.BackgroundColor = view.Renderer.BackgroundColor;
				renderer.BackgroundImage = view.Renderer.BackgroundImage;
				renderer.BackgroundMode = view.Renderer.BackgroundMode;
				renderer.TopColor = view.Renderer.TopColor;
				renderer.HighColor = view.Renderer.HighColor;
				renderer.LowColor = view.Renderer.LowColor;
				renderer.BottomColor = view.Renderer.BottomColor;
				// The renderer calls back during rendering, which is where an abort request
				// reaches a render already in progress.
				renderer.ProgressAbort += ProgressCallback;
			}
		}

		/// <summary>
		/// Perform various tasks to release unblock object references.
		/// </summary>
		/// <param name="disposing">When true then explicit IDisposable disposal is in effect.</param>
		protected virtual void Dispose(bool disposing)
		{
			// Check to see if Dispose has already been called.
			if (!this.disposed) {
				// If disposing equals true, dispose all managed
				// and unmanaged resources.
				if (disposing) {
					// Dispose managed resources.
					if (renderer != null) {
						// Renderer and scene graph come from SceneManager, so they are released
						// through it and the fields cleared so a second Dispose skips them.
						SceneManager.DisposeRenderer(renderer);
						renderer = null;
					}

					if (sceneGraph != null) {
						SceneManager.DisposeSceneGraph(sceneGraph);
						sceneGraph = null;
					}
				}
			}
			// Note disposing has been done.
			disposed = true;
		}

		/// <summary>
		/// Called when this <see cref="RenderThread">RenderThread</see> instance is about to be disposed explicitly.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
		}

		/// <summary>Saves the bitmap to file.</summary>
		public static bool SaveImage(BViewPoint viewPoint, Bitmap bmp)
		{
			// MemoryBmp means clipboard output; every other format writes a file.
			if (viewPoint.RenderProps.CurrentFileFormat != ImageFormat.MemoryBmp) {
				try {
					if (File.Exists(viewPoint.RenderProps.FileName)) {
						// Opening the existing file for writing and closing it at once tests write
						// access before rendering output is lost; a locked or read-only file lands
						// in the catch.
						File.OpenWrite(viewPoint.RenderProps.FileName).Close();
					}
				} catch {
					MessageBox.Show(string.Format(ResourceHelper.GetString("msgFileAccessDenied"), viewPoint.RenderProps.FileName), ResourceHelper.GetString("strTitleFileAccessError"), MessageBoxButtons.OK, MessageBoxIcon.Error);

					var dialog = new CySaveFileDialog(CyFileType.bitmap);
					// The user may choose another file; cancelling returns false so the caller
					// knows nothing was saved.
					if (dialog.ShowDialog() == DialogResult.OK) {
						viewPoint.RenderProps.FileName = dialog.ChosenFile;
					} else {
						return false;
					}
				}

				if (viewPoint.RenderProps.CurrentFileFormat == ImageFormat.Jpeg) {
					// Encoder parameter for image quality.
					EncoderParameters myEncoderParameters = new EncoderParameters(1);
					// Search the JPEG codec among the available ones.
					ImageCodecInfo jgpEncoder = null;
					// The first encoder with the JPEG MIME type is used so that the quality
					// parameter can be passed; Bitmap.Save with a plain format accepts no quality.
					foreach (ImageCodecInfo ici in ImageCodecInfo.GetImageEncoders()) {
						// Search for the default "JPEG" coded and not JFIF.
						if (ici.MimeType == "image/jpeg") {
							jgpEncoder = ici;
							break;
						}
					}
					// Compression is passed as the JPEG quality level, which the encoder takes as
					// a long, for example 85 for quality 85.
					myEncoderParameters.Param[0] = new EncoderParameter(Encoder.Quality, (long)viewPoint.RenderProps.Compression);
					bmp.Save(viewPoint.RenderProps.FileName, jgpEncoder, myEncoderParameters);
				} else {
					bmp.Save(viewPoint.RenderProps.FileName, viewPoint.RenderProps.CurrentFileFormat);
				}
			} else {
				// If MemoryBMP shall be used, then copy the bitmap to the clipboard.
				Clipboard.SetDataObject(new Bitmap(bmp));
			}
			return true;
		}

		/// <summary>
		/// Renders each view point and saves the resulting image.
		/// </summary>
		/// <remarks>
		/// The thread  proc of a <see cref="ThreadBase"/>.
		/// </remarks>
		public override int Run()
		{
			// Progress restarts at zero on every run; the overall maximum is the number of view
			// points, so three points give steps 0 to 3.
			doneAmount = 0;
			progData.OverallMaximum = viewPoints.Count;
			progData.OverallText = ResourceHelper.GetString("strRenderPictures");
			ICameraNode camera = SceneManager.CreateCameraNode();

			foreach (BViewPoint viewPoint in viewPoints) {
				// An abort is checked only between images; a render in progress is stopped by
				// ProgressCallback instead.
				if (progData.Aborted) {
					break; // out of the iteration loop
				}

				progData.CurrentMaximum = 100;
				progData.CurrentProgress = 0;
				progData.CurrentText = Path.GetFileName(viewPoint.RenderProps.FileName);
				FireStatusTick(ThreadBaseState.Running);

				// Vectors are cloned so the camera never shares instances with the stored view
				// point.
				camera.Position = (Vector3)viewPoint.Position.Clone();
				camera.Target = (Vector3)viewPoint.Target.Clone();
				camera.Up = (Vector3)viewPoint.Up.Clone();
				camera.Ortho = viewPoint.Ortho;
				camera.FieldOfView = viewPoint.FieldOfView;

				// The render target takes each view point's own image size before rendering.
				renderer.Resize(viewPoint.RenderProps.ImageWidth, viewPoint.RenderProps.ImageHeight);

				viewPoint.RaytraceProps.ApplyToRenderer(renderer);

				// upgrade to 4.1: the backcolor is in RenderProps
				// here implicitly set BackgroundMode and BackgroundImage to null and BackgroundColor to custom color
				if (viewPoint.RenderProps.BackColor != null) {
					// Each colour is overridden only when the view point sets one; a null keeps
					// the value from the active view or from an earlier view point.
					renderer.BackgroundColor = viewPoint.RenderProps.BackColor;
				}
				if (viewPoint.RenderProps.BottomColor != null) {
					renderer.BottomColor = viewPoint.RenderProps.BottomColor;
				}
				if (viewPoint.RenderProps.TopColor != null) {
					renderer.TopColor = viewPoint.RenderProps.TopColor;
				}
				if (viewPoint.RenderProps.LowColor != null) {
					renderer.LowColor = viewPoint.RenderProps.LowColor;
				}
				if (viewPoint.RenderProps.HighColor != null) {
					renderer.HighColor = viewPoint.RenderProps.HighColor;
				}
				renderer.BackgroundMode = viewPoint.RenderProps.BackMode;

				renderer.Render(sceneGraph, camera);
				if (progData.Aborted) {
					break;
				}

				// need to clone the image to release from OpenGL Size
				using (Bitmap bmp = new Bitmap(renderer.Target)) {
					// The overall count goes up for saved and unsaved images alike, so progress
					// still reaches the total when the user cancels a save dialog.
					if (!SaveImage(viewPoint, bmp)) {
						bmp.Dispose();
						doneAmount++;
						progData.SetRawProgressOverall(doneAmount);
					} else {
						bmp.Dispose();
						doneAmount++;
					}
				}
			}

			// The camera node is created per run and released here, after the loop ends or breaks
			// on abort.
			SceneManager.DisposeSceneNode(camera);
			FireStatusTick(ThreadBaseState.Ready);
			return 0;
		}

		private void ProgressCallback(object sender, Cad.CyVisu.Public.RenderProgressEventArgs args)
		{
			// On abort, setting args.Abort and calling AbortRendering stop the current image; the
			// loop then breaks at its next check.
			if (progData.Aborted) {
				args.Abort = true;
				renderer.AbortRendering();
				FireStatusTick(ThreadBaseState.Ready);
			} else {
				// The renderer reports progress for the current image on the 0 to 100 scale set in
				// Run.
				progData.CurrentProgress = (int)(args.Progress);
				progData.SetRawProgressOverall(doneAmount);
				FireStatusTick(ThreadBaseState.Running);
			}
		}

		/// <summary>Contains progress and maximum number for current and overall processed stuff.</summary>
		public SharedProgressData ProgressData
		{
			get { return progData; }
		}
	}
}
