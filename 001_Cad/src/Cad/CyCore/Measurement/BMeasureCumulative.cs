/*
 * Builds and draws a chain dimension: an ordered list of reference points between P1 and P2, each
 * labelled with its signed distance from an origin point. For the N-point type the points are the
 * stored Points. For the auto type they are where the P1–P2 line crosses objects on the active
 * foil, sorted by distance from P1. CreateLines fills _points and the label positions,
 * UpdateDistancesData turns _points into distances, and UpdateViewSpecificValues creates one
 * BMeasureText child per point. The GetAuto methods answer those children by index, and
 * Insert2DRep draws the dimension line, guide ticks, margin marks and selection markers.
 */
using System;
using Cad.CyCore.Hatchures;
using Cad.CyCore.Text;
using Cad.CyCore.V2D;
using Cad.CyGUI.Drawing;
using Cad.CyMath;
using Cad.CyMath.Collections;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using Cad.CyUtil;

namespace Cad.CyCore.Measurement
{
	/// <summary>
	/// Klasa reprezentuje pomiar łańcuchowy.
	/// <remarks>Początek pomiaru nie musi pokrywać się z początkiem pierwszego segmentu.</remarks>
	/// </summary>
	[Serializable]
	public class BMeasureCumulative : BMeasure
	{
		/// <summary>
		/// Point whose label reads zero; reference points before it along the chain get negative
		/// distances and points after it get positive ones.
		/// </summary>
		private readonly Vector3 _origin;
		private Vector3List _points;		// lokalizacje odniesień
		private DoubleList _distances;		// odległosci odniesień od początku pomiaru
		private Vector3List _positions;		// pozycje numerów odniesień
		// ReSharper disable once InconsistentNaming
		private V2DTextModifier[] _labelModifiers;

		/// <summary>
		/// Inicjalizuje nową instancją klasy <see cref="BMeasureCumulative"/> na podstawie punktów.
		/// </summary>
		public BMeasureCumulative(Document doc, IView view, bool viewSpecific, Vector3 p1, Vector3 p2, double distance, bool onLeftSide, MeasureCumulativeProperties properties, Vector3 cumulativeOrigin)
			: base(doc, viewSpecific, p1, p2, distance, onLeftSide, MeasureType.CumulativeAuto, properties)
		{
			// Without an explicit origin the chain counts from P1, so the first label is 0.
			_origin = cumulativeOrigin ?? new Vector3(p1);
			var viewMap = view.ViewMap as ViewMap2D;
			// CreateLines must run first: UpdateViewSpecificValues returns at once while _points
			// is still empty, and no label texts would be created.
			CreateLines(viewMap.ViewMan2D);
			UpdateViewSpecificValues();
		}

		/// <summary>
		/// Inicjalizuje nową instancją klasy <see cref="BMeasureCumulative"/> na podstawie punktów.
		/// </summary>
		public BMeasureCumulative(Document doc, IView view, bool viewSpecific, Vector3List points, double distance, bool onLeftSide, MeasureCumulativeProperties properties, Vector3 cumulativeOrigin)
			: base(doc, viewSpecific, points, distance, onLeftSide, MeasureType.CumulativeNPoints, properties)
		{
			_origin = cumulativeOrigin ?? new Vector3(points[0]);
			var viewMap = view.ViewMap as ViewMap2D;
			CreateLines(viewMap.ViewMan2D);
			UpdateViewSpecificValues();
		}

		/// <summary>
		/// Inicjalizuje nową instancją klasy <see cref="BMeasureCumulative"/> na podstawie pomiaru <paramref name="source"/>.
		/// </summary>
		/// <remarks>Tworzone są kopie linii pomiarowych i kopiowane są ustawienia pomiaru.</remarks>
		public BMeasureCumulative(BMeasureCumulative source)
			: base(source)
		{
			// Only the origin is copied here; _points, _distances and _positions stay null until
			// CreateLines, GetAutoPosition, GetAutoText or Insert2DRep rebuilds them.
			_origin = new Vector3(source._origin);
		}

