/*
 * Cursor for the object-choosing tool. In 2D views it redraws the line lists the tool keeps for
 * each view map. In 3D it shows either a solid built from the chosen construction element or that
 * element's world bounding box. UpdateBounds3D rebuilds that 3D geometry and the stored model
 * position. Draw3D always uses the stored position, so the 3D cursor moves only when
 * UpdateBounds3D runs again.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Cad.CyMath;
using Cad.CyMath.Collections;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using Cad.CySolid;
using Cad.CyUtil;
using Cad.CyVisu;
using Cad.CyVisu.Public;
using Cad.MiveTro;

namespace Cad.CyCore.Cursors
{
	public class CursorChooseObject : CursorStandard
	{
		#region Members
		//***************************************************
		private readonly Vector3 m_currentPositionInModel = new Vector3();

		//***************************************************
		#endregion Members

		#region ConstructorsDestructor
		//***************************************************
		public CursorChooseObject( Tools.Tool tool ) : base( tool, CursorStandard.CursorType.None )
		{
			if ( tool == null )
				throw new BaseArgumentNullException( "tool" );

			lineWidth = 3;
			lineColor = Application.Settings.Selection.DrawSelectionColor;

			Tools.ToolChooseObject chooseObjectTool = tool as Tools.ToolChooseObject;
			if ( chooseObjectTool != null )
			{
				if ( chooseObjectTool.SimplifiedRepresentation )
				{
					this.CreateDefaultCursor3D();
					// In simplified mode the cursor's own 3D node is handed to the tool's
					// detection arguments as the node to ignore.
					chooseObjectTool.DetectionArgs.IgnoreNode = visuObject;
				}
			}
		}

		//***************************************************
		#endregion ConstructorsDestructor

		#region Methodes
		//***************************************************

		public override void Draw( Graphics graphics, IViewMapGeo viewMap, Vector3 point )
		{
			Tools.ToolChooseObject chooseObjectTool = tool as Tools.ToolChooseObject;
			// Lines are replaced only when the tool holds lines for this view map; otherwise the
			// lines from the previous call stay and are drawn again.
			if ( chooseObjectTool != null && chooseObjectTool.ViewMapLines.ContainsKey( viewMap ) )
			{
				this.Lines3DClear();

				Line3List cursorLines = chooseObjectTool.ViewMapLines[viewMap];
				lines3D.AddRange( cursorLines );
			}

			// The tool's lines carry their own coordinates, so the base draw gets the zero vector
			// instead of the mouse point.
			base.Draw( graphics, viewMap, Vector3.zeroVector );
		}

		public override void Draw3D( IViewMapGeo viewMap, Vector3 point )
		{
			// The incoming point is ignored; the stored position set by UpdateBounds3D places the
			// 3D cursor on the chosen object.
			base.Draw3D( viewMap, m_currentPositionInModel );
		}

		public Vector3 Pos3D
		{
			get{ return m_currentPositionInModel; }
		}

		public void UpdateBounds3D()
		{
			// Without a 3D node there is nothing to rebuild, and the stored position keeps its
			// last value.
			if ( visuObject == null )
				return;

			visuObject.Lines3D.Clear();
			visuFaces.ClearGeometry();

			Tools.ToolChooseObject toolChooseObject = tool as Tools.ToolChooseObject;
			if ( toolChooseObject != null )
			{
				BConstructionalElement constructionalElement = toolChooseObject.CurrentObject as BConstructionalElement;
				if ( constructionalElement != null )
				{
					//get position from transformation origin
					m_currentPositionInModel.CopyValuesFrom( constructionalElement.Transformation.Matrix.Origin );

					//try to create a solid from element
					ISolidCursorProvider solidSingle = constructionalElement as ISolidCursorProvider;
					if ( solidSingle != null )
					{
						Solid solid = solidSingle.CreateSolid();

						IBounds solidBounds = solid.GetBounds();
					
						//get solid position (in case of translated solid)
						m_currentPositionInModel.CopyValuesFrom( solidBounds.SphereCenter );
						// The position drops by half the box height, e.g. a sphere centre at z 2.0
						// and a box height of 1.0 give z 1.5.
						m_currentPositionInModel.z -= 0.5 * solidBounds.BoxHeight;

						//add solid to view
						this.DrawSolid3D( solid, null );

						// The solid is created on each call and released right after it has been
						// drawn.
						solid.Dispose();
					}
					else
					{
						//get visualization object and add geometry as cursor
						ISceneNode visualization = constructionalElement.GetVisualizationObject();
						// Empty world bounds draw nothing, so the cursor stays without 3D geometry
						// because it was cleared above.
						if ( visualization != null && !visualization.WorldBounds.Empty )
							this.DrawBoundingBox3D( visualization.WorldBounds, null );
					}
				}
			}
		}
		//***************************************************
		#endregion Methodes
		#region Properties
		//***************************************************

		#endregion Properties
	} //end CursorChooseObject


}
