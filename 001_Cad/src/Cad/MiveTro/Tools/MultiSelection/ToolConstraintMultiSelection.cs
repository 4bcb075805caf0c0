#region Using Directives
using System;

using CyMath = Cad.CyMath;
using Cad.CyCore.Tools;
using Cad.CyCore.Tools.MultiSelection;
#endregion

namespace Cad.MiveTro.Tools.MultiSelection
{
  public class ToolConstraintMultiSelection : ToolConstraint
  {
    private readonly MultiSelectionModificationList _modificationList;

    // Constructor
    public ToolConstraintMultiSelection (MultiSelectionModificationList modificationList)
    {
      _modificationList = modificationList;
    }

    /// <summary>
    /// Returns true only on the single-object path without a reference point, which lets the
    /// external constraint handler run. The tool's StartPoint is temporarily replaced while each
    /// entry is processed and restored before returning.
    /// </summary>
    public override bool ConstrainPoint(Tool tool, ref CyMath.Vector3 point)
    {
      IMultiSelectionTool multiTool = tool as IMultiSelectionTool;
      if (multiTool != null)
      {
        multiTool.InitializeConstrainPoint (point);
      }

      bool processExternConstraintHandler = false;
      
      // A copy of the tool's StartPoint, taken because the loop below overwrites tool.StartPoint
      // per entry.
      // Only ToolMove pushes this constraint; its start point is changed in place.
      CyMath.Vector3 startPoint = ((ToolMove)tool).StartPoint;
      CyMath.Vector3 toolStartPoint = new CyMath.Vector3(startPoint);
      // Single selection
      if (_modificationList.Count == 1)
      {
        // The entry's own constraint stack must see its last constrained point as the start point.
        startPoint.CopyValuesFrom((CyMath.IGeo3D)_modificationList[0].LastCurrentPoint);
        // the processExternConstraintHandler boolean is necessary because down in the code
        // the usual processing does not work for move-point & move-line & rotation-combi
        // and is handled "manually" using the DoProcess... and tool.OnTempInputValueConstraintUsed calls

        // special handling of rotate point / line to handle
        // absolute rotations, for example: start
        if (multiTool != null && multiTool.WithReferencePoint == true)
        {
          ProcessReferencePointModification(multiTool, _modificationList[0], tool, point);
        }
        else
        {
          _modificationList[0].CurrentPoint.CopyValuesFrom ((CyMath.IGeo3D)point);
          // In this branch the stack runs against the tool's real start point rather than the
          // entry's last point.
          startPoint.CopyValuesFrom((CyMath.IGeo3D)toolStartPoint);
          if (_modificationList[0].ToolConstraintStack.ConstrainPoint(tool, ref point))
          {
            // The entry's points are updated only when its stack reports that it constrained the
            // point. Otherwise CurrentPoint keeps the raw input.
            _modificationList[0].CurrentPoint.CopyValuesFrom((CyMath.IGeo3D)point);
            _modificationList[0].LastCurrentPoint.CopyValuesFrom((CyMath.IGeo3D)point);
          }
          processExternConstraintHandler = true;
        }
      }
      else // it is a multi selected object
      {
        foreach (MultiSelectionModification modification in _modificationList)
        {
          // Each object is constrained relative to its own last point, using the same input point.
          startPoint.CopyValuesFrom((CyMath.IGeo3D)modification.LastCurrentPoint);
          ProcessReferencePointModification ( multiTool,
                                              modification,
                                              tool,
                                              point);
        }
      
        // The external handler is never run when several objects are selected.
        processExternConstraintHandler = false;
      }

      startPoint.CopyValuesFrom((CyMath.IGeo3D)toolStartPoint);

      return processExternConstraintHandler;
    }

    public override void OnToolActivate (Tool tool)
    {
      base.OnToolActivate(tool);
      foreach (MultiSelectionModification modif in _modificationList)
      {
        modif.ToolConstraintStack.OnToolActivate (tool);
      }
    }

    public override void OnToolDeactivate (Tool tool)
    {
      base.OnToolDeactivate(tool);
      foreach (MultiSelectionModification modif in _modificationList)
      {
        modif.ToolConstraintStack.OnToolDeactivate(tool);
      }
    }
    
    /// <summary>
    /// Sets CurrentPoint from the tool-computed point, or from the raw point when the tool gives
    /// none. If the entry's stack constrains that point, both CurrentPoint and LastCurrentPoint
    /// take the constrained value.
    /// </summary>
    private static void ProcessReferencePointModification(IMultiSelectionTool tool,
                                                          MultiSelectionModification modification,
                                                          Tool actualTool,
                                                          CyMath.Vector3 point)
    {
      CyMath.Vector3 newPoint = null;
      if (tool != null)
      {
        // workaround for IPointTransformation, at the moment we need the modification
        // transformation list to determine the relative value of the referencepoint
        // to the original startpoint. The tool processes the modification and return
        // the new point. In the future, this code can be changed if the
        // MultiSelectionModification is changed and we can handle the referencepoint better.
        // We need this code to transform ILineTransformation at the moment.
        // The MultiSelectionModification simply holds a TransformationList which
        // we synchronize to update the Cursor.
        // its for rotate and move line (copy lines)
        newPoint = tool.GetCurrentPoint(modification);
      }
      modification.CurrentPoint.CopyValuesFrom((CyMath.IGeo3D)(newPoint ?? point));
      // A copy is passed by ref so the constraint stack cannot change the caller's point.
      CyMath.Vector3 processPoint = new CyMath.Vector3(newPoint ?? point);
      if (modification.ToolConstraintStack.ConstrainPoint(actualTool, ref processPoint))
      {
        modification.CurrentPoint.CopyValuesFrom((CyMath.IGeo3D)processPoint);
        modification.LastCurrentPoint.CopyValuesFrom((CyMath.IGeo3D)processPoint);
      }
    }
  }
}
