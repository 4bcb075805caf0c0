/*
 * Tests what tools do besides drawing: removing the temporary buttons they added, regrouping a
 * right-click menu, closing a polygon, dividing a sweep segment and showing its 3D preview.
 * Further tests cover an arc guide along an ellipse, the mirror axis picked in a shifted view,
 * guides turned through their data and through undo, and the text label's anchor cycle. Small
 * nested subclasses open protected members, such as TransferPoint and AddTemporaryHowButton, so
 * that a test can click points one at a time and check the result each click returns.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Cad.CyCore;
using Cad.CyCore.Guides;
using Cad.CyCore.Text;
using Cad.CyCore.Tools;
using Cad.CyCore.UndoRedo;
using Cad.CyGUI;
using Cad.CyGUI.Drawing;
using Cad.CyMath;
using Cad.CyVisu.Public;
using Cad.PlugIns.SolidConstruction.Tools;
using Xunit;

namespace Cad.Tests
{
	/// <summary>The tools' own jobs: their buttons, their right-click menu and the closed polygon.</summary>
	public partial class CadJobTests
	{
		/// <summary>A plain tool that shows buttons of its own, as tools with extra steps do.</summary>
		private class ButtonTool : Tool
		{
			public ButtonTool(Document doc, BFoil foil) : base(doc, foil, "", null, ExclusiveMode.Exclusive) { }
			/// <summary>
			/// Each call adds a button with a fresh Guid, so three calls give three distinct
			/// buttons.
			/// </summary>
			public void AddButton() { AddTemporaryHowButton(new ButtonDescriptor(Guid.NewGuid())); }
		}

		/// <summary>A closed polygon tool clicked point by point.</summary>
		private class ClosedPolygonTool : ToolPolygon
		{
			/// <summary>
			/// PolyType.Closed is what lets a click back on the first point finish the polygon, as
			/// the closed polygon test checks.
			/// </summary>
			public ClosedPolygonTool(Document doc, BFoil foil) : base(doc, foil, "", null, ExclusiveMode.Exclusive, PolyType.Closed) { }
			public Result Click(double x, double y) { return TransferPoint(new Vector3(x, y, 0)); }
			/// <summary>
			/// Overridden to do nothing, so the tool builds no options control.
			/// </summary>
			protected override void CreateOptionsControl() { }
		}

		/// <summary>The plug-in's "Sweep solid" tool, clicked point by point.</summary>
		private class SweepTool : SolidToolFree
		{
			public SweepTool(Document doc, BFoil foil) : base(doc, foil, false, false) { }
			public Result Click(double x, double y) { return TransferPoint(new Vector3(x, y, 0)); }
		}

		/// <summary>
		/// Showing three buttons and then removing them all must call RemoveTemporaryHowButton on
		/// the main window three times.
		/// </summary>
		[Fact]
		public void ToolRemovesEveryButtonItShowed()
		{
			(Document doc, BFoil foil) = Doc();
			int removed = 0;
			// The main window given to the tool counts each RemoveTemporaryHowButton call and
			// answers every call with null.
			WithMDIParent(Fake.Of<IMDIParent>(c => { if (c.MethodName == "RemoveTemporaryHowButton") removed++; return null; }), () =>
			{
				ButtonTool tool = new ButtonTool(doc, foil);
				tool.AddButton();
				tool.AddButton();
				tool.AddButton();
				tool.RemoveAllTemporaryHowButtons();
			});
			Assert.Equal(3, removed);
		}

		[Fact]
		public void ToolsRightClickMenuPutsTheViewEntriesUnderViewAndKeepsEverySelectionEntry()
		{
			(Document doc, BFoil foil) = Doc();
			// As a 2D view hands it over with a selection: its entries in a first item, a separator, the selection's entries.
			ContextMenuStrip menu = new ContextMenuStrip();
			ToolStripMenuItem view = new ToolStripMenuItem("First");
			view.DropDownItems.Add("Zoom");
			view.DropDownItems.Add("Pan");
			menu.Items.Add(view);
			menu.Items.Add(new ToolStripSeparator());
			menu.Items.Add("Cut");
			menu.Items.Add("Copy");
			// A right mouse-up hands the menu to the tool, and the asserts below read how it
			// regrouped the entries.
			new ButtonTool(doc, foil).OnMouseUp(null, new MouseEventArgs(MouseButtons.Right, 1, 0, 0, 0), null, menu);
			// Returns the texts under the top-level item with that text; Single fails if that item
			// is missing or appears twice.
			string[] Entries(string text) =>
				menu.Items.OfType<ToolStripMenuItem>().Single(i => i.Text == text).DropDownItems.Cast<ToolStripItem>().Select(i => i.Text).ToArray();
			Assert.Equal(new[] { "Zoom", "Pan" }, Entries(Cad.CyCore.Resources.Strings.mnuToolView));
			Assert.Equal(new[] { "Cut", "Copy" }, Entries(Cad.CyCore.Resources.Strings.mnuToolSelection));
		}

		/// <summary>
		/// Clicking (0, 0), (4, 0), (4, 3) and (0, 0) again must close the triangle at its start
		/// and keep three corners, not four.
		/// </summary>
		[Fact]
		public void ClosedPolygonFinishedOnItsStartHoldsEachCornerOnceAndIsValid()
		{
			(Document doc, BFoil foil) = Doc();
			ClosedPolygonTool tool = new ClosedPolygonTool(doc, foil);
			Assert.Equal(Tool.Result.GoOn, tool.Click(0, 0));
			Assert.Equal(Tool.Result.GoOn, tool.Click(4, 0));
			Assert.Equal(Tool.Result.GoOn, tool.Click(4, 3));
			// The click back on the start must return Done instead of adding a fourth point.
			Assert.Equal(Tool.Result.Done, tool.Click(0, 0));
			Assert.Equal(3, tool.Poly.PointCount);
			Assert.True(tool.Poly.IsValid);
		}

		/// <summary>
		/// A segment from 0 to 3 divided in steps of 1 must give the points 0, 1, 2 and 3, with 3
		/// only once.
		/// </summary>
		[Fact]
		public void SweepToolDividesASegmentOfWholeStepsWithoutRepeatingItsEnd()
		{
			InView(true, (main, doc, map) =>
			{
				SweepTool tool = new SweepTool(doc, map.ActiveFoil);
				tool.Click(0, 0);
				// The segment dialog as it opens: divide, by steps of 1.
				Answering(() => tool.Click(3, 0), dialog => dialog.DialogResult = DialogResult.OK);
				// The end 3 lies a whole number of steps from 0, so dividing the segment ends
				// exactly on it, and it must still appear once.
				Assert.Equal(new[] { 0.0, 1, 2, 3 }, tool.Poly.Points.Select(p => p.x));
			});
		}

		/// <summary>
		/// Moving the cursor to (3, 0) after the first click must give the 3D cursor at least one
		/// child with non-empty bounds.
		/// </summary>
		[Fact]
		public void SweepToolShowsTheSweptPreviewInThe3DView()
		{
			InView(true, (main, doc, map) =>
			{
				SweepTool tool = new SweepTool(doc, map.ActiveFoil);
				tool.Click(0, 0);
				// The current point is set in place rather than clicked, so no second point is
				// added to the path.
				tool.CurrentPoint.CopyValuesFrom(new Vector3(3, 0, 0));
				tool.UpdateAllViews(ViewUpdateReason.ReplaceCursor);
				// The 3D cursor is drawn into the map directly, and Cursor3D is read only after
				// this call.
				tool.Cursor.Draw3D((IViewMapGeo)map, tool.CurrentPoint);
				ISceneNode cursor = tool.Cursor.Cursor3D;
				Assert.Contains(Enumerable.Range(0, cursor.ChildCount).Select(cursor.GetChild), node => !node.WorldBounds.Empty);
			});
		}

		/// <summary>The guide tools' arc along an ellipse ("Ellipse 3"), clicked point by point: center, corner, start.</summary>
		private class EllipseArcGuideTool : GuideArcTool
		{
			public EllipseArcGuideTool(Document doc, BFoil foil) : base(doc, foil, "", 3, ToolArc.ArcType.ThreePointsRadius, false) { }
			public Result Click(double x, double y) { return TransferPoint(new Vector3(x, y, 0)); }
		}

		/// <summary>
		/// With center (0, 0) and corner (4, 2) the ellipse has radii 4 and 2, so both guide ends
		/// must fit x²/16 + y²/4 = 1 within 0.02.
		/// </summary>
		[Fact]
		public void ArcGuideAlongAnEllipseHasBothEndsOnTheEllipse()
		{
			InView(false, (main, doc, map) =>
			{
				EllipseArcGuideTool tool = new EllipseArcGuideTool(doc, map.ActiveFoil);
				// Radii 4 and 2 from the corner, which is the end; the start lies outside, just below the x axis.
				tool.Click(0, 0);
				tool.Click(4, 2);
				// (6, -0.5) gives 36/16 + 0.25/4 = 2.3125, well over 1, so this start must end up
				// moved onto the ellipse.
				tool.Click(6, -0.5);
				// Single also checks that the three clicks made exactly one guide.
				BGuide guide = doc.FindBaseObjectsByType<BGuide>(true, null, false).Single();
				foreach (Vector3 p in new[] { guide.StartPoint, guide.EndPoint })
					Assert.True(Math.Abs(p.x * p.x / 16 + p.y * p.y / 4 - 1) < 0.02, p + " lies off the ellipse");
			});
		}

		/// <summary>The mirror axis that the mirror tool's cursor picks for a 4 x 2 rectangle drawn in a 2D view whose coordinates are the world's moved by shift.</summary>
		private static Vector3 MirrorAxisPicked(Vector3 shift, Vector3 pointer)
		{
			(Document doc, BFoil foil) = Doc();
			IView view = View(doc, foil);
			// The view's coordinates are the world's shifted by shift; the plain case passes a
			// zero shift.
			ViewMap2D map = new ViewMap2D(view, new ViewMan2D(doc, Matrix4.Translation(shift)));
			map.ViewFoil = new BView2D(view, doc, "View", new WorkingPlane("View"));
			Cad.CyMath.Geo3D.Poly3 outline = new Cad.CyMath.Geo3D.Poly3(new[] { new Vector3(0, 0, 0), new Vector3(4, 0, 0), new Vector3(4, 2, 0), new Vector3(0, 2, 0) }, true);
			var rectangle = new Cad.CyCore.Graphics2D.BasePoly(doc, true, outline, new Cad.CyCore.Graphics2D.Filled2DProperties(typeof(Cad.CyCore.Graphics2D.BasePoly), 0), true, true);
			// Inserted without undo and then selected, so the mirror tool has the rectangle to
			// work on.
			doc.InsertExclusively(rectangle, map, Document.UndoMode.None);
			doc.SelectObject(rectangle, true);
			ToolMirror tool = new ToolMirror(map, doc, foil, null, false, false);
			// The cursor is drawn onto a throwaway 100 by 100 bitmap, only so that it picks an
			// axis; the picture itself is never checked.
			using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(100, 100))
			using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
				tool.Cursor.Draw(graphics, map, pointer);
			// Axis is read once the cursor has been drawn at pointer.
			return tool.Axis;
		}

		/// <summary>
		/// The pointer at (2, 4), 3 above the middle (2, 1) of the 4 x 2 rectangle, must pick the
		/// same axis whether or not the view is shifted by 5 in x.
		/// </summary>
		[Fact]
		public void MirrorCursorInAMovedViewPicksTheAxisItPicksInAPlainOne()
		{
			// The pointer 3 above the rectangle's middle (2, 1), in a plain view and in one moved by 5, as a section view is.
			Vector3 plain = MirrorAxisPicked(new Vector3(0, 0, 0), new Vector3(2, 4, 0));
			Vector3 moved = MirrorAxisPicked(new Vector3(5, 0, 0), new Vector3(2, 4, 0));
			Near(plain, moved);
		}

		/// <summary>
		/// After a 45 degree angle is applied through their data, the angular guide must stay on y
		/// = x and the rectangle guide must turn about its middle (2, 1).
		/// </summary>
		[Fact]
		public void GuidesGivenAnotherAngleInTheirDialogTurnAboutAPointOfTheirOwn()
		{
			InView(false, (main, doc, map) =>
			{
				// A bounded angular guide along y = x, its second click (2, 1) off the line; a rectangle guide around (2, 1).
				BGuide angular = new BGuide(doc, false, GuideType.Line, GuideLineExtensionType.Range, GuideLineType.Angular, new GuideProperties(), new Vector3(0, 0, 0), new Vector3(2, 2, 0));
				// (2, 1) is off the line y = x, so a turn about it would carry the guide away from
				// (1.5, 1.5).
				angular.CenterPoint.CopyValuesFrom(new Vector3(2, 1, 0));
				// The corners (1, 0) and (3, 2) have their middle at (2, 1), the point the
				// midpoint check expects after the turn.
				BGuide rect = new BGuide(doc, false, GuideType.Rectangle, new GuideProperties(), new Vector3(1, 0, 0), new Vector3(3, 2, 0));
				foreach (BGuide guide in new[] { angular, rect })
				{
					doc.Insert(guide, map.ActiveFoil);
					// The angle is changed in the GuideProperties of the object's data list, and
					// the list is then applied back with ApplyDataToObject.
					System.Collections.IList data = guide.GetDataFromObject(true);
					data.OfType<GuideProperties>().Single().Angle = Math.PI / 4;
					guide.ApplyDataToObject(data, null);
				}
				// (1.5, 1.5) lies on y = x, so a distance below 1e-9 means the turned guide still
				// runs along that line.
				Assert.True(new Cad.CyMath.Geo3D.Line3(angular.StartPoint, angular.EndPoint).GetDistanceTo(new Vector3(1.5, 1.5, 0)) < 1e-9, "the angular guide left its line");
				Near(new Vector3(2, 1, 0), rect.StartPoint.MidPoint(rect.EndPoint));
			});
		}

		/// <summary>
		/// A guide rotated while a Rotated undo entry is open must return to (1, 1) to (3, 1) on
		/// Undo.
		/// </summary>
		[Fact]
		public void GuideTurnedIntoAnOpenUndoEntryTurnsBackOnUndo()
		{
			(Document doc, BFoil foil) = Doc();
			BGuide guide = new BGuide(doc, false, GuideType.Line, GuideLineExtensionType.Infinite, GuideLineType.UserDefined, new GuideProperties(), new Vector3(1, 1, 0), new Vector3(3, 1, 0));
			doc.Insert(guide, foil);
			// A quarter turn about the guide's middle (2, 1); the same event data is given to the
			// undo entry and used for the turn itself.
			BaseObjectEventDataRotated turn = new BaseObjectEventDataRotated(new Vector3(2, 1, 0), Vector3.unitZ, Math.PI / 2);
			doc.DocUndoManager.OpenEntry(UndoManager.UndoType.Rotated, "turn", turn);
			guide.Rotate(turn.Center, turn.Axis, turn.Angle, true);
			doc.DocUndoManager.CloseEntry();
			// The turn moved the ends to (2, 0) and (2, 2), so Undo must bring both back to y = 1.
			doc.DocUndoManager.Undo();
			Near(new Vector3(1, 1, 0), guide.StartPoint);
			Near(new Vector3(3, 1, 0), guide.EndPoint);
		}

		/// <summary>
		/// A guide turned a quarter in its dialog must keep both ends at x = 2 when the
		/// assign-properties tool then fires AppliedData on it.
		/// </summary>
		[Fact]
		public void GuideTurnedInItsDialogIsNotTurnedAgainWhenPropertiesAreAssignedToIt()
		{
			InView(false, (main, doc, map) =>
			{
				BGuide guide = new BGuide(doc, false, GuideType.Line, GuideLineExtensionType.Infinite, GuideLineType.UserDefined, new GuideProperties(), new Vector3(1, 1, 0), new Vector3(3, 1, 0));
				doc.Insert(guide, map.ActiveFoil);
				System.Collections.IList data = guide.GetDataFromObject(true);
				data.OfType<GuideProperties>().Single().Angle = Math.PI / 2;
				// The quarter turn about (2, 1) puts both ends at x = 2; a second quarter turn
				// would carry them back to y = 1, off x = 2.
				guide.ApplyDataToObject(data, null);
				// The assign-properties tool, which hands on no angle here, tells each target that it took its properties.
				guide.FireAppliedData(new AppliedDataEventArgs(guide.Properties, null));
				Assert.Equal(2, guide.StartPoint.x, 9);
				Assert.Equal(2, guide.EndPoint.x, 9);
			});
		}

		/// <summary>
		/// Nine ToggleInputMode calls starting from Left/Top must visit nine different anchors and
		/// end back at Left/Top.
		/// </summary>
		[Fact]
		public void TextLabelsInputModeStepsThroughAllNineAnchorsAndBack()
		{
			(Document doc, BFoil foil) = Doc();
			// The how-line click must push a TextLabelTool onto the tool stack, and the loop
			// changes that tool's text data.
			TextLabelTool.OnTextLabelHowLineClick(GraphicView(doc, foil));
			TextData data = Assert.IsType<TextLabelTool>(doc.ToolStack.Peek()).TextProps.TextData;
			(HAlignment, VAlignment) before = (data.HAlign, data.VAlign);
			data.HAlign = HAlignment.Left;
			data.VAlign = VAlignment.Top;
			// Collects the pairs seen; any repeated pair leaves the count below nine.
			var anchors = new System.Collections.Generic.HashSet<(HAlignment, VAlignment)>();
			for (int i = 0; i < 9; i++)
			{
				anchors.Add((data.HAlign, data.VAlign));
				doc.ToolStack.Peek().ToggleInputMode();
			}
			(HAlignment, VAlignment) after = (data.HAlign, data.VAlign);
			(data.HAlign, data.VAlign) = before;
			Assert.Equal(9, anchors.Count);
			Assert.Equal((HAlignment.Left, VAlignment.Top), after);
		}
	}
}
