/*
 * Tests of the context menus of the main window's views and of a 2D view control placed on a form
 * of its own. Each menu test runs inside InView, which shows a fresh main window, makes a new
 * document and gives the job a view map: the active 2D child, or a newly created 3D view.
 * RightClick feeds that map a right press and release and returns every entry of the menu it
 * fills, submenus included, so tests find entries by their resource text and click them. Entries
 * that open a dialog run through Answering, with callbacks such as ChooseLastFoil that set the
 * dialog's controls and its DialogResult. FrontBox supplies an element that has a front view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Cad.CyCore;
using Cad.CyCore.Graphics2D;
using Cad.CyCore.Hatchures;
using Cad.CyCore.Resources;
using Cad.CyCore.Tools;
using Cad.CyCore.V2D;
using Cad.CyGUI.Drawing;
using Cad.CyMath;
using Cad.CyMath.Collections;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using Cad.MiveTro;
using Cad.MiveTro.Graphics2D;
using Cad.MiveTro.V2D;
using Xunit;
using Application = Cad.CyCore.Application;

namespace Cad.Tests
{
	/// <summary>A polygon with a front view, as a plug-in's element would have one: no core object has.</summary>
	[Serializable]
	public class FrontBox : BasePoly, IFrontViewRepresentable
	{
		/// <summary>
		/// The edges of this rectangle run 4, 3, 4 and 3 in order, the values the numeric reshape
		/// test expects from its editors.
		/// </summary>
		public static readonly Poly3 Square = new Poly3(new[] { new Vector3(0, 0, 0), new Vector3(4, 0, 0), new Vector3(4, 3, 0), new Vector3(0, 3, 0) }, true);
		public FrontBox(Document doc) : base(doc, false, Square, new Filled2DProperties(typeof(BasePoly), 0), true, true) { }
		public List<FrontViewDisplayItem> GetDisplayList(ViewManFrontView viewMan)
		{
			// The front view is 4 wide and 2 high, the same box that DisplaySize gives from
			// (0,0,0) to (4,2,0).
			Poly2 front = new Poly2(new[] { new Vector2(0, 0), new Vector2(4, 0), new Vector2(4, 2), new Vector2(0, 2) }, true);
			return new List<FrontViewDisplayItem> { new FrontViewDisplayItem(new V2DPolygon(front, new HatchFillProperties(), new LineProperties(), V2DObjectBehaviorFlags.Visible)) };
		}
		public BBox3 DisplaySize => new BBox3(new Vector3(0, 0, 0), new Vector3(4, 2, 0));
		public List<MeasureDisplayItem> MeasureDisplayList => null;
		public BaseObject InsertionObject { get; set; }
		public string PlaneName => "Front";
		public BViewFront2D ViewFoil { get; set; }
		public Vector3List AnchorPoints => new Vector3List();
		public Line3List MeasureIntersectionLines => new Line3List();
	}

	public partial class CadJobTests
	{
		/// <summary>The README's host of the 2D view control, which lets the test see its view map.</summary>
		private class Plan : View2DControl
		{
			/// <summary>
			/// Exposes the control's view map read-only, so the test can look up the objects the
			/// control shows and convert world coordinates to device coordinates.
			/// </summary>
			public ViewMap2D Map => viewMap;
		}

		/// <summary>Runs job on a view of the real main window, which stands in for the fake meanwhile.</summary>
		private static void InView(bool view3D, Action<MainForm, Document, IViewMap> job)
		{
			using (MainForm main = new MainForm())
				WithMDIParent(main, () =>
				{
					main.Show();
					Application.DocManager.NewDocument();
					Document doc = Application.ActiveDocument;
					// A 3D view is created here with its own ViewMan3D; in 2D the active MDI child
					// after the new document was made is used instead.
					IView view = view3D ? main.CreateView(doc, new ViewMan3D(doc), null, false) : (IView)main.ActiveMdiChild;
					job(main, doc, view.ViewMap);
				});
		}

		/// <summary>A right click into the view: the entries of the context menu that the view map fills.</summary>
		private static List<ToolStripItem> RightClick(IViewMap map)
		{
			ContextMenuStrip menu = new ContextMenuStrip();
			// A single right-button click at device point (20,20), with no wheel delta.
			MouseEventArgs right = new MouseEventArgs(MouseButtons.Right, 1, 20, 20, 0);
			// The map is given the press before the release, in the order a real click delivers
			// them, and the release gets the menu to fill.
			map.OnMouseDown(map.ViewForm, right);
			map.OnMouseUp(map.ViewForm, right, menu);
			List<ToolStripItem> items = new List<ToolStripItem>();
			// Walks the drop-downs of menu items recursively, so nested entries are found too;
			// each entry comes before the entries beneath it.
			void Add(ToolStripItemCollection list)
			{
				foreach (ToolStripItem item in list)
				{
					items.Add(item);
					if (item is ToolStripMenuItem sub)
						Add(sub.DropDownItems);
				}
			}
			Add(menu.Items);
			return items;
		}

		[Fact]
		public void ContextMenuReshapesAReshapeableObjectByNumbers()
		{
			InView(false, (main, doc, map) =>
			{
				BasePoly poly = new BasePoly(doc, false, FrontBox.Square, new Filled2DProperties(typeof(BasePoly), 0), true, true);
				doc.Insert(poly, map.ActiveFoil);
				doc.SelectObject(poly, true);
				// Single also fails if the entry is missing or listed twice, so this checks that
				// the menu offers it exactly once.
				RightClick(map).Single(i => i.Text == Strings.mnuReshapeNumeric).PerformClick();
				Assert.IsType<ToolReshapeObjectNumeric>(doc.ToolStack.Peek());
				double[] lengths = map.ViewForm.Controls.OfType<NumericReshapeToolEditor>().Select(e => e.Value).ToArray();
				// (0,0)→(4,0) gives 4, (4,0)→(4,3) gives 3, and so on around the square, taken in
				// the order the editors sit in the view form's controls.
				Assert.Equal(new double[] { 4, 3, 4, 3 }, lengths);
			});
		}

		[Fact]
		public void ContextMenuOpensTheFrontViewOfAnObjectThatHasOne()
		{
			InView(false, (main, doc, map) =>
			{
				BaseLine line = Line(doc, 0, 0, 1, 0);
				FrontBox box = new FrontBox(doc);
				doc.Insert(line, map.ActiveFoil);
				doc.Insert(box, map.ActiveFoil);
				doc.SelectObject(line, true);
				// A plain line offers no front-view entry; only after the box is selected must the
				// entry appear.
				Assert.DoesNotContain(RightClick(map), i => i.Text == Strings.mnuOpenFrontView);
				doc.SelectObject(box, true);
				RightClick(map).Single(i => i.Text == Strings.mnuOpenFrontView).PerformClick();
				// Every MDI child is cast to IView, and exactly one of them must show a front view
				// map.
				FrontViewMap2D front = main.MdiChildren.Select(f => ((IView)f).ViewMap).OfType<FrontViewMap2D>().Single();
				Assert.NotEmpty(front.ViewMan2D.ObjectV2DDictionary);
			});
		}

		[Fact]
		public void The3DViewsContextMenuLoadsObjectsAndOpensFrontViews()
		{
			InView(true, (main, doc, map) =>
			{
				// This entry is looked up by its resource key, not through a Strings property.
				Assert.Contains(RightClick(map), i => i.Text == ResourceHelper.GetString("mnuLoadObject"));
				FrontBox box = new FrontBox(doc);
				doc.Insert(box, map.ActiveFoil);
				doc.SelectObject(box, true);
				RightClick(map).Single(i => i.Text == Strings.mnuOpenFrontView).PerformClick();
				Assert.Single(main.MdiChildren.Select(f => ((IView)f).ViewMap).OfType<FrontViewMap2D>());
			});
		}

		/// <summary>A selected line in the first view, a second view open: the line and the second view's own foil.</summary>
		private static (BaseLine, BView) SelectedLineAndSecondView(MainForm main, Document doc, IViewMap map)
		{
			BaseLine line = Line(doc, 0, 0, 1, 0);
			doc.Insert(line, map.ActiveFoil);
			doc.SelectObject(line, true);
			Application.DocManager.New2DView();
			// The view opened just before is taken as the last MDI child.
			return (line, ((IView)main.MdiChildren.Last()).ViewMap.ViewFoil);
		}

		/// <summary>Picks the last foil of the foil dialog's list (the newest view's) and accepts.</summary>
		private static void ChooseLastFoil(Form dialog)
		{
			ListBox list = dialog.Controls.OfType<ListBox>().Single();
			list.SelectedIndex = list.Items.Count - 1;
			dialog.DialogResult = DialogResult.OK;
		}

		[Fact]
		public void ContextMenuCopiesTheSelectionOntoTheChosenFoilInOneUndoStep()
		{
			InView(false, (main, doc, map) =>
			{
				(BaseLine line, BView target) = SelectedLineAndSecondView(main, doc, map);
				Answering(RightClick(map).Single(i => i.Text == Strings.mnuCopySelectionToFoil).PerformClick, ChooseLastFoil);
				// The target foil must hold exactly one line, and it must not be the original,
				// which shows a copy was made rather than a move.
				Assert.NotSame(line, Assert.IsType<BaseLine>(Assert.Single(target.BaseObjectList.Cast<object>())));
				// One undo removes the copy, so copying counts as a single undo step.
				doc.DocUndoManager.Undo();
				Assert.Empty(target.BaseObjectList.Cast<object>());
			});
		}

		[Fact]
		public void ContextMenusFoilChangeMovesTheSelectionOntoTheChosenFoilInOneUndoStep()
		{
			InView(false, (main, doc, map) =>
			{
				(BaseLine line, BView target) = SelectedLineAndSecondView(main, doc, map);
				Answering(RightClick(map).Single(i => i.Text == Strings.mnuChangeObjectFoilDialog).PerformClick, ChooseLastFoil);
				Assert.Same(target, line.Foil);
				doc.DocUndoManager.Undo();
				// One undo puts the line back on the first view's active foil.
				Assert.Same(map.ActiveFoil, line.Foil);
			});
		}

		[Fact]
		public void PrintingSequenceOrdersTheViewsFoilsAndIsUsed()
		{
			InView(false, (main, doc, map) =>
			{
				Answering(RightClick(map).Single(i => i.Text == Strings.strPrintSequence).PerformClick, dialog =>
				{
					// Selects the second entry, clicks the first panel button with that label,
					// ticks the only check box and accepts; the asserts below expect the active
					// foil, the internal foil and the view's foil in that order, with the sequence
					// switched on.
					dialog.Controls.OfType<ListBox>().Single().SelectedIndex = 1;
					dialog.Controls.OfType<FlowLayoutPanel>().SelectMany(p => p.Controls.OfType<Button>()).First(b => b.Text == "\u25B2").PerformClick();
					dialog.Controls.OfType<CheckBox>().Single().Checked = true;
					dialog.DialogResult = DialogResult.OK;
				});
				ViewMan2D viewMan = ((ViewMap2D)map).ViewMan2D;
				// The document group must hold exactly one internal foil.
				BFoil internalFoil = doc.DocumentGroup.BaseObjectList.OfType<BFoilInternal>().Single();
				Assert.Equal(new[] { map.ActiveFoil, internalFoil, map.ViewFoil }, viewMan.PrintFoilSequence);
				Assert.True(viewMan.UsePrintingSequence);
			});
		}

		[Fact]
		public void View2DControlShowsTheObjectsOfItsDocumentOnAnotherForm()
		{
			// The README's example, with the test's look into the control.
			Plan plan = new Plan { Dock = DockStyle.Fill };
			BaseLine line = null;
			// The line exists only once Loaded has run, so the assertion after Show relies on that
			// event having fired by then.
			plan.Loaded += (s, e) =>
			{
				// The line runs from (0,0) to (3,4), 5 long; its midpoint (1.5,2), checked below,
				// must land inside the 480×360 client area after ZoomAll.
				line = new BaseLine(plan.Document, false, new Vector3(0, 0, 0), new Vector3(3, 4, 0), new Line2DProperties(typeof(BaseLine), 0), true);
				plan.Insert(line);
				plan.ZoomAll();
			};
			using (Form form = new Form { ClientSize = new System.Drawing.Size(480, 360) })
			{
				form.Controls.Add(plan);
				form.Show();
				Assert.True(plan.Map.ViewMan2D.ObjectV2DDictionary.ContainsKey(line));
				System.Drawing.Point p = plan.Map.WCtoDC(new Vector3(1.5, 2, 0));
				Assert.True(plan.ClientRectangle.Contains(p), p + " lies outside the control");
			}
		}
	}
}
