/*
 * Interactive tool that creates 3D guide lines in one of several entry modes. TransferPoint
 * accepts a picked point only from the first 3D view used, passes it to the base class, and
 * dispatches on enterMode to a handler. Each handler fills p1 and p2 and calls AddGuide to insert
 * a BGuide3D into the document. Plane-based modes need referencePlane, which OnDataReceived takes
 * from a Plane result; after each such guide, SignalNewCommand clears the state and pushes a
 * ToolChoosePlane. Edge-based modes take their edge from the line snap data. SetStatusbarText
 * reads the same state to prompt for the next input.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using Cad.CyMath;
using Cad.CyMath.Geo3D;
using Cad.MiveTro.Tools;
using Cad.CyCore;
using Application = Cad.CyCore.Application;
using Cad.CyCore.Guides;
using Cad.CyCore.Tools;
using Cad.CyCore.Resources;

namespace Cad.MiveTro.Guides
{
	public class GuideTool3D : ToolNPoints
	{
		private BGuide3D.EnterMode enterMode;
		private readonly ViewMan3D startViewMan;
		private Vector3 p1 = new Vector3();
		private Vector3 p2 = new Vector3();

		private Plane referencePlane;
		private Line3 referenceLine;

		private GuideToolData toolData;

		public GuideTool3D( Document doc, BFoil foil, string undoText, BGuide3D.EnterMode enterMode )
			: base( doc, foil, undoText, null, Tool.ExclusiveMode.Exclusive, 3 )
		{
			restrictToWorkingPlane = false;
			this.enterMode = enterMode;
			startViewMan = StartViewMap.ViewMan as ViewMan3D;
			referencePlane = null;
			referenceLine = null;

			// Makes guides visible in the active view, so the new guide can be seen there.
			Tool.EnsureVisibiliy( Application.ActiveView, typeof( BGuide3D ) );

			// Create the tool data
			toolData = new GuideToolData();
			// Loads the saved distance and remember flag before the first dialog can be shown.
			toolData.ReadDefaults( new CyGUI.Base.CyDialogDefaultsEventArgs( toolData, false ) );

			CreateCursor();
		}

		private void AddGuide( bool infinite )
		{
			// Clears the cursor from all views before inserting. referencePlane is still null in
			// the axis and two-point modes.
			this.UpdateAllViews( ViewUpdateReason.ClearCursor );
			BGuide3D line = new BGuide3D( this.document, startViewMap as ViewMap3D, p1, p2, infinite, referencePlane );
			this.document.Insert( line, this.foil, this.undoText );
		}

		public override void Menu_CancelClick( object sender, EventArgs e )
		{
			this.UpdateAllViews( ViewUpdateReason.ClearCursor );
			// Pops this tool off the stack with an Abort result.
			this.document.ToolStack.Pop( Result.Abort );
		}

		public virtual void CreateCursor()
		{
			cursor = new CursorGuide3D( this );
		}

		private void GetReferenceLine( Vector3 point )
		{
			// Once an edge is found it is kept until SignalNewCommand clears it.
			if ( referenceLine != null )
				return;

			SnapInfo si = this.lastSnapInfo;
			if ( si != null && si.Count > 0 )
			{
				for ( int i = 0; i < si.Count; i++ )
				{
					// Takes the first line snap whose endpoints differ, because an edge whose
					// endpoints are near equal gives no direction.
					if ( si[i].Type == SnapData.SnapType.Line )
						if ( si[i].SnapLineWC != null && !si[i].SnapLineWC.p1.NearEqual( si[i].SnapLineWC.p2 ) )
						{
							referenceLine = new Line3( si[i].SnapLineWC.p1, si[i].SnapLineWC.p2 );
							break;
						}
				}
			}

			// Count is reset whenever this call searched for an edge. The click that picks the
			// edge therefore fails the callers' Count > 0 test and places no guide; the guide
			// comes on a later click.
			this.Count = 0;
		}

		private Vector3 GetCut( Vector3 point )
		{
			Vector3 cutPoint = null;
			SnapInfo si = this.lastSnapInfo;
			if ( si != null && si.Count > 0 )
			{
				// Projects the point straight onto the plane. With plane z = 0, normal (0,0,1) and
				// a point at z = 3, the distance 3 moves it to z = 0.
				cutPoint = new Vector3( point );
				double dist = referencePlane.GetDistance( cutPoint );
				cutPoint -= referencePlane.Normal * dist;
			}

			if ( cutPoint == null )
			{
				// Try to avoid ctrl key but starting points must be inside the guide plane
				Point screenPoint = CurrentViewMap.WCtoDC( point );

				// Without snap data, a view ray is cast through the point's screen position and
				// intersected with the plane; the result is null if the ray misses.
				Ray ray = ( CurrentViewMap as ViewMapGeo ).GetViewRay( screenPoint );

				IntersectResult result = ray.IntersectsPlane( referencePlane );
				if ( result.Hit )
					cutPoint = ray.origin + ray.direction * ( result.Distance - 0.01 );
			}

			return cutPoint;
		}

		private void ParallelAxisX( Vector3 point )
		{
			// p1 and p2 differ only in x (0 and 1), so one click gives an infinite guide parallel
			// to the x axis through the point. The next two methods do the same for y and z.
			p1.CopyValuesFrom( point );
			p1.x = 0;
			p2.CopyValuesFrom( point );
			p2.x = 1;
			this.AddGuide( true );
		}

		private void ParallelAxisY( Vector3 point )
		{
			p1.CopyValuesFrom( point );
			p1.y = 0;
			p2.CopyValuesFrom( point );
			p2.y = 1;
			this.AddGuide( true );
		}

		private void ParallelAxisZ( Vector3 point )
		{
			p1.CopyValuesFrom( point );
			p1.z = 0;
			p2.CopyValuesFrom( point );
			p2.z = 1;
			this.AddGuide( true );
		}

		private void TwoPoints( Vector3 point )
		{
			// On the first point both ends are set to it. The second point completes a finite
			// guide, and Points and Count are cleared so the next click starts a new guide.
			if ( this.Count == 1 )
			{
				p1.CopyValuesFrom( point );
				p2.CopyValuesFrom( point );
			}
			else
			{
				p2.CopyValuesFrom( point );
				this.AddGuide( false );
				this.Points.Clear();
				this.Count = 0;
			}
		}

		private void TwoPointsEndless( Vector3 point )
		{
			// Same two-click sequence as TwoPoints, but the guide is infinite.
			if ( this.Count == 1 )
			{
				p1.CopyValuesFrom( point );
				p2.CopyValuesFrom( point );
			}
			else
			{
				p2.CopyValuesFrom( point );
				this.AddGuide( true );
				this.Points.Clear();
				this.Count = 0;
			}
		}

		private void AutoEdge( Vector3 point )
		{
			SnapInfo si = this.lastSnapInfo;
			if ( si != null && si.Count > 0 )
			{
				for ( int i = 0; i < si.Count; i++ )
				{
					if ( si[i].Type == SnapData.SnapType.Line )
					{
						// p1 and p2 become the snap line's own endpoint objects, not copies, and
						// are nulled once the guide is inserted. Nothing happens if there is no
						// line snap.
						p1 = si[i].SnapLineWC.p1;
						p2 = si[i].SnapLineWC.p2;
						this.AddGuide( true );
						p1 = null;
						p2 = null;
						this.Count = 0;
						return;
					}
				}
			}
		}

		private void ParallelEdgePlane( Vector3 point )
		{
			if ( referencePlane == null )
				return;

			this.GetReferenceLine( point );
			if ( referenceLine == null )
				return;

			if ( this.Count > 0 )
			{
				Vector3 cutPoint = this.GetCut( point );
				if ( cutPoint == null )
					return;

				// The guide runs through the point on the plane along the edge's unit direction,
				// one unit each way, and is infinite.
				Vector3 dir = referenceLine.p2 - referenceLine.p1;
				dir.Normalize();
				p1 = cutPoint + dir;
				p2 = cutPoint - dir;
				this.AddGuide( true );
				p1 = null;
				p2 = null;
				this.SignalNewCommand();
			}
		}

		private void ParallelEdgePlaneDistance( Vector3 point )
		{
			if ( referencePlane == null )
				return;

			this.GetReferenceLine( point );
			if ( referenceLine == null )
				return;

			if ( this.Count > 0 )
			{
				Vector3 cutPoint = this.GetCut( point );
				if ( cutPoint == null )
					return;

				// Unless the distance is remembered, it starts as the point's actual distance from
				// the edge.
				Vector3 projection = referenceLine.Project( cutPoint );
				if ( !toolData.RememberDistance )
					toolData.ParallelDistance = cutPoint.GetDistanceTo( projection );

				bool rememberDistance = toolData.RememberDistance;

				DialogResult dlgResult = DialogResult.OK;
				// The dialog is skipped only when Ctrl alone is held; the stored distance is then
				// used as it is.
				if ( Control.ModifierKeys != Keys.Control )
					dlgResult = toolData.ShowDialog();

				if ( dlgResult == DialogResult.OK )
				{
					// The user turned remembering off in the dialog. No guide is placed and Count
					// is reset, so the next click measures the distance again.
					if ( rememberDistance && !toolData.RememberDistance )
					{
						this.Count = 0;
						return;
					}

					Vector3 dir = cutPoint - projection;
					dir.Normalize();
					// Keeps the side of the clicked point but sets the distance: a point 3 away
					// with ParallelDistance 2 ends up 2 away on the same side.
					cutPoint = projection + dir * toolData.ParallelDistance;

					Vector3 dirParallel = referenceLine.p2 - referenceLine.p1;
					dirParallel.Normalize();
					p1 = cutPoint + dirParallel;
					p2 = cutPoint - dirParallel;
					this.AddGuide( true );
				}

				// Defaults are saved only after a dialog closed with OK.
				if ( Control.ModifierKeys != Keys.Control && dlgResult == DialogResult.OK )
				{
					toolData.WriteDefaults( new CyGUI.Base.CyDialogDefaultsEventArgs( toolData, true ) );
				}

				p1 = null;
				p2 = null;
				// Reached even when the dialog was cancelled, so the tool always asks for a new
				// plane afterwards.
				SignalNewCommand();
			}
		}

		private void TwoPointsEndlessPlane( Vector3 point )
		{
			if ( referencePlane == null )
				return;

			if ( this.Count > 0 )
			{
				Vector3 cutPoint = this.GetCut( point );
				if ( cutPoint == null )
					return;

				if ( this.Count == 1 )
				{
					// p1 keeps the cut point until the second click gives p2.
					p1 = cutPoint;
				}
				else
				{
					p2 = cutPoint;
					this.AddGuide( true );
					p1 = null;
					p2 = null;
					SignalNewCommand();
				}
			}
		}

		private void SignalNewCommand()
		{
			// Clears the plane and edge and pushes a plane chooser, so the next guide starts by
			// choosing a plane.
			this.Count = 0;
			referenceLine = null;
			referencePlane = null;
			Tool choosePlane = new ToolChoosePlane( this.Document, this.Foil, ResourceHelper.GetString( "strPolygon" ) );
			this.Document.ToolStack.Push( choosePlane, true );
		}

		private void OrthogonalPlane( Vector3 point )
		{
			if ( referencePlane == null )
				return;

			this.GetReferenceLine( point );
			if ( referenceLine == null )
				return;

			if ( this.Count > 0 )
			{
				Vector3 cutPoint = this.GetCut( point );
				if ( cutPoint == null )
					return;

				// The guide runs from the point to its foot on the edge, so it is perpendicular to
				// the edge and infinite.
				Vector3 projection = this.referenceLine.Project( cutPoint );

				// Check for imprecision, may mean that the point lies infinitively close on a edge that
				// has an imprecise direction
				if ( !cutPoint.NearEqual( projection ) )
				{
					p1 = cutPoint;
					p2 = projection;
					this.AddGuide( true );
					p1 = null;
					p2 = null;
					this.SignalNewCommand();
				}
			}
		}

		private void VerticalPlane( Vector3 point )
		{
			if ( referencePlane == null )
				return;

			if ( this.Count > 0 )
			{
				Vector3 cutPoint = this.GetCut( point );
				if ( cutPoint == null )
					return;

				// The cross product of the normal and X lies in the plane and is perpendicular to
				// X; for normal (0,0,1) it is (0,1,0). If the normal is parallel to X its length
				// is zero, and Y is tried instead.
				Vector3 dir = Vector3.CrossProduct( referencePlane.Normal, Vector3.unitX );
				if ( dir.Normalize() < double.Epsilon )
				{
					dir = Vector3.CrossProduct( referencePlane.Normal, Vector3.unitY );
					if ( dir.Normalize() < double.Epsilon )
						return;
				}
				p1 = cutPoint;
				p2 = cutPoint + dir;
				this.AddGuide( true );
				p1 = null;
				p2 = null;
				this.SignalNewCommand();
			}
		}

		private void HorizontalPlane( Vector3 point )
		{
			if ( referencePlane == null )
				return;

			if ( this.Count > 0 )
			{
				Vector3 cutPoint = this.GetCut( point );
				if ( cutPoint == null )
					return;

				// The cross product of the normal and Z lies in the plane and has no z part; for
				// normal (1,0,0) it is (0,-1,0). If the normal is parallel to Z, X is tried
				// instead.
				Vector3 dir = Vector3.CrossProduct( referencePlane.Normal, Vector3.unitZ );
				if ( dir.Normalize() < double.Epsilon )
				{
					dir = Vector3.CrossProduct( referencePlane.Normal, Vector3.unitX );
					if ( dir.Normalize() < double.Epsilon )
						return;
				}
				p1 = cutPoint;
				p2 = cutPoint + dir;
				this.AddGuide( true );
				p1 = null;
				p2 = null;
				this.SignalNewCommand();
			}
		}

		protected override Result TransferPoint( Vector3 point )
		{
			if ( !( this.CurrentViewMap is ViewMap3D ) ) //							check 3D View!
				return Result.GoOn;
			// The first 3D view that sends a point is latched, and points from any other view are
			// then ignored.
			if ( startViewMap == null )
				startViewMap = this.CurrentViewMap as ViewMap3D;
			if ( startViewMap == null || startViewMap != this.CurrentViewMap )
				return Result.GoOn;
			base.TransferPoint( point );

			switch ( enterMode )
			{
				case BGuide3D.EnterMode.AxisX: ParallelAxisX( point ); break;
				case BGuide3D.EnterMode.AxisY: ParallelAxisY( point ); break;
				case BGuide3D.EnterMode.AxisZ: ParallelAxisZ( point ); break;
				case BGuide3D.EnterMode.TwoPoints: TwoPoints( point ); break;
				case BGuide3D.EnterMode.TwoPointsEndless: TwoPointsEndless( point ); break;
				case BGuide3D.EnterMode.AutoEdge: AutoEdge( point ); break;
				case BGuide3D.EnterMode.ParallelEdgePlane: ParallelEdgePlane( point ); break;
				case BGuide3D.EnterMode.ParallelEdgePlaneDistance: ParallelEdgePlaneDistance( point ); break;
				case BGuide3D.EnterMode.TwoPointsEndlessPlane: TwoPointsEndlessPlane( point ); break;
				case BGuide3D.EnterMode.OrthogonalPlane: OrthogonalPlane( point ); break;
				case BGuide3D.EnterMode.VerticalPlane: VerticalPlane( point ); break;
				case BGuide3D.EnterMode.HorizontalPlane: HorizontalPlane( point ); break;
			}
			// Always continues; the tool ends only through Escape or cancel.
			return Result.GoOn;
		}

		public override Result OnKeyDown( object sender, KeyEventArgs e, IViewMapGeo viewMap )
		{
			Result result = base.OnKeyDown( sender, e, viewMap );
			// Escape ends the tool whatever the base result was.
			if ( e.KeyCode == Keys.Escape )
				return Result.Done;
			return result;
		}

		public override void SetStatusbarText()
		{
			switch ( this.enterMode )
			{
				case BGuide3D.EnterMode.AxisX:
				case BGuide3D.EnterMode.AxisY:
				case BGuide3D.EnterMode.AxisZ:
					Application.StatusbarText = ResourceHelper.GetString( "strGuidePlaceLine" );
					break;
				case BGuide3D.EnterMode.TwoPoints:
				case BGuide3D.EnterMode.TwoPointsEndless:
					if ( Count == 1 )
						Application.StatusbarText = ResourceHelper.GetString( "strGuideEnterPoint2" );
					else
						Application.StatusbarText = ResourceHelper.GetString( "strGuideEnterPoint1" );
					break;
				case BGuide3D.EnterMode.AutoEdge:
					Application.StatusbarText = ResourceHelper.GetString( "strGuideEnterEdge" );
					break;
				case BGuide3D.EnterMode.ParallelEdgePlane:
				case BGuide3D.EnterMode.ParallelEdgePlaneDistance:
					if ( referencePlane == null )
						Application.StatusbarText = ResourceHelper.GetString( "strGuideEnterPlane" );
					else if ( referenceLine == null )
						Application.StatusbarText = ResourceHelper.GetString( "strGuideEnterEdge" );
					else
						Application.StatusbarText = ResourceHelper.GetString( "strGuidePlaceLine" );
					break;
				case BGuide3D.EnterMode.TwoPointsEndlessPlane:
					if ( referencePlane == null )
						Application.StatusbarText = ResourceHelper.GetString( "strGuideEnterPlane" );
					else if ( Count == 1 )
						Application.StatusbarText = ResourceHelper.GetString( "strGuideEnterPoint2" );
					else
						Application.StatusbarText = ResourceHelper.GetString( "strGuideEnterPoint1" );
					break;
				case BGuide3D.EnterMode.OrthogonalPlane:
				case BGuide3D.EnterMode.VerticalPlane:
				case BGuide3D.EnterMode.HorizontalPlane:
					if ( referencePlane == null )
						Application.StatusbarText = ResourceHelper.GetString( "strGuideEnterPlane" );
					else
						Application.StatusbarText = ResourceHelper.GetString( "strGuidePlaceLine" );
					break;
			}
		}

		/// <summary>
		/// Returns the working vector itself. After AutoEdge and the plane-based modes place a
		/// guide, it is null.
		/// </summary>
		public Vector3 P1
		{
			get { return p1; }
			set { p1 = value; }
		}

		public Vector3 P2
		{
			get { return p2; }
			set { p2 = value; }
		}

		public BGuide3D.EnterMode EnterMode
		{
			get { return enterMode; }
			set { enterMode = value; }
		}

		public ViewMan3D StartViewMan
		{
			get { return startViewMan; }
		}

		public Plane ReferencePlane
		{
			get { return referencePlane; }
		}

		public Line3 ReferenceLine
		{
			get { return referenceLine; }
		}

		public GuideToolData ToolData
		{
			get { return toolData; }
		}

		public override void OnDataReceived( Tool.Result result )
		{
			// The plane is stored before the base call runs.
			if ( this.resultingObject is Plane )
				referencePlane = this.resultingObject as Plane;
			base.OnDataReceived( result );

			// Replaces any earlier constraint, so later points are held to the current plane.
			this.ToolConstraintStack.Clear();
			this.ToolConstraintStack.Push( new ToolConstraintPlane( referencePlane ) );
		}
	}
}