		/// <summary>
		/// Inicjalizuje nową instancję klasy <see cref="BMeasureCumulative"/> na podstawie danych z deserializacji.
		/// </summary>
		protected BMeasureCumulative(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{
			// The key must match the one written in GetObjectData.
			_origin = (Vector3)info.GetValue("Origin", typeof(Vector3));
		}

		public override void OnDeserializationFinished()
		{
			base.OnDeserializationFinished();

			// Stored points are reused directly; otherwise the cached lists are rebuilt against
			// any 2D view manager that FindViewMan2D can locate.
			if (Points != null && Points.Count > 0)
				_points = new Vector3List(Points);
			else
				CreateLines(null);
		}

		public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			base.GetObjectData(info, context);

			// Only the origin is added here; the cached point, distance and position lists are not
			// written and are rebuilt after loading.
			info.AddValue("Origin", _origin);
		}

		public override void Insert2DRep(ViewMan2D viewMan)
		{
			// A view-specific measure is drawn only in views that prefer view-specific objects,
			// and a general one only in views that do not.
			if (viewMan.PrefersViewSpecific)
			{
				if (!IsViewSpecific)
					return;
			}
			else
			{
				if (IsViewSpecific)
					return;
			}
	
			var viewManSection = viewMan as ViewManSection;

			// gdy punkty nie są wyznaczone
			if (_points == null || _points.Count <= 0)
			{
				UpdateLinesData(viewMan);
				UpdatePositionsData(viewMan);

				if (_points == null || _points.Capacity <= 0)
					return;
			}

			// wymiarowanie

			var p1 = new Vector2(viewMan.WCtoViewManC(P1)); 
			var p2 = new Vector2(viewMan.WCtoViewManC(P2));
			// All drawing directions are unit vectors in view coordinates, so Distance,
			// ExtensionLength and GuideLength are view-space lengths.
			var normForward = p2.SubtractNormalized(p1);
			var normLeft = normForward.Perpendiculared();
			var normRight = normForward.PerpendicularedRight();

			Vector2 p1d, p2d;
			if (OnLeftSide)
			{
				p1d = p1.AddedToPoint(Distance, normLeft);
				p2d = p2.AddedToPoint(Distance, normLeft);
			}
			else
			{
				p1d = p1.AddedToPoint(Distance, normRight);
				p2d = p2.AddedToPoint(Distance, normRight);
			}

			// The dimension line runs parallel to P1–P2 at Distance on the chosen side and
			// overshoots each end by ExtensionLength.
			var first = viewMan.ViewManCtoWC(p1d + normForward.Inverted() * Props.ExtensionLength);
			var second = viewMan.ViewManCtoWC(p2d + normForward * Props.ExtensionLength);

			// Section views get the no-clip variant so the dimension is not cut by the section
			// boundary.
			if (viewManSection != null)
				viewManSection.InsertLineSegmentNoClip(this, first, second, LineProperties.Default, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable);
			else
				viewMan.InsertLineSegment(this, first, second, LineProperties.Default, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable);

			// odniesienia (punkty i linie)

			foreach (var objCpLocation in _points)
			{
				var objCpLocv2 = new Vector2(viewMan.WCtoViewManC(objCpLocation));

				var markerStart = new Vector2(objCpLocv2);
				// Selection marker: a closed quad 0.1 wide (0.05 to each side) that starts 0.05
				// behind the reference point and runs distanceToText forward.
				markerStart.AddToPoint(0.05, normForward.Inverted());

				var markerPoly = new Poly2();
				markerPoly.Points.Add(markerStart.AddedToPoint(0.05, normLeft));
				markerPoly.Points.Add(markerStart.AddedToPoint(0.05, normRight));
				markerPoly.Points.Add(markerPoly.Points[1].AddedToPoint(distanceToText, normForward));
				markerPoly.Points.Add(markerPoly.Points[0].AddedToPoint(distanceToText, normForward));
				markerPoly.Closed = true;

				viewMan.InsertPoly2(this, markerPoly, LineProperties.Default, fillProps, V2DObjectBehaviorFlags.DrawSelectedOnly);

				// Moves the point onto the dimension line, where the guide tick and margin mark
				// are centred.
				objCpLocv2.AddToPoint(Distance, OnLeftSide ? normLeft : normRight);

				// The guide tick is perpendicular to the chain and GuideLength long, half on each
				// side of the dimension line.
				var guideStart = viewMan.ViewManCtoWC(objCpLocv2.AddedToPoint(Props.GuideLength / 2, normRight));
				var guideEnd = viewMan.ViewManCtoWC(objCpLocv2.AddedToPoint(Props.GuideLength / 2, normLeft));
				if (viewManSection != null)
					viewManSection.InsertLineSegmentNoClip(this, guideStart, guideEnd, Props.GuideLineProps, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable);
				else
					viewMan.InsertLineSegment(this, guideStart, guideEnd, Props.GuideLineProps, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable);

				switch (Props.MarginStyle)
				{
					case MarginStyle.Slash:
						{
							// Both offsets are GuideLength / 2, so the direction is (forward +
							// left) normalised regardless of the guide length.
							var normMargin = objCpLocv2.AddedToPoint(Props.GuideLength / 2, normForward).AddedToPoint(Props.GuideLength / 2, normLeft).SubtractNormalized(objCpLocv2);	// 45deg between normGuide and normForward

							var mi1 = viewMan.ViewManCtoWC(objCpLocv2.AddedToPoint(Props.MarginLength / 2, normMargin));
							var mi2 = viewMan.ViewManCtoWC(objCpLocv2.AddedToPoint(Props.MarginLength / 2, normMargin.Inverted()));
							if (viewManSection != null)
								viewManSection.InsertLineSegmentNoClip(this, mi1, mi2, Props.MarginLineProps, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable);
							else
								viewMan.InsertLineSegment(this, mi1, mi2, Props.MarginLineProps, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable);
						}
						break;

					// Any style other than Slash falls back to a circle of diameter
					// MarginLength, split into 32 segments.
					case MarginStyle.Circle:
					default:

						var circlePoly = new Circle2(objCpLocv2, Props.MarginLength / 2).Discretize(32, true);
						if (viewManSection != null)
							viewManSection.InsertPoly2ExNoClip(this, new Poly2Ex(circlePoly), LineProperties.Default, HatchFillProperties.Empty, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable);
						else
							viewMan.InsertPoly2Ex(this, new Poly2Ex(circlePoly), LineProperties.Default, HatchFillProperties.Empty, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable);

						break;
				}
			}
		}

