/*
 * Builds a sweep solid from a 3D polyline that the user places point by point or that arrives as a
 * finished Poly3 from another tool. Each point passes through TransferPoint, which may open a
 * segment dialog or an options control and may insert intermediate points. ChangeInputDirection
 * and UpdateCurrentFields tie the next point either to RestrictedLine, when FreezeDirection is
 * set, or to a constraint plane on ToolConstraintStack. Finish, OnKeyDown and OnDataReceived all
 * end in AddSolidObject, which turns consecutive points into path lines and inserts a
 * BaseSolidConstructionPath sharing the same properties list.
 */
namespace Cad.PlugIns.SolidConstruction.Tools
{
   using System;
   using System.Windows.Forms;
   using Cad.CyAEC.Elements;
   using Cad.CyAEC.Elements.PathConstruction;
   using Cad.CyCore;
   using Cad.CyCore.Collections;
   using Cad.CyCore.Cursors;
   using Cad.MiveTro;
   using Cad.CyCore.Tools;
   using Cad.CyMath;
   using Cad.CyMath.Collections;
   using Cad.CyMath.Geo2D;
   using Cad.CyMath.Geo3D;
   using Cad.CySolid.Csg;
   using Cad.CyVisu.Collections;
   using Cad.CyVisu.Public;
   using System.Collections.Generic;

   public class SolidToolFree : ToolPolygon3D
   {
      #region Fields

      /// <summary>
      /// When true, TransferPoint opens the options control instead of the segment dialog, and the
      /// constructor uses it as the initial FreezeDirection.
      /// </summary>
      readonly bool showParamDialog;
      /// <summary>
      /// Shared with the cursor and with each solid built in AddSolidObject, so path and segment
      /// length written here reach both.
      /// </summary>
      readonly BasePropertiesCollList properties;

      /// <summary>
      /// Last Poly3 accepted in OnDataReceived; its Tag supplies the reference plane.
      /// </summary>
      Poly3 result;
      /// <summary>
      /// Holds the reference plane once per placed point; TransferPoint clears it when it holds
      /// more entries than Poly has points.
      /// </summary>
      readonly List<Plane> planes;
      /// <summary>
      /// Plane pushed as the point constraint in non-frozen mode; also overwritten on the second
      /// point and while tracking a frozen direction.
      /// </summary>
      Plane restrictedPlane;
      Plane restrictedPlane2;
      /// <summary>
      /// Accumulated vertical and horizontal direction angles, normalized after each change and
      /// reset to zero once the polyline is finished or emptied.
      /// </summary>
      double angleV;
      double angleH;
      /// <summary>
      /// Gates the segment dialog in TransferPoint when the options control is not used.
      /// </summary>
      bool segmentsChecked = true;
      /// <summary>
      /// Starts equal to segmentsChecked and becomes false once the dialog returns ShowAgain as
      /// false.
      /// </summary>
      bool segmentsAskForMore;
      #endregion

      #region Constructors

      public SolidToolFree(Cad.CyCore.Document doc, Cad.CyCore.BFoil foil,
          bool closedPoly, bool showParamDialog)
   : base(doc, foil, SolidConstruction.GetToolName(PrimitiveType.SWEEP), null, ExclusiveMode.Exclusive, closedPoly ? PolyType.Closed : PolyType.Open)
      {
         this.showParamDialog = showParamDialog;
         // Points snap onto existing objects, and with restrictToWorkingPlane off they may leave
         // the working plane in Z.
         this.adjustAtObjectFlags = SnapOnObjectFlags.SnapOnObjects;
         segmentsAskForMore = segmentsChecked;
         restrictToWorkingPlane = false;
         FreezeDirection = showParamDialog;

         // create data set list
         properties = Cad.CyCore.Application.BaseProps.FindBasePropertiesList(typeof(BaseSolidConstructionPath), 0);
         // An empty stored list gets a default PathConstructionProperties, so later GetTypedObject
         // calls find one.
         if (properties.Count == 0)
            properties.Add(
               new PathConstructionProperties(typeof(BaseSolidConstructionPath), 0)
               );

         // Planes storage
         planes = new List<Plane>();

         // The cursor shares the properties list so its preview follows the same settings.
         cursor = new SweepFreeCursor(this, properties);
      }
      #endregion

