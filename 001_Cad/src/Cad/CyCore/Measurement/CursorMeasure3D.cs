/*
 * Shows a live 3D length measurement for a MeasureTool3D in the view where measuring started. One
 * group node is created with the cursor and reused. Each Draw3D clears its measurements, adds one
 * built from the tool's state and the cursor, and hands the node to the view map. In edge mode the
 * measure spans the first snapped line edge; otherwise it runs from the tool's P1 to the cursor,
 * or has zero length before any point is picked.
 */
using System;
using Cad.CyCore.Cursors;
using Cad.CyMath;
using Cad.CyVisu.Public;
using Cad.CyUtil;
using Cad.CyCore.Tools;
using Cad.MiveTro;

namespace Cad.CyCore.Measurement
{
    public class CursorMeasure3D : Cursor
    {
        #region Konstruktor
        public CursorMeasure3D(Tool tool)
            : base(tool)
        {
            visuObject = SceneManager.CreateGroupNode();
            visuObject.LockDispose = true;
        }
        #endregion

        #region Zeichenmethoden
        public override void Draw3D(IViewMapGeo viewMap, Vector3 point)
        {
            ViewMap3D viewMap3D = viewMap as ViewMap3D;
            if (viewMap3D == null)
                return;

            MeasureTool3D measureTool = Tool as MeasureTool3D;
            if (measureTool == null)
                return;

            if (viewMap.ViewMan != measureTool.StartViewMan)
                return;

            if (visuObject == null) return;
            // Clearing first means each draw shows only the current measurement, never those from
            // earlier cursor positions.
            visuObject.Measures.Clear();

            if (measureTool.EdgeMode)
            {
                var snapInfo = measureTool.LastSnapInfo;
                if (snapInfo != null && snapInfo.Count > 0)
                {
                    // Only the first snap of type Line that carries a world line is used, and the
                    // loop stops after it. With no such snap, nothing is measured.
                    for (int i = 0; i < snapInfo.Count; i++)
                    {
                        if (snapInfo[i].Type != SnapData.SnapType.Line || snapInfo[i].SnapLineWC == null)
                        {
                            continue;
                        }

                        // Both ends belong to the same node, and Factor is the presentation value
                        // of 1.0 in the unit at index 1 of GlobalConfig.Units.
                        Measurement3D m = new Measurement3D
                        {
                            Node1 = visuObject,
                            Node2 = visuObject,
                            Label = "",
                            Factor = GlobalConfig.Units[1].GetPresentationValue(1.0)
                        };

                        m.Position1.CopyValuesFrom(snapInfo[i].SnapLineWC.p1);
                        m.Position2.CopyValuesFrom(snapInfo[i].SnapLineWC.p2);
                        visuObject.Measures.Add(m);
                        break;
                    }
                }
            }
            else
            {
                // With no point picked yet, a zero-length measurement marks the cursor.
                if (measureTool.Count == 0)
                {
                    Measurement3D m = new Measurement3D
                    {
                        Node1 = visuObject,
                        Node2 = visuObject,
                        Label = "",
                        Factor = GlobalConfig.Units[1].GetPresentationValue(1.0)
                    };

                    m.Position1.CopyValuesFrom(point);
                    m.Position2.CopyValuesFrom(point);
                    visuObject.Measures.Add(m);
                }
                else
                {
                    // Horizontal keeps the cursor at the start point's height, and Vertical keeps
                    // its x and y so only height changes. For start (1,2,3) and cursor (4,5,6),
                    // Horizontal measures to (4,5,3) and Vertical to (1,2,6).
                    if (measureTool.MeasureDirection == MeasureDirection.Horizontal)
                    {
                        point.z = measureTool.StartPoint.z;
                    }

                    if (measureTool.MeasureDirection == MeasureDirection.Vertical)
                    {
                        point.x = measureTool.StartPoint.x;
                        point.y = measureTool.StartPoint.y;
                    }

                    Measurement3D m = new Measurement3D
                    {
                        Node1 = visuObject,
                        Node2 = visuObject,
                        Label = "",
                        Factor = GlobalConfig.Units[1].GetPresentationValue(1.0)
                    };

                    m.Position1.CopyValuesFrom(measureTool.P1);
                    m.Position2.CopyValuesFrom(point);
                    visuObject.Measures.Add(m);
                }
            }
            
            viewMap3D.AddVisuObject(visuObject);
        }

        #endregion
    }
}