		/// <summary>
		/// Lazily rebuilds the lists and returns a copy, so callers cannot alter the cached
		/// position.
		/// </summary>
		public override Vector3 GetAutoPosition(int childTextIndex)
		{
			if (_points == null || _positions == null)
				CreateLines(null);
			if (_positions == null)
				throw new BaseNullReferenceException("labelPositions");
			if (childTextIndex >= _positions.Count)
				throw new BaseIndexOutOfRangeException(nameof(childTextIndex));
			return new Vector3(_positions[childTextIndex]);
		}

		/// <summary>
		/// Dostarcza łańcuch tekstowy dla pomiaru o indeksie TEXT <paramref name="childTextIndex"/>.
		/// </summary>
		/// <param name="childTextIndex">Indeks TEXT w pomiarze.</param>
		/// <returns>Przygotowany na podstawie wartości pomiaru łańcuch tekstowy.</returns>
		public override string GetAutoText(int childTextIndex)
		{
			if (_distances == null)
				UpdateDistancesData();
			if (_distances == null)
				throw new BaseNullReferenceException("labelValues");
			if (_distances.Count <= childTextIndex)
				throw new BaseIndexOutOfRangeException(nameof(childTextIndex));

			var distance = _distances[childTextIndex];

			// model wartość dla węzła
			var text = Props.GetFormatedText(distance, -1);

			if (Props.TextModifier != null && _labelModifiers != null)
			{
				try
				{
					// A pending TextModifier is consumed by the first label that asks for it:
					// label 0 stores TextModifier, any other label stores TextModifier2. Clearing
					// TextModifier stops later calls from storing again. Failures are logged and
					// the text is still returned.
					_labelModifiers[childTextIndex] = childTextIndex == 0 ? Props.TextModifier : Props.TextModifier2;
					Props.TextModifier = null;
				}
				catch (Exception ex)
				{
					Logging.Log(this, ex);
				}
			}

			return text;
		}

