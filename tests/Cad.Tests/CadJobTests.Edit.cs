using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Cad.CyAEC.Elements.PathConstruction;
using Cad.CyCore;
using Cad.CyCore.Collections;
using Cad.CyCore.Serialization;
using Cad.CyGUI.Base;
using Cad.CyMath;
using Cad.CyMath.Collections;
using Cad.CyMath.Geo3D;
using Cad.MiveTro;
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
			PathConstructionProperties props = new PathConstructionProperties(typeof(BaseSolidConstructionPath), 0) { Path = new Line3List() };
			for (int i = 0; i + 1 < points.Length; i++)
				props.Path.Add(new Line3(points[i], points[i + 1]));
			BaseSolidConstructionPath solid = new BaseSolidConstructionPath(doc, new BasePropertiesCollList { props });
			solid.ConstructSolidGeometry();
			doc.Insert(solid, foil);
			return solid;
		}

		private static Vector3 PathStart(BaseObject solid)
		{
			return ((PathConstructionProperties)solid.Properties.GetTypedObject(typeof(PathConstructionProperties))).Path[0].p1;
		}

		/// <summary>The centre of the solid's faces.</summary>
		private static Vector3 FacesCentre(BConstructionalElement solid)
		{
			BBox3 box = new BBox3();
			foreach (Poly3Ex face in solid.FacesPolys)
				foreach (Poly3 contour in face.Contours)
					foreach (Vector3 v in contour.Points)
						box.Add(v);
			return box.GetCenter();
		}

		private static IView EditView(Document doc, BFoil foil)
		{
			return Fake.Of<IView>(c => c.MethodName == "get_Document" ? doc : c.MethodName == "get_ActiveFoil" ? foil : null);
		}

		[Fact]
		public void GroupAndUngroupOfSweptSolidsUndo()
		{
			(Document doc, BFoil foil) = Doc();
			BaseSolidConstructionPath a = Sweep(doc, foil, new Vector3(0, 0, 0), new Vector3(4, 0, 0));
			BaseSolidConstructionPath b = Sweep(doc, foil, new Vector3(0, 2, 0), new Vector3(4, 2, 0));
			IView view = EditView(doc, foil);
			doc.SelectObjects(new SelectionList { new Selection(a), new Selection(b) }, true);
			doc.GroupSelectedObjects(view);
			Assert.True(a.Group != null && a.Group == b.Group);
			doc.DocUndoManager.Undo();
			Assert.Null(a.Group);
			doc.GroupSelectedObjects(view);
			doc.UngroupSelectedObjects(view);
			Assert.True(a.Group == null && b.Group == null);
			doc.DocUndoManager.Undo();
			Assert.True(a.Group != null && a.Group == b.Group);
		}
	}
}
