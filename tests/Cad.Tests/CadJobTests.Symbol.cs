/*
 * Writes symbols and object groups with their writers, reads them back with their loaders and
 * places them in a document the way a drop and a click would. The symbol tests check the placed
 * outline's box and the logical name stored in the file. The drop test checks which file names a
 * plan view accepts. The group test saves two sweeps around their common middle, places the loaded
 * group elsewhere and dissolves it. Tests that need the loaders and file categories call
 * RegisterFileTypes first, and a static flag makes that registration run only once per test run.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using Cad.CyAEC.Elements.PathConstruction;
using Cad.CyCore;
using Cad.CyCore.BaseObjects;
using Cad.CyCore.Collections;
using Cad.CyCore.Graphics2D;
using Cad.CyCore.Groups;
using Cad.CyCore.Serialization;
using Cad.CyCore.V2D;
using Cad.CyMath;
using Cad.CyMath.Collections;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using Cad.CyVisu.Public;
using Cad.MiveTro;
using Xunit;

namespace Cad.Tests
{
	/// <summary>Symbols and object groups: saved, dropped, placed and dissolved.</summary>
	public partial class CadJobTests
	{
		/// <summary>
		/// Static, so it lasts for the whole test run; it is set before the call, so the program's
		/// registration is never run a second time.
		/// </summary>
		private static bool fileTypesRegistered;

		/// <summary>The loaders, writers and file categories the start registers, once.</summary>
		private static void RegisterFileTypes()
		{
			if (fileTypesRegistered)
				return;
			fileTypesRegistered = true;
			// RegisterFileTypes is a non-public static method of the program class, which is
			// reached through MainForm's assembly.
			typeof(MainForm).Assembly.GetType("Cad.MiveTro.Program").GetMethod("RegisterFileTypes", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
		}

		/// <summary>
		/// A unit square saved as a symbol and moved to (5, 2) must cover about 4.5 to 5.5 by 1.5
		/// to 2.5 in the top view.
		/// </summary>
		[Fact]
		public void SymbolFileIsPlacedWithItsPolygonsBoxedWhereItStands()
		{
			(Document doc, BFoil foil) = Doc();
			// The square runs from -0.5 to 0.5 about the origin, so its middle is the symbol's own
			// origin.
			V2DObjectList square = new V2DObjectList();
			square.Add(new V2DPolyList(new Poly2ExList { new Poly2Ex(Poly2.CreateShapeRectangular(-0.5, -0.5, 0.5, 0.5)) }, null, null, V2DObjectBehaviorFlags.Visible));
			string file = Path.Combine(Dir, "square.cys");
			Assert.True(new SymbolWriter().Write(new PersistentSymbol(square, "square"), file));

			// As a drop on a plan view and a click at (5, 2) do.
			BSymbol symbol = new BSymbol(doc, new SymbolLoader().Load(file), file, null);
			// Moving by (5, 2, 0) puts the middle at (5, 2), so the bare corners lie at (4.5, 1.5)
			// and (5.5, 2.5).
			symbol.Move(new Vector3(5, 2, 0), false);
			doc.Insert(symbol, foil);
			ViewManTopView top = new ViewManTopView(doc, null);
			symbol.Insert2DRep(top);
			// The first 2D object that the top view holds for the symbol is the one measured.
			BBox2 box = top.ObjectV2DDictionary[symbol][0].GetBoundingBox(top, null);
			// The drawing rectangle widens the box by the line's width.
			Assert.InRange(box.min.x, 4.45, 4.5);
			Assert.InRange(box.min.y, 1.45, 1.5);
			Assert.InRange(box.max.x, 5.5, 5.55);
			Assert.InRange(box.max.y, 2.5, 2.55);
		}

		/// <summary>
		/// The logical name given to PersistentSymbol must come back unchanged from a write
		/// followed by LoadSymbol on the same file.
		/// </summary>
		[Fact]
		public void SymbolFileKeepsTheSymbolsLogicalName()
		{
			V2DObjectList square = new V2DObjectList();
			square.Add(new V2DPolyList(new Poly2ExList { new Poly2Ex(Poly2.CreateShapeRectangular(-0.5, -0.5, 0.5, 0.5)) }, null, null, V2DObjectBehaviorFlags.Visible));
			string file = Path.Combine(Dir, "named.cys");
			Assert.True(new SymbolWriter().Write(new PersistentSymbol(square, "Door"), file));
			Assert.Equal("Door", new SymbolLoader().LoadSymbol(file).LogicalName);
		}

		/// <summary>
		/// Three of the symbol, group and scene extensions must be accepted for a drop, while a
		/// text file and a symbol file that does not exist must be refused.
		/// </summary>
		[Fact]
		public void SymbolGroupAndSceneFilesAreDropableAndTextFilesAreNot()
		{
			// The file categories are registered before the map is asked about any extension.
			RegisterFileTypes();
			(Document doc, BFoil foil) = Doc();
			ViewMap2D map = new ViewMap2D(View(doc, foil), new ViewManTopView(doc, null));
			// Empty files are written so that each name exists; missing.cys is never written.
			foreach (string name in new[] { "a.cys", "a.cyo", "a.cyg", "a.txt" })
				File.WriteAllText(Path.Combine(Dir, name), "");
			Assert.True(map.IsDropableFile(Path.Combine(Dir, "a.cys")));
			Assert.True(map.IsDropableFile(Path.Combine(Dir, "a.cyo")));
			Assert.True(map.IsDropableFile(Path.Combine(Dir, "a.cyg")));
			Assert.False(map.IsDropableFile(Path.Combine(Dir, "a.txt")));
			Assert.False(map.IsDropableFile(Path.Combine(Dir, "missing.cys")));
		}

		/// <summary>
		/// Two sweeps are saved as a group around (2, 2.5), loaded, placed at (8, 4) and dissolved;
		/// the lower one must then have its middle at (8, 2.5).
		/// </summary>
		[Fact]
		public void ObjectGroupIsSavedPlacedAndDissolvedAtThePlacedSpot()
		{
			RegisterFileTypes();
			(Document doc, BFoil foil) = Doc();
			BaseSolidConstructionPath a = Sweep(doc, foil, new Vector3(0, 0, 0), new Vector3(4, 2, 0));
			BaseSolidConstructionPath b = Sweep(doc, foil, new Vector3(0, 3, 0), new Vector3(4, 5, 0));

			// As "Grundobjektgruppe hinzufügen" does: the group stands at the middle of its parts.
			Matrix4 middle = new Matrix4();
			// (2, 2.5) is the middle of both sweeps together, which span x from 0 to 4 and y from
			// 0 to 5.
			middle.PostTranslate(new Vector3(2, 2.5, 0));
			SaveGroupOptions options = new SaveGroupOptions { LogicalName = "two" };
			PersistentObjectGroup saved = new PersistentObjectGroup(new System.Collections.Generic.List<IGroupableBaseObject> { a, b }, middle, new Poly2List(), new V2DObjectList(), options, new Matrix4());
			string file = Path.Combine(Dir, "two.cyo");
			Assert.True(new ObjectGroupWriter().Write(saved, file, null));

			// As a drop on a plan view, a click at (8, 4) and "Objektgruppe löschen" do.
			PersistentObjectGroup loaded = new ObjectGroupLoader().Load(file, true);
			// The loader must have built a scene node for the group.
			Assert.NotNull(loaded.SceneNode);
			BasePropertiesCollList props = new BasePropertiesCollList { new BaseObjectGroupProperties() };
			BBaseObjectGroup group = new BBaseObjectGroup(doc, loaded, file, props);
			// The lower sweep's middle (2, 1) lies (0, -1.5) from the group's middle (2, 2.5), so
			// with the group at (8, 4) it is expected at (8, 2.5).
			group.Move(new Vector3(8, 4, 0), false);
			doc.Insert(group, foil);
			Assert.True(group.UnGroup());
			// a and b are left out, so only the sweeps that the ungrouping added are counted.
			BaseSolidConstructionPath[] parts = foil.BaseObjectList.OfType<BaseSolidConstructionPath>().Except(new[] { a, b }).ToArray();
			Assert.Equal(2, parts.Length);
			// The part whose box has the smaller minimum y is the lower sweep.
			IBounds lower = parts.Select(p => p.GetBounds()).OrderBy(bounds => bounds.BoxMin.y).First();
			// The center is rounded to nine places before Near compares it, which removes tiny
			// float errors from the round trip.
			Near(new Vector3(8, 2.5, 0), new Vector3(System.Math.Round(lower.SphereCenter.x, 9), System.Math.Round(lower.SphereCenter.y, 9), 0));
		}
	}
}
