using System;
using System.Runtime.InteropServices;

using System.Drawing;
using System.Windows.Forms;

using Cad.CyUtil;
using Cad.CyMath;
using Cad.CyMath.Geo3D;
using Cad.CyUtil.Collections;
using Cad.CyCore.Collections;

namespace Cad.CyCore.V2D
{
	/// <summary>
	/// View2DDrawer - wrapper class for adding 2D objects to a hidden view and rendering them to an image
	/// </summary>
	public class View2DDrawer
	{
		
		#region inner types

		/// <summary>
		/// This is a hidden form that serves as the host IView for the off-screen view map. It has
		/// no persisted form properties and no timer.
		/// </summary>
		private class HiddenViewForm : Form, IView
		{

			private readonly Guid viewGuid = Guid.NewGuid() ;
			public Guid ViewGuid
			{ get{return viewGuid;}}

			public bool IsGraphicView
			{ get{return true;}}

			private Document document;

			public Document Document { 	
				get 
				{return document;}
				set 
				{document = value;}
			}//end pr::Document

			private BFoil activeFoil;

			public BFoil ActiveFoil
			{
				get{return activeFoil;}
				set{activeFoil = value;}
			}//end pr::ActiveFoil

			private ViewMap2D viewMap2D;

			public IViewMap ViewMap
			{
				get{return viewMap2D;}
				set{viewMap2D = value as ViewMap2D;}
			}//end pr::ViewMap

			private string m_ViewName = "View2DDrawer";

			public string ViewName 
			{
				get { return m_ViewName; }
				set { m_ViewName = value; }
			}//end prop::ViewName

			public Cad.CyGUI.Base.ICyPersistFormProps FormProps
			{
				get{return null;}
			}//end prop::FormProps

			public HiddenViewForm(Rectangle clientRectangle)
			{
				this.Location = clientRectangle.Location;
				this.ClientSize = clientRectangle.Size;
				this.Visible = false;
			}
			public Timer FormTimer
			{
				get{return null;}
			}
									
			public ViewMapHookDelegate ViewMapHook
			{set{}}
			
		}//end class

		#endregion

		#region initialization

		private readonly System.Drawing.Color bkGround = System.Drawing.Color.White;

		private Rectangle clientR = new Rectangle(0,0,512,512);
		
		public View2DDrawer(int width=512, int height=512):
		this(new BBox3(new Vector3(-2, -2, 0), new Vector3( 2, 2, 0)), width, height)
		{}//end ctor
		
		public View2DDrawer(Cad.CyMath.Geo3D.BBox3 initialWorldSize, int width=512, int height=512)
		{			
			clientR.Width = width;
			clientR.Height = height;
			InitViewMap(initialWorldSize);
		}//end ctor

		#endregion

		#region published protocol
				
		/// <summary>
		/// Add a single object to the view
		/// </summary>		
		/// <param name="autoZoomAll">if true, all objects are visible in the view after adding.</param>
		public void Add(BaseObject baseObject, bool autoZoomAll)
		{
			if(baseObject == null)
				throw(new BaseArgumentNullException("baseObject"));

			// If InitViewMap failed, viewMan2D may be null. In that case all Add overloads do
			// nothing instead of throwing.
			if(viewMan2D != null)
			{
				try
				{
					// An object that is already represented is skipped, so adding the same object
					// twice does not insert a second representation.
					if(!viewMan2D.ObjectV2DDictionary.ContainsKey(baseObject))
					{
						viewMan2D.InsertRepresentation(baseObject);

						if(autoZoomAll)
							viewMap2D.ZoomAll();
					}//end if
				}
				catch
				{
					//Exception in binary compatibility and/or something wrong with the baseObject
				}
			}//end if
		}//end Add

		/// <summary>
		/// Add an array of V2DObjects to the view
		/// </summary>
		/// <param name="autoZoomAll">if true, all objects are visible in the view after adding.</param>		
		public void Add(V2DObjectList v2dObjects, bool autoZoomAll)
		{			
			if(v2dObjects == null)
				throw(new BaseArgumentNullException("v2dObjects"));
			
			if(viewMan2D != null)
			{
				try
				{
					bool newSymbol = false;

					// The first call builds the shared symbol from the given objects. Later calls
					// append to that symbol and re-own the objects to it.
					if(this.dummySymbol == null)
					{
						dummySymbol = new Cad.CyCore.Graphics2D.BSymbol(this.document, v2dObjects, "Dummy.cys", null);
						newSymbol = true;
					}//end if
					else
					{						
						foreach(V2DObject v2dObject in v2dObjects)
							dummySymbol.V2DObjects.Add(v2dObject);
						
						dummySymbol.V2DObjects.PromoteOwner(dummySymbol);
					}//end else
														
					// A symbol that already existed has a representation in the view. That
					// representation is removed before it is reinserted, so the view shows the
					// whole, updated symbol once.
					if(!newSymbol)
						viewMan2D.RemoveBaseObject(dummySymbol, false);
					
					viewMan2D.InsertRepresentation(dummySymbol);
					if(autoZoomAll)
						this.viewMap2D.ZoomAll();
				}//end try
				catch
				{
					//Exception in binary compatibility and/or something wrong with insert object list.
				}
			}//end if
		}//end Add(array)