		/// <summary>
		/// Dostarcza kat dla łańcucha tekstowego dla pomiaru o indeksie TEXT <paramref name="childTextIndex"/>.
		/// </summary>
		/// <param name="childTextIndex">Indeks TEXT w pomiarze.</param>
		/// <returns>Przygotowany na podstawie wartości pomiaru kat.</returns>
		public override double GetAutoAngle(int childTextIndex)
		{
			var angle = Props.TextProps.Angle;

			// Folds the angle so text stays upright, ending in (-π/2, π/2] for inputs up to 2π.
			// Examples: 1.75π becomes -0.25π, π becomes 0, and -π/2 becomes π/2. Values already in
			// range are unchanged, so the angle written by UpdateViewSpecificValues passes through
			// unchanged.
			if (angle is >= (1.5 * Math.PI) and <= (2 * Math.PI))
			{
				angle -= 2 * Math.PI;
			}
			else if (angle < -Math.PI / 2 || Util.NearEqual(angle, -Math.PI / 2))
			{
				angle += Math.PI;
			}
			else if (angle > Math.PI / 2)
			{
				angle -= Math.PI;
			}

			return angle;
		}

		/// <summary>
		/// Dostarcza wyrównanie poziome dla tekstu o indeksie <paramref name="childTextIndex"/> na podstawie ustawień pomiaru oraz <see cref="TextProperties"/>.
		/// </summary>
		/// <param name="childTextIndex">Indeks TEXT w pomiarze.</param>
		/// <returns>Wyrównanie.</returns>
		public override HAlignment GetAutoHAlign(int childTextIndex)
		{
			var alignment = HAlignment.Center;

			// Top labels are left-aligned and Bottom labels right-aligned; every other behaviour,
			// and every index, is centred.
			if (Props.TextBehavior == TextBehavior.Top)
				alignment = HAlignment.Left;
			else if (Props.TextBehavior == TextBehavior.Bottom)
				alignment = HAlignment.Right;

			return alignment;
		}

		/// <summary>
		/// Dostarcza wyrównanie pionowe dla tekstu o indeksie <paramref name="childTextIndex"/> na podstawie ustawień pomiaru oraz <see cref="TextProperties"/>.
		/// </summary>
		/// <param name="childTextIndex">Indeks TEXT w pomiarze.</param>
		/// <returns>Wyrównanie.</returns>
		public override VAlignment GetAutoVAlign(int childTextIndex)
		{
			return VAlignment.Center;
		}

		/// <summary>
		/// Dostarcza modyfikator tekstu.
		/// </summary>
		/// <param name="childTextIndex">Indeks TEXT w pomiarze.</param>
		/// <returns>Modyfikator.</returns>
		public V2DTextModifier GetAutoModifier(int childTextIndex)
		{
			V2DTextModifier modifier = null;

			// The try block catches a negative index, which then yields null like a missing
			// modifier.
			if (_labelModifiers != null && _labelModifiers.Length > childTextIndex)
			{
				try
				{
					modifier = _labelModifiers[childTextIndex];
				}
				catch (Exception ex)
				{
					modifier = null;
					Logging.Log(this, ex);
				}
			}

			return modifier;
		}

