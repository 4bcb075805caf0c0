/*
 * Tests 3D views made the way the main window makes a new 3D view, as well as camera keys, top
 * points over objects, material undo, the view points page and the view point dialog. Further
 * tests cover panning after a partial repaint and dividing a line into segments. View3D makes a
 * new document through the document manager and takes the last document in the list as that new
 * one. It then has a main window create a 3D view of it and activates the view, and several tests
 * start from what it returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Cad.CyCore;
using Cad.CyCore.Collections;
using Cad.CyCore.Graphics3D;
using Cad.CyVisu.Collections;
using Cad.CyCore.Tools;
using Cad.CyGUI.Base;
using Cad.CyMath;
using Cad.CyVisu.Public;
using Cad.MiveTro;
using Xunit;
using Application = Cad.CyCore.Application;

namespace Cad.Tests
{
	public partial class CadJobTests
	{
		/// <summary>A new document and a 3D view of it made by the main window, as New 3D view makes it.</summary>
		private static (Document, BFoil, ViewMap3D) View3D()
		{
			Application.DocManager.NewDocument();
			// The document just made is the last one in the list, so it is taken from the end.
			Document doc = (Document)Application.DocList[Application.DocList.Count - 1];
			IView view = new MainForm().CreateView(doc, new ViewMan3D(doc), viewedFoil, false);
			// Activated through the application, so the new view is the active one before any test
			// uses it.
			Application.OnMdiChildActivate(view);
			return (doc, viewedFoil, (ViewMap3D)view.ViewMap);
		}

		/// <summary>
		/// A newly made 3D view must hold sun, visualization and snap settings, and the shadow
		/// simulation tool must find its data valid.
		/// </summary>
		[Fact]
		public void NewThreeDViewHoldsTheSettingsOfALoadedViewForTheShadowSimulation()
		{
			(Document doc, BFoil foil, ViewMap3D map) = View3D();
			BView3D view = (BView3D)map.ViewFoil;
			Assert.NotNull(view.SunAndMoonProps);
			Assert.NotNull(view.VisuProps);
			Assert.NotNull(view.SnapProps);
			ShadowSimTool tool = new ShadowSimTool(doc, map.View, foil);
			Assert.True(tool.HasValidData);
		}

		/// <summary>
		/// One Right and one Down must each turn the camera by 3.75, in phi and in psi
		/// respectively.
		/// </summary>
		[Fact]
		public void ArrowKeysTurnTheThreeDViewByDegrees()
		{
			(Document doc, BFoil foil, ViewMap3D map) = View3D();
			double phi = map.Camera.Phi, psi = map.Camera.Psi;
			map.ProcessDialogKey(Keys.Right);
			map.ProcessDialogKey(Keys.Down);
			Assert.Equal(phi + 3.75, map.Camera.Phi, 6);
			Assert.Equal(psi + 3.75, map.Camera.Psi, 6);
		}

		/// <summary>
		/// A point over the box must rise to a height between 0 and 10, while a point beside it
		/// keeps z = 0.25.
		/// </summary>
		[Fact]
		public void TopPointRisesOntoAnObjectAndKeepsItsHeightOverEmptyGround()
		{
			(Document doc, BFoil foil, ViewMap3D map) = View3D();
			doc.Insert(Box(doc), foil);
			// The nodes left out of the intersection are computed once and used for both points.
			SceneNodeList excluded = ViewMap3D.GetExcludedSceneNodes(doc, map, new List<BFoil> { foil });
			Vector3 onBox = new Vector3(0, 0, 0), beside = new Vector3(5, 5, 0.25);
			// Both vectors are changed in place, and the results are read from onBox and beside
			// afterwards.
			ViewMap3D.GetTopInterSectionPoint(onBox, map, excluded);
			ViewMap3D.GetTopInterSectionPoint(beside, map, excluded);
			Assert.True(onBox.z > 0 && onBox.z < 10, "on the box: " + onBox);
			Assert.Equal(0.25, beside.z);
		}

		/// <summary>
		/// Replacing a material with red and then undoing must take the red back off the original
		/// material.
		/// </summary>
		[Fact]
		public void UndoRevertsAReplacedMaterial()
		{
			(Document doc, BFoil foil) = Doc();
			BMeshObject box = Box(doc);
			doc.Insert(box, foil);
			IMaterial material = SceneManager.CreateBaseMaterial();
			box.GetVisualizationObject().Material = material;
			IMaterial red = SceneManager.CreateBaseMaterial();
			red.BaseColor = new Color4(1, 0, 0);
			// material's red channel must be 1 after the replace, so the change is made to that
			// same object.
			doc.ReplaceMaterialOnBaseObject(box, material, red, new Vector3(), null, null, true, false);
			Assert.Equal(1, material.BaseColor.r);
			// Undo must take the red channel away from 1 again.
			doc.DocUndoManager.Undo();
			Assert.NotEqual(1, material.BaseColor.r);
		}

		/// <summary>
		/// The Delete button starts disabled, ticking a view point enables it, and clicking it
		/// removes that point, leaving only A.
		/// </summary>
		[Fact]
		public void TickingAViewPointEnablesDeleteWhichDropsIt()
		{
			ViewPointsData data = new ViewPointsData();
			data.ViewPoints.Add(new StringObjectPair("A", Guid.NewGuid()));
			data.ViewPoints.Add(new StringObjectPair("B", Guid.NewGuid()));
			ViewPointsDataPage page = new ViewPointsDataPage();
			page.SetDataReference(data);
			// A 3D view is made before the page is initialized; the values View3D returns are not
			// used.
			View3D();
			// The non-public init and update steps are called by reflection, in the same order as
			// RenderPage calls them.
			typeof(CyDialogPage).GetMethod("RaiseInit", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(page, new object[] { null, new CyInitDialogEventArgs(data) });
			typeof(CyDialogPage).GetMethod("DoUpdateDialogData", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(page, new object[] { false });
			TreeView tree = (TreeView)page.Controls.Find("treeViewPoints", true)[0];
			Button delete = (Button)page.Controls.Find("btnDelete", true)[0];
			Assert.False(delete.Enabled);
			// The second child of the first node is ticked; after Delete only A may remain, so
			// that child must stand for B.
			tree.Nodes[0].Nodes[1].Checked = true;
			Assert.True(delete.Enabled);
			delete.PerformClick();
			Assert.Equal(new[] { "A" }, data.ViewPoints.Cast<StringObjectPair>().Select(p => p.Key));
		}

		/// <summary>
		/// Reopening a view point that has a stored file name and pressing OK must close its
		/// dialog, without an overwrite question keeping it open.
		/// </summary>
		[Fact]
		public void ViewPointReopenedFromItsFoilClosesOnOkWithoutAskingToOverwriteItself()
		{
			Application.DocManager.NewDocument();
			Document doc = (Document)Application.DocList[Application.DocList.Count - 1];
			BViewPoint viewPoint = new BViewPoint(doc);
			viewPoint.Props.ObjectName = "Garden";
			viewPoint.RenderProps.FileName = System.IO.Path.Combine(Dir, "Garden.png");
			viewPoint.RenderProps.SizeUserDefined = true;
			doc.InsertInternally(viewPoint, Document.UndoMode.None);
			int oks = 0;

			// OK once, Cancel if the dialog is still open after; every message is answered No. The
			// page dialog is closed from its own queue, so that the messages its closing shows are answered too.
			Answering(() => viewPoint.ShowDialog(), dialog =>
			{
				// A page dialog gets OK the first time and Cancel after that, and oks counts how
				// often a page dialog came up.
				if (dialog is CyPageDialog)
				{
					DialogResult result = oks++ == 0 ? DialogResult.OK : DialogResult.Cancel;
					dialog.BeginInvoke(new Action(() => dialog.DialogResult = result));
				}
				else
					dialog.DialogResult = DialogResult.No;
			});

			// A question whether to overwrite itself, answered No, would keep the dialog open.
			Assert.Equal(1, oks);
		}

		/// <summary>
		/// After a full paint, a 10 by 10 partial paint and a 20 pixel pan, the vertical line must
		/// show at its new screen place and not at its old one.
		/// </summary>
		[Fact]
		public void PanAfterAPartialRepaintMovesTheWholePicture()
		{
			InView(false, (main, doc, map) =>
			{
				ViewMap2D plan = (ViewMap2D)map;
				// A vertical line much longer than the view crosses the window's vertical middle
				// at world x = 0.
				doc.Insert(Line(doc, 0, -1000, 0, 1000), map.ActiveFoil);
				System.Drawing.Rectangle all = plan.ViewForm.ClientRectangle;
				using (System.Drawing.Bitmap screen = new System.Drawing.Bitmap(all.Width, all.Height))
				using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(screen))
				{
					// A paint of the invalidated part, with the screen clipped to it as Windows Forms clips it.
					void Paint(System.Drawing.Rectangle part)
					{
						g.Clip = new System.Drawing.Region(part);
						plan.OnPaint(plan.ViewForm, new PaintEventArgs(g, part));
						g.ResetClip();
					}
					Paint(all);
					// This second paint covers only the top-left 10 by 10 pixels, before the pan.
					Paint(new System.Drawing.Rectangle(0, 0, 10, 10));
					plan.PanStepX(20, false);
					// A tiny paint draws the whole back buffer onto the unclipped screen.
					plan.OnPaint(plan.ViewForm, new PaintEventArgs(g, new System.Drawing.Rectangle(0, 0, 1, 1)));
					// The line is drawn where the panned view puts it, and no longer 20 pixels to the right.
					int x = plan.WCtoDC(new Vector3(0, 0, 0)).X, y = all.Height / 2;
					// The new place must be black and the place 20 pixels to the right, where the
					// line stood before the pan, must be white.
					Assert.Equal(System.Drawing.Color.Black.ToArgb(), screen.GetPixel(x, y).ToArgb());
					Assert.Equal(System.Drawing.Color.White.ToArgb(), screen.GetPixel(x + 20, y).ToArgb());
				}
			});
		}

		/// <summary>
		/// Cutting (0, 0) to (10, 0) into steps of 4 without z adjustment must give 0, 4 and 8, and
		/// end at 10 once.
		/// </summary>
		[Fact]
		public void SegmentsOfALineWithoutZAdjustmentEndAtTheLinesEnd()
		{
			(Document doc, BFoil foil) = Doc();
			Cad.CyMath.Geo3D.Poly3 segments = ViewMap3D.CreateSegments(null, new Cad.CyMath.Geo3D.Line3(new Vector3(0, 0, 0), new Vector3(10, 0, 0)), doc, 4, new SceneNodeList(), true, new SceneNodeList(), true, false, false);
			// 10 is not a multiple of 4, so the last segment is only 2 long and ends exactly at
			// 10.
			Assert.Equal(new[] { 0.0, 4, 8, 10 }, segments.Points.Select(p => p.x));
		}
	}
}