      public override BasePropertiesCollList Properties
      {
         get { return properties; }
      }

      public List<Plane> Planes
      {
         get { return planes; }
      }

      /// <summary>
      /// Adds the angle deltas to the stored direction, then either builds RestrictedLine (frozen)
      /// or pushes a tilted constraint plane; a nonzero length resizes the line and a positive one
      /// also adds its end as a new point.
      /// </summary>
      public void ChangeInputDirection(double verticalAngle, double horizontalAngle, double length = 0.0)
      {
         this.suppressSnapping = FreezeDirection;

         // Base angles are taken from the first segment, Points[0] to Points[1]; angleH is its
         // plan angle and angleV its tilt, measured after turning the plan projection to zero
         // heading.
         if ((FreezeDirection && this.RestrictedLine == null) || this.Poly.Points.Count == 2)
         {
            // Line from last point to current point
            Line3 cDirection = new Line3(this.Poly.Points[0], this.Poly.Points[1]);

            // 2D-Projection of the line
            Line2 cDirectionPlanar = new Line2(cDirection);

            // Store the SubElement view-angle
            angleH = cDirectionPlanar.Angle;


            // Prepare test-plane for V-angle measurement
            Line2 aux = new Line2(cDirection);

            // horizontal (o Z events) rotation to zero
            cDirectionPlanar.Rotate(cDirectionPlanar.p1, -aux.Angle);

            // Take the 3Dpoint of last one
            Line3 flatPro3D = new Line3(cDirectionPlanar);

            // Transfer Z Data to 3DPoint
            flatPro3D.p2.z = cDirection.p2.z;

            // Fill PointA and PointB of the 3D Line with Z-Data
            flatPro3D.p1.z = cDirection.p1.z;


            // Calculate The angle on a test-plane perpendicular to the working-plane
            angleV = flatPro3D.GetAngleTo(Util.PlaneType.XZ);
         }

         Vector3 lastPoint = Poly.Points[Poly.Points.Count - 1];

         // Add Input-Angles
         angleH = Util.NormalizeAngle(angleH + horizontalAngle);
         angleV = Util.NormalizeAngle(angleV + verticalAngle);

         // Cleared first so at most one plane constraint is active after this call.
         this.ToolConstraintStack.Clear();

         if (FreezeDirection)
         {
            // Unit line along +X from the last point, tilted by angleV about Y and turned by the
            // negated angleH about Z.
            RestrictedLine = new Line3(lastPoint, new Vector3(lastPoint.x + 1.0, lastPoint.y, lastPoint.z));

            // Rotate around Y- and Z-Axis
            RestrictedLine.Rotate(RestrictedLine.p1, Vector3.unitY, angleV);
            RestrictedLine.Rotate(RestrictedLine.p1, Vector3.unitZ, -angleH);

            // Moves only the end so the total equals length: the fresh line is 1 long, so length 5
            // extends it by 4.
            if (length != 0)
               RestrictedLine.Extend(0, length - RestrictedLine.Length);

            // A negative length only redirects the line; a positive one commits its end as a point
            // and moves the cursor there.
            if (length > 0)
            {
               this.Poly.Points.Add(RestrictedLine.p2);
               this.currentPoint.CopyValuesFrom(RestrictedLine.p2);
               UpdateAllViews(ViewUpdateReason.ReplaceCursor);
            }
         }
         else
         {
            // A 1 by 0.1 quad made of two parallel lines gives a polygon from which
            // GetPolygonPlane derives a plane.
            Line3 expLine = new Line3(lastPoint, new Vector3(lastPoint.x + 1.0, lastPoint.y, lastPoint.z));
            Line3 expLine2 = expLine.CreateParallel(0.1);

            Poly3 plane = new Poly3();
            plane.Points.Add(expLine.p1);
            plane.Points.Add(expLine.p2);
            plane.Points.Add(expLine2.p2);
            plane.Points.Add(expLine2.p1);
            plane.Closed = true;
            plane.Winding = Util.WindingRule.COUNTERCLOCKWISE;

            // Copy tilted only by angleV about Y; exposed through RestrictedPlane2 but never
            // pushed as a constraint.
            Poly3 plane2 = new Poly3(plane);
            plane2.Rotate(plane.FirstPoint, Vector3.unitY, angleV);


            // Plan direction from the next-to-last point to the mouse point, with Z zeroed; this
            // indexing needs at least two points.
            Vector3 lastDir = new Line3(Poly.Points[Poly.Points.Count - 2], currentPoint)
                  .GetDirection(true);
            lastDir.z = 0;


            // With no horizontal delta the quad turns about the segment direction by angleH plus a
            // quarter turn, otherwise about Z by angleH.
            if (horizontalAngle == 0)
               plane.Rotate(plane.FirstPoint, lastDir, angleH + (Math.PI / 2.0));
            else
               plane.Rotate(plane.FirstPoint, Vector3.unitZ, angleH);

            plane.Rotate(plane.FirstPoint, Vector3.unitX, angleV);

            // The same choice for the vertical delta: a quarter turn about X when zero, otherwise
            // angleV about the segment direction.
            if (verticalAngle == 0)
               plane.Rotate(plane.FirstPoint, Vector3.unitX, (Math.PI / 2.0));
            else
               plane.Rotate(plane.FirstPoint, lastDir, angleV);


            restrictedPlane2 = plane2.GetPolygonPlane();
            restrictedPlane = plane.GetPolygonPlane();

            ToolConstraintStack.Push(new ToolConstraintPlane(this.restrictedPlane));
         }
      }

