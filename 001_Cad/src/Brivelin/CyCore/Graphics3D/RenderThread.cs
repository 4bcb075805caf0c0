/*
 * Renders a list of viewpoints to image files, or to the clipboard, on a background thread. The
 * constructor must run while a 3D view is active: it clones that view's scene graph and creates an
 * image renderer that copies the view's background settings. Run then renders each viewpoint in
 * turn with one shared camera node and saves the bitmap through SaveImage. Progress and abort
 * requests travel through the shared progress data, which both Run and the renderer's progress
 * callback read and update, and Dispose releases the renderer and the scene graph copy.
 */
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using Brivelin.CyCore.Threading;
using Brivelin.CyMath.Util;
using System.Drawing;
using Brivelin.CyVisu.Public;
using Brivelin.CyGUI;
using Brivelin.CyUtil;
using Brivelin.CyUtil.IO;
using Brivelin.CyUtil.Threading;

namespace Brivelin.CyCore.Graphics3D
{
	public class RenderThread :ThreadBase,IProgressDataProvider,IDisposable 
	{

		#region Public Properties

		public SharedProgressData ProgressData 
		{
			get
			{
				return progressData;
			}
		}


		#endregion Public Properties


		#region Construction / Destruction

		/// <summary>
		/// The scene graph is cloned so the thread renders from its own copy rather than the view's
		/// live graph; the abort handler is hooked to the renderer's progress events.
		/// </summary>
		public RenderThread(IList<BViewPoint> viewPoints )
		{
			progressData=new SharedProgressData();
			this.viewPoints=viewPoints;
			ViewMap3D viewMap=Application.ActiveView.ViewMap as ViewMap3D;
			if(viewMap!=null)
			{
				sceneGraph=viewMap.SceneGraph.Clone();
				renderer=SceneManager.CreateRenderer("RendererImage") as IRendererImage;

				renderer.BackgroundColor=viewMap.Renderer.BackgroundColor;
				renderer.BackgroundImage=viewMap.Renderer.BackgroundImage;
				renderer.BackgroundMode=viewMap.Renderer.BackgroundMode;
				renderer.TopColor=viewMap.Renderer.TopColor;
				renderer.HighColor=viewMap.Renderer.HighColor;
				renderer.LowColor=viewMap.Renderer.LowColor;
				renderer.BottomColor=viewMap.Renderer.BottomColor;
				renderer.ProgressAbort+=new ProgressEventFunc(rendererImage_ProgressAbort);

			}
		
		}


		/// <summary>
		/// The disposed flag makes repeated calls do nothing; renderer and scene graph are handed
		/// back to the scene manager and their fields cleared.
		/// </summary>
		protected virtual void Dispose( bool disposing )
		{
			// Check to see if Dispose has already been called.
			if( !this.disposed )
			{
				// If disposing equals true, dispose all managed
				// and unmanaged resources.
				if( disposing )
				{
					// Dispose managed resources.
					if(renderer!=null)
					{
						SceneManager.DisposeRenderer(renderer);
						renderer=null;
					}

					if(sceneGraph!=null)
					{
						SceneManager.DisposeSceneGraph(sceneGraph);
						sceneGraph=null;
					}
				}
			} 
			disposed = true;
		}

		#endregion Construction / Destruction

		#region IDisposable implementation

		public void Dispose() 
		{
			Dispose(true);
		}

		#endregion IDisposable implementation		

		#region Public Static Methods