		/// <summary>
		/// Wyznacza pozycję i indeks linii pomiarowych towarzyszących pomiarowi na podstawie danych <paramref name="viewMan2D"/> i ustawień pomiaru.
		/// </summary>
		/// <param name="viewMan2D">Dane wykorzystywane do generacji linii pomiarowych.</param>
		public override void CreateLines(ViewMan2D viewMan2D)
		{
			if (viewMan2D == null)
				viewMan2D = FindViewMan2D();
			if (viewMan2D == null)
				return;

			// Any measure type other than CumulativeNPoints and CumulativeAuto leaves the cached
			// lists unchanged.
			if (Type == MeasureType.CumulativeNPoints)
			{
				if (Points is { Count: > 0 })
					_points = new Vector3List(Points);

				UpdatePositionsData(viewMan2D);
				return;
			}

			if (Type == MeasureType.CumulativeAuto)
			{
				UpdateLinesData(viewMan2D);
				UpdatePositionsData(viewMan2D);
			}
		}

		/// <summary>
		/// Called when a new view is created for a document.
		/// </summary>
		protected override void OnViewCreated(ViewEventArgs e)
		{ }

		private void UpdateLinesData(ViewMan2D viewMan2D)
		{
			if (viewMan2D == null)
				return;
			// Skips work for a general measure in a view that only shows view-specific objects,
			// matching the gate in Insert2DRep.
			if (viewMan2D.PrefersViewSpecific && !IsViewSpecific)
				return;

			if (Type == MeasureType.CumulativeNPoints)
			{
				if (Points is { Count: > 0 })
				{
					_points = new Vector3List(Points);
				}
				return;
			}

			// Intersections are searched only in the manager's first view map.
			var viewMap = viewMan2D[0] as ViewMap2D;
			if (viewMap == null)
				return;

			// Both ends are projected onto the view plane so the search line and the stored end
			// points lie in that plane.
			var p1Coplanar = viewMan2D.ViewPlane.Project(P1);
			var p2Coplanar = viewMan2D.ViewPlane.Project(P2);

			var foundObjects = new Collections.BaseObjectCollList();
			var pointsToAdd = new Vector3List();

			var measureLine = new Line3(p1Coplanar, p2Coplanar);
			var intersected = viewMan2D.ObjectsIntersectedByLine(viewMap, measureLine, null);
			// With no intersection result the chain has just its two end points.
			if (intersected == null)
			{
				_points = new Vector3List();
				_points.Add(p1Coplanar);
				_points.Add(p2Coplanar);
				return;
			}

			foreach (BaseObject obj in intersected)
			{
				// Only objects on the active foil that can supply measure intersection points
				// contribute references.
				if (obj.Foil != viewMap.ActiveFoil || obj is not IMeasureIntersectionLinesProvider)
					continue;

				var foundIntersectionPoints = new Vector3List();
				if (!viewMap.GetMeasureIntersectionPoints(obj, measureLine, foundIntersectionPoints))
					continue;
				if (foundIntersectionPoints.Count > 0)
					pointsToAdd.AddRange(foundIntersectionPoints);

				// An object crossed more than once is referenced once but may add several points.
				if (!foundObjects.Contains(obj))
					foundObjects.Add(obj);
			}

			var units = new Vector3List();

			var p1v2 = new Vector2(viewMan2D.WCtoViewManC(P1));
			var p2v2 = new Vector2(viewMan2D.WCtoViewManC(P2));
			// Selection sort by distance from P1. Each pass removes one point, or ends the loop
			// when none is chosen. Points matching P1 or P2 in view coordinates are dropped,
			// because the ends are added separately. A point farther from P1 than the whole
			// measure is never chosen and is left out; the remove step only runs when a point was chosen.
			while (pointsToAdd.Count > 0)
			{
				var foundUnit = false;
				// Example in view units: P1 at 0, P2 at 10, candidates 7, 3, 10 and 12. Pass 1
				// drops 10 because it matches P2. Passes 2 and 3 take 3 and then 7. Pass 4 finds
				// nothing nearer than 10, so 12 is left out and units becomes [3, 7].
				var lenToUnit = p1v2.GetDistanceTo(p2v2);
				var unitWithLowestDistance = -1;
				for (var ti = 0; ti < pointsToAdd.Count; ti++)
				{
					var pt = new Vector2(viewMan2D.WCtoViewManC(pointsToAdd[ti]));

					foundUnit = pt.NearEqual(p1v2) || pt.NearEqual(p2v2);
					if (foundUnit)
					{
						unitWithLowestDistance = ti;
						break;
					}

					if (p1v2.GetDistanceTo(pt) < lenToUnit)
					{
						lenToUnit = p1v2.GetDistanceTo(pt);
						unitWithLowestDistance = ti;
					}
				}

				if (unitWithLowestDistance != -1)
				{
					if (!foundUnit)
					{
						units.Add(pointsToAdd[unitWithLowestDistance]);
					}
					pointsToAdd.RemoveAt(unitWithLowestDistance);
				}
				else
				{
					break;
				}
			}

			// Duplicates are removed after sorting, so a point hit by two objects appears once.
			units.RemoveDuplicates();

			// Final order is P1, then the intersections by increasing distance from P1, then P2,
			// which is the order of labels and distances.
			_points = new Vector3List();
			_points.Add(p1Coplanar);
			_points.AddRange(units);
			_points.Add(p2Coplanar);

			// Links the measure to every object it crosses, skipping objects already referenced.
			foreach (BaseObject obj in foundObjects)
			{
				if (!IsAlreadyReferenced(obj))
					AddReferenceTo(obj);
			}
		}

