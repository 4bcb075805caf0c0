using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Cad.CyCore.Collections;
using Cad.CyCore.Hatchures;
using Cad.CyCore.V2D;
using Cad.CyGUI.Base;
using Cad.CyGUI.Drawing;
using Cad.CyMath;
using Cad.CyMath.Collections;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using Cad.CyUtil;
using Cad.CyUtil.Attributes;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Graphics2D {
	/// <summary>
	/// Flat arc element. The arc is held in world coordinates while the base transformation carries
	/// its center, so every move, turn or reshape has to update both of them.
	/// </summary>
	[Serializable]
	[ClassVersion(1)]
	public class BaseArc : BaseObject, IGrapics2DElement, IToggleOffsetProvider, IReshapeable, ISnapable, ICustom2DRepProvider {
		#region Datenfelder

		// Bogen im Ursprung
		private readonly Arc3 _arc;

		#endregion

		#region Konstruktion / Destruktion / Ausgabe / Eingabe / NewOb

		// Konstruktor
		public BaseArc(Document doc, bool viewSpecific, Arc3 arc, Filled2DProperties properties, bool cloneProps) : base(doc) {
			// Version
			ObjectVersion = 1;

			// The arc instance passed in is kept as it is, not copied. Later edits to it from
			// outside change this element.
			_arc = arc;
			// The transformation starts at the arc center so that the base object and the stored
			// arc agree on position.
			transformation.MoveTo(arc.Center);

			// When cloneProps is false the caller's properties object is shared, and the Width and
			// Height writes below reach the caller too.
			var props2D = cloneProps ? (Filled2DProperties)properties.Clone() : properties;

			// Width and Height are the full extents, twice each radius. For RadiusX 3 and RadiusY
			// 2 they become 6 and 4.
			props2D.Width = Width;
			props2D.Height = Height;
			objectProps.Add(props2D);
			objectViewSpecific = viewSpecific;
		}

		// der Copy-Konstruktor
		public BaseArc(BaseArc source) : base(source) {
			// Deep copy, so moving the clone leaves the source arc untouched.
			_arc = (Arc3)source._arc.Clone();
		}


		// Konstruktor für die Deserialisierung
		protected BaseArc(SerializationInfo info, StreamingContext context) : base(info, context) {
			// The key must match the one written in GetObjectData.
			_arc = (Arc3)info.GetValue("Arc3", typeof(Arc3));
		}

		/// <summary>
		/// gibt an, ob das Objekt zulässige Transformationen ausführen kann, ohne zu rotieren
		/// </summary>
		/// <param name="modification">Modifikation, deren Ausführung verifiziert wird</param>
		/// <returns>gibt true zurück, falls das Objekt modifiziert werden kann</returns>
		public override bool IsMutableBy(Modifications modification) {
			// Any rotation about X, Y or Z refuses the modification. Every other flag combination
			// is allowed.
			return !FlagSet.AnyFlagsSet(modification, Modifications.RotateX | Modifications.RotateY | Modifications.RotateZ);
		}

		/// <summary>
		/// diese Methode wird aufgerufen, nachdem ein Objekt modifiziert wurde
		/// </summary>
		/// <param name="eventArgs">Argumente, die die Modifikation betrifft</param>
		public override void UpdateModified(BaseObjectEventArgs eventArgs) {}

		/// <summary>
		/// verschiebt das Objekt
		/// </summary>
		/// <param name="translation">Translationsvektor</param>
		/// <param name="createUndoEntry">definiert ob Undo-Eintrag angelegt werden soll</param>
		public override void Move(Vector3 translation, bool createUndoEntry) {
			base.Move(translation, createUndoEntry);
			// The base moves the transformation, and the arc is moved separately because it is
			// stored in world coordinates.
			_arc.Translate(translation);
		}


		/// <summary>
		/// rotiert das Objekt
		/// </summary>
		/// <param name="center">Rotationszentrum</param>
		/// <param name="axis">Rotationsachse</param>
		/// <param name="angle">Winkel</param>
		/// <param name="createUndoEntry">definiert ob Undo-Eintrag angelegt werden soll</param>
		public override void Rotate(Vector3 center, Vector3 axis, double angle, bool createUndoEntry) {
			base.Rotate(center, axis, angle, createUndoEntry);
			_arc.Rotate(center, axis, angle);
			var p2DPr = Props2D;
			// The hatch is turned against the element turn so the fill pattern stays aligned to
			// the view.
			p2DPr.FillProps.Rotation -= angle;
			// Only the turn angle is tested here, not the resulting fill rotation. An angle of 7
			// rad takes off a further 2π.
			if(angle > 2 * System.Math.PI) p2DPr.FillProps.Rotation -= 2 * System.Math.PI;
			if(angle < 0 && angle < -2 * System.Math.PI) p2DPr.FillProps.Rotation += 2 * System.Math.PI;
		}

		/// <summary>
		/// transformiert das Objekt
		/// </summary>
		/// <param name="matrix">Transformationsmatrix</param>
		/// <param name="createUndoEntry">definiert ob Undo-Eintrag angelegt werden soll</param>
		public override void Transform(Matrix4 matrix, bool createUndoEntry) {
			base.Transform(matrix, createUndoEntry);
			_arc.Transform(matrix);
		}

		/// <summary>
		/// reshaped das Objekt
		/// </summary>
		/// <param name="reshapeData">Daten des Reshaping</param>
		/// <param name="createUndoEntry">definiert ob Undo-Eintrag angelegt werden soll</param>
		public override void Reshape(BaseObjectEventDataReshaped reshapeData, bool createUndoEntry) {
			base.Reshape(reshapeData, createUndoEntry);
			// The reshape polygon must have at least three points: start, center and end, in the
			// order GeometricData builds them.
			if(reshapeData?.newGeo != null && reshapeData.newGeo is Poly3 poly) {
				_arc.StartPoint.CopyValuesFrom(poly.Points[0]);
				_arc.Center.CopyValuesFrom(poly.Points[1]);
				_arc.EndPoint.CopyValuesFrom(poly.Points[2]);
				// The transformation is rebuilt from the new center, so it carries no earlier
				// rotation or mirror.
				transformation.Reset();
				transformation.Move(_arc.Center);
			}
		}

		/// <summary>
		/// Spiegelt Objekt an Ebene
		/// </summary>
		/// <param name="center">Zentrum der Spiegelung</param>
		/// <param name="axis">Normale der Spiegelungsebene</param>
		/// <param name="createUndoEntry">definiert ob Undo-Eintrag angelegt werden soll</param>
		public override void Mirror(Vector3 center, Vector3 axis, bool createUndoEntry) {
			// The arc is taken into the plane of its own discretized outline before the base
			// mirrors the transformation. After that the arc is set from the new transformation
			// matrix.
			var arcPlane = _arc.Discretize(true).GetPolygonPlane();
			_arc.Transform(arcPlane.CreateInverseMatrix());
			base.Mirror(center, axis, createUndoEntry);
			_arc.Transform(transformation.Matrix);
			// arcNormal is computed here and not used afterwards.
			var arcNormal = new Vector3(_arc.Discretize().GetPolygonPlane().Normal).Normalize();
		}


		/// <summary>
		/// Einfügen 2D-Darstellung
		/// </summary>
		/// <param name="viewMan">ViewManager in den eingefügt wird</param>
		public override void Insert2DRep(ViewMan2D viewMan) {
			// kein Einfügen von viewspezifischen Objekten in unpassende Ansichten
			if(!IsViewSpecific && !(viewMan is ViewManTopView)) {
				// Elements that are not view specific are drawn only in the top view.
				return;
			}

			// die zu zeichnenden 2D-Eigenschaften
			var p2DPr = Props2D;
			if(p2DPr == null) {
				return;
			}

			// normal
			if(DrawCustom) {
				// The custom line copy takes CustomDrawColor before CreateCustomDrawProps adjusts
				// the copies. The stored properties are left unchanged.
				var liPro = new LineProperties(p2DPr.LineProps) { LineColor = CustomDrawColor };
				var hatPro = new HatchFillProperties(p2DPr.FillProps);
				CreateCustomDrawProps(ref liPro, ref hatPro);
				// In custom mode the arc is inserted once, with the custom copies.
				viewMan.InsertArc3(this, _arc, p2DPr.NumSegments, liPro, hatPro, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable | V2DObjectBehaviorFlags.Snapable);
			} else {
				viewMan.InsertArc3(this, _arc, p2DPr.NumSegments, p2DPr.LineProps, p2DPr.FillProps, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable | V2DObjectBehaviorFlags.Snapable);
			}
		}


		/// <summary>
		/// Einfügen 3D-Darstellung
		/// </summary>
		/// <param name="viewMan">ViewManager in den eingefügt wird</param>
		public override void Insert3DRep(ViewMan3D viewMan) {
		}

		/// <summary>
		/// Kopiert gerenderte 2D Poly des Objektes in ein Rückgabeobjekt
		/// </summary>
		/// <param name="viewMan">ViewMan2D in dem das Objekt liegt</param>
		/// <returns>Polygon</returns>
		public override Poly2 GetPoly2D(ViewMan2D viewMan) {
			// gebe fixes Polygon im Snap-Polygonmodus zurück (Modus WYSWYG - ist nicht mehr erlaubt)
			if(viewMan == null || viewMan is ViewManTopView) {
				// The top view, or a null view, gets a freshly discretized flat arc built from the
				// current arc data. Other views use the base rendering.
				return new Arc2(new Vector2(Center), RadiusX, RadiusY, new Vector2(StartPoint), new Vector2(EndPoint), Angle).Discretize(false);
			}
			return base.GetPoly2D(viewMan);
		}

		// klont den Bogen
		public override object Clone() {
			var clone = new BaseArc(this);
			// A clone gets a new identity. CloneUndo below keeps the same Guid so that undo can
			// restore the same object.
			clone.objectGuid = Guid.NewGuid();
			return clone;
		}

		public override object CloneUndo() {
			return new BaseArc(this);
		}

		/// <summary>
		/// Namen für eine bestimmte Darstellung abrufen
		/// </summary>
		/// <param name="nameCase">Case für den der Name geliefert werden soll</param>
		/// <returns>Name</returns>
		public override string GetTypeName(TypeNameCase nameCase) {
			switch(nameCase) {
				case TypeNameCase.Singular:
					return ResourceHelper.GetString("strArcSingular");
				case TypeNameCase.Plural:
					return ResourceHelper.GetString("strArcPlural");
				case TypeNameCase.Genitive:
					return ResourceHelper.GetString("strArcGenitive");
				default:
					return base.GetTypeName(nameCase);
			}
		}

		#endregion

		#region Dialogmanagment

		/// <summary>
		/// Fordert Daten von Objekt an
		/// </summary>
		/// <param name="deepCopyDataObjects">Kopieren bei DataObjekten relevant (bei true neue Klone erstellen)</param>
		/// <returns>Objektdaten</returns>
		public override IList GetDataFromObject(bool deepCopyDataObjects) {
			var dataList = base.GetDataFromObject(deepCopyDataObjects);
			// Only a BasePropertiesCollList is adjusted. Any other list is returned unchanged.
			var propsList = dataList as BasePropertiesCollList;
			if(propsList != null) {
				var p2DPr = propsList.GetTypedObject(typeof(Filled2DProperties)) as Filled2DProperties;
				if(p2DPr != null) {
					// The dialog is fed the current full extents so that it shows the actual size.
					p2DPr.Width = Width;
					p2DPr.Height = Height;
				}
			}
			return dataList;
		}

		/// <summary>
		/// applies the changed data in front of the actual dialog settings
		/// </summary>
		/// <param name="eventArgs">arguments, which are concerned by this modification</param>
		protected override void OnAppliedData(AppliedDataEventArgs eventArgs) {
			base.OnAppliedData(eventArgs);

			// die zu zeichnenden 2D-Eigenschaften
			var p2DPr = Props2D;
			if(p2DPr == null) {
				return;
			}
			var width = Width;
			var height = Height;
			// A dialog width or height near zero is ignored. The radii are set only when a
			// non-zero value differs from the current extent. For example, width 10 against the
			// current 8 sets RadiusX to 5.
			if(CyMath.Util.NearZero(p2DPr.Width) == false && CyMath.Util.NearEqual(width, p2DPr.Width) == false ||
			   CyMath.Util.NearZero(p2DPr.Height) == false && CyMath.Util.NearEqual(height, p2DPr.Height) == false) {
				// Both radii are rewritten when either one changed, so the unchanged one is taken
				// from its dialog value as well, unless that value is near zero.
				_arc.RadiusX = CyMath.Util.NearZero(p2DPr.Width) ? _arc.RadiusX : 0.5 * p2DPr.Width;
				_arc.RadiusY = CyMath.Util.NearZero(p2DPr.Height) ? _arc.RadiusY : 0.5 * p2DPr.Height;
			}
		}

		#endregion


		#region IToggleOffsetProvider-Member

		/// <summary>
		/// Fügt Modifikationsmöglichkeiten zu der übergebenen ScenePos Liste hinzu
		/// </summary>
		/// <param name="toggleOffsets">Liste mit Modifikationsmöglichkeiten</param>
		/// <param name="modification">Modifikation bezüglich derer die Modifikationsmöglichkeiten bestimmt werden sollen</param>
		/// <returns>signalisiert ob übergebenes Objekt verwendet werden konnte</returns>
		public bool AddToggleOffsets(Vector3List toggleOffsets, Modifications modification) {
			var pol = _arc.Discretize();
			// A discretization with fewer than two points gives no end points, so no offsets are
			// added.
			if(pol.PointCount < 2) {
				return false;
			}
			// Offsets run from the start point and the end point toward the center.
			toggleOffsets.Add(_arc.Center - pol[0]);
			toggleOffsets.Add(_arc.Center - pol[pol.PointCount - 1]);
			return true;
		}

		/// <summary>
		/// Transformiert den übergebenen Relativ-ModificationOffset. Dieser tritt an Stelle eines Modifikations-Offsets in Fall 4.
		/// </summary>
		/// <param name="toggleOffset">Offset der Transformiert werden soll</param>
		public void TransformToggleOffset(Vector3 toggleOffset) {}

		#endregion

		#region Serialisierung

		/// <summary>
		/// Serialisierungsroutine
		/// </summary>
		/// <param name="info">Infoblock in der die Serialisierung erfolgen soll</param>
		/// <param name="context">Kontext der Serialisierung</param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context) {
			base.GetObjectData(info, context);
			info.AddValue("Arc3", _arc);
		}

		#endregion

		#region IGrapics2DElement-Member

		public void RotateInViewPlane(Vector3 center, double angle) {}

		#endregion

		#region IReshapeable-Member

		/// <summary>
		/// gibt an, ob das Objekt mit der entsprechenden Modifikation modifiziert werden kann
		/// </summary>
		/// <param name="modification">Modifikation, deren Modifikation geprüft wird</param>
		/// <returns>gibt true falls das Objekt modifiziert werden kann</returns>
		public bool IsModifiableBy(ReshapeModifications modification) {
			// True only if PointTranslation is set. Other flags may be present as well.
			return (modification & ReshapeModifications.PointTranslation) == ReshapeModifications.PointTranslation;
		}

		/// <summary>
		/// gibt die Geometriedaten aus, die als Zwischenresultat beim Reshapen verwendet werden
		/// </summary>
		public IGeo3D GeometricData {
			get {
				var poly = new Poly3();
				var arcPoints = _arc.Discretize();
				// The output is start, center, end, in the order Reshape reads it back. Too few
				// points give an empty polygon.
				if(arcPoints.PointCount >= 2) {
					poly.Points.Add(arcPoints[0]);
					poly.Points.Add(new Vector3(_arc.Center));
					poly.Points.Add(arcPoints[arcPoints.PointCount - 1]);
				}
				return poly;
			}
		}

		/// <summary>
		/// gibt die Ebene (in dem Fall lokal im Wcs), in der sich das Reshape abspielen soll falls dieses eingeschränkt sein soll
		/// </summary>
		public Plane ReshapePlane => null;

		/// <summary>
		/// gibt an, ob dieses Objekt numerisch modifiziert werden kann
		/// </summary>
		public bool IsReshapeableNumeric => false;

		/// <summary>
		/// gibt die Ansichten zurück, in denen das Reshape erlaubt ist
		/// </summary>
		public AllowedReshapeViews AllowedViews {
			// Reshaping is allowed only in the 2D view. The setter ignores assigned values.
			get { return AllowedReshapeViews.View2D; }
			set {}
		}

		/// <summary>
		/// gibt an, ob dieses Objekt getriggert wird, sobald es reshaped wird
		/// (standard - false)
		/// </summary>
		public bool ResizeAtOnce => true;

		/// <summary>
		/// gibt an, ob das Objekt immer in 3D Space reshaped werden soll
		/// </summary>
		public bool AlwaysReshape3D => false;

		/// <summary>
		/// gibt an, ob das Objekt numerisch modifiziert werden kann (z.B. über Dialoge)
		/// </summary>
		public bool AllowsNumericModifications => false;

		#endregion

		#region ISnapable-Member

		/// <summary>
		/// gibt geometrische Daten zum Snapping zurück
		/// </summary>
		/// <param name="viewMan">ViewMan2D für den die Geometriedaten abgerufen werden sollen</param>
		/// <returns>geometrische Daten zum Snapping</returns>
		public IGeo3D GetSnapGeo(ViewMan viewMan = null) {
			if(viewMan is ViewMan2D man2D) {
				// Snapping uses the bounding box of the 2D outline, not the curve itself. Views
				// that are not 2D get null.
				return new Poly3(new Poly2(GetPoly2D(man2D)).GetBBox().CreatePolygon());
			}
			return null;
		}

		/// <summary>
		/// Überprüft, ob die beiden Objekte eine Snap-Beziehung eingehen dürfen
		/// </summary>
		/// <param name="otherSnabObject">anderes Snap-Objekt mit dem die Prüfung verifiziert werden soll</param>
		/// <returns>gibt true zurück wenn die Objekte zueinander passen</returns>
		public bool CheckValid(ISnapable otherSnabObject) {
			return true;
		}

		/// <summary>
		/// gibt Listen der SnapTypen zurück, die erlaubt für einen Snapvorgang sind.
		/// Stimmt Implementierungstyp mit einem Listeneintrag überein, ist das Snapping an diesem Punkt erlaubt, andernfalls nicht.
		/// Ist der Rückgabewert eines der Listen null wird die Liste nicht ausgewertet
		/// </summary>
		public List<Type> IncludeSnapTypes => null;

		/// <summary>
		/// Einige Snapoptionen wie verboten oder Ortho
		/// </summary>
		public SnapOptions SnapOptions => global::SnapOptions.Snapable;

		/// <summary>
		/// gibt Listen der Richtungen zurück, die erlaubt für einen Snapvorgang sind.
		/// Ist der SnapRichtungsvektor darin nicht zulässig, wird im normal Modus die UrsprungsPosition genommen. Lediglich im SpecialCursorMode wird die Snap Geometrie erlaubt
		/// </summary>
		public Vector3List RestrictedDirs => null;

		#endregion

		#region visuelle Eigenschaften

		/// <summary>
		/// Objekt, das die Eigenschaften der 2D-Repräsentanz enthält. Besitzer des Objektes ist dann auch BaseArc.
		/// </summary>
		[AssignableProperty(typeof(ResourceHelper), "strProps2D")]
		public Filled2DProperties Props2D {
			// Null when no Filled2DProperties is registered. Rotate and the OrigFillProps and
			// OrigLineProps getters do not check for this.
			get { return objectProps.GetTypedObject(typeof(Filled2DProperties)) as Filled2DProperties; }
		}

		/// <summary>
		/// der Bogen
		/// </summary>
		public Arc3 Arc => _arc;

		#endregion

		#region Hilfsroutinen

		public Vector3 Center => _arc.Center;

		public double RadiusX => _arc.RadiusX;

		public double RadiusY => _arc.RadiusY;

		public Vector3 StartPoint => _arc.StartPoint;

		public Vector3 EndPoint => _arc.EndPoint;

		public double Angle => _arc.Angle;

		/// <summary>
		/// Full extent, twice the radius.
		/// </summary>
		public double Width => _arc.RadiusX * 2;

		public double Height => _arc.RadiusY * 2;

		#endregion

		#region ICustom2DRepProvider

		/// <summary>
		/// returns the original fill properties of the custom drawn object
		/// </summary>
		public override List<HatchFillProperties> OrigFillProps => new List<HatchFillProperties> { Props2D.FillProps };

		/// <summary>
		/// returns the original line properties of the custom drawn object
		/// </summary>
		public override LineProperties OrigLineProps => Props2D.LineProps;

		public override bool AllowDrawCustom => true;

		#endregion
	}
}
