#region Using Directives

using CyMath = Cad.CyMath;
using CyVisu = Cad.CyVisu;
using Cad.CyCore;
using Cad.CyCore.Tools;
#endregion

namespace Cad.MiveTro.Tools.MultiSelection
{
  /// <summary>
  /// Class that contains the transformation data of a multiTool
  /// to create the modification tools (ILineTransformation &amp; IPointTransformation)
  /// </summary>
  /// <see cref="ModificationTool"/>
  /// <see cref="ModificationToolMovePoint"/>
  /// <see cref="ModificationToolCopyPoint"/>
  /// <see cref="ModificationToolMoveLines"/>
  /// <see cref="ToolConstraintLineTransformation"/>
  public class MultiSelectionModification
  {
    readonly Cad.CyCore.BaseObject _baseObject;
    readonly CyMath.Vector3 _mutationOrigin;
    readonly CyMath.Vector3 _lastCurrentPoint;
    readonly CyMath.Vector3 _currentPoint;
    readonly ToolConstraintStack _toolConstraints;
    private CyCore.Cursors.Cursor _cursor;

    /// <summary>
    /// Every point starts as a new Vector3 and is never reassigned. Other code updates these points
    /// in place with CopyValuesFrom, so references held elsewhere stay valid.
    /// </summary>
    public MultiSelectionModification (BaseObject baseObject)
    {
      _baseObject = baseObject;
      _mutationOrigin = new CyMath.Vector3();
      _lastCurrentPoint = new CyMath.Vector3();
      _currentPoint = new CyMath.Vector3();
      _toolConstraints = new ToolConstraintStack();
      _cursor = null;
    }

    /// <summary>
    /// Gets the transformable object copy
    /// </summary>
    public BaseObject TransformableObject
    {
      get
      {
        return _baseObject;
      }
    }

    /// <summary>
    /// Gets the original's object mutation origin, e.g.
    /// on a MovePointTool is the Origin the old point position
    /// (the BaseObject is at this point a Point2)
    /// </summary>
    public CyMath.Vector3 MutationOrigin
    {
      get
      {
        return _mutationOrigin;
      }
    }

    /// <summary>
    /// Gets the last tool point position
    /// (before the tool last StartPoint)
    /// </summary>
    public CyMath.Vector3 LastCurrentPoint
    {
      get
      {
        return _lastCurrentPoint;
      }
    }

    /// <summary>
    /// Gets the BaseObject's modified position
    /// </summary>
    public CyMath.Vector3 CurrentPoint
    {
      get
      {
        return _currentPoint;
      }
    }

    /// <summary>
    /// Gets the tool constraint stack
    /// </summary>
    public ToolConstraintStack ToolConstraintStack
    {
      get
      {
        return _toolConstraints;
      }
    }

    /// <summary>
    /// Null until a tool assigns a cursor. The cursor classes skip entries whose cursor is null
    /// when drawing or clearing.
    /// </summary>
    public CyCore.Cursors.Cursor Cursor
    {
      set
      {
        _cursor = value;
      }
      get
      {
        return _cursor;
      }
    }
  }
}