		private void UpdateViewSpecificValues()
		{
			if (_points== null || _points.Count <= 0)
				return;

			ViewMan2D viewMan = null;
			IView view = null;

			// view map
			if (Application.ActiveViewMap is not ViewMap2D viewMap)
			{
				// With no active 2D view map, the first document view that has one is used.
				foreach (var anyView in Document.Views)
				{
					if (anyView.ViewMap is not ViewMap2D view2DMap)
						continue;

					viewMan = view2DMap.ViewMan as ViewMan2D;
					view = anyView;
					break;
				}
			}
			else
			{
				viewMan = viewMap.ViewMan as ViewMan2D;
				view = viewMap.View;
			}

			if (viewMan == null || view == null)
				return;

			UpdateDistancesData();

			var p1 = new Vector2(viewMan.WCtoViewManC(P1));
			var p2 = new Vector2(viewMan.WCtoViewManC(P2));
			var normForward = p2.SubtractNormalized(p1);
			// Despite its name, normLeft points to the right when OnLeftSide is false, so it
			// always points to the side the dimension is drawn on.
			var normLeft = normForward;
			var normOk = OnLeftSide;
			if (normOk)
				normLeft.Perpendicular();
			else
				normLeft.PerpendicularRight();

			// The flag flips when P1→P2 points toward negative x or negative y, keeping the text
			// and label offset on a consistent reading side.
			if (p1.x > p2.x || p1.y > p2.y)
				normOk = !normOk;

			var r = Props.TextProps.Angle;

			// Example: Angle 0 with the flag set gives -π/2, which the second branch below turns
			// into π/2; without the flag it stays π/2.
			r += normOk ? -Math.PI / 2 : +Math.PI / 2;

			if (r is >= (1.5 * Math.PI) and <= (2 * Math.PI))
			{
				r -= 2 * Math.PI;
			}
			else if (r < -Math.PI / 2 || Util.NearEqual(r, -Math.PI / 2))
			{
				r += Math.PI;
			}
			else if (r > Math.PI / 2)
			{
				r -= Math.PI;
			}

			// Written back to the shared properties, so GetAutoAngle and the text copies below use
			// the turned angle.
			Props.TextProps.Angle = r;

			var childIndex = 0;

			foreach (var objLocation in _points)
			{
				var v2 = new Vector2(viewMan.WCtoViewManC(objLocation));
				v2.AddToPoint(Distance, normLeft);

				// Child index equals the point's position in _points, the index the GetAuto
				// methods receive.
				var measureText = new BMeasureText(
					Document,
					this,
					view,
					new TextProperties(Props.TextProps),
					childIndex
				);
				measureText.Transformation.Reset();
				measureText.Transformation.MoveTo(viewMan.ViewManCtoWC(v2));

				childIndex++;
			}
		}