		/// <summary>
		/// Add a single V2DObject to the view
		/// </summary>
		/// <param name="autoZoomAll">if true, all objects are visible in the view after adding.</param>
		public void Add(V2DObject v2dObject, bool autoZoomAll)
		{			
			if(v2dObject == null)
				throw(new BaseArgumentNullException("v2dObject"));

			if(viewMan2D != null)
			{
				try
				{
					V2DObjectList insertList = new V2DObjectList();
					insertList.Add(v2dObject);
					
					bool newSymbol = false;

					if(this.dummySymbol == null)
					{
						dummySymbol = new Cad.CyCore.Graphics2D.BSymbol(this.document, insertList, "Dummy.cys", null);
						newSymbol = true;
					}//end if
					else
					{						
						foreach(V2DObject o2dObject in insertList)
							dummySymbol.V2DObjects.Add(o2dObject);
						
						dummySymbol.V2DObjects.PromoteOwner(dummySymbol);
					}//end else
														
					if(!newSymbol)
						viewMan2D.RemoveBaseObject(dummySymbol, false);
					
					viewMan2D.InsertRepresentation(dummySymbol);
					if(autoZoomAll)
						this.viewMap2D.ZoomAll();
				}//end try
				catch
				{
					//Exception in binary compatibility and/or something wrong with the v2dObject
				}
			}//end if
		}//end Add(single)

		public void ClearView()
		{
			if(viewMan2D != null)
			{
				try
				{
					// The symbol itself is kept and only emptied, so the next Add appends to it
					// and does not create a new one.
					viewMan2D.ObjectV2DDictionary.Clear();
					if(dummySymbol != null)
						dummySymbol.V2DObjects.Clear();
				}
				catch
				{ 
					//Exception in binary compatibility
				}
			}//end if		
		}//end ClearView
		/// <summary>
		/// The bitmap is drawn at the size of the hidden form's client area. Width and height only
		/// set the size of the returned thumbnail, which is a separate image, so the full-size
		/// bitmap can be disposed here.
		/// </summary>
		public System.Drawing.Image GetImage(int width, int height)
		{
			System.Drawing.Image image = new Bitmap(viewMap2D.ViewForm.ClientRectangle.Width, viewMap2D.ViewForm.ClientRectangle.Height);			
			
			try
			{
				using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(image))
				{			
					graphics.Clear(System.Drawing.Color.White);
					this.View_Paint(graphics);
					graphics.Flush();
				}//end using
	
				return image.GetThumbnailImage(width, height, new System.Drawing.Image.GetThumbnailImageAbort(this.NullGetImageFunction), System.IntPtr.Zero);
			}
			finally
			{
				image?.Dispose();
			}
		}//end GetImage

		#endregion
		
		#region private methods

		private void View_Paint(Graphics graphics)
		{
			if(graphics == null)
				return;

			// Placeholder images: a red cross means drawing threw an exception, and a blue cross
			// means the hidden view could not be created.
			if(viewForm != null)
			{
				try
				{
					viewMap2D.DrawAll(graphics, this.clientR);
				}
				catch
				{					
					graphics.Clear(this.bkGround);
					graphics.DrawLine(System.Drawing.Pens.Red, 0, 0, clientR.Width, clientR.Height);
					graphics.DrawLine(System.Drawing.Pens.Red, 0, clientR.Height, clientR.Width, 0);
				}
			}//end if
			else
			{
				graphics.DrawLine(System.Drawing.Pens.Blue, 0, 0, clientR.Width, clientR.Height);
				graphics.DrawLine(System.Drawing.Pens.Blue, 0, clientR.Height, clientR.Width, 0);
			}//end else
		}//end View_Paint

		/// <summary>
		/// On any failure the hidden form is disposed and set to null, so View_Paint falls back to
		/// the blue cross. Fields assigned before the failure keep their values.
		/// </summary>
		private void InitViewMap(BBox3 worldBBox)
		{
			try
			{
				viewForm = new HiddenViewForm(this.clientR);				
				
				document = new Document(true);
				viewForm.Document = document;
				
				activeFoil = new BView2D(viewForm, document, "View2DDrawer", new WorkingPlane("Dummy"), new Cad.CyCore.Collections.BasePropertiesCollList());
				viewForm.ActiveFoil = activeFoil;
				
				viewMan2D = new ViewMan2D(document, null);
				viewMap2D = new ViewMap2D(viewForm, viewMan2D);
				viewForm.ViewMap = viewMap2D;

				viewMap2D.InitViewMap(worldBBox.min, worldBBox.max);				
			}//end try
			catch
			{
				if(viewForm != null)
				{
					try
					{
						DisposeViewForm();
					}
					catch
					{
					}
					finally
					{
						viewForm = null;
					}
				}//end if
			}//end catch
		}//end InitViewMap
		
		private void DisposeViewForm()
		{
			viewForm.Dispose();
			viewForm = null;
		}//end DisposeViewForm		

		/// <summary>
		/// This always returns false, so thumbnail creation is never aborted.
		/// </summary>
		private bool NullGetImageFunction()
		{return false;}

		#endregion

		#region private member variables

		private HiddenViewForm viewForm;
		private Document document;		
		private BFoil activeFoil;
		private ViewMap2D viewMap2D;
		private ViewMan2D viewMan2D = null;
		
		private Cad.CyCore.Graphics2D.BSymbol dummySymbol;

		#endregion

	}//end class View2DDrawer		
}//end namespace
