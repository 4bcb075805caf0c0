using System;
using System.IO;

using Cad.CyCore.Hatchures;
using Cad.CyCore.V2D;
using Cad.CyGUI.Base;
using Cad.CyGUI.Drawing;
using Cad.CyMath;
using Cad.CyMath.Geo2D;
using Cad.CyUtil;
using Cad.CyVisu;
using Cad.CyVisu.Public;

namespace Cad.CyCore {
	/// <summary>
	/// Represents the coordinate origin marker inside a foil.
	/// </summary>
	[Serializable]
	public class BOrigin : BVisuObject {
		private const string cyGeometryFile = "Origin.cyg";
		private readonly ISceneNode node;
		/// <summary>
		/// Filled black and shared by both arrowheads.
		/// </summary>
		private readonly HatchFillProperties crossFillProps = new HatchFillProperties(FillStyle.Solid, System.Drawing.Color.Black);

		/// <summary>
		/// Initializes a new instance of the <see cref="Cad.CyCore.BOrigin"/> class.
		/// </summary>
		/// <param name="doc">Document object.</param>
		public BOrigin(Document doc)
			: base(doc, false) {
			fileName = Path.Combine(GlobalConfig.AppDataPath, cyGeometryFile);
			LoadVisuObject();
			if(visualizationObject != null) {
				visualizationObject.IsInternal = true;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Cad.CyCore.BOrigin"/> class.
		/// </summary>
		/// <param name="source">Source.</param>
		public BOrigin(BOrigin source)
			: base(source) {
			node = source.node;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Cad.CyCore.BOrigin"/> class.
		/// </summary>
		protected BOrigin(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info, context) {
		}

		/// <summary>
		/// Gets a value indicating whether this instance of CyCore.BaseObject is mutable by a modification type.
		/// </summary>
		/// <returns><c>true</c> if the object is mutable, otherwise false.</returns>
		/// <param name="modifications">Modifications.</param>
		public override bool IsMutableBy(Modifications modifications) {
			// The origin marker cannot be modified at all, including by copy or delete.
			return false;
		}

		/// <summary>
		/// calculate all values which depend on changes in other objects
		/// </summary>
		/// <param name="eventArgs">Eventargs.</param>
		public override void UpdateModified(BaseObjectEventArgs eventArgs) {
			// nothing to do
		}

		/// <summary>
		/// Inserts the object in viewmanager as 2D representation.
		/// </summary>
		/// <param name="viewMan">2D viewmanager to be inserted into.</param>
		public override void Insert2DRep(ViewMan2D viewMan) {
			// The marker is placed at the world origin converted to view coordinates, so it
			// follows the view transform but keeps a fixed size in view units.
			Vector2 basePoint = new Vector2(viewMan.WCtoViewManC(Vector3.zeroVector));
			Circle2 circle2 = new Circle2(basePoint, 0.075);
			Poly2 circleP = circle2.Discretize();
			viewMan.InsertPoly2(this, circleP, LineProperties.Default, HatchFillProperties.Empty, V2DObjectBehaviorFlags.Visible, 0);

			// The axes are uneven, reaching 0.2 back and 0.3 forward, and each arrowhead occupies
			// 0.3 to 0.35 on the positive end.
			viewMan.InsertLineSegment(this, new Vector2(basePoint.x, basePoint.y - 0.2), new Vector2(basePoint.x, basePoint.y + 0.3), LineProperties.Default, V2DObjectBehaviorFlags.Visible, 0);
			viewMan.InsertLineSegment(this, new Vector2(basePoint.x - 0.2, basePoint.y), new Vector2(basePoint.x + 0.3, basePoint.y), LineProperties.Default, V2DObjectBehaviorFlags.Visible, 0);

			Poly2 yArrowPoly = new Poly2();
			yArrowPoly.Points.Add(new Vector2(0.05, 0.3));
			yArrowPoly.Points.Add(new Vector2(-0.05, 0.3));
			yArrowPoly.Points.Add(new Vector2(0, 0.35));
			yArrowPoly.Closed = true;
			// The arrowhead points are given relative to the origin and then moved onto the base
			// point.
			yArrowPoly.Translate(basePoint);
			viewMan.InsertPoly2(this, yArrowPoly, LineProperties.Default, crossFillProps, V2DObjectBehaviorFlags.Visible, 0);

			Poly2 xArrowPoly = new Poly2();
			xArrowPoly.Points.Add(new Vector2(0.3, 0.05));
			xArrowPoly.Points.Add(new Vector2(0.3, -0.05));
			xArrowPoly.Points.Add(new Vector2(0.35, 0));
			xArrowPoly.Closed = true;
			xArrowPoly.Translate(basePoint);
			viewMan.InsertPoly2(this, xArrowPoly, LineProperties.Default, crossFillProps, V2DObjectBehaviorFlags.Visible, 0);
		}

		/// <summary>
		/// Inserts the object in viewmanager as 3D representation.
		/// </summary>
		/// <param name="viewMan">3D viewmanager to be inserted into.</param>
		public override void Insert3DRep(ViewMan3D viewMan) {
			// The geometry loaded from the application data file, for a new document and after
			// loading alike; without that file nothing is drawn in 3D.
			if (visualizationObject != null) {
				viewMan.InsertVisualizationObject(this, visualizationObject);
			}
		}

		#region ICloneable members
		/// <summary>
		/// Creates a copy of the instance.
		/// </summary>
		public override object Clone() {
			return new BOrigin(this) { objectGuid = Guid.NewGuid() };
		}

		/// <summary>
		/// This initializes a new instance for undo-operations which is a true copy of the current instance.
		/// </summary>
		/// <returns>Creates a new <see cref="Cad.CyCore.BaseObject"/> that is an exact copy of the current instance!</returns>
		public override object CloneUndo() {
			return new BOrigin(this);
		}

		/// <summary>
		/// Reconstruct references.
		/// </summary>
		public override void OnReconstructReferences() {
			base.OnReconstructReferences();

			fileName = Path.Combine(GlobalConfig.AppDataPath, cyGeometryFile);
			LoadVisuObject();
		}
		#endregion
	}
}
