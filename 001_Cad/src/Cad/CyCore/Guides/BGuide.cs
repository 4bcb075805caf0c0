/*
 * Defines a guide object (a line, rectangle, circle, ellipse or arc) that belongs to a Document
 * and is drawn only in 2D views. Its kind and line type live in a cloned GuideProperties in the
 * object's property list. Its geometry is held in start, end and centre points, two radii and a
 * rotation angle, and what each of these means depends on the kind. Insert2DRep turns the geometry
 * into view-manager primitives, and GetPoly2D cuts infinite lines to the viewport to build a
 * bounded 2D outline. When properties are applied, the guide is rotated by the change in
 * Props.Angle recorded between OnApplyingData and OnAppliedData. IsMutableBy reports only copy,
 * delete and move as allowed, though Rotate and Mirror are also implemented.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using Cad.CyCore.Hatchures;
using Cad.CyCore.UndoRedo;
using Cad.CyCore.V2D;
using Cad.CyGUI.Base;
using Cad.CyMath;
using Cad.CyMath.Collections;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using Cad.CyUtil;
using Cad.CyUtil.Attributes;
using Intersection2 = Cad.CyMath.Geo2D.Intersection2;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Guides;

/// <summary>
/// Class version 1 matches the ObjectVersion that every constructor and GetObjectData set.
/// </summary>
[ Cad.CyUtil.Attributes.ClassVersionAttribute( 1 ) ]
[ Serializable ]
public class BGuide : BaseObject, IToggleOffsetProvider {
   /// <summary>
   /// Type and LineType are stored in Props rather than in fields, so setting them here writes into
   /// whatever GuideProperties objectProps holds.
   /// </summary>
   public BGuide( Document doc ) : base( doc ) {
      this.ObjectVersion = 1;
      this.Type = GuideType.Line;

      this.startPoint = new Vector3();
      this.endPoint = new Vector3();
      this.extensionType = GuideLineExtensionType.Infinite;
      this.LineType = GuideLineType.Vertical;

      this.centerPoint = new Vector3();
      this.radiusX = 0.0;
      this.radiusY = 0.0;
      this.rotationAngle = 0.0;
   }
   public BGuide( Document doc, bool viewSpecific, GuideType guideType, GuideProperties properties ) : base( doc ) {
      this.ObjectVersion = 1;

      // The properties are cloned, so later changes to this guide's Type, LineType or Angle leave
      // the caller's object untouched.
      GuideProperties props = (GuideProperties)properties.Clone();
      this.objectProps.Add( props );

      // Set after the clone is added, because Type writes into Props.
      this.Type = guideType;

      this.startPoint = new Vector3();
      this.endPoint = new Vector3();
      this.extensionType = GuideLineExtensionType.Infinite;
      this.LineType = GuideLineType.Vertical;

      this.centerPoint = new Vector3();
      this.radiusX = 0.0;
      this.radiusY = 0.0;
      this.rotationAngle = 0.0;

      // Baseline from which OnAppliedData measures an angle change.
      this.angleBeforeApply = this.Props.Angle;

      this.objectViewSpecific = viewSpecific;
   }
   /// <summary>
   /// Line guide. p1 and p2 are stored as given, not cloned, so later in-place moves of this guide
   /// also change the caller's vectors.
   /// </summary>
   public BGuide( Document doc, bool viewSpecific, GuideType guideType, GuideLineExtensionType guideLineExtensionType, GuideLineType guideLineType, GuideProperties properties, Vector3 p1, Vector3 p2 ) : this( doc, viewSpecific, guideType, properties ) {
      this.ObjectVersion = 1;

      this.extensionType = guideLineExtensionType;
      this.LineType = guideLineType;

      this.startPoint = p1;
      this.endPoint = p2;
   }
   public BGuide( Document doc, bool viewSpecific, GuideType guideType, GuideProperties properties, Vector3 p1, Vector3 p2 ) : this( doc, viewSpecific, guideType, properties ) {
      this.ObjectVersion = 1;
      this.startPoint = p1;
      this.endPoint = p2;

      this.radiusX = 0.0;
      this.radiusY = 0.0;
      this.rotationAngle = 0.0;
   }
   /// <summary>
   /// Circle guide: the centre goes into startPoint, the radius into radiusX, and endPoint gets a
   /// fresh default vector.
   /// </summary>
   public BGuide( Document doc, bool viewSpecific, GuideType guideType, GuideProperties properties, Vector3 p1, double radius, Vector3 normal ) : this( doc, viewSpecific, guideType, properties ) {
      this.ObjectVersion = 1;
      this.startPoint = p1;
      this.radiusX = radius;

      this.radiusY = 0.0;
      this.rotationAngle = 0.0;

      this.endPoint = new Vector3();
   }
   /// <summary>
   /// Ellipse guide: centre in startPoint, the two radii in radiusX and radiusY, tilt in
   /// rotationAngle.
   /// </summary>
   public BGuide( Document doc, bool viewSpecific, GuideType guideType, GuideProperties properties, Vector3 p1, double radiusX, double radiusY, double angle, Vector3 normal ) : this( doc, viewSpecific, guideType, properties ) {
      this.ObjectVersion = 1;
      this.startPoint = p1;
      this.radiusX = radiusX;
      this.radiusY = radiusY;
      this.rotationAngle = angle;

      this.endPoint = new Vector3();
   }
   /// <summary>
   /// Arc guide: the ends sp and ep are snapped onto the curve around cp before they are kept.
   /// </summary>
   public BGuide( Document doc, bool viewSpecific, GuideType guideType, GuideProperties properties, Vector3 cp, double radiusX, double radiusY, Vector3 sp, Vector3 ep, Vector3 normal ) : this( doc, viewSpecific, guideType, properties ) {
      this.ObjectVersion = 1;
      this.centerPoint = cp;
      this.radiusX = radiusX;
      this.radiusY = radiusY;
      this.rotationAngle = 0.0;

      this.startPoint = sp;
      this.endPoint = ep;

      Vector2 v1 = new Vector2( cp );
      double distance = cp.GetDistanceTo( this.startPoint );
      // For a circular arc (radii nearly equal), a start point outside the circle is first pulled
      // in along its direction from the centre. For example, cp (0,0), radius 5 and sp (10,0) give
      // arrow (1,0) and a new start of (5,0). Only x and y change; z is kept.
      if ( Util.NearEqual( this.radiusX, this.radiusY ) && distance > this.radiusX ) {
         Vector2 v2 = new Vector2( this.startPoint );
         Vector2 arrow = v2.SubtractNormalized( v1 );
         Vector2 pt = v1.AddedToPoint( this.radiusX, arrow );
         this.startPoint.x = pt.x;
         this.startPoint.y = pt.y;
      }

      // Both ends are then moved to where their rays from the centre cross the discretized
      // ellipse, which also covers unequal radii and start points inside the circle.
      this.FitEndPointsToEllipse( v1 );
   }
   /// <summary>
   /// The points are cloned, so moving the copy leaves the source's vectors unchanged.
   /// </summary>
   public BGuide( BGuide source ) : base( source ) {
      this.ObjectVersion = 1;
      this.Type = source.Type;

      this.startPoint = (Vector3)source.StartPoint.Clone();
      this.endPoint = (Vector3)source.EndPoint.Clone();
      this.extensionType = source.extensionType;
      this.LineType = source.LineType;

      this.centerPoint = (Vector3)source.centerPoint.Clone();
      this.radiusX = source.radiusX;
      this.radiusY = source.radiusY;
      this.rotationAngle = source.rotationAngle;
   }

   #region "Serializable support"

   /// <summary>
   /// Reads the keys written by GetObjectData, so the names must match on both sides. Radius1,
   /// Radius2 and Angle hold radiusX, radiusY and rotationAngle. Type and LineType are written into
   /// Props, so the base constructor must already have restored the GuideProperties.
   /// </summary>
   protected BGuide( SerializationInfo info, StreamingContext context ) : base( info, context ) {
      this.Type = (GuideType)info.GetValue( "GuideType", typeof( GuideType ) );

      this.startPoint = (Vector3)info.GetValue( "StartPoint", typeof( Vector3 ) );
      this.endPoint = (Vector3)info.GetValue( "EndPoint", typeof( Vector3 ) );
      this.extensionType = (GuideLineExtensionType)info.GetValue( "ExtensionType", typeof( GuideLineExtensionType ) );
      this.LineType = (GuideLineType)info.GetValue( "LineType", typeof( GuideLineType ) );

      this.centerPoint = (Vector3)info.GetValue( "CenterPoint", typeof( Vector3 ) );
      this.radiusX = (double)info.GetValue( "Radius1", typeof( double ) );
      this.radiusY = (double)info.GetValue( "Radius2", typeof( double ) );
      this.rotationAngle = (double)info.GetValue( "Angle", typeof( double ) );
   }

   #endregion

   #region "Mutation Interface"

   #region "Modifications"

   /// <summary>
   /// Only copy, delete and moves along any axis return true. Rotate, mirror and transform requests
   /// return false here, even though Rotate and Mirror are implemented and OnAppliedData calls
   /// Rotate.
   /// </summary>
   public override bool IsMutableBy( Modifications modification ) {
      // all mutation operations which use Vector math (mirror, transform) are useless on Guides;
      // First of all, no object based operations for Guides because the applicability would be questionable at least

      if ( FlagSet.AnyFlagsSet( modification, Modifications.Copy ) || FlagSet.AnyFlagsSet( modification, Modifications.Delete ) )
         return true;

      if ( FlagSet.AnyFlagsSet( modification, Modifications.MoveX | Modifications.MoveY | Modifications.MoveZ ) )
         return true;

      return false;
   }

   /// <summary>
   /// Reference point for moves: the midpoint of a line or rectangle, the centre in startPoint for
   /// circles and ellipses, and centerPoint for arcs. Other modifications, a null Props or an
   /// unlisted kind fall back to the base origin. OnAppliedData also uses this as the pivot for
   /// guides that are not angular lines.
   /// </summary>
   public override Vector3 GetMutationOrigin( Modifications modification ) {
      if ( FlagSet.AnyFlagsSet( modification, Modifications.MoveX | Modifications.MoveY | Modifications.MoveZ ) ) {
         GuideProperties props = this.Props;
         if ( props != null ) {
            switch ( props.GuideType ) {
               case GuideType.Line:
               case GuideType.Rectangle:
                  return this.startPoint.MidPoint( this.endPoint );

               case GuideType.Circle:
               case GuideType.Ellipse:
                  return this.startPoint;

               case GuideType.Arc:
                  return this.centerPoint;
            }
         }
      }
      return base.GetMutationOrigin( modification );
   }

   #endregion //Modifications

   public override void UpdateModified( BaseObjectEventArgs eventArgs ) {
   }

   public override void Move( Vector3 translation, bool createUndoEntry ) {
      if ( createUndoEntry ) {
         //In current version 'AddOneEntry' is not applicable
         //since 'this' is already "modified". This would add
         //the changed and not the original object to the undo list.
         //Therefore, it is neccessary to add the unchanged and not
         //the modified object.
         this.Document.DocUndoManager.AddElement( this );
      }

      // All three points are translated, even when a kind ignores centerPoint, so an angular
      // line's pivot reference moves with the line.
      this.startPoint.Translate( translation );
      this.endPoint.Translate( translation );
      this.centerPoint.Translate( translation );
   }

   /// <summary>
   /// Turns every point about center in the XY plane and adds angle to rotationAngle. For example,
   /// an ellipse at 0.3 turned by 0.2 ends at 0.5. The representation is removed before the points
   /// change and inserted afterwards, so the view manager receives the new geometry.
   /// </summary>
   public override void Rotate( Vector3 center, Vector3 axis, double angle, bool createUndoEntry ) {
      if ( createUndoEntry ) {
         // As in Move, the unchanged object joins the open entry before any point changes.
         this.Document.DocUndoManager.AddElement( this );
      }

      this.Document.ViewManRemove( this, true );

      // ignore rotation axis and careless, rotate around z-axis

      this.startPoint.RotateZ( center, angle );
      this.endPoint.RotateZ( center, angle );
      this.centerPoint.RotateZ( center, angle );

      // Only ellipse and arc drawing read rotationAngle; circles and lines are built without it.
      this.rotationAngle += angle;

      this.Document.ViewManInsert( this, true );
   }

   /// <summary>
   /// Reflects every point through the matrix built from center and axis, then swaps startPoint and
   /// endPoint so the endpoint order reverses with the reflection. The undo entry here is an
   /// AddOneEntry of type Mirrored, while Move and Rotate add the element directly.
   /// </summary>
   public override void Mirror( Vector3 center, Vector3 axis, bool createUndoEntry ) {
      if ( createUndoEntry ) {
         this.Document.DocUndoManager.AddOneEntry( UndoManager.UndoType.Mirrored, this, ResourceHelper.GetString( "strGuideElement" ) );
      }

      Matrix4 mirror = new Matrix4();
      mirror.InitMirrored( center, axis );

      this.Document.ViewManRemove( this, true );

      this.startPoint.Transform( mirror );
      this.endPoint.Transform( mirror );
      this.centerPoint.Transform( mirror );

      this.startPoint.Swap( this.endPoint );

      this.Document.ViewManInsert( this, true );
   }

   public override void Mirror( Plane plane, bool createUndoEntry ) {
   }

   public override void Transform( Matrix4 matrix, bool createUndoEntry ) {
      // empty, guide not 3d, no matrix
   }

   #endregion //Mutation Interface

   /// <summary>
   /// Inserts primitives only when the view manager's view-specific preference equals this guide's
   /// flag and the ShowGuides setting is on. Section views get the NoClip insert variants. Every
   /// shape is flagged visible, selectable, snappable and as a support object, and infinite lines
   /// are also flagged Infinite.
   /// </summary>
   public override void Insert2DRep( ViewMan2D viewMan ) {
      if ( ( viewMan.PrefersViewSpecific == true && IsViewSpecific == false ) ||
         ( viewMan.PrefersViewSpecific == false && IsViewSpecific == true ) ) {
         return;
      }

      if ( !Application.Settings.Common.ShowGuides ) {
         return;
      }

      switch ( this.Type ) {
         case GuideType.Line:
            // A zero-length line has no direction to extend, so nothing is drawn.
            if ( Util.NearZero( this.startPoint.GetDistanceTo( this.endPoint ) ) ) {
               return;
            }
            switch ( this.extensionType ) {
               case GuideLineExtensionType.Infinite: {
                  if ( viewMan is ViewManSection vm ) {
                     vm.InsertInfiniteLineNoClip( this,
                        this.startPoint,
                        this.endPoint,
                        this.Props.LineProps,
                        V2DObjectBehaviorFlags.Visible |
                        V2DObjectBehaviorFlags.Selectable |
                        V2DObjectBehaviorFlags.Snapable |
                        V2DObjectBehaviorFlags.Infinite |
                        V2DObjectBehaviorFlags.SupportObject );
                  } else {
                     viewMan.InsertInfiniteLine( this,
                        this.startPoint,
                        this.endPoint,
                        this.Props.LineProps,
                        V2DObjectBehaviorFlags.Visible |
                        V2DObjectBehaviorFlags.Selectable |
                        V2DObjectBehaviorFlags.Snapable |
                        V2DObjectBehaviorFlags.Infinite |
                        V2DObjectBehaviorFlags.SupportObject );
                  }

                  break;
               }
               case GuideLineExtensionType.Range: {
                  if ( viewMan is ViewManSection vm ) {
                     vm.InsertLineSegmentNoClip( this,
                        this.startPoint,
                        this.endPoint,
                        this.Props.LineProps,
                        V2DObjectBehaviorFlags.Visible |
                        V2DObjectBehaviorFlags.Selectable |
                        V2DObjectBehaviorFlags.Snapable |
                        V2DObjectBehaviorFlags.SupportObject );
                  } else {
                     viewMan.InsertLineSegment( this,
                        this.startPoint,
                        this.endPoint,
                        this.Props.LineProps,
                        V2DObjectBehaviorFlags.Visible |
                        V2DObjectBehaviorFlags.Selectable |
                        V2DObjectBehaviorFlags.Snapable |
                        V2DObjectBehaviorFlags.SupportObject );
                  }
                  break;
               }
            }
            break;

         // Corners are built in view-manager coordinates, so the rectangle stays axis-aligned in
         // this view, and are then mapped back to world coordinates. For p1 (0,0) and p2 (4,3)
         // this gives p3 (4,0) and p4 (0,3), passed as p1, p3, p2, p4 to walk around the
         // rectangle.
         case GuideType.Rectangle: {
            var p1 = new Vector2( viewMan.WCtoViewManC( this.startPoint ) );
            var p2 = new Vector2( viewMan.WCtoViewManC( this.endPoint ) );
            var p3 = new Vector2( p2.x, p1.y );
            var p4 = new Vector2( p1.x, p2.y );

            Vector3 pt1 = viewMan.ViewManCtoWC( p1 );
            Vector3 pt2 = viewMan.ViewManCtoWC( p2 );
            Vector3 pt3 = viewMan.ViewManCtoWC( p3 );
            Vector3 pt4 = viewMan.ViewManCtoWC( p4 );

            if ( viewMan is ViewManSection vm ) {
               vm.InsertRectNoClip( this,
                  pt1,
                  pt3,
                  pt2,
                  pt4,
                  this.Props.LineProps,
                  HatchFillProperties.Empty,
                  V2DObjectBehaviorFlags.Visible |
                  V2DObjectBehaviorFlags.Selectable |
                  V2DObjectBehaviorFlags.Snapable |
                  V2DObjectBehaviorFlags.SupportObject );
            } else {
               viewMan.InsertRect( this,
                  pt1,
                  pt3,
                  pt2,
                  pt4,
                  this.Props.LineProps,
                  HatchFillProperties.Empty,
                  V2DObjectBehaviorFlags.Visible |
                  V2DObjectBehaviorFlags.Selectable |
                  V2DObjectBehaviorFlags.Snapable |
                  V2DObjectBehaviorFlags.SupportObject );
            }
            break;
         }

         case GuideType.Circle: {
            // The circle lies in the view plane, with the view's Z axis as its normal, and is
            // discretized with GuideSupportedPointCount points.
            var circle = new Circle3( this.startPoint, this.radiusX, viewMan.Transform.ZAxis );
            Poly3 circlePoly = circle.Discretize( GuideSupportedPointCount, true );

            if ( viewMan is ViewManSection vm ) {
               vm.InsertPoly3NoClip( this,
                  circlePoly,
                  this.Props.LineProps,
                  HatchFillProperties.Empty,
                  V2DObjectBehaviorFlags.Visible |
                  V2DObjectBehaviorFlags.Selectable |
                  V2DObjectBehaviorFlags.Snapable |
                  V2DObjectBehaviorFlags.SupportObject );
            } else {
               viewMan.InsertPoly3( this,
                  circlePoly,
                  this.Props.LineProps,
                  HatchFillProperties.Empty,
                  V2DObjectBehaviorFlags.Visible |
                  V2DObjectBehaviorFlags.Selectable |
                  V2DObjectBehaviorFlags.Snapable |
                  V2DObjectBehaviorFlags.SupportObject );
            }
         }
            break;

         case GuideType.Ellipse: {
            // Built like the circle, with radiusY and the accumulated rotationAngle giving the
            // shape and tilt.
            var ellipse = new Ellipse3( this.startPoint, this.radiusX, this.radiusY, viewMan.Transform.ZAxis, rotationAngle );
            Poly3 ellipsePoly = ellipse.Discretize( GuideSupportedPointCount, true );

            if ( viewMan is ViewManSection vm ) {
               vm.InsertPoly3NoClip( this,
                  ellipsePoly,
                  this.Props.LineProps,
                  HatchFillProperties.Empty,
                  V2DObjectBehaviorFlags.Visible |
                  V2DObjectBehaviorFlags.Selectable |
                  V2DObjectBehaviorFlags.Snapable |
                  V2DObjectBehaviorFlags.SupportObject );
            } else {
               viewMan.InsertPoly3( this,
                  ellipsePoly,
                  this.Props.LineProps,
                  HatchFillProperties.Empty,
                  V2DObjectBehaviorFlags.Visible |
                  V2DObjectBehaviorFlags.Selectable |
                  V2DObjectBehaviorFlags.Snapable |
                  V2DObjectBehaviorFlags.SupportObject );
            }
            break;
         }

         case GuideType.Arc: {
            // Built around centerPoint from startPoint to endPoint, in the view plane and turned
            // by rotationAngle.
            var arc = new Arc3( this.centerPoint, this.radiusX, this.radiusY, this.startPoint, this.endPoint, viewMan.Transform.ZAxis, this.rotationAngle );
            Poly3 arcPoly = arc.Discretize( false, GuideSupportedPointCount, true );

            if ( viewMan is ViewManSection vm ) {
               vm.InsertPoly3NoClip( this,
                  arcPoly,
                  this.Props.LineProps,
                  HatchFillProperties.Empty,
                  V2DObjectBehaviorFlags.Visible |
                  V2DObjectBehaviorFlags.Selectable |
                  V2DObjectBehaviorFlags.Snapable |
                  V2DObjectBehaviorFlags.SupportObject );
            } else {
               viewMan.InsertPoly3( this,
                  arcPoly,
                  this.Props.LineProps,
                  HatchFillProperties.Empty,
                  V2DObjectBehaviorFlags.Visible |
                  V2DObjectBehaviorFlags.Selectable |
                  V2DObjectBehaviorFlags.Snapable |
                  V2DObjectBehaviorFlags.SupportObject );
            }
            break;
         }
      }
   }

   public override void Insert3DRep( ViewMan3D viewMan ) {
      // guides do not belong to 3d view
      // ... i.e. aren't meant to be seen in 3D
   }

   /// <summary>
   /// Only infinite lines are handled here; other kinds and ranged lines use the base outline. An
   /// infinite line is cut to the viewport of the first map in the view manager. A null or empty
   /// view manager, or a first entry that is not a ViewMap2D, returns null.
   /// </summary>
   public override Poly2 GetPoly2D( ViewMan2D viewMan ) {
      if ( viewMan == null )
         return null;

      if ( this.Type != GuideType.Line || this.extensionType == GuideLineExtensionType.Range )
         return base.GetPoly2D( viewMan );

      if ( viewMan.Count == 0 )
         return null;

      if ( viewMan[ 0 ] is not ViewMap2D vm )
         return null;


      Vector2 p1 = vm.WCtoViewManC( this.startPoint );
      Vector2 p2 = vm.WCtoViewManC( this.endPoint );

      // Unit direction in view coordinates, used to detect vertical and horizontal lines.
      Vector2 arrow = p2.SubtractNormalized( p1 );

      Line2 lineSection = new Line2( p1, p2 );

      //Intersection points between infinite guide line and view screen
      Vector2 pt1 = null;
      Vector2 pt2 = null;

      Vector2 v1;
      Vector2 v2;
      // v1 and v2 are opposite viewport corners in view coordinates.
      vm.ViewPortViewManC( out v1, out v2 );

      // Vertical line: keep the viewport's y span and the line's x. For example, p1 (3,1) and p2
      // (3,5) with corners (0,0) and (10,8) give pt1 (3,0) and pt2 (3,8). pt1 and pt2 are the very
      // objects returned in v1 and v2, changed in place; v1 and v2 are not read again.
      if ( arrow.NearEqual( Vector2.unitY ) || arrow.Inverted().NearEqual( Vector2.unitY ) ) {
         pt1 = v1;
         pt1.x = p1.x;

         pt2 = v2;
         pt2.x = p2.x;
      }
      else if ( arrow.NearEqual( Vector2.unitX ) || arrow.Inverted().NearEqual( Vector2.unitX ) ) {
         pt1 = v1;
         pt1.y = p1.y;

         pt2 = v2;
         pt2.y = p2.y;
      } else {
         //((v1.x, v1.y), ((v2.x, v1.y))
         Line2 top = new Line2( v1.x, v1.y, v2.x, v1.y );
         Intersection2.LineIntersectionResult rTop = Intersection2.IntersectionTwoLines( lineSection, top );
         if ( rTop.Hit && rTop.Type == Intersection2.LineIntersectionType.Intersecting ) {
            pt1 = new Vector2( rTop.IntersectionPoint );
         }

         //((v2.x, v1.y), ((v2.x, v2.y))
         Line2 right = new Line2( v2.x, v1.y, v2.x, v2.y );
         Intersection2.LineIntersectionResult rRight = Intersection2.IntersectionTwoLines( lineSection, right );
         if ( rRight.Hit && rRight.Type == Intersection2.LineIntersectionType.Intersecting ) {
            if ( pt1 == null )
               pt1 = new Vector2( rRight.IntersectionPoint );
            else
               pt2 = new Vector2( rRight.IntersectionPoint );
         }

         if ( pt1 == null || pt2 == null ) {
            //((v2.x, v2.y), ((v1.x, v2.y))
            Line2 bottom = new Line2( v2.x, v2.y, v1.x, v2.y );
            Intersection2.LineIntersectionResult rBottom = Intersection2.IntersectionTwoLines( lineSection, bottom );
            if ( rBottom.Hit && rBottom.Type == Intersection2.LineIntersectionType.Intersecting ) {
               if ( pt1 == null ) {
                  pt1 = new Vector2( rBottom.IntersectionPoint );
               } else {
                  pt2 = new Vector2( rBottom.IntersectionPoint );
               }

            }
         }

         if ( pt1 == null || pt2 == null ) {
            //((v1.x, v2.y), ((v1.x, v1.y))
            Line2 left = new Line2( v1.x, v2.y, v1.x, v1.y );
            Intersection2.LineIntersectionResult rleft = Intersection2.IntersectionTwoLines( lineSection, left );
            if ( rleft.Hit && rleft.Type == Intersection2.LineIntersectionType.Intersecting ) {
               if ( pt1 == null )
                  pt1 = new Vector2( rleft.IntersectionPoint );
               else
                  pt2 = new Vector2( rleft.IntersectionPoint );
            }
         }
      }

      Line2List lines = new Line2List();

      // could intersect an corner, only use exact line if two points are defined (CAD-629)
      if ( pt1 != null && pt2 != null ) {
         lines.Add( new Line2( pt1, pt2 ) );
      } else {
         lines.Add( lineSection );
      }

      // The convex hull of the single segment is the returned polygon. A failure is logged and
      // null is returned.
      Poly2 poly = null;
      try {
         poly = Poly2.ConvexHull( lines );
      } catch ( Exception ex ) {
         Logging.Log( this, nameof( this.GetPoly2D ), ex.ToString(), LoggingType.Error );
      }

      return poly;
   }
   /// <summary>
   /// The copy gets a new objectGuid and so becomes a separate object, unlike CloneUndo, which
   /// assigns no new guid.
   /// </summary>
   public override object Clone() {
      var obj = new BGuide( this );
      obj.objectGuid = Guid.NewGuid();
      return obj;
   }
   public override object CloneUndo() {
      return new BGuide( this );
   }

   #region Settings

   /// <summary>
   /// Returns null when there is no page dialog. Otherwise it titles the dialog, adds the object's
   /// pages, sets data handling to BeforePageClose and returns what AddDialogPages gave.
   /// </summary>
   public override IList PreparePageDialog( CyDialogPageArgs args ) {
      if ( args.PageDialog == null )
         return null;

      args.PageDialog.Text = ResourceHelper.GetString( "strGuideLine" );

      IList list = this.AddDialogPages( args );

      args.PageDialog.DataEventHandling = PageEventHandlingType.BeforePageClose;

      return list;
   }

   #endregion //Settings

   /// <summary>
   /// Writes the keys that the serialization constructor reads. ObjectVersion is reset to 1 before
   /// the base writes its data.
   /// </summary>
   public override void GetObjectData( SerializationInfo info, StreamingContext context ) {
      this.ObjectVersion = 1;
      base.GetObjectData( info, context );
      info.AddValue( "GuideType", this.Type );

      info.AddValue( "StartPoint", this.startPoint );
      info.AddValue( "EndPoint", this.endPoint );
      info.AddValue( "ExtensionType", this.extensionType );
      info.AddValue( "LineType", this.LineType );

      info.AddValue( "CenterPoint", this.centerPoint );
      info.AddValue( "Radius1", this.radiusX );
      info.AddValue( "Radius2", this.radiusY );
      info.AddValue( "Angle", this.rotationAngle );
   }

   #region "Interface IToggleOffsetProvider

   /// <summary>
   /// Tilt of ellipses and arcs, summed by Rotate and saved under the key Angle; it is separate
   /// from Props.Angle.
   /// </summary>
   private double rotationAngle;
   /// <summary>
   /// Adds offsets from the guide's reference point to its ends and returns true only for lines and
   /// arcs. A line adds midpoint minus start and midpoint minus end, so (0,0,0) to (4,0,0) gives
   /// (2,0,0) and (-2,0,0). An arc uses centerPoint in place of the midpoint. Rectangles, circles,
   /// ellipses and a null Props add nothing and return false.
   /// </summary>
   public bool AddToggleOffsets( Vector3List toggleOffsets, Modifications modification ) {
      GuideProperties props = this.Props;
      if ( props is null ) {
         return false;
      }

      switch ( props.GuideType ) {
         case GuideType.Line: {
            var center = this.startPoint.MidPoint( this.endPoint );
            toggleOffsets.Add( center - this.startPoint );
            toggleOffsets.Add( center - this.endPoint );
            return true;
         }
         case GuideType.Rectangle:
            return false;
         case GuideType.Arc:
            toggleOffsets.Add( this.centerPoint - this.startPoint );
            toggleOffsets.Add( this.centerPoint - this.endPoint );
            return true;
         case GuideType.Circle:
         case GuideType.Ellipse:
            return false;
      }

      // A kind the switch does not handle still gets two midpoint offsets, end first, but the
      // method returns false.
      Vector3 center2 = this.startPoint.MidPoint( this.endPoint );
      toggleOffsets.Add( center2 - this.endPoint );
      toggleOffsets.Add( center2 - this.startPoint );
      return false;
   }

   public void TransformToggleOffset( Vector3 toggleOffset ) {

   }

   #endregion

   #region Properties

   /// <summary>
   /// Looks up the GuideProperties in the object's property list and is null if there is none. Type
   /// and LineType read and write through it.
   /// </summary>
   [ AssignablePropertyAttribute( typeof( ResourceHelper ), "strCommonProps", AssignablePropertyType.Change ) ]
   public GuideProperties Props => this.objectProps.GetTypedObject( typeof( GuideProperties ) ) as GuideProperties;

   /// <summary>
   /// Point count used when discretizing circles, ellipses and arcs for display.
   /// </summary>
   private const int GuideSupportedPointCount = 128;

   /// <summary>
   /// Readonly fixes only the reference; Move, Rotate, Mirror and the arc fitting change the
   /// vector's contents.
   /// </summary>
   private readonly Vector3 startPoint;
   public Vector3 StartPoint => this.startPoint;

   private readonly Vector3 endPoint;
   public Vector3 EndPoint => this.endPoint;

   public GuideType Type {
      get => this.Props.GuideType;
      set => this.Props.GuideType = value;
   }

   public GuideLineType LineType {
      get => this.Props.LineType;
      set => this.Props.LineType = value;
   }

   private readonly GuideLineExtensionType extensionType;
   public GuideLineExtensionType ExtensionType => this.extensionType;

   /// <summary>
   /// Read as the centre of arcs, and for angular lines as the point from which OnAppliedData finds
   /// the pivot.
   /// </summary>
   private readonly Vector3 centerPoint;
   public Vector3 CenterPoint => this.centerPoint;

   /// <summary>
   /// Circles use only radiusX, while ellipses and arcs use both. They are serialized as Radius1
   /// and Radius2.
   /// </summary>
   private readonly double radiusX;
   private readonly double radiusY;

   /// <summary>
   /// Moves startPoint and endPoint onto the axis-aligned ellipse around cp, discretized into a
   /// polygon. Each end is cast along a ray from cp through it, twice the larger radius long, so
   /// the ray always passes the ellipse; radii 4 and 2 give rays of length 8. The first edge
   /// crossed sets the point's x and y, and if no edge is crossed the point is kept.
   /// </summary>
   private void FitEndPointsToEllipse( Vector2 cp ) {
      Vector2 v1 = new Vector2( this.startPoint );
      Vector2 v2 = new Vector2( this.endPoint );
      Poly2 p = new Ellipse2( cp, this.radiusX, this.radiusY ).Discretize();

      Vector2 arrow1 = v1.SubtractNormalized( cp );
      Vector2 arrow2 = v2.SubtractNormalized( cp );

      double a = Util.Max( this.radiusX, this.radiusY ) * 2.0;
      Line2 line1 = new Line2( cp, cp.AddedToPoint( a, arrow1 ) );
      Line2 line2 = new Line2( cp, cp.AddedToPoint( a, arrow2 ) );

      for ( int j = 0; j < p.EdgeCount; j++ ) {
         Intersection2.LineIntersectionResult ir = Intersection2.IntersectionTwoLines( p.GetEdge( j ), line1 );
         if ( ir.Hit && ir.Type == Intersection2.LineIntersectionType.Intersecting ) {
            this.startPoint.x = ir.IntersectionPoint.x;
            this.startPoint.y = ir.IntersectionPoint.y;
            break;
         }
      }

      for ( int j = 0; j < p.EdgeCount; j++ ) {
         Intersection2.LineIntersectionResult ir = Intersection2.IntersectionTwoLines( p.GetEdge( j ), line2 );
         if ( ir.Hit && ir.Type == Intersection2.LineIntersectionType.Intersecting ) {
            this.endPoint.x = ir.IntersectionPoint.x;
            this.endPoint.y = ir.IntersectionPoint.y;
            break;
         }
      }
   }

   /// <summary>
   /// Props.Angle as of the last apply, so the guide turns only by the change.
   /// </summary>
   private double angleBeforeApply;
   //Rotate after applying properties to make 'RealWorldAngle' properties applicable
   protected override void OnAppliedData( AppliedDataEventArgs eventArgs ) {
      base.OnAppliedData( eventArgs );

      // The turn is the new angle minus the recorded one: 30 before and 45 after turns the guide
      // by 15, in the units of Props.Angle. It happens only when the active view manager is a 2D
      // one, and Rotate records the undo entry.
      double angle = this.Props.Angle - this.angleBeforeApply;

      if ( Application.ActiveViewMan is ViewMan2D viewMan ) {
         Vector3 dir = new Vector3( viewMan.Transform.ZAxis );

         // for 2d view the axis need be to inverted
         if ( viewMan is ViewManSection && dir.NearEqual( new Vector3( 0.0, -1.0, 0.0 ) ) ) {
            dir.Invert();
         }

         // Angular lines turn about the point of the line nearest centerPoint, the last cursor
         // point that the guide line tool keeps as their centre; for a bounded one it may lie off
         // the line. Every other guide turns about its own reference point, which is centerPoint
         // only for arcs.
         Vector3 center = this.LineType == GuideLineType.Angular ? new Line3( this.startPoint, this.endPoint ).PerpendicularPoint( this.centerPoint ) : this.GetMutationOrigin( Modifications.MoveX );
         Rotate( center, dir, angle, true );

         // The guide now lies at its angle, so a later apply turns it only by a further change.
         this.angleBeforeApply = this.Props.Angle;
      }
   }
   //Store angle to calculate the delta angle after applying properties
   protected override void OnApplyingData( ApplyingDataCancelEventArgs cancelEventArgs ) {
      this.angleBeforeApply = this.Props.Angle;
      base.OnApplyingData( cancelEventArgs );
   }

   #endregion

   #region Selection

   /// <summary>
   /// After the base selects the guide, its representation is removed and inserted again, so the
   /// view manager rebuilds it.
   /// </summary>
   public override void Select( ViewMan viewMan ) {
      base.Select( viewMan );
      this.RemoveRepresentation( viewMan, true );
      viewMan.InsertRepresentation( this );
   }

   #endregion
}