      public Plane RestrictedPlane
      {
         get { return restrictedPlane; }
      }

      public Plane RestrictedPlane2
      {
         get { return restrictedPlane2; }
      }

      #region Methods

      /// <summary>
      /// On a normal finish the solid is built, state is reset and Done is returned whatever the
      /// base returned; an abort only clears the 3D cursor.
      /// </summary>
      public override Result Finish(bool aborted)
      {
         UpdateAllViews(ViewUpdateReason.RedrawAllObjects);

         var result = base.Finish(aborted);
         if (aborted == false)
         {
            AddSolidObject();

            Poly.Points.Clear();

            this.suppressSnapping = false;
            this.angleH = this.angleV = 0.0;
            this.RestrictedLine = null;
            this.ToolConstraintStack.Clear();
            return Result.Done;
         }

         cursor.ClearCursor3D();
         return result;
      }

      public override void OnDataReceived(Result result)
      {
         // A received plane becomes the reference plane; a received Poly3 is copied in, trimmed of
         // redundant points and built at once.
         if (resultingObject is Plane)
         {
            referencePlane = resultingObject as Plane;
            if (showParamDialog)
            {
               CreateOptionsControl();
            }
         }
         else if (resultingObject is Poly3)
         {
            this.result = resultingObject as Poly3;

            if (this.result != null)
            {
               Poly.CopyValuesFrom(this.result);
               Poly.RemoveUnnecessaryPoints();
               referencePlane = this.result.Tag as Plane;
               planes.Clear();
               // Pads planes with the reference plane until it has one entry per point.
               while (Poly.PointCount > planes.Count) { planes.Add(referencePlane); }
               AddSolidObject();
            }
         }

         base.OnDataReceived(result);
      }

