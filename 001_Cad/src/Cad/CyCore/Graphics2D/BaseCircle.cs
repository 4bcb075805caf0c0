using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Windows.Forms;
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
	/// Flat circle element. The circle is held in world coordinates alongside the base
	/// transformation, and it can also be saved as a profile.
	/// </summary>
	[Serializable]
	[ClassVersion(1)]
	public class BaseCircle : BaseObject, ICustomTaskProvider, IGrapics2DElement, IToggleOffsetProvider, IReshapeable, ISnapable, ICustom2DRepProvider {
		#region Datenfelder

		// Kreis im Ursprung
		private readonly Circle3 _circle;

		#endregion

		#region Konstruktion / Destruktion / Ausgabe / Eingabe / NewOb

		// Konstruktor
		public BaseCircle(Document doc, bool viewSpecific, Circle3 circle, Filled2DProperties properties, bool cloneProps) : base(doc) {
			// Version
			ObjectVersion = 1;

			// The circle instance passed in is kept as it is, not copied.
			_circle = circle;
			// This adds the center to the transformation, unlike the arc, which sets it with
			// MoveTo. The result depends on the transformation starting at the origin.
			transformation.Move(circle.Center);

			// When cloneProps is false the caller's properties are shared and receive the Width
			// write.
			var props2D = cloneProps ? (Filled2DProperties)properties.Clone() : properties;

			// Only Width is stored here. Height is filled in when the dialog data is read.
			props2D.Width = Width;
			objectProps.Add(props2D);
			objectViewSpecific = viewSpecific;
		}

		// der Copy-Konstruktor
		public BaseCircle(BaseCircle source) : base(source) {
			// Deep copy, so the clone and the source never share a circle.
			_circle = (Circle3)source._circle.Clone();
		}

		// Konstruktor für die Deserialisierung
		protected BaseCircle(SerializationInfo info, StreamingContext context) : base(info, context) {
			// The key must match the one written in GetObjectData.
			_circle = (Circle3)info.GetValue("Circle3", typeof(Circle3));
		}

		/// <summary>
		/// gibt an, ob das Objekt zulässige Transformationen ausführen kann, ohne zu rotieren
		/// </summary>
		/// <param name="modification">Modifikation, deren Ausführung verifiziert wird</param>
		/// <returns>gibt true zurück, falls das Objekt modifiziert werden kann</returns>
		public override bool IsMutableBy(Modifications modification) {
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
			_circle.Translate(translation);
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
			_circle.Rotate(center, axis, angle);
			var p2DPr = Props2D;
			// The hatch is turned against the element turn. The 2π corrections below test the
			// angle passed in, not the resulting fill rotation.
			p2DPr.FillProps.Rotation -= angle;
			if(angle > 2 * System.Math.PI) {
				p2DPr.FillProps.Rotation -= 2 * System.Math.PI;
			}
			if(angle < 0 && angle < -2 * System.Math.PI) {
				p2DPr.FillProps.Rotation += 2 * System.Math.PI;
			}
		}

		/// <summary>
		/// transformiert das Objekt
		/// </summary>
		/// <param name="matrix">Transformationsmatrix</param>
		/// <param name="createUndoEntry">definiert ob Undo-Eintrag angelegt werden soll</param>
		public override void Transform(Matrix4 matrix, bool createUndoEntry) {
			base.Transform(matrix, createUndoEntry);
			_circle.Transform(matrix);
		}

		/// <summary>
		/// reshaped das Objekt
		/// </summary>
		/// <param name="reshapeData">Daten des Reshaping</param>
		/// <param name="createUndoEntry">definiert ob Undo-Eintrag angelegt werden soll</param>
		public override void Reshape(BaseObjectEventDataReshaped reshapeData, bool createUndoEntry) {
			base.Reshape(reshapeData, createUndoEntry);
			// es wird immer das BQ Rechteck als neue Daten des Kreises übergeben
			if(reshapeData?.newGeo != null && reshapeData.newGeo is Rect3 rect3 && CyMath.Util.NearZero(rect3.Width - Width) == false) {
				// Rectangle width 10 gives radius 5. The rectangle's height is not used.
				_circle.Radius = 0.5 * rect3.Width;
				_circle.Center.CopyValuesFrom(rect3.GetCenter());
				// The transformation is rebuilt from the new center and drops any earlier turn.
				transformation.Reset();
				transformation.Move(_circle.Center);
			}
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
			// liPr and hatPr start as the stored property objects, and CreateCustomDrawProps may
			// replace or change them by ref.
			var liPr = p2DPr.LineProps;
			var hatPr = p2DPr.FillProps;
			CreateCustomDrawProps(ref liPr, ref hatPr);

			var poly = _circle.Discretize(p2DPr.NumSegments);
			// Section views insert without clipping. All other views clip through InsertPoly3Ex.
			if(viewMan is ViewManSection sectMan) {
				sectMan.InsertPoly3ExNoClip(this, new Poly3Ex(poly), liPr, hatPr, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable | V2DObjectBehaviorFlags.Snapable);
			} else {
				viewMan.InsertPoly3Ex(this, new Poly3Ex(poly), liPr, hatPr, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable | V2DObjectBehaviorFlags.Snapable);
			}
		}


		/// <summary>
		/// Einfügen 3D-Darstellung
		/// </summary>
		/// <param name="viewMan">ViewManager in den eingefügt wird</param>
		public override void Insert3DRep(ViewMan3D viewMan) {}

		/// <summary>
		/// Kopiert gerenderte 2D Poly des Objektes in ein Rückgabeobjekt
		/// </summary>
		/// <param name="viewMan">ViewMan2D in dem das Objekt liegt</param>
		/// <returns>Polygon</returns>
		public override Poly2 GetPoly2D(ViewMan2D viewMan) {
			// gebe fixes Polygon im Snap-Polygonmodus zurück (Modus WYSWYG - ist nicht mehr erlaubt)
			if(viewMan == null || viewMan is ViewManTopView) {
				// The top view, or a null view, gets a fresh outline built from the center and
				// radius.
				return new Circle2(new Vector2(Center), Radius).Discretize();
			}
			return base.GetPoly2D(viewMan);
		}


		// klont den Kreis
		public override object Clone() {
			var clone = new BaseCircle(this);
			// A clone gets a new identity. CloneUndo keeps the same Guid so that undo can restore
			// the same object.
			clone.objectGuid = Guid.NewGuid();
			return clone;
		}

		public override object CloneUndo() {
			return new BaseCircle(this);
		}

		/// <summary>
		/// Namen für eine bestimmte Darstellung abrufen
		/// </summary>
		/// <param name="nameCase">Case für den der Name geliefert werden soll</param>
		/// <returns>Name</returns>
		public override string GetTypeName(TypeNameCase nameCase) {
			switch(nameCase) {
				case TypeNameCase.Singular:
					return ResourceHelper.GetString("strCircleSingular");
				case TypeNameCase.Plural:
					return ResourceHelper.GetString("strCirclePlural");
				case TypeNameCase.Genitive:
					return ResourceHelper.GetString("strCircleGenitive");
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
			var propsList = dataList as BasePropertiesCollList;
			if(propsList != null) {
				var p2DPr = propsList.GetTypedObject(typeof(Filled2DProperties)) as Filled2DProperties;
				if(p2DPr != null) {
					// Width and Height are both the diameter. For radius 4 both become 8.
					p2DPr.Width = Width;
					p2DPr.Height = Width;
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
			// falls die Breite im 2D-Prop geändert wurde dann darstellen
			var width = Width;
			// A dialog width near zero or equal to the current diameter leaves the radius
			// unchanged. Dialog width 12 gives radius 6.
			if(CyMath.Util.NearZero(p2DPr.Width) == false && CyMath.Util.NearEqual(width, p2DPr.Width) == false) {
				_circle.Radius = 0.5 * p2DPr.Width;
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
			// Eight handles: the four corners and four edge midpoints of the bounding rectangle,
			// each stored as an offset to the center.
			var boundingRect = _circle.GetBoundingRect(); //das Bounding-Box des Kreises

			var leftTop = boundingRect.leftTop;
			var leftBottom = boundingRect.leftBottom;
			var leftMid = leftTop.MidPoint(leftBottom);
			var bottomMid = leftBottom.MidPoint(boundingRect.RightBottom);
			var bottomRight = boundingRect.RightBottom;
			var rightMid = bottomRight.MidPoint(boundingRect.rightTop);
			var rightTop = boundingRect.rightTop;
			var topMid = rightTop.MidPoint(leftTop);
			// Offsets are taken counterclockwise from the top-left corner. Code that reads them by
			// index depends on this order.
			toggleOffsets.Add(_circle.Center - leftTop);
			toggleOffsets.Add(_circle.Center - leftMid);
			toggleOffsets.Add(_circle.Center - leftBottom);
			toggleOffsets.Add(_circle.Center - bottomMid);
			toggleOffsets.Add(_circle.Center - bottomRight);
			toggleOffsets.Add(_circle.Center - rightMid);
			toggleOffsets.Add(_circle.Center - rightTop);
			toggleOffsets.Add(_circle.Center - topMid);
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
			info.AddValue("Circle3", _circle);
		}

		#endregion

		#region IGrapics2DElement-Member

		// Rotiert das Grapics2d-Element in der Viewebene um das 2D-Rotationszentrum
		public void RotateInViewPlane(Vector3 center, double angle) {}

		#endregion

		#region IReshapeable-Member

		/// <summary>
		/// gibt an, ob das Objekt mit der entsprechenden Modifikation modifiziert werden kann
		/// </summary>
		/// <param name="modification">Modifikation, deren Modifikation geprüft wird</param>
		/// <returns>gibt true falls das Objekt modifiziert werden kann</returns>
		public bool IsModifiableBy(ReshapeModifications modification) {
			return (modification & ReshapeModifications.PointTranslation) == ReshapeModifications.PointTranslation;
		}

		/// <summary>
		/// gibt die Geometriedaten aus, die als Zwischenresultat beim Reshapen verwendet werden
		/// </summary>
		public IGeo3D GeometricData => _circle.GetBoundingRect();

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
		

		#region ICustomTaskProvider-Member

		/// <summary>
		/// fügt dem Objekt CustomTasks hinzu
		/// </summary>
		/// <param name="customTasks">Klasse, in die eine CustomTask für ein bestimmtes Objekt hinzugefügt wird</param>
		/// <returns>signalisiert ob CustomTask hinzugefügt wurden</returns>
		public virtual bool AddCustomTasks(CustomTaskList customTasks) {
			if(customTasks == null) {
				// A null list throws, while a view that is not 2D only returns false.
				throw new BaseArgumentNullException("customTasks");
			}

			var activeViewMan = Application.ActiveViewMan;
			// The save-as-profile task is offered only while a 2D view is active.
			if(activeViewMan != null && activeViewMan is ViewMan2D) {
				customTasks.Add(new CustomTask(ResourceHelper.GetString("mnuSaveSelectionAsProfile"), MnuSaveSelectionAsProfile_Click, Shortcut.None));
				return true;
			}
			return false;
		}

		// Kreis als Profil abspeichern
		void MnuSaveSelectionAsProfile_Click(object sender, EventArgs e) {
			// The active view is read again when the task is clicked, because it may have changed
			// since the menu was built.
			var man = Application.ActiveViewMan as ViewMan2D;
			if(man == null) {
				return;
			}
			// Saved with the same segment count used for drawing. Props2D is not checked for null
			// here.
			man.SavePolygonAsProfile(this, _circle.Discretize(Props2D.NumSegments));
		}

		#endregion

		#region ISnapable-Member

		/// <summary>
		/// gibt geometrische Daten zum Snapping zurück
		/// </summary>
		/// <param name="viewMan">ViewMan2D für den die Geometriedaten abgerufen werden sollen</param>
		/// <returns>geometrische Daten zum Snapping</returns>
		public IGeo3D GetSnapGeo(ViewMan viewMan = null) {
			// A non-null view that is not 2D makes this cast throw. A null view falls through to
			// the top-view outline in GetPoly2D.
			return new Poly3(new Poly2(GetPoly2D((ViewMan2D)viewMan)).GetBBox().CreatePolygon());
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
		/// Objekt, das die Eigenschaften der 2D-Repräsentanz enthält. Besitzer des Objektes ist dann auch BaseCircle
		/// </summary>
		[AssignableProperty(typeof(ResourceHelper), "strProps2D")]
		public Filled2DProperties Props2D {
			// Null when no Filled2DProperties is registered. Rotate and the save-as-profile
			// handler use it without checking.
			get { return objectProps.GetTypedObject(typeof(Filled2DProperties)) as Filled2DProperties; }
		}

		/// <summary>
		/// der Kreis
		/// </summary>
		public Circle3 Circle => _circle;

		#endregion

		#region Hilfsroutinen

		public Vector3 Center => _circle.Center;

		public double Radius => _circle.Radius;

		public double Width => _circle.Radius * 2;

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
