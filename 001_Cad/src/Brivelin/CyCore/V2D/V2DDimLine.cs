namespace Brivelin.CyCore.V2D
{
	using Brivelin.CyCore.Hatchures;
	using Brivelin.CyCore.Measurement;
	using Brivelin.CyCore.V2D;
	using Brivelin.CyGUI.Base;
	using Brivelin.CyGUI.Drawing;
	using Brivelin.CyMath;
	using Brivelin.CyMath.Geo2D;
	using Brivelin.CyMath.Collections;
	using Brivelin.CyUtil;
	using Brivelin.CyUtil.Attributes;
	using Brivelin.CyUtil.Configuration;
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Runtime.Serialization;

	/// <summary>
	/// <c>V2DDimLine</c> describes a two-dimensional object representing dimension lines.
	/// </summary>
	[Serializable]
	[System.Diagnostics.CodeAnalysis.SuppressMessage ("Microsoft.Maintainability", "CA1506", Justification = "Tightly connected singular class")]
	public class V2DDimLine : V2DObject
	{
		readonly Vector2 p1;
		readonly Vector2 p2;
		readonly Vector2 pos;
		readonly MarginStyle marginStyle;
		readonly bool marginFilled;
		double marginLength;
		double dimLineExtend;
		double extLineExtend;
		double extLineOffset;
		LineProperties lineProperties;
		bool extLineSuppressed = true;

		/// <summary>
		/// The fields posOnLeftSide, factualOffset and dimLine are derived from p1, p2 and pos by
		/// Init and are not written by GetObjectData.
		/// </summary>
		bool posOnLeftSide;
		double factualOffset;
		Line2 dimLine;

		#region Constructors and Destructor

		/// <summary>
		/// <c>V2DDimLine</c> constructor.
		/// </summary>
		public V2DDimLine (Vector2 p1, Vector2 p2, Vector2 pos, MarginStyle marginStyle, bool marginFilled, double marginLength,
					double dimLineExtend, double extLineExtend, double extLineOffset, LineProperties lineProperties,
					V2DObjectBehaviorFlags behaviorFlags, bool extLineSuppressed = true)
			: base (behaviorFlags)
		{
			this.p1 = p1;
			this.p2 = p2;
			this.pos = pos;
			this.marginStyle = marginStyle;
			this.marginFilled = marginFilled;
			this.marginLength = marginLength;
			this.dimLineExtend = dimLineExtend;
			this.extLineExtend = extLineExtend;
			this.extLineOffset = extLineOffset;
			this.extLineSuppressed = extLineSuppressed;

			this.lineProperties = lineProperties;

			Init ();
		}

		/// <summary>
		/// <c>V2DDimLine</c> copy constructor.
		/// </summary>
		public V2DDimLine (V2DDimLine source)
			: base (source)
		{
			this.p1 = new Vector2 (source.p1);
			this.p2 = new Vector2 (source.p2);
			this.pos = new Vector2 (source.pos);
			this.marginStyle = source.marginStyle;
			this.marginFilled = source.marginFilled;
			this.marginLength = source.marginLength;
			this.dimLineExtend = source.dimLineExtend;
			this.extLineExtend = source.extLineExtend;
			this.extLineOffset = source.extLineOffset;
			this.extLineSuppressed = source.extLineSuppressed;

			this.lineProperties = source.lineProperties;

			Init ();
		}

		/// <summary>
		/// <c>V2DDimLine</c> deserialization constructor.
		/// </summary>
		protected V2DDimLine (SerializationInfo info, StreamingContext context)
			: base (info, context)
		{
			// Set default values for newly added properties in case they are loaded from an older version,
			// and do not have the values read from the serialization info.
			extLineSuppressed = true;

			// Reading by enumerating stored names lets a stream that lacks a key keep the default
			// set above, and any name not listed here is ignored.
			SerializationInfoEnumerator e = info.GetEnumerator ();

			while (e.MoveNext ()) {
				switch (e.Name) {
				case "p1":
					p1 = (Vector2) info.GetValue ("p1", typeof (Vector2));
					break;
				case "p2":
					p2 = (Vector2) info.GetValue ("p2", typeof (Vector2));
					break;
				case "pos":
					pos = (Vector2) info.GetValue ("pos", typeof (Vector2));
					break;
				case "marginStyle":
					marginStyle = (MarginStyle) info.GetValue ("marginStyle", typeof (MarginStyle));
					break;
				case "marginFilled":
					marginFilled = info.GetBoolean ("marginFilled");
					break;
				case "marginLength":
					marginLength = info.GetDouble ("marginLength");
					break;
				case "dimLineExtend":
					dimLineExtend = info.GetDouble ("dimLineExtend");
					break;
				case "extLineExtend":
					extLineExtend = info.GetDouble ("extLineExtend");
					break;
				case "extLineOffset":
					extLineOffset = info.GetDouble ("extLineOffset");
					break;
				case "extLineSuppressed":
					extLineSuppressed = info.GetBoolean ("extLineSuppressed");
					break;
				case "LineProperties":
					lineProperties = (LineProperties) info.GetValue ("LineProperties", typeof (LineProperties));
					break;
				}
			}

			Init ();
		}

		#endregion Constructors and Destructor

		#region V2DObject Members

		/// <summary>
		/// Clips the vertex coordinates of this object to lie between <c>minVal</c> and <c>maxVal</c>.
		/// </summary>
		public override void ClipBounds (double minVal, double maxVal)
		{
			// The vectors are clamped in place, so the readonly fields still point at the same
			// Vector2 instances.
			p1.Clamp (minVal, maxVal);
			p2.Clamp (minVal, maxVal);
			pos.Clamp (minVal, maxVal);
		}

		/// <summary>
		/// Computes an axis-aligned bounding box for this <c>V2DDimLine</c> object.
		/// </summary>
		public override V2DBoundingBox GetBoundingBox (ViewMan2D viewMan, ViewMap2D viewMap)
		{
			V2DBoundingBox boundingBox = new V2DBoundingBox ();
			boundingBox.Add (p1);
			boundingBox.Add (p2);
			boundingBox.Add (pos);
			return boundingBox;
		}

		/// <summary>
		/// Gets a bounding box for this <c>V2DDimLine</c> object that is used for drawing.
		/// The bounding box is inflated so that parts of the object on its boundaries are also drawn.
		/// The bounding box will be cached and can be invalidated by setting <c>lastDrawingRect</c> to <c>null</c>.
		/// </summary>
		public override V2DBoundingBox GetDrawingRect (ViewMan2D viewMan, ViewMap2D viewMap)
		{
			if (lastDrawingRect == null) {
				lastDrawingRect = GetBoundingBox (viewMan, viewMap);
				// Without a view manager a scale of 50 is assumed. The box grows by scale * width
				// / 1000, for example 50 * 0.35 / 1000 = 0.0175 on every side.
				double scale = viewMan == null ? 50.0 : viewMan.Scale;
				lastDrawingRect.Inflate (scale * lineProperties.Width / 1000.0);
			}
			return lastDrawingRect;
		}

		public override Line2List GetLines ()
		{
			if (Visible || DrawSelectedOnly) {
				Line2List lines = new Line2List ();
				lines.Add (new Line2 (dimLine));
				return lines;
			}
			return null;
		}

		public override BaseObject CreateBaseObject (ViewMan2D viewMan2D)
		{
			if (viewMan2D == null) {
				throw new BaseArgumentNullException ("viewMan2D");
			}
			if (viewMan2D.ViewManDoc == null) {
				throw new BaseNullReferenceException ("viewMan2D.ViewManDoc");
			}

			// A section view manager is what marks the measurement as 3D.
			bool is3D = viewMan2D is ViewManSection;

			// Compute absolute measure points in 3D.
			Vector3 p1 = viewMan2D.ViewManCtoWC (this.p1);
			Vector3 p2 = viewMan2D.ViewManCtoWC (this.p2);

			// Only create dimensions with a valid direction vector. The user could have moved the dimension into
			// origin point.
			if (p1.NearEqual (p2)) {
				return null;
			}

			// The measurement starts from the global measure defaults, and the values of this
			// dimension overwrite them below.
			MeasureProperties measureProps = (MeasureProperties) Application.BaseProps.FindBaseProperties
							(typeof (Brivelin.CyCore.Measurement.BMeasure), 0);
			IView view = viewMan2D.Count > 0 ? viewMan2D[0].View : null; // Only up to now to avoid pilled up dimensions
			Brivelin.CyCore.Measurement.BMeasure bMeasure = new BMeasure (viewMan2D.ViewManDoc, view, is3D, p1, p2, factualOffset,
							posOnLeftSide, MeasureType.Single, measureProps);
			MeasureProperties bMeasureProps = bMeasure.Props;

			// All three line kinds of the measurement take the single line style of this
			// dimension.
			bMeasureProps.LineProps.CopyValuesFrom (lineProperties);
			bMeasureProps.GuideLineProps.CopyValuesFrom (lineProperties);
			bMeasureProps.MarginLineProps.CopyValuesFrom (lineProperties);

			bMeasureProps.MarginStyle = marginStyle;
			bMeasureProps.FillMarginSymbol = marginFilled;
			bMeasureProps.MarginLength = marginLength;
			bMeasureProps.ExtensionLength = dimLineExtend;
			bMeasureProps.GuideLength = extLineExtend;
			bMeasureProps.GuideOffset = extLineOffset;
			// The guide offset is used only when extension lines are not suppressed.
			bMeasureProps.UseGuideOffset = !extLineSuppressed;

			return bMeasure;
		}

		/// <summary>
		/// <c>V2DDimLine</c> drawing routine.
		/// </summary>
		public override void Draw (ViewMap2D viewMap, Graphics graphics, V2DObjectDrawingFlags drawingFlags)
		{
			if (Visible) {
				// Drawing happens when not in selected-only mode, or when in highlighted-only mode
				// and the owner is highlighted.
				if (!DrawSelectedOnly || (DrawHighlightedOnly && owner != null && owner.IsHighlighted)) {
					// In highlighted-only mode, objects whose owner is not highlighted are skipped
					// even when selected-only is off.
					if (DrawHighlightedOnly && owner != null && !owner.IsHighlighted) {
						return;
					}

					Color lineColor = lineProperties.LineColor;

					if (FlagSet.AllFlagsSet (drawingFlags, V2DObjectDrawingFlags.Highlighted)) {
						lineColor = DrawUtil.HighlightColor;
					}
					// Pale is applied after highlight, so a pale highlighted object is drawn in a
					// paled highlight colour.
					if (FlagSet.AllFlagsSet (drawingFlags, V2DObjectDrawingFlags.Pale)) {
						lineColor = DrawUtil.PaleColorFrom (lineColor);
					}

					DoDraw (viewMap, graphics, lineColor);
				}
			}
		}

		/// <summary>
		/// <c>V2DDimLine</c> selection display routine.
		/// </summary>
		public override void DrawSelected (ViewMap2D viewMap, Graphics graphics)
		{
			if (Visible || DrawSelectedOnly) {
				// drawSelected is set only while DrawSelected runs, and the finally block resets
				// it even if drawing throws.
				drawSelected = true;

				try {
					if (!DrawAlwaysNormal) {
						DoDraw (viewMap, graphics, Application.Settings.Selection.SelectionColor);
					}
					else {
						Color lineColor = lineProperties.LineColor;
						DoDraw (viewMap, graphics, lineColor);
					}
				}
				finally {
					drawSelected = false;
				}
			}
		}

		/// <summary>
		/// Checks if <c>V2DDimLine</c> is close enough to the given point so that it could be snapped.
		/// </summary>
		public override bool SnapToPoint (ViewMap2D viewMap, Vector2 point, Vector2 snapPoint, double distance)
		{
			// Snapping uses the ends of the offset dimension line, not the measured points p1 and
			// p2.
			double distP1 = point.GetDistanceTo (dimLine.p1);
			double distP2 = point.GetDistanceTo (dimLine.p2);

			// On equal distances the start point wins.
			if (distP1 <= distP2 && distP1 <= distance) {
				if (snapPoint != null) {
					snapPoint.CopyValuesFrom (dimLine.p1);
				}
				return true;
			}
			else if (distP1 > distP2 && distP2 <= distance) {
				if (snapPoint != null) {
					snapPoint.CopyValuesFrom (dimLine.p2);
				}
				return true;
			}
			
			return false;
		}

		/// <summary>
		/// Checks if <c>V2DDimLine</c> is close enough to the given point so that it could be snapped. Additionally it
		/// returns the snap line to the snap point.
		/// </summary>
		public override bool SnapToLine (ViewMap2D viewMap, Vector2 point, Line2 snapLine, Vector2 snapPoint, double distance)
		{
			// A zero-length dimension line has no perpendicular foot, so it never snaps.
			if (dimLine.p1.NearEqual (dimLine.p2)) {
				return false;
			}

			Vector2 area;
			try {
				area = dimLine.PerpendicularPoint (point);
			}
			catch (Exception ex) {
				Logging.Log (this, "SnapToLine", ex, LoggingType.Error);
				return false;
			}

			// When the object is not infinite, the foot point must lie within the segment.
			if (!this.Infinite && !this.dimLine.OnLineSegment (area)) {
				return false;
			}

			if (distance >= point.GetDistanceTo (area)) {
				if (snapLine != null) {
					dimLine.CopyValuesTo (snapLine);
				}
				if (snapPoint != null) {
					snapPoint.CopyValuesFrom (area);
				}
				return true;
			}

			return false;
		}

		/// <summary>
		/// Determines if <c>V2DDimLine</c> is selectable by a mouse click on <c>point</c>, within <c>distance</c>.
		/// </summary>
		public override bool SelectByPoint (ViewMap2D viewMap, Vector2 point, ref double distance)
		{
			Line2 line = new Line2 ();
			Vector2 snapPoint = new Vector2 ();
			// distance is overwritten only on a hit, and then with the actual distance to the foot
			// point.
			double dist = distance;

			if (SnapToLine (viewMap, point, line, snapPoint, dist)) {
				distance = point.GetDistanceTo (snapPoint);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Determines if <c>V2DDimLine</c> is selectable by a mouse click inside <c>rect</c>, within distance.
		/// </summary>
		public override bool SelectByRect (ViewMap2D viewMap, BBox2 rect, ref double distance)
		{
			// Selection by rectangle is not implemented for V2DDimLine objects.
			return false;
		}

		public override LineProperties LineProps {
			get { return lineProperties; }
			set { lineProperties = value; }
		}

		/// <summary>
		/// <c>V2DDimLine</c> clone routine.
		/// </summary>
		public override object Clone ()
		{
			return new V2DDimLine (this);
		}

		/// <summary>
		/// Transforms this object by the given matrix.
		/// </summary>
		public override void Transform (Matrix4 matrix)
		{
			p1.Transform (matrix);
			p2.Transform (matrix);
			pos.Transform (matrix);
			dimLine.Transform (matrix);

			// The scale is taken from the length of the first matrix row, so only a uniform scale
			// is reflected in the lengths below.
			Vector3 planeXDir = new Vector3 (matrix[0, 0], matrix[0, 1], matrix[0, 2]);
			double scale = planeXDir.Length;

			lastDrawingRect = null;

			// With a scale of 1 the lengths stay unchanged.
			if (Util.NearEqual (scale, 1)) {
				return;
			}

			// Lengths scale with the geometry. A matrix scaling by 2 turns a marginLength of 3
			// into 6.
			marginLength *= scale;
			dimLineExtend *= scale;
			extLineExtend *= scale;
			extLineOffset *= scale;

			factualOffset *= scale;
			lastDrawingRect = null;
		}

		/// <summary>
		/// Fills in the <c>SerializationInfo</c> with all the data needed to serialize this <c>V2DDimLine</c>.
		/// </summary>
		public override void GetObjectData (SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData (info, context);

			info.AddValue ("p1", p1);
			info.AddValue ("p2", p2);
			info.AddValue ("pos", pos);
			info.AddValue ("marginStyle", marginStyle);
			info.AddValue ("marginFilled", marginFilled);
			info.AddValue ("marginLength", marginLength);
			info.AddValue ("dimLineExtend", dimLineExtend);
			info.AddValue ("extLineExtend", extLineExtend);
			info.AddValue ("extLineOffset", extLineOffset);
			info.AddValue ("extLineSuppressed", extLineSuppressed);
			info.AddValue ("LineProperties", lineProperties);
		}
		#endregion

		/// <summary>
		/// Ticks and circles sit on the line ends, so only these styles extend the dimension line
		/// beyond them.
		/// </summary>
		bool MarginStyleIsPoint {
			get { return marginStyle == MarginStyle.ObliqueStroke || marginStyle == MarginStyle.Circle; }
		}

		/// <summary>
		/// Initialize <c>V2DDimLine</c> object members.
		/// </summary>
		void Init ()
		{
			// Example: with p1 (0,0), p2 (10,0) and pos (5,3), factualOffset is 3, and the
			// dimension line is the segment p1-p2 shifted 3 units to the side of pos.
			posOnLeftSide = pos.OnLeftSide (p1, p2);

			dimLine = new Line2 (p1, p2);
			// The distance is made non-negative because the side is held separately in
			// posOnLeftSide.
			factualOffset = Util.Abs (dimLine.GetDistanceTo (pos));

			// p becomes the unit normal pointing toward the side of pos.
			Vector2 p = p2.SubtractNormalized (p1);
			if (posOnLeftSide) {
				p.Perpendicular ();
			}
			else {
				p.PerpendicularRight ();
			}

			// Compute the actual dimension line based on the current dimension line position setting
			dimLine.p1.AddToPoint (factualOffset, p);
			dimLine.p2.AddToPoint (factualOffset, p);
		}

		void DoDraw (ViewMap2D viewMap, Graphics graphics, Color lineColor)
		{
			// A zero-length measurement draws nothing.
			if (p1.NearEqual (p2)) {
				return;
			}

			try {
				Pen scaledPen = viewMap.CreateScaledPen (lineProperties, graphics, lineColor, null);

				// CreateScaledPen can return null, and then nothing is drawn.
				if (scaledPen != null) {
					using (scaledPen) {
						DrawDimension (viewMap, graphics, scaledPen);
						DrawExtension (viewMap, graphics, scaledPen);
						DrawMargin (viewMap, graphics, scaledPen);
					}
				}
			}
			catch (Exception ex) {
				if (GlobalConfig.LoggingLevel == LoggingLevelType.Debug) {
					Logging.Log (this, ex);
				}
			}
		}

		/// <summary>
		/// Draws dimension line.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage ("Microsoft.Design", "CA1059", Justification = "GDI")]
		void DrawDimension (ViewMap2D viewMap, Graphics graphics, Pen scaledPen)
		{
			if (viewMap == null || graphics == null || scaledPen == null) {
				return;
			}

			// Extensions at both ends of dimension line are computed
			Vector2 pt1 = new Vector2 (dimLine.p1);
			Vector2 pt2 = new Vector2 (dimLine.p2);
			Vector2 p = pt2.SubtractNormalized (pt1);

			// Arrow markers end exactly at the line ends, so only point markers get the extension.
			if (MarginStyleIsPoint) {
				// Both ends are pushed outward, by dimLineExtend each.
				pt1.AddToPoint (dimLineExtend, p.Inverted ());
				pt2.AddToPoint (dimLineExtend, p);
			}

			// Draw the dimension line (incorporating the extensions)
			DrawLine (viewMap, graphics, scaledPen, pt1, pt2);
		}

		/// <summary>
		/// Draws dimension extension lines.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage ("Microsoft.Design", "CA1059", Justification = "GDI")]
		void DrawExtension (ViewMap2D viewMap, Graphics graphics, Pen scaledPen)
		{
			if (viewMap == null || graphics == null || scaledPen == null) {
				return;
			}

			// Compute both ends of dimension line.
			Vector2 pt1 = new Vector2 (dimLine.p1);
			Vector2 pt2 = new Vector2 (dimLine.p2);

			// Compute the directions for the extension lines.
			Vector2 p = pt2.SubtractNormalized (pt1);
			Vector2 p1 = p.Perpendiculared ();
			Vector2 p2 = p.PerpendicularedRight ();

			// Both values are signed below so that they point back toward the measured points
			// whatever the side of pos.
			double extLineLength = extLineExtend;
			// The extension line stops extLineOffset short of the measured point. Example:
			// factualOffset 3 and extLineOffset 1 give 2. Max keeps it from reaching past the
			// point when the offset exceeds the distance.
			double offset = Util.Max (0, factualOffset - extLineOffset);

			if (posOnLeftSide) {
				extLineLength *= -1.0;
				offset *= -1.0;
			}

			// Draw lines for one end.
			// Start with the extension line that starts in the start dimension point.
			Vector2 pt01, pt02;

			// When suppressed, only a fixed stub of 0.15 to each side of the line end is drawn,
			// independent of the offsets.
			if (extLineSuppressed) {
				pt01 = pt1.AddedToPoint (0.15, p1);
				pt02 = pt1.AddedToPoint (0.15, p2);
			}
			else {
				pt01 = pt1.AddedToPoint (offset, p1);
				pt02 = pt1.AddedToPoint (extLineLength, p2);
			}
			DrawLine (viewMap, graphics, scaledPen, pt01, pt02);

			// Draw for the other end.
			// Now do the same for the extension line that start in the end point of the dimension.
			Vector2 pt11, pt12;

			if (extLineSuppressed) {
				pt11 = pt2.AddedToPoint (0.15, p1);
				pt12 = pt2.AddedToPoint (0.15, p2);
			}
			else {
				pt11 = pt2.AddedToPoint (offset, p1);
				pt12 = pt2.AddedToPoint (extLineLength, p2);
			}
			DrawLine (viewMap, graphics, scaledPen, pt11, pt12);
		}

		/// <summary>
		/// Draws dimension margins.
		/// </summary>
		void DrawMargin (ViewMap2D viewMap, Graphics graphics, Pen scaledPen)
		{
			if (viewMap == null || graphics == null || scaledPen == null) {
				return;
			}

			// Compute both ends of dimension line
			Vector2 p1 = new Vector2 (dimLine.p1); // Start of the dimension line.
			Vector2 p2 = new Vector2 (dimLine.p2); // End of the dimension line.
			Vector2 p = p2.SubtractNormalized (p1); // Direction of the dimension line.

			// Handle the different margin styles.
			// Small slash that is rotated clockwise 45 degrees.
			if (marginStyle == MarginStyle.ObliqueStroke) {
				// p3 is the unit diagonal at 45 degrees between the line direction and its normal.
				Vector2 p3 = p1.AddedToPoint (1.0, p).AddedToPoint (1.0, p.Perpendiculared ()).SubtractNormalized (p1);
				// The stroke has a total length of marginLength and is centred on the line end.
				Vector2 pt01 = p1.AddedToPoint (0.5 * marginLength, p3);
				Vector2 pt02 = p1.AddedToPoint (0.5 * marginLength, p3.Inverted ());
				DrawLine (viewMap, graphics, scaledPen, pt01, pt02);

				Vector2 p4 = p2.AddedToPoint (1.0, p).AddedToPoint (1.0, p.Perpendiculared ()).SubtractNormalized (p2);
				pt01 = p2.AddedToPoint (0.5 * marginLength, p4);
				pt02 = p2.AddedToPoint (0.5 * marginLength, p4.Inverted ());
				DrawLine (viewMap, graphics, scaledPen, pt01, pt02);
			}
			// A circle, optionally filled with a black brush.
			else if (marginStyle == MarginStyle.Circle) {
				// The circle has a diameter of marginLength and is approximated by a 16-point
				// polygon.
				Poly2 poly = new Circle2 (p1, 0.5 * marginLength).Discretize (16);

				Brush brush = null;
				if (marginFilled) {
					brush = HatchFillProperties.DefaultBlack.CreateBrush ();
				}

				// The fill is drawn before the outline so that it does not cover the outline.
				if (brush != null) {
					DrawPolygon (viewMap, graphics, brush, poly);
				}

				DrawPolygon (viewMap, graphics, scaledPen, poly);

				poly = new Circle2 (p2, 0.5 * marginLength).Discretize (16);

				if (brush != null) {
					DrawPolygon (viewMap, graphics, brush, poly);
				}

				DrawPolygon (viewMap, graphics, scaledPen, poly);

				// One brush serves both circles and is disposed only after both are drawn.
				if (brush != null) {
					brush.Dispose ();
				}
			}
			// Filled or closed or normal ArrowHead
			else {
				Vector2 p5 = p.Perpendiculared ();
				Vector2 p6 = p5.Inverted ();

				// The arrow tip is at the line end and its base lies marginLength inward. With a
				// marginLength of 3, the base corners are 0.99 to either side of the line.
				Vector2 p7 = p1.AddedToPoint (marginLength, p);

				Vector2 ptt1 = p7.AddedToPoint (0.33 * marginLength, p5);
				Vector2 ptt2 = p7.AddedToPoint (0.33 * marginLength, p6);

				Brush brush = null;
				// A brush is created only for filled closed arrows. Open arrows draw just the two
				// flanks.
				if (marginFilled && marginStyle == MarginStyle.ArrowClosed) {
					brush = HatchFillProperties.DefaultBlack.CreateBrush ();
				}

				if (marginStyle == MarginStyle.ArrowClosed) {
					if (marginFilled) {
						Poly2 poly = new Poly2 (3, true);
						poly.Points.Add (p1); poly.Points.Add (ptt1); poly.Points.Add (ptt2);
						DrawPolygon (viewMap, graphics, brush, poly);
					}

					// Closed arrows also get a base line across the head.
					DrawLine (viewMap, graphics, scaledPen, ptt1, ptt2);
				}


				DrawLine (viewMap, graphics, scaledPen, p1, ptt1);
				DrawLine (viewMap, graphics, scaledPen, p1, ptt2);

				// At the far end the base lies inward from p2, so both heads point outward.
				Vector2 p8 = p2.AddedToPoint (marginLength, p.Inverted ());
				Vector2 ptt3 = p8.AddedToPoint (0.33 * marginLength, p5);
				Vector2 ptt4 = p8.AddedToPoint (0.33 * marginLength, p6);

				if (marginStyle == MarginStyle.ArrowClosed) {
					if (marginFilled) {
						Poly2 poly = new Poly2 (3, true);
						poly.Points.Add (p2); poly.Points.Add (ptt3); poly.Points.Add (ptt4);
						DrawPolygon (viewMap, graphics, brush, poly);
					}

					DrawLine (viewMap, graphics, scaledPen, ptt3, ptt4);
				}

				DrawLine (viewMap, graphics, scaledPen, p2, ptt3);
				DrawLine (viewMap, graphics, scaledPen, p2, ptt4);

				if (brush != null) {
					brush.Dispose ();
				}
			}
		}

		static void DrawLine (ViewMap2D viewMap, Graphics graphics, Pen pen, Vector2 v1, Vector2 v2)
		{
			Point pt1 = viewMap.ViewManCtoDC (v1);
			Point pt2 = viewMap.ViewManCtoDC (v2);
			graphics.DrawLine (pen, pt1, pt2);
		}

		/// <summary>
		/// Draw polygon based on properties of poly.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage ("Microsoft.Design", "CA1059", Justification = "GDI")]
		static void DrawPolygon (ViewMap2D viewMap, Graphics graphics, Brush brush, Poly2 poly)
		{
			GraphicsPath path = new GraphicsPath ();

			// Polygons that are open or have fewer than 3 points leave the path empty, and the
			// fill paints nothing.
			if (poly.Closed && poly.PointCount > 2) {
				Point[] polyPts = new Point[poly.PointCount];
				for (int i = 0; i < poly.PointCount; i++) {
					polyPts[i] = viewMap.ViewManCtoDC (poly.Points[i]);
				}
				path.AddPolygon (polyPts);
			}

			graphics.FillPath (brush, path);
		}

		static void DrawPolygon (ViewMap2D viewMap, Graphics graphics, Pen pen, Poly2 poly)
		{
			// Every point is converted, and the closed flag chooses between an outline polygon and
			// a polyline.
			Point[] pts = new Point[poly.PointCount];

			for (int i = 0; i < poly.PointCount; i++) {
				pts[i] = viewMap.ViewManCtoDC (poly.Points[i]);
			}

			if (poly.Closed) {
				graphics.DrawPolygon (pen, pts);
			}
			else {
				graphics.DrawLines (pen, pts);
			}
		}
	}

	/// <summary>
	/// Properties for Marker Dimension
	/// </summary>
	[Serializable]
	public class MarkerProperties : CyDialogData, ICyDialogDefaultsProvider
	{
		/// <summary>
		/// Default marker dimension settings instance.
		/// </summary>
		public static readonly MarkerProperties Default = new MarkerProperties ();

		Color markerColor;

		#region Constructors and Destructor

		public MarkerProperties ()
		{
			this.markerColor = Color.Black;
		}

		public MarkerProperties (MarkerProperties source)
		: base (source)
		{
			source.DoCopyValuesTo (this);
		}

		protected MarkerProperties (SerializationInfo info, StreamingContext context)
		{
			this.markerColor = (Color) info.GetValue ("MarkerColor", typeof (Color));
		}

		#endregion

		/// <summary>
		///  Color of marker.
		/// </summary>
		[AssignableProperty (typeof (ResourceHelper), "strColor", AssignablePropertyType.MustBeRead)]
		public Color MarkerColor {
			get { return markerColor; }
			set { markerColor = value; }
		}

		#region Operators

		public static bool operator == (MarkerProperties markerProps1, MarkerProperties markerProps2)
		{
			// Reference equality also covers the case where both operands are null.
			if ((object) markerProps1 == (object) markerProps2) {
				return true;
			}
			if ((object) markerProps1 == null || (object) markerProps2 == null) {
				return false;
			}
			return markerProps1.Equals (markerProps2);
		}

		public static bool operator != (MarkerProperties markerProps1, MarkerProperties markerProps2)
		{
			return !(markerProps1 == markerProps2);
		}

		#endregion

		#region Overrides

		/// <summary>
		/// Returns whether this <c>MarkerProperties</c> instance equals another object or not.
		/// </summary>
		/// <return> true  if object is a <c>MarkerProperties</c> and equals this instance, false otherwise. </return>
		public override bool Equals (object obj)
		{
			if (obj == null) {
				return false;
			}

			MarkerProperties markerProps = obj as MarkerProperties;
			// Equality and the hash code depend only on markerColor, so they stay consistent with
			// each other.
			return (markerProps != null) && this.markerColor == markerProps.markerColor;
		}

		/// <summary>
		/// Returns the hash code of this <c>MarkerProperties</c> instance.
		/// </summary>
		public override int GetHashCode ()
		{
			return markerColor.GetHashCode ();
		}

		/// <summary>
		/// Copies all values from the <c>MarkerProperties</c> instance to another.
		/// </summary>
		public override void CopyValuesTo (CyDialogData destination)
		{
			if (destination == null) {
				throw new BaseArgumentNullException ("destination");
			}

			// Copying onto itself is a no-op.
			if (destination == this) {
				return;
			}

			MarkerProperties destinationObj = destination as MarkerProperties;
			if (destinationObj == null) {
				throw new BaseArgumentException ("Parameter has the wrong type.", "destination");
			}

			DoCopyValuesTo (destinationObj);
		}
		#endregion

		#region ICyDialogDefaultsProvider Members

		/// <summary>
		/// Reads default values from configuration into this instance.
		/// Returns true if values were successfully read, false otherwise.
		/// </summary>
		/// <param name="eventArgs">Arguments of this event.</param>
		public bool ReadDefaults (CyDialogDefaultsEventArgs eventArgs)
		{
			CyConfigCategory configDefaults = eventArgs.ConfigCategory;
			if (GlobalConfig.IsEmbeddedCategory (configDefaults, this)) {
				configDefaults = GlobalConfig.CreateSubCategory (configDefaults, this, eventArgs.PrefixIndex);
			}

			if (configDefaults == null) {
				return false;
			}

			// A missing or null option resets the colour to black, the same value the default
			// constructor uses.
			CyConfigOption option = configDefaults.Options["MarkerColor"];
			if (option != null && option.Value != null) {
				markerColor = (Color) option.Value;
			}
			else {
				markerColor = Color.Black;
			}

			return true;
		}

		/// <summary>
		/// Stores this instance's values to configuration.
		/// </summary>
		/// <param name="eventArgs">Arguments of this event.</param>
		public bool WriteDefaults (CyDialogDefaultsEventArgs eventArgs)
		{
			CyConfigCategory configDefaults = eventArgs.ConfigCategory;
			if (GlobalConfig.IsEmbeddedCategory (configDefaults, this)) {
				configDefaults = GlobalConfig.CreateSubCategory (configDefaults, this, eventArgs.PrefixIndex);
			}

			if (configDefaults == null) {
				return false;
			}

			CyConfigOption option = configDefaults.Options["MarkerColor", true];
			if (option != null) {
				option.Value = markerColor;
			}

			// The result reports whether the configuration could be persisted.
			return configDefaults.Configuration.PersistChanges ();
		}
		#endregion

		#region ICloneable Members -------------------------------------------------

		public override object Clone ()
		{
			return new MarkerProperties (this);
		}
		#endregion

		#region ISerializable Members ----------------------------------------------

		/// <summary>
		/// Get the serialized data.
		/// </summary>
		public override void GetObjectData (SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData (info, context);

			info.AddValue ("MarkerColor", markerColor);
		}
		#endregion

		void DoCopyValuesTo (MarkerProperties destination)
		{
			destination.markerColor = this.markerColor;
		}
	}
}