      protected override Result TransferPoint(Vector3 point)
      {
         // Set before the base call so the cursor stays after the point is taken.
         leaveCursor = true;
         Result r = base.TransferPoint(point);

         // Resets planes when it holds more entries than Poly has points, as after points were
         // removed.
         if (planes.Count > this.Poly.PointCount) planes.Clear();


         if (r == Result.Done && this.Poly.IsValid)
         {
            AddSolidObject();
            return Result.Done;
         }
         else
         {
            if (this.Poly.PointCount > 1)
            {
               // On the second point the constraint plane becomes a copy of the reference plane.
               if (this.Poly.PointCount == 2 && this.referencePlane != null)
               {
                  this.restrictedPlane = new Plane(this.referencePlane);
               }

               if (showParamDialog == true)
               {
                  this.CreateOptionsControl();
               }
               else if (segmentsChecked)
               {
                  // Because && short-circuits, ShowDialog runs only while segmentsAskForMore is
                  // true; after that no dialog opens and the segment settings stay unchanged.
                  SegmentDialog dialog = new SegmentDialog();
                  // The dialog is shown every time, but its result is read only while
                  // segmentsAskForMore is true; once the user turns off "show again", later points
                  // skip segmentation entirely.
                  if (segmentsAskForMore && dialog.ShowDialog() == DialogResult.OK)
                  {
                     segmentsAskForMore = dialog.ShowAgain;

                     // The length goes both to the tool and to the shared properties; zero means
                     // no segmentation.
                     this.SegmentLength = dialog.WithSegments ? dialog.SegmentLength : 0.0;
                     ((PathConstructionProperties)this.Properties.GetTypedObject(typeof(PathConstructionProperties)))
                        .SegmentLength = dialog.WithSegments ? dialog.SegmentLength : 0.0;

                     if (dialog.WithSegments == true)
                     {
                        // Lengths below about 0.01 skip subdivision.
                        if (this.SegmentLength > 0.00999)
                        {
                           AddPointsOnSegmentLength();
                        }

                        // A dialog that asks to finish builds the solid immediately and ends
                        // input.
                        if (dialog.Finish == true)
                        {
                           AddSolidObject();
                           return Result.Done;
                        }
                     }
                  }
               }
            }
            // One reference plane entry per transferred point that does not end input.
            planes.Add(referencePlane);
         }
         return Result.GoOn;
      }

      /// <summary>
      /// Splits the last segment at SegmentLength steps along its plan projection, inserting each
      /// point before the last one; SegmentLength must be positive or the loop never advances,
      /// which callers check. Example: plan length 10 and step 3 insert points at 3, 6 and 9, then
      /// 9 plus 3 reaches 10 and the last point is reset to the segment end.
      /// </summary>
      private void AddPointsOnSegmentLength()
      {
         Line3 bLine = new Line3(Poly.Points[Poly.Points.Count - 2], Poly.Points[Poly.Points.Count - 1]);
         Line2 line = new Line2(bLine);
         double currentLength = 0;
         ViewMap3D visuMap = null;

         foreach (var view in document.Views)
         {
            if (view.ViewMap is ViewMap3D)
            {
               visuMap = view.ViewMap as ViewMap3D;
               break;

            }
         }

         // Nothing is inserted when no view has a 3D view map.
         if (visuMap == null)
            return;

         var excluded = ViewMap3D.GetExcludedSceneNodes(document, visuMap, null, null);

         while (currentLength < line.Length)
         {
            if (currentLength + SegmentLength >= line.Length)
            {
               ViewMap3D.GetTopInterSectionPoint(new Vector3(line.p2), visuMap, excluded, null, null);
               Poly.Points[Poly.PointCount - 1].CopyValuesFrom(bLine.p2);
               break;
            }

            currentLength += SegmentLength;
            var p = new Vector3(line.CreateCollinearPoint(currentLength));
            ViewMap3D.GetTopInterSectionPoint(p, visuMap, excluded, null, null);
            Poly.Points.Insert(Poly.PointCount - 1, p);
         }
      }

      public override void UpdateAllViews(ViewUpdateReason reason)
      {
         // The sweep cursor refreshes its preview before the base redraws.
         if (reason == ViewUpdateReason.ReplaceCursor)
         {
            var sweepCursor = cursor as SweepFreeCursor;
            if (sweepCursor != null)
            {
               sweepCursor.Update();
            }
         }
         base.UpdateAllViews(reason);
      }

