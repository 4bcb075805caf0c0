/*
 * Tests 2D drawing objects and object groups: an angled arrow moved, an equilateral triangle with
 * a dragged corner, a polygon's hatch turned, a custom-coloured arc in a top view, saved object
 * groups ungrouped when one file is gone, group chunks copied back, a mesh page without info
 * chunks, and the origin in a new document's 3D view. Each test builds its objects directly,
 * inserts them into a fresh document's foil, performs one operation and checks the geometry,
 * colour or list that results. Tests that change a global path restore it in finally.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Cad.CyAEC.Elements.PathConstruction;
using Cad.CyCore;
using Cad.CyCore.Collections;
using Cad.CyCore.Graphics2D;
using Cad.CyCore.Graphics3D;
using Cad.CyCore.Groups;
using Cad.CyCore.Serialization;
using Cad.CyCore.V2D;
using Cad.CyGUI.Base;
using Cad.CyMath;
using Cad.CyMath.Collections;
using Cad.CyMath.Geo3D;
using Cad.CyUtil.IO;
using Xunit;
using Application = Cad.CyCore.Application;

namespace Cad.Tests
{
	/// <summary>2D graphics: arrows, triangles and polygons moved, dragged and turned.</summary>
	public partial class CadJobTests
	{
		[Fact]
		public void MovedAngledArrowKeepsItsTip()
		{
			(Document doc, BFoil foil) = Doc();
			// Start (0,0), bend (4,0) and tip (4,3) give an arrow with a right-angle bend.
			BaseArrowProperties props = new BaseArrowProperties(typeof(BaseArrow), 0)
			{
				Width = 0.1,
				StartPoint = new Vector2(0, 0),
				AnglePoint = new Vector2(4, 0),
				EndPoint = new Vector2(4, 3),
			};
			// The outline polygon is computed from the same three points, so shape and properties
			// agree before the move.
			BaseArrow arrow = new BaseArrow(doc, false, new Poly3(BaseArrow.GetArrowPoly2D(props, props.StartPoint, props.AnglePoint, props.EndPoint)), props);
			doc.Insert(arrow, foil, Document.UndoMode.None);

			arrow.Move(new Vector3(1, 1, 0), false);

			Vector2 end = arrow.Props2D.EndPoint;
			// A move by (1,1,0) must carry the tip from (4,3) to (5,4), within 1e-9.
			Assert.True(Math.Abs(end.x - 5) < 1e-9 && Math.Abs(end.y - 4) < 1e-9, $"end at ({end.x}, {end.y})");
		}

		[Fact]
		public void DraggedCornerOfAnEquilateralTriangleLeavesTheCornerAhead()
		{
			(Document doc, BFoil foil) = Doc();
			// Corners (0,0), (2,0) and (1,√3) form an equilateral triangle with sides of 2.
			Vector3 top = new Vector3(1, Math.Sqrt(3), 0);
			BaseTriangle triangle = new BaseTriangle(doc, false, new Triangle3(new Vector3(0, 0, 0), new Vector3(2, 0, 0), top),
				new Filled2DProperties(typeof(BaseTriangle), 0), TriangleType.EquiLateral);
			doc.Insert(triangle, foil, Document.UndoMode.None);

			// The second corner is dragged away from the top along its edge, to twice the length.
			Vector3 dragged = new Vector3(3, -Math.Sqrt(3), 0);
			// Index 1 drags the second corner; (3,-√3) is the top plus twice the edge vector
			// (1,-√3), so 4 away from the top.
			Triangle3 result = triangle.TransformPoint(dragged, 1);

			Near(dragged, result.p2);
			Near(top, result.p3);
			// The top stays put and the side p1 to p3 grows to 4, so the triangle remains
			// equilateral at the new size.
			Assert.Equal(4, result.p3.GetDistanceTo(result.p1), 9);
		}

		[Fact]
		public void RotatedPolygonTurnsItsHatchByTheAngle()
		{
			(Document doc, BFoil foil) = Doc();
			// A closed 2 by 1 rectangle.
			Poly3 outline = new Poly3(new[] { new Vector3(0, 0, 0), new Vector3(2, 0, 0), new Vector3(2, 1, 0), new Vector3(0, 1, 0) }, true);
			BasePoly polygon = new BasePoly(doc, false, outline, new Filled2DProperties(typeof(BasePoly), 0), true, true);
			doc.Insert(polygon, foil, Document.UndoMode.None);
			polygon.Props2D.FillProps.Rotation = 0.25;

			polygon.Rotate(new Vector3(0, 2, 0), Vector3.unitZ, 0.5, false);

			// Worked case: 0.25 minus the turn of 0.5 gives -0.25, so the stored hatch rotation
			// moves against the object's angle.
			Assert.Equal(-0.25, polygon.Props2D.FillProps.Rotation, 9);
		}

		[Fact]
		public void CustomDrawnArcIsShownOnceInItsCustomColour()
		{
			(Document doc, BFoil foil) = Doc();
			// A quarter arc of radius 2 around the origin, from (2,0,0) to (0,2,0).
			BaseArc arc = new BaseArc(doc, false, new Arc3(new Vector3(0, 0, 0), 2, 2, new Vector3(2, 0, 0), new Vector3(0, 2, 0), Vector3.unitZ),
				new Filled2DProperties(typeof(BaseArc), 0), true);
			doc.Insert(arc, foil, Document.UndoMode.None);
			arc.DrawCustom = true;
			arc.CustomDrawColor = System.Drawing.Color.Red;
			ViewManTopView top = new ViewManTopView(doc, null);

			arc.Insert2DRep(top);

			// Single shows the arc is drawn once, not once in red and again in the default colour.
			Assert.Equal(System.Drawing.Color.Red, ((V2DObject)Assert.Single(top.ObjectV2DDictionary[arc])).LineProps.LineColor);
		}

		[Fact]
		public void UngroupWhereALaterGroupFailsStillTakesOutTheGroupsDissolved()
		{
			// The file types are registered before object group files are written and loaded.
			RegisterFileTypes();
			(Document doc, BFoil foil) = Doc();
			BaseSolidConstructionPath part = Sweep(doc, foil, new Vector3(0, 0, 0), new Vector3(4, 0, 0));
			// One saved group holding the single swept solid, named "one".
			PersistentObjectGroup saved = new PersistentObjectGroup(new System.Collections.Generic.List<IGroupableBaseObject> { part }, new Matrix4(), new Poly2List(), new V2DObjectList(), new SaveGroupOptions { LogicalName = "one" }, new Matrix4());
			string file = Path.Combine(Dir, "one.cyo"), gone = Path.Combine(Dir, "gone.cyo");
			Assert.True(new ObjectGroupWriter().Write(saved, file, null));
			// An identical copy gives a second group loadable from a different file.
			File.Copy(file, gone);
			BBaseObjectGroup dissolved = new BBaseObjectGroup(doc, new ObjectGroupLoader().Load(file, true), file, new BasePropertiesCollList { new BaseObjectGroupProperties() });
			BBaseObjectGroup failing = new BBaseObjectGroup(doc, new ObjectGroupLoader().Load(gone, true), gone, new BasePropertiesCollList { new BaseObjectGroupProperties() });
			doc.Insert(dissolved, foil);
			doc.Insert(failing, foil);
			// The second group's file is gone by the time it is dissolved.
			File.Delete(gone);
			// Both groups are selected so one ungroup call works through them in turn.
			doc.SelectObjects(new SelectionList { new Selection(dissolved), new Selection(failing) }, true);

			// Any message box raised for the missing file is closed, so the call can finish.
			Answering(new ViewManTopView(doc, null).UnGroupObjectGroup, message => message.Close());

			Assert.DoesNotContain(dissolved, foil.BaseObjectList.Cast<object>());
			// The group whose file is gone stays, while the one ungrouped before it is already
			// removed.
			Assert.Contains(failing, foil.BaseObjectList.Cast<object>());
		}

		[Fact]
		public void GroupPropertiesTakenBackFromTheirDialogKeepEachChunkOnce()
		{
			BaseObjectGroupProperties props = new BaseObjectGroupProperties();
			props.AdditionalInformation.Add(new FileChunk(CadChunkIDs.CYG_CHUNK_ID_PDF));
			// The dialog edits a copy, and OK copies it back.
			props.CopyValuesFrom((BaseObjectGroupProperties)props.Clone());
			// One chunk in and one out; appending would leave two.
			Assert.Single(props.AdditionalInformation);
		}

		[Fact]
		public void MeshPageWithoutInfoChunksStillSetsUpItsPreview()
		{
			(Document doc, BFoil foil) = Doc();
			BMeshObject box = Box(doc);
			// A mesh whose file carries no chunks besides its geometry.
			box.Props.ObjectInfo = null;
			string catalogue = Application.CurrentCatalogObjectPath;
			// Points the catalogue at Dir for the dialog; the finally block restores the old path.
			Application.CurrentCatalogObjectPath = Dir;
			bool preview = false;
			try
			{
				Answering(() => box.ShowDialog(), dialog =>
				{
					MeshObjectPropertiesPage page = ((CyPageDialog)dialog).Pages.OfType<MeshObjectPropertiesPage>().Single();
					// The page's data must carry a preview even without info chunks.
					preview = ((MeshObjectProperties)page.Data).PreviewObject != null;
					// Cancel closes the dialog without applying anything to the box.
					dialog.DialogResult = DialogResult.Cancel;
				});
			}
			finally
			{
				Application.CurrentCatalogObjectPath = catalogue;
			}
			Assert.True(preview);
		}

		[Fact]
		public void OriginOfANewDocumentIsShownInA3DView()
		{
			// The origin's geometry where the program keeps its data.
			string appData = Cad.CyUtil.GlobalConfig.AppDataPath;
			// AppDataPath is pointed at Dir so the new document takes its origin geometry from the
			// file written below.
			Cad.CyUtil.GlobalConfig.AppDataPath = Dir;
			try
			{
				// Writes a scene node as Origin.cyg in Dir before the document is created.
				Cad.CyVisu.Public.SceneManager.WriteSceneNode(Cad.CyVisu.Public.SceneManager.CreateSceneNode("OriginNode"), Path.Combine(Dir, "Origin.cyg"));
				Application.DocManager.NewDocument();
				// NewDocument adds the document at the end of DocList.
				Document doc = (Document)Application.DocList[Application.DocList.Count - 1];
				BOrigin origin = doc.FindBaseObjectsByType<BOrigin>(true, null, false).Single();
				ViewMan3D view = new ViewMan3D(doc);

				view.InsertRepresentation(origin);

				// A cursoring object for the origin shows its 3D representation was built.
				Assert.NotNull(view.GetCursoringObject(origin));
			}
			finally
			{
				Cad.CyUtil.GlobalConfig.AppDataPath = appData;
			}
		}
	}
}
