/*
 * Tests editing jobs on swept solids and lines: grouping and ungrouping with undo and redo, the
 * Delete shortcut, cloning, moving and rotating with a save and reload, the drag origin, the
 * segment dialog, and assigning properties. Sweep builds a BaseSolidConstructionPath from
 * consecutive point pairs and inserts it. PathStart and FacesCentre read back where a solid
 * stands, from its path or from its faces, so tests can compare positions before and after an edit
 * or a reload. Several tests reach non-public members by reflection to run the code the user
 * interface would run.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Cad.CyAEC.Elements.PathConstruction;
using Cad.CyCore;
using Cad.CyCore.Collections;
using Cad.CyCore.Editing.AssignProperties;
using Cad.CyCore.Resources;
using Cad.CyCore.Serialization;
using Cad.CyCore.Settings;
using Cad.CyCore.Tools;
using Cad.CyGUI.Base;
using Cad.CyMath;
using Cad.CyMath.Collections;
using Cad.CyMath.Geo3D;
using Cad.CyUtil.Configuration;
using Cad.MiveTro;
using Cad.MiveTro.PlugIn;
using Cad.PlugIns.SolidConstruction.Tools;
using Xunit;

namespace Cad.Tests
{
	/// <summary>Editing: selection of plug-in objects, group and ungroup, the Delete key, and the swept solid.</summary>
	public partial class CadJobTests
	{
		/// <summary>A solid swept along the points, inserted as the sweep tool does.</summary>
		private static BaseSolidConstructionPath Sweep(Document doc, BFoil foil, params Vector3[] points)
		{
			// The path starts as an empty Line3List that the loop fills.
			PathConstructionProperties props = new PathConstructionProperties(typeof(BaseSolidConstructionPath), 0) { Path = new Line3List() };
			// One segment per consecutive pair: two points give one segment, three give two, and
			// fewer than two leave the path empty.
			for (int i = 0; i + 1 < points.Length; i++)
				props.Path.Add(new Line3(points[i], points[i + 1]));
			BaseSolidConstructionPath solid = new BaseSolidConstructionPath(doc, new BasePropertiesCollList { props });
			// Geometry is built before insertion, so the inserted solid already has faces, which
			// FacesCentre and saving rely on.
			solid.ConstructSolidGeometry();
			doc.Insert(solid, foil);
			return solid;
		}

		private static Vector3 PathStart(BaseObject solid)
		{
			// Reads the start of the first segment from the path properties, not from the faces,
			// so it follows moves applied to the path itself.
			return ((PathConstructionProperties)solid.Properties.GetTypedObject(typeof(PathConstructionProperties))).Path[0].p1;
		}

		/// <summary>The centre of the solid's faces.</summary>
		private static Vector3 FacesCentre(BConstructionalElement solid)
		{
			// The box grows over every point of every contour of every face; its centre is the box
			// centre, not an area-weighted centroid.
			BBox3 box = new BBox3();
			foreach (Poly3Ex face in solid.FacesPolys)
				foreach (Poly3 contour in face.Contours)
					foreach (Vector3 v in contour.Points)
						box.Add(v);
			return box.GetCenter();
		}

		[Fact]
		public void GroupAndUngroupOfSweptSolidsUndo()
		{
			(Document doc, BFoil foil) = Doc();
			BaseSolidConstructionPath a = Sweep(doc, foil, new Vector3(0, 0, 0), new Vector3(4, 0, 0));
			BaseSolidConstructionPath b = Sweep(doc, foil, new Vector3(0, 2, 0), new Vector3(4, 2, 0));
			IView view = GraphicView(doc, foil);
			doc.SelectObjects(new SelectionList { new Selection(a), new Selection(b) }, true);
			doc.GroupSelectedObjects(view);
			Assert.True(a.Group != null && a.Group == b.Group);
			// Undoing the group must clear a's group.
			doc.DocUndoManager.Undo();
			Assert.Null(a.Group);
			// Grouping again without a new SelectObjects call relies on the selection the undo
			// left in place.
			doc.GroupSelectedObjects(view);
			doc.UngroupSelectedObjects(view);
			Assert.True(a.Group == null && b.Group == null);
			// Undoing the ungroup must restore a shared group for a and b.
			doc.DocUndoManager.Undo();
			Assert.True(a.Group != null && a.Group == b.Group);
		}

		[Fact]
		public void GroupsRedoneAndUngroupsRedoneLeaveTheGroupsMadeAlsoInTheSavedFile()
		{
			(Document doc, BFoil foil) = Doc();
			BaseSolidConstructionPath a = Sweep(doc, foil, new Vector3(0, 0, 0), new Vector3(4, 0, 0));
			BaseSolidConstructionPath b = Sweep(doc, foil, new Vector3(0, 2, 0), new Vector3(4, 2, 0));
			BaseSolidConstructionPath c = Sweep(doc, foil, new Vector3(0, 4, 0), new Vector3(4, 4, 0));
			IView view = GraphicView(doc, foil);
			doc.SelectObjects(new SelectionList { new Selection(a), new Selection(b) }, true);
			doc.GroupSelectedObjects(view);
			// a is already in the group with b, so grouping a with c nests that group inside a new
			// outer group with c.
			doc.SelectObjects(new SelectionList { new Selection(a), new Selection(c) }, true);
			doc.GroupSelectedObjects(view);
			// Trace: undo outer, undo inner, redo inner, redo outer, undo outer, redo outer, which
			// ends with both groups in place again.
			foreach (bool undo in new[] { true, true, false, false, true, false })
				if (undo) doc.DocUndoManager.Undo(); else doc.DocUndoManager.Redo();
			// The outer group holds c and the inner group of a and b, both in the foil.
			Assert.True(a.Group == c.Group && a.Group.BaseObjectList.OfType<BGroup>().Single().BaseObjectList.Contains(b));
			// Both the outer and the inner group must be listed in the foil's own object list.
			Assert.Equal(2, foil.BaseObjectList.OfType<BGroup>().Count());
			// Selecting c selects the outer group; ungrouping it, then undo and redo, must leave
			// only the inner group of a and b.
			doc.SelectObject(c, true);
			doc.UngroupSelectedObjects(view);
			doc.DocUndoManager.Undo();
			doc.DocUndoManager.Redo();
			string file = Path.Combine(Dir, "groups.cvp");
			Assert.True(new DocumentWriter().Write(doc, file, false));
			Document loaded = new DocumentLoader().Load(file, new EventHandlerList());
			// The reloaded document must hold a single group, and a and b, found by their GUIDs,
			// must both belong to it.
			BGroup group = loaded.FindBaseObjectsByType<BGroup>(true, null, false).Single();
			Assert.True(loaded.FindBaseObjectByGuid(a.ObjectGuid).Group == group && loaded.FindBaseObjectByGuid(b.ObjectGuid).Group == group);
		}

		[Fact]
		public void SweptSolidIsSelectableWhenTheDefaultsAreReadAfterThePlugInRegisteredIt()
		{
			// The start's order: the plug-in registers its type, then the defaults are read (no configuration).
			new DalraVelHost().RegisterBaseObjectType(Strings.strCatGraphics3D, typeof(BaseSolidConstructionPath), "Sweep solid");
			// The type is registered before the defaults are read; reading defaults first would
			// build the selectable list without it.
			SelectionSettings settings = new SelectionSettings();
			// A null category makes ReadDefaults fall back to its built-in defaults.
			settings.ReadDefaults(new CyDialogDefaultsEventArgs((CyConfigCategory)null));
			(Document doc, BFoil foil) = Doc();
			Assert.True(new ObjectDetectionArgs(settings.SelectableObjectsList).Matches(Sweep(doc, foil, new Vector3(0, 0, 0), new Vector3(4, 0, 0))));
		}

		[Fact]
		public void DeleteKeyDeletesTheSelectionAndUndoBringsItBack()
		{
			(Document doc, BFoil foil) = Doc();
			BaseSolidConstructionPath solid = Sweep(doc, foil, new Vector3(0, 0, 0), new Vector3(4, 0, 0));
			// Running the private setup on a new MainForm is what fills
			// ViewMapGeo.RegisteredShortcuts with the Delete entry read below.
			typeof(MainForm).GetMethod("InitializeEditTools", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(new MainForm(), null);
			doc.SelectObject(solid, true);
			// Calls the Delete handler as the key press would, with the shortcut menu ID and a
			// view of the solid's foil.
			ViewMapGeo.RegisteredShortcuts[Keys.Delete].ToolClickHandler(GraphicView(doc, foil), ViewMapGeo.RegisteredShortcutMenuID);
			Assert.DoesNotContain(solid, foil.BaseObjectList.Cast<object>());
			doc.DocUndoManager.Undo();
			Assert.Contains(solid, foil.BaseObjectList.Cast<object>());
		}

		[Fact]
		public void CopyOfASweptSolidIsASeparateObject()
		{
			(Document doc, BFoil foil) = Doc();
			BaseSolidConstructionPath solid = Sweep(doc, foil, new Vector3(0, 0, 0), new Vector3(4, 0, 0));
			// Clone must hand out a new GUID, or the document could not tell the copy from the
			// source.
			BaseSolidConstructionPath copy = (BaseSolidConstructionPath)solid.Clone();
			Assert.NotEqual(solid.ObjectGuid, copy.ObjectGuid);
			// Moving the copy must leave the source's path start at the origin, which shows the
			// two do not share path data.
			copy.Move(new Vector3(0, 3, 0), false);
			Near(new Vector3(0, 0, 0), PathStart(solid));
			// CloneUndo, unlike Clone, keeps the GUID so an undo copy stands for the same object.
			Assert.Equal(solid.ObjectGuid, ((BaseObject)solid.CloneUndo()).ObjectGuid);
		}

		[Fact]
		public void MovedAndRotatedSweptSolidLoadsBackWhereItStands()
		{
			(Document doc, BFoil foil) = Doc();
			BaseSolidConstructionPath solid = Sweep(doc, foil, new Vector3(0, 0, 0), new Vector3(4, 0, 0));
			// Moves by 10 along x, then turns 90° about z around (10,0,0); the path start stays at
			// (10,0,0) while the rest swings from +x to +y.
			doc.MoveObject(solid, new Vector3(10, 0, 0), true);
			doc.RotateObject(solid, new Vector3(10, 0, 0), Vector3.unitZ, Math.PI / 2, true);
			Vector3 centre = FacesCentre(solid);
			string file = Path.Combine(Dir, "sweep.cvp");
			Assert.True(new DocumentWriter().Write(doc, file, false));
			Document loaded = new DocumentLoader().Load(file, new EventHandlerList());
			// Compares the face geometry rebuilt on load, so both the move and the turn must be
			// carried in the saved data.
			Near(centre, FacesCentre(loaded.FindBaseObjectByGuid(solid.ObjectGuid) as BaseSolidConstructionPath));
			// One undo per transform, turn first, brings the path start back to the origin.
			doc.DocUndoManager.Undo();
			doc.DocUndoManager.Undo();
			Near(new Vector3(0, 0, 0), PathStart(solid));
		}

		[Fact]
		public void DraggedSweptSolidMovesFromItsPathStart()
		{
			(Document doc, BFoil foil) = Doc();
			BaseSolidConstructionPath solid = Sweep(doc, foil, new Vector3(2, 3, 0), new Vector3(6, 3, 0));
			// The drag origin is the path start (2,3,0), not the middle of the solid near x = 4.
			Near(new Vector3(2, 3, 0), solid.GetMutationOrigin(Modifications.MoveX | Modifications.MoveY | Modifications.MoveZ));
			doc.MoveObject(solid, new Vector3(1, 1, 0), false);
			// After a move by (1,1,0) the origin follows the path start to (3,4,0).
			Near(new Vector3(3, 4, 0), solid.GetMutationOrigin(Modifications.MoveX | Modifications.MoveY | Modifications.MoveZ));
		}

		[Fact]
		public void SegmentDialogsFinishIsReadWithOrWithoutSegments()
		{
			foreach (bool divide in new[] { true, false })
				using (SegmentDialog dialog = new SegmentDialog())
				{
					// Show creates the controls, so the lookups below find them.
					dialog.Show();
					Control[] controls = dialog.Controls[0].Controls.Cast<Control>().ToArray();
					// The first check box is the segment switch, set per loop pass.
					controls.OfType<CheckBox>().First().Checked = divide;
					// The Finish button is found by its text and clicked as a user would.
					controls.OfType<Button>().Single(b => b.Text == "Finish").PerformClick();
					// As the sweep tool reads it: Finish only with segments, the length only when divided.
					Assert.True(dialog.WithSegments && dialog.Finish);
					Assert.Equal(divide ? 1.0 : 0.0, dialog.SegmentLength);
				}
		}

		[Fact]
		public void AssigningPropertiesFromASourceThatIsNoBaseObjectStartsNoTool()
		{
			InView(false, (main, doc, map) =>
			{
				// The top of the tool stack must be the same tool afterwards, so a source that is
				// not a BaseObject pushes no tool.
				Tool before = doc.ToolStack.Peek();
				AssignProperties.AssignObjectProperties(Fake.Of<IBaseObject>());
				Assert.Same(before, doc.ToolStack.Peek());
			});
		}

		[Fact]
		public void UndoOfAMoveWhoseLastObjectIsGoneMovesEachOtherObjectBackByItsOwnVector()
		{
			(Document doc, BFoil foil) = Doc();
			var a = Line(doc, 0, 0, 1, 0);
			var b = Line(doc, 0, 1, 1, 1);
			var c = Line(doc, 0, 2, 1, 2);
			foreach (var l in new[] { a, b, c })
				doc.Insert(l, foil);
			// Each line gets its own vector, 1, 2 and 3 along x, in one undoable move.
			doc.MoveObjects(new BaseObjectCollList { a, b, c }, new Vector3List { new Vector3(1, 0, 0), new Vector3(2, 0, 0), new Vector3(3, 0, 0) }, true);
			// Removing c without undo leaves the move's undo entry naming an object that is no
			// longer in the document.
			doc.Remove(c, Document.UndoMode.None);
			doc.DocUndoManager.Undo();
			// Undo must take a back by 1 and b back by 2, each by its own vector, despite c being
			// gone.
			Near(new Vector3(0, 0, 0), a.StartPoint);
			Near(new Vector3(0, 1, 0), b.StartPoint);
			doc.DocUndoManager.Redo();
			// Redo moves them forward again: a to (1,0,0) and b to (2,1,0).
			Near(new Vector3(1, 0, 0), a.StartPoint);
			Near(new Vector3(2, 1, 0), b.StartPoint);
		}

		/// <summary>An object with a data property and a plain one, for the assignment of chosen properties.</summary>
		public class Assignee
		{
			public object Data { get; set; }
			public string Tag { get; set; }
		}

		[Fact]
		public void AssigningADataPropertyThatIsNullOnTheSourceStillAssignsTheOthers()
		{
			// The root entry has no parent and no property; only its children name properties to
			// copy.
			AssignablePropertyInfo all = new AssignablePropertyInfo(null, null, "all", Cad.CyUtil.Attributes.AssignablePropertyType.NormalProperty);
			all.Children.Add(new AssignablePropertyInfo(all, typeof(Assignee).GetProperty("Data"), "data", Cad.CyUtil.Attributes.AssignablePropertyType.DataType));
			all.Children.Add(new AssignablePropertyInfo(all, typeof(Assignee).GetProperty("Tag"), "tag", Cad.CyUtil.Attributes.AssignablePropertyType.SimpleProperty));
			// The source's Data is null while the target's is set, so the DataType child meets a
			// null source value.
			Assignee source = new Assignee { Tag = "source" }, target = new Assignee { Data = new object() };
			// The method takes a progress dialog, so one is created and disposed around the
			// reflective call.
			using (Cad.CyGUI.CyProgressDialog progress = new Cad.CyGUI.CyProgressDialog())
				typeof(ToolAssignProperties).GetMethod("AssignChosenProperties", BindingFlags.Static | BindingFlags.NonPublic)
					.Invoke(null, new object[] { all, source, new System.Collections.ArrayList { target }, progress });
			// Tag must still be copied even though the DataType child before it had a null source.
			Assert.Equal("source", target.Tag);
		}
	}
}