      protected override void UpdateCurrentFields(IViewMapGeo newViewMap, int newMousePosX, int newMousePosY)
      {
         base.UpdateCurrentFields(newViewMap, newMousePosX, newMousePosY);

         // While the direction is frozen, the mouse point is replaced by where the extended
         // RestrictedLine meets a plane through it with normal Y, else X, else Z.
         if (this.FreezeDirection && this.Poly.Points.Count > 1 && this.RestrictedLine != null)
         {
            Line3 expLine = new Line3(
                new Vector3(this.currentPoint.x - 100, this.currentPoint.y, this.currentPoint.z),
                new Vector3(this.currentPoint.x + 100, this.currentPoint.y, this.currentPoint.z)
            );

            // Upright quad 200 wide in X and from -100 to 100 in Z, at the mouse point's Y, which
            // becomes restrictedPlane.
            Poly3 plane = new Poly3();
            plane.Points.Add(new Vector3(expLine.p1.x, expLine.p1.y, -100.0));
            plane.Points.Add(new Vector3(expLine.p2.x, expLine.p1.y, -100.0));
            plane.Points.Add(new Vector3(expLine.p2.x, expLine.p1.y, 100.0));
            plane.Points.Add(new Vector3(expLine.p1.x, expLine.p1.y, 100.0));
            plane.Closed = true;

            var planeLine = new Line3(this.RestrictedLine);
            // Extended 110 at both ends so intersections beyond the short line are still found.
            planeLine.Extend(110, 110);

            plane.GetPolygonPlane();

            var p = planeLine.IntersectionPlaneNew(Vector3.unitY, currentPoint);
            if (p == null)
               p = planeLine.IntersectionPlaneNew(Vector3.unitX, currentPoint);
            if (p == null)
               p = planeLine.IntersectionPlaneNew(Vector3.unitZ, currentPoint);
            restrictedPlane = plane.GetPolygonPlane();

            currentPoint = p;
         }
      }

      public override Result OnKeyDown(object sender, KeyEventArgs e, IViewMapGeo viewMap)
      {
         Result res = base.OnKeyDown(sender, e, viewMap);
         // Done subdivides the last segment if a segment length is set, then builds the solid.
         if (res == Result.Done)
         {
            if (this.SegmentLength > 0)
            {
               AddPointsOnSegmentLength();
            }
            AddSolidObject();
            return Result.Done;
         }
         else if (res == Result.Exit)
         {
            this.ToolConstraintStack.Clear();
         }
         else if (this.Poly.Points.Count == 0)
         {
            this.suppressSnapping = false;
            this.angleH = this.angleV = 0.0;
            this.RestrictedLine = null;
            this.ToolConstraintStack.Clear();
         }

         UpdateAllViews(ViewUpdateReason.RedrawAllObjects);
         return res;
      }

      private void AddSolidObject()
      {
         // Without a PathConstructionProperties in the list no solid is built.
         var sweepProperties = properties.GetTypedObject(typeof(PathConstructionProperties)) as PathConstructionProperties;
         if (sweepProperties == null)
         {
            return;
         }

         sweepProperties.Path = new Line3List();

         // n points give n-1 path lines; no closing line back to the first point is added here.
         for (int i = 0; i < Poly.Points.Count - 1; i++)
            sweepProperties.Path.Add(new Line3(Poly.Points[i], Poly.Points[i + 1]));

         sweepProperties.CreateFace(true);
         BaseSolidConstructionPath sweeper = new BaseSolidConstructionPath(document, this.properties);

         sweeper.ConstructSolidGeometry();

         // Inserted on the tool's foil with its undo text.
         document.Insert(sweeper, this.foil, this.undoText);

         cursor.ClearCursor3D();
      }

      protected override void CreateOptionsControl()
      {
         // The options control needs a first segment, so fewer than two points leave it untouched.
         if (Poly.PointCount < 2)
            return;
         // An existing options control of this type is reused; otherwise a new modal one is
         // created and focused.
         if (optionsControl == null || !(optionsControl is ToolFreePathOptionControl))
         {
            optionsControl = new ToolFreePathOptionControl(this);
            optionsControl.Modal = true;
            (optionsControl as ToolFreePathOptionControl).SetFocus();
         }
      }

      public override void OnDeactivate(Result result)
      {
         base.OnDeactivate(result);

         // After base deactivation the cursor's preview lines and child nodes are dropped and its
         // scene node disposed before the views clear the cursor.
         var sweepCursor = cursor as SweepFreeCursor;
         if (sweepCursor != null && sweepCursor.VisuObject != null)
         {
            sweepCursor.VisuObject.Lines3D.Clear();
            sweepCursor.VisuObject.RemoveChildren();

            SceneManager.DisposeSceneNode(sweepCursor.VisuObject);
         }
         UpdateAllViews(ViewUpdateReason.ClearCursor);
      }

      #endregion
   }
}