		private void UpdateDistancesData()
		{
			if (_points == null || _points.Count <= 0)
				return;

			if (_distances == null)
				_distances = new DoubleList();
			else
				_distances.Clear();

			// Example: points at x = 0, 4, 10, 15 with the origin at 10 give [-10, -6, 0, 5]. With
			// no point matching the origin, the list is [0, 4, 10, 15]. Lengths are 3D distances
			// between stored points.
			var currLen = 0.0;
			_distances.Add(currLen);
			for (var i = 1; i < _points.Count; i++)
			{
				// Only the first point after index 0 that matches the origin restarts the count.
				// An origin equal to the first point needs no restart, since that point already
				// reads 0.
				if (_origin.NearEqual(_points[i]))
				{
					currLen = 0;

					var currIndex = i;

					var tmpArray = new double[_points.Count];
					tmpArray[i] = 0;
					for (; i > 0; i--)
					{
						var distance = (_points[i] - _points[i - 1]).Length;
						currLen -= distance;
						tmpArray[i - 1] = currLen;
					}

					i = currIndex+1;
					currLen = 0;
					for (; i < _points.Count; i++)
					{
						var distance = (_points[i] - _points[i - 1]).Length;
						currLen += distance;
						tmpArray[i] = currLen;
					}

					_distances.Clear();
					_distances.AddRange(tmpArray);
					break;
				}

				currLen += (_points[i] - _points[i - 1]).Length;
				_distances.Add(currLen);
			}

			// Reallocating clears every stored label modifier and sizes the array to the label
			// count.
			_labelModifiers = new V2DTextModifier[_distances.Count];
		}

		private void UpdatePositionsData(ViewMan2D viewMan)
		{
			if (viewMan == null)
				return;

			if (_positions == null)
				_positions = new Vector3List();
			else
				_positions.Clear();

			// distance to anchors

			var p1 = new Vector2(viewMan.WCtoViewManC(P1));
			var p2 = new Vector2(viewMan.WCtoViewManC(P2));
			var normForward = p2.SubtractNormalized(p1);
			var normLeft = normForward;

			var normOk = OnLeftSide;
			if (normOk)
			{
				normLeft.Perpendicular();
			}
			else
			{
				normLeft.PerpendicularRight();
			}

			// Same flip rule as in UpdateViewSpecificValues, so label offsets and text angle
			// agree.
			if (p1.x > p2.x || p1.y > p2.y)
			{
				normOk = !normOk;
			}

			// Labels sit at one end of the guide tick. Top uses +GuideLength/2 when the flag is
			// set and −GuideLength/2 when it is not. Bottom is the reverse, Middle is 0, and any
			// other behaviour keeps +GuideLength/2.
			var textBehaviorOffset = Props.GuideLength / 2;

			if (Props.TextBehavior == TextBehavior.Top && !normOk)
				textBehaviorOffset *= -1;
			else if (Props.TextBehavior == TextBehavior.Top && normOk)
				textBehaviorOffset *= 1;
			else if (Props.TextBehavior == TextBehavior.Bottom && !normOk)
				textBehaviorOffset *= 1;
			else if (Props.TextBehavior == TextBehavior.Bottom && normOk)
				textBehaviorOffset *= -1;
			else if (Props.TextBehavior == TextBehavior.Middle)
				textBehaviorOffset = 0;

			for (var childIndex = 0; childIndex < _points.Count; childIndex++)
			{
				var objLocation = new Vector2(viewMan.WCtoViewManC(_points[childIndex]));
				objLocation.AddToPoint(Distance, normLeft);
				// Example: Distance 5, GuideLength 2, Top with the flag set puts the label 6 units
				// from the point; Bottom puts it at 4.
				objLocation.AddToPoint(textBehaviorOffset, normLeft);
				_positions.Add(viewMan.ViewManCtoWC(objLocation));
			}
		}
	}
}