			/// <summary>
			/// Writes the bitmap in the viewpoint's chosen format, or copies it to the clipboard
			/// when the format is MemoryBmp. An existing file is first opened for writing to test
			/// access; if that fails the user is told and asked for a new name, and cancelling
			/// returns false without saving. JPEG output uses the first encoder with the image/jpeg
			/// MIME type and the viewpoint's Compression as quality.
			/// </summary>
			public static bool SaveImage(BViewPoint viewPoint,Bitmap bmp)
			{
				if(viewPoint.RenderProps.CurrentFileFormat!=ImageFormat.MemoryBmp)
				{
					try
					{
						if (File.Exists(viewPoint.RenderProps.FileName))
							File.OpenWrite(viewPoint.RenderProps.FileName).Close();
					}
					catch
					{
						MessageBox.Show(String.Format(ResourceHelper.GetString("msgFileAccessDenied"), viewPoint.RenderProps.FileName), 
							ResourceHelper.GetString("strTitleFileAccessError"), MessageBoxButtons.OK, MessageBoxIcon.Hand); 
						CySaveFileDialog dlg = new CySaveFileDialog(CyFileType.ImageFiles);
						if (dlg.ShowDialog()!=DialogResult.OK)
							return false;
						viewPoint.RenderProps.FileName=dlg.ChosenFile;
					}
					if (viewPoint.RenderProps.CurrentFileFormat==ImageFormat.Jpeg)
					{
						EncoderParameters encoderParams = new EncoderParameters(1);

                        ImageCodecInfo mycodec = null;

                        ImageCodecInfo[] codecs = ImageCodecInfo.GetImageEncoders();
                        foreach (ImageCodecInfo i in codecs)
                        {
                            if (i.MimeType == "image/jpeg")
                            {
                                mycodec = i;
                                break;
                            }
                        }

                        encoderParams.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)viewPoint.RenderProps.Compression);
						bmp.Save(viewPoint.RenderProps.FileName, mycodec, encoderParams);
						
					}
					else
						bmp.Save(viewPoint.RenderProps.FileName,viewPoint.RenderProps.CurrentFileFormat);
				}
				else
				{
					// A new Bitmap is placed on the clipboard, so the caller may dispose its own
					// bitmap afterwards.
					Clipboard.SetDataObject(new Bitmap(bmp));
				}
				return true;
			}
		#endregion Public Static Methods


		#region Overrides of Thread

		/// <summary>
		/// Renders every viewpoint in order until an abort is seen, either before a render starts
		/// or after it returns. Per viewpoint the current progress is reset to a 0 to 100 scale
		/// labelled with the output file name, the camera is set from copies of the viewpoint's
		/// vectors, and the renderer is sized and configured; background colors are overridden only
		/// where the viewpoint sets them, so unset ones keep earlier values.
		/// </summary>
		public override int Run()
		{
		
			index=0;
			
			progressData.OverallMaximum=viewPoints.Count;
			progressData.OverallText=ResourceHelper.GetString("strRenderPictures");

			ICameraNode camNode=SceneManager.CreateCameraNode();

			foreach (BViewPoint viewPoint in viewPoints)
			{
				if(progressData.Aborted)
				{
					break;
				}

				progressData.CurrentMaximum=100;
				progressData.CurrentProgress=0;
				progressData.CurrentText=System.IO.Path.GetFileName(viewPoint.RenderProps.FileName);
				FireStatusTick(ThreadBaseState.Running);
				camNode.Position=(Brivelin.CyMath.Vector3)viewPoint.Position.Clone();
				camNode.Target=(Brivelin.CyMath.Vector3)viewPoint.Target.Clone();
				camNode.Up=(Brivelin.CyMath.Vector3)viewPoint.Up.Clone();
				camNode.Ortho=viewPoint.Ortho;
				camNode.FieldOfView=viewPoint.FieldOfView;

                renderer.Resize(viewPoint.RenderProps.ImageWidth, viewPoint.RenderProps.ImageHeight);
				viewPoint.RaytraceProps.ApplyToRenderer(renderer);
				if(viewPoint.RenderProps.BackColor!=null)
				{
					renderer.BackgroundColor=viewPoint.RenderProps.BackColor;
				}
				if(viewPoint.RenderProps.BottomColor!=null)
				{
					renderer.BottomColor=viewPoint.RenderProps.BottomColor;
				}
				if(viewPoint.RenderProps.TopColor!=null)
				{
					renderer.TopColor=viewPoint.RenderProps.TopColor;
				}
				if(viewPoint.RenderProps.LowColor!=null)
				{
					renderer.LowColor=viewPoint.RenderProps.LowColor;
				}
				if(viewPoint.RenderProps.HighColor!=null)
				{
					renderer.HighColor=viewPoint.RenderProps.HighColor;
				}
				renderer.BackgroundMode=viewPoint.RenderProps.BackMode;
				renderer.Render(sceneGraph,camNode); 
				if(progressData.Aborted)
				{
					break;
				}
				// After a failed or cancelled save the overall progress is set here; after a
				// successful one the renderer's next progress callback reports the new count.
				Bitmap bmp=new Bitmap(renderer.Target);
				// save the image
				if(!SaveImage(viewPoint, bmp))
				{
					bmp.Dispose();
					index++;
					progressData.SetRawProgressOverall(index);
				}
				else
				{
					bmp.Dispose();
					index++;
				}
			}
			// The camera node is released and Stopped is reported whether the loop ended normally
			// or by abort.
			SceneManager.DisposeSceneNode(camNode);
			FireStatusTick(ThreadBaseState.Stopped);
			return 0;
		}

		#endregion Overrides of Thread



		#region Private Members

		private readonly SharedProgressData progressData;
		private readonly IList<BViewPoint> viewPoints;
		private  IRendererImage renderer;
		private  ISceneGraph sceneGraph;
		/// <summary>
		/// Number of viewpoints already processed, read by the progress callback to set overall
		/// progress.
		/// </summary>
		private int index;
		private bool disposed=false;
		
		#endregion Private Members


		/// <summary>
		/// Called by the renderer while it works: on abort it flags the event, stops rendering and
		/// reports Stopped; otherwise it copies the renderer's progress into the current bar, sets
		/// the overall bar to the finished count and reports Running.
		/// </summary>
		private void rendererImage_ProgressAbort(object sender, RenderProgressEventArgs e)
		{
			if (progressData.Aborted)
			{
				e.Abort=true;
				renderer.AbortRendering();
				FireStatusTick(ThreadBaseState.Stopped);
			}
			else
			{
				progressData.CurrentProgress=(int)e.Progress;
				progressData.SetRawProgressOverall(index);
				FireStatusTick(ThreadBaseState.Running);
			}
		}

	}
	
}
