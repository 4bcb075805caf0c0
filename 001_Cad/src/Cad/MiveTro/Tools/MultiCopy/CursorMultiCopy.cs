/*
 * Previews copies of one base object at every placement the multi-copy tool currently holds. Each
 * placement is a Vector3 whose Tag may carry a rotation angle as a double. For 2D views, cursor
 * lines are fetched once per view manager and cached together with their bounding box. Each draw
 * then shifts those lines by placement minus StartPoint, rotating a copy first when an angle is
 * set. For 3D views, Update builds a group node holding one clone of the cursoring node per
 * placement, and re-places those clones on later calls. Draw and Draw3D call Update lazily, and
 * Dispose releases both scene nodes.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

using Cad.CyMath;
using Cad.CyMath.Collections;

using Cad.CyCore;
using Cad.CyCore.Tools;
using Cad.CyCore.Tools.MultiCopy;
#endregion

namespace Cad.MiveTro.Tools.MultiCopy
{
  using CyVisu = Cad.CyVisu.Public;

  public class CursorMultiCopy : CyCore.Cursors.Cursor
  {
    /// <summary>
    /// Keyed by ViewManGuid; each value keeps its bounding box in Tag, so rotations can find their
    /// pivot without recomputing it. Entries are added once and never replaced.
    /// </summary>
    private readonly Dictionary<Guid, Line2List> _linesByViewMan = new Dictionary<Guid,Line2List>();
    /// <summary>
    /// Source node for the 3D preview; it is cloned for each placement and is not itself added to a
    /// view.
    /// </summary>
    private CyVisu.ISceneNode _cursoringObject;
    private readonly BaseObject _baseObject;
    private bool _disposed;

    public CursorMultiCopy (Tool tool, BaseObject baseObject)
      :base(tool)
    {
      if (baseObject == null)
      {
        throw new Cad.CyUtil.BaseArgumentNullException("baseObject");
      }

      _baseObject = baseObject;
    }

    /// <summary>
    /// Scene nodes are released only on the first call with disposing true; base.Dispose runs in
    /// finally so base cleanup happens even if releasing a scene node throws.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      try
      {
        if (!_disposed)
        {
          if (disposing)
          {
            if (_cursoringObject != null)
            {
              CyVisu.SceneManager.DisposeSceneNode (_cursoringObject);
              _cursoringObject = null;
            }

            if (visuObject != null)
            {
              CyVisu.SceneManager.DisposeSceneNode (visuObject);
              visuObject = null;
            }
          }
        }
        _disposed = true;
      }
      finally
      {
        base.Dispose(disposing);
      }
    }

    /// <summary>
    /// Draw and Update read Transformations and StartPoint through this cast.
    /// </summary>
    private ToolMultiCopy Tool
    {
      get
      {
        return tool as ToolMultiCopy;
      }
    }

    public override void Draw3D(IViewMapGeo viewMap, CyMath.Vector3 point)
    {
      // Only 3D view maps get the scene-node preview; other maps draw nothing here.
      ViewMap3D viewMap3D = viewMap as ViewMap3D;
      if (viewMap3D != null)
      {
        // While no cursoring node exists, every draw retries Update to build one.
        if (_cursoringObject == null)
        {
          this.Update(viewMap.ViewMan);
        }

        if (visuObject != null)
        {
          viewMap3D.AddVisuObject (visuObject);
        }
      }
    }

    public override void Draw(Graphics graphics, IViewMapGeo viewMap, CyMath.Vector3 point)
    {
      base.Draw(graphics, viewMap, point);

      Line2List viewManLines = null;
      ViewMan2D viewMan2D = viewMap.ViewMan as ViewMan2D;
      if (viewMan2D != null)
      {
        // The first draw for a given view manager fills the cache, so the indexer on the next line
        // finds an entry.
        if (!_linesByViewMan.ContainsKey (viewMan2D.ViewManGuid))
        {
          this.Update (viewMan2D);
        }

        viewManLines = _linesByViewMan[viewMan2D.ViewManGuid];
      }

      
      if (viewManLines != null)
      {
        CyMath.Geo2D.BBox2 bBox = viewManLines.Tag as CyMath.Geo2D.BBox2;
        // Without a bounding box the lines turn around the origin.
        Vector2 rotationPoint = bBox != null ? bBox.GetCenter() : Vector2.zeroVector;

        foreach (Vector3 translation in this.Tool.Transformations)
        {
          // A Tag that is not a double means the placement has no rotation.
          double rotation = translation.Tag is double ? (double)translation.Tag : 0;
          if (!Cad.CyMath.Util.NearZero (rotation))
          {
            // Rotation works on a copy so the cached, unrotated lines stay valid for the other
            // placements and later draws.
            Line2List rotatedLines = viewManLines.Copy();

            foreach (Cad.CyMath.Geo2D.Line2 line in rotatedLines)
            {
              // The 2D lines turn by the negated angle, whereas the 3D clones in Update turn by
              // the angle itself.
              line.Rotate (rotationPoint, -rotation);
            }

            // The offset is relative to the start point: placement (6,3,0) with StartPoint (2,1,0)
            // draws the lines shifted by (4,2,0).
            this.DrawViewManLines2D (graphics, viewMap, translation - Tool.StartPoint, rotatedLines);
          }
          else
          {
            this.DrawViewManLines2D (graphics, viewMap, translation - Tool.StartPoint, viewManLines);
          }
        }
      }
    }

    public void Update(ViewMan viewMan)
    {
      ViewMan2D viewMan2D = viewMan as ViewMan2D;
      ViewMan3D viewMan3D = viewMan as ViewMan3D;

      // Lines for a 2D view manager are fetched only once; later calls leave the cached lines as
      // they are.
      if (viewMan2D != null && !_linesByViewMan.ContainsKey (viewMan2D.ViewManGuid))
      {
        Line2List lines = viewMan2D.GetCursorLines (_baseObject);

        // small optimization, we need it for every rotation and it does not change any value
        lines.Tag = lines.GetBBox();
        _linesByViewMan.Add (viewMan2D.ViewManGuid, lines);
      }

      if (viewMan3D != null)
      {
        if (_cursoringObject == null)
        {
          _cursoringObject = viewMan3D.GetCursoringObject (_baseObject);
        }

        // When the number of placements changed, the group is discarded and rebuilt so that there
        // is exactly one child per placement.
        if (visuObject != null &&
            visuObject.ChildCount != this.Tool.Transformations.Count)
        {
          CyVisu.SceneManager.DisposeSceneNode (visuObject);
          visuObject = null;
        }

        if (visuObject == null) // create new
        {         
          if (_cursoringObject != null)
          {
            CyVisu.IGroupNode cloneGroupNode = CyVisu.SceneManager.CreateGroupNode();

            foreach (CyMath.Vector3 translation in this.Tool.Transformations)
            {
              CyVisu.ISceneNode clone = _cursoringObject.Clone (false, false);

              double rotation = translation.Tag is double ? (double)translation.Tag : 0;
              if (!Cad.CyMath.Util.NearZero (rotation))
              {
                // Each clone turns about the Z axis around its own bounding-sphere centre, before
                // it is moved.
                CyMath.Vector3 rotationPoint = clone.WorldBounds.SphereCenter;
                clone.TransformControl.Rotate (rotationPoint, CyMath.Vector3.unitZ, rotation);
              }
              
              // Example: placement (5,2,0) with StartPoint (1,1,0) moves the clone by (4,1,0).
              clone.TransformControl.MoveBy (translation - Tool.StartPoint);
              cloneGroupNode.AddChild (clone);
            }

            // handle actually a cursor so clone zero objects is not an option, nothing is shown anyway
            // usually clone at least two objects
            if (cloneGroupNode.ChildCount > 0)
            {
              this.visuObject = cloneGroupNode;
            }
          }
        }
        else // update
        {
          // Child i matches placement i, and this relies on the count check above.
          for (int i = 0 ; i < this.Tool.Transformations.Count ; i++)
          {
            if (i < visuObject.ChildCount)
            {
              CyVisu.ISceneNode clone = visuObject.GetChild (i);
              if (clone != null)
              {
                CyMath.Vector3 translation = this.Tool.Transformations[i];
                if (translation != null)
                {
                  // Resetting to the source transform first keeps rotations and moves from
                  // stacking up over repeated calls.
                  clone.TransformControl.SetTransform (_cursoringObject.TransformControl.GetTransform());

                  double rotation = translation.Tag is double ? (double)translation.Tag : 0;
                  if (!Cad.CyMath.Util.NearZero (rotation))
                  {
                    CyMath.Vector3 rotationPoint = clone.WorldBounds.SphereCenter;
                    clone.TransformControl.Rotate (rotationPoint, CyMath.Vector3.unitZ, rotation);
                  }

                  clone.TransformControl.MoveBy (translation - Tool.StartPoint);
                }
              }
            }
          }
        }
      }
    }
  }
}
