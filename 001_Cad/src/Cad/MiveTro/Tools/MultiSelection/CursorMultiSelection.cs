/*
 * Acts as one cursor standing for several selected modifications. It forwards 2D and 3D drawing
 * and clearing to each modification's own cursor, drawing it at that modification's CurrentPoint.
 * That point is shifted back by the tool's ToggleOffset when more than one entry is selected or
 * the tool uses a reference point. The 3D cursor node is read and written through the first
 * entry's cursor once the list has entries. GetCursorHull builds a 3D outline of the entry picked
 * by a ToolMove for snapping, in 2D views only.
 */
#region Using Directives
using System.Drawing;

using CyMath = Cad.CyMath;
using Cad.CyCore;
using Cad.CyCore.Tools;
using Cad.CyCore.Tools.MultiSelection;
#endregion

namespace Cad.MiveTro.Tools.MultiSelection
{
  using CyVisu = Cad.CyVisu.Public;

  public class CursorMultiSelection : CyCore.Cursors.Cursor, CyCore.Cursors.ISnapableCursor
	{
    /// <summary>
    /// Shared with the tool that created this cursor, so entries added or changed there show up on
    /// the next draw.
    /// </summary>
    MultiSelectionModificationList _modificationList;


    public CursorMultiSelection (Tool tool, MultiSelectionModificationList modificationList)
      : base (tool)
    {
      _modificationList = modificationList;
    }

    /// <summary>
    /// While the list is null or empty, the base cursor's own node is used; otherwise the first
    /// entry's cursor owns the node.
    /// </summary>
    public override CyVisu.ISceneNode Cursor3D
    {
      get
      {
        if (_modificationList != null && _modificationList.Count > 0)
        {
          return _modificationList[0].Cursor.Cursor3D;
        }
        return base.Cursor3D;
      }
      set
      {
        if (_modificationList != null && _modificationList.Count > 0)
        {
          _modificationList[0].Cursor.Cursor3D = value;
        }
        else
        {
          base.Cursor3D = value;
        }
      }
    }

    /// <summary>
    /// The point argument is not used; each cursor draws at its modification's CurrentPoint.
    /// </summary>
    public override void Draw (Graphics graphics, IViewMapGeo viewMap, CyMath.Vector3 point)
    {
      IMultiSelectionTool multiTool = tool as IMultiSelectionTool;
      foreach (MultiSelectionModification modification in _modificationList)
      {
        if (modification.Cursor != null)
        {
          // Example: CurrentPoint (5,5,0) with ToggleOffset (1,0,0) draws at (4,5,0). A single
          // entry without a reference point draws unshifted.
          if (_modificationList.Count > 1 || (multiTool != null && multiTool.WithReferencePoint))
          {
            modification.Cursor.Draw (graphics, viewMap, modification.CurrentPoint - tool.ToggleOffset);
          }
          else
          {
            modification.Cursor.Draw (graphics, viewMap, modification.CurrentPoint);
          }
        }
      }
    }

    public override void Draw3D (IViewMapGeo viewMap, CyMath.Vector3 point)
    {
      IMultiSelectionTool multiTool = tool as IMultiSelectionTool;
      foreach (MultiSelectionModification modification in _modificationList)
      {
        if (modification.Cursor != null)
        {
          if (_modificationList.Count > 1 || (multiTool != null && multiTool.WithReferencePoint))
          {
            modification.Cursor.Draw3D (viewMap, modification.CurrentPoint - tool.ToggleOffset);
          }
          else
          {
            modification.Cursor.Draw3D (viewMap, modification.CurrentPoint);
          }
        }
      }
    }

    /// <summary>
    /// Entries without a cursor are skipped here, as they are when drawing.
    /// </summary>
    public override void Clear3D (IViewMapGeo viewMap)
    {
      foreach (MultiSelectionModification modif in _modificationList)
      {
        if (modif.Cursor != null)
        {
          modif.Cursor.Clear3D (viewMap);
        }
      }
    }

    /// <summary>
    /// Returns null unless the tool is a ToolMove and the map is a ViewMap2D. An out-of-range
    /// SelectedIndex throws from the list indexer.
    /// </summary>
    public CyMath.IGeo3D GetCursorHull(CyMath.Vector3 point, ViewMapGeo viewMap)
    {
      ToolMove moveTool = tool as ToolMove;
      ViewMap2D viewMap2D = viewMap as ViewMap2D;
      CyMath.Geo3D.Poly3Ex cursorHull = new CyMath.Geo3D.Poly3Ex();
      if (moveTool != null && viewMap2D != null)
      {
        if (_modificationList[moveTool.SelectedIndex] != null)
        {
          MultiSelectionModification modification = _modificationList[moveTool.SelectedIndex];

          CyMath.Geo2D.Poly2 convexHull2D = null;
          // Snap geometry is preferred when the object offers a Poly3. Otherwise the fallback
          // below takes the convex hull of the object's 2D polygon edges.
          ISnapable snapable = modification.TransformableObject as ISnapable;
          if (snapable != null)
          {
            CyMath.Geo3D.Poly3 geo3D = snapable.GetSnapGeo(viewMap.ViewMan) as CyMath.Geo3D.Poly3;
            if (geo3D != null)
            {
              // Geometry centred on the origin is treated as object-local and moved to the
              // mutation origin.
              if (geo3D.GetCenter().NearEqual(CyMath.Vector3.zeroVector))
              {
                geo3D.Translate(modification.MutationOrigin);
              }
              convexHull2D = new CyMath.Geo2D.Poly2(geo3D, CyMath.Util.AxisType.GIS);
            }
          }

          if (convexHull2D == null)
          {
            convexHull2D = CyMath.Geo2D.Poly2.ConvexHull(modification.TransformableObject.GetPoly2D (viewMap2D.ViewMan2D).GetEdges());
          }

          // The same origin test is applied to the 2D hull, which covers the convex-hull fallback
          // path.
          if (convexHull2D.GetCenter().NearEqual (CyMath.Vector2.zeroVector))
          {
            convexHull2D.Translate (new CyMath.Vector2 (modification.MutationOrigin));
          }
          // Three translations are applied in order. Example: origin (1,1,0), current (3,1,0),
          // point (5,5,0), start (4,5,2) gives delta (2,0,0), plus (1,0,0), plus z 2, so the total
          // shift is (3,0,2).
          CyMath.Vector3 delta = modification.CurrentPoint - modification.MutationOrigin;
          CyMath.Geo3D.Poly3 convexHull = new CyMath.Geo3D.Poly3(convexHull2D);
          convexHull.Translate(delta);
          convexHull.Translate(point - moveTool.StartPoint);
          convexHull.Translate(0, 0, moveTool.StartPoint.z);

          cursorHull.Contours.Add(convexHull);
          return convexHull;
        }
        // An empty Poly3Ex comes back when the selected entry is null.
        return cursorHull;
      }
      return null;
    }
  }
}
