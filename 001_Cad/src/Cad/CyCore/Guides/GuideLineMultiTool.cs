/*
 * Interactive tool that places a series of parallel guide lines in a 2D view and inserts them as
 * infinite BGuide objects. The first click fixes a start point. The second click fixes a step
 * direction from the start to that click, and the first guide runs through the start point
 * perpendicular to it. Later clicks on the forward side of the selected guide, and distances typed
 * into GuideMultiControl, add copies of the last guide shifted along that direction. The cursor
 * class reads GuideLines, Count and CurrentGuideIndex to draw them. C and V move the selection,
 * UpdateInfo and SetAngle edit the lines, and Finish or a Done key result turns the list into
 * document objects.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Cad.CyCore;
using Cad.CyCore.Collections;
using Cad.CyCore.Cursors;
using Cad.CyCore.Tools;
using Cad.CyGUI.Base;
using Cad.CyMath;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using Cad.CyUtil;
using Cad.CyCore.Resources;
using Cad.MiveTro;

namespace Cad.CyCore.Guides
{
    public class GuideLineMultiTool : ToolNPoints
    {
        private readonly GuideMultiToolData _data;
        private readonly GuideProperties _props;
        private List<GuideLineItem> _guideLines;
        /// <summary>
        /// Selected guide; it also equals the number of guides added after the first, since each
        /// add increments it.
        /// </summary>
        private int _currentGuideIndex;
        private bool _xAxis;
        /// <summary>
        /// Unit step direction from the first guide toward later ones, perpendicular to the guides.
        /// </summary>
        private Vector3 _direction;

        private Vector3 _constructionLineStart;
        private const int MAX_GUIDE_LINES = 20;

        public GuideLineMultiTool(Document doc, BFoil foil, string undoText)
            : base(doc, foil, undoText, null, ExclusiveMode.Exclusive, 14)
        {
            // Guide properties come from the registered BGuide defaults; if none exist, an error
            // is logged and a fresh set is used instead.
            _props = (GuideProperties) Application.BaseProps.FindBaseProperties(typeof(BGuide), 0);

            if (_props == null)
            {
                Logging.Log(this, "GuideLineMultiTool", "No base properties registered for 'BGuide(0)'!", LoggingType.Error);
                _props = new GuideProperties();
            }
            _guideLines = new List<GuideLineItem>();
            _data = new GuideMultiToolData();
            _data.ReadDefaults(new CyDialogDefaultsEventArgs(_data, false));
            _props.LineType = GuideLineType.UserDefined;
            restrictToWorkingPlane = false;
            _props.Angle = Math.PI / 4;

            EnsureVisibiliy(Application.ActiveView, typeof(BGuide));

            _xAxis = true;
            CreateCursor();
            flags |= ToolFlags.FocusOptionsControl;
        }

        public override BasePropertiesCollList Properties
        {
            get
            {
                return new BasePropertiesCollList {_props};
            }
        }

        #region GuideLineMulti Tool Properties

        internal GuideMultiToolData Data
        {
            get { return _data; }
        }

        internal List<GuideLineItem> GuideLines
        {
            get { return _guideLines; }
            set { _guideLines = value; }
        }

        internal int CurrentGuideIndex
        {
            get { return _currentGuideIndex; }
            set { _currentGuideIndex = value; }
        }

        internal bool XAxis
        {
            get { return _xAxis; }
        }

        internal double Angle
        {
            get
            {
                // Before the first guide exists the angle comes from the cursor's last preview,
                // afterwards from the first guide.
                if (_guideLines.Count == 0)
                    return ((CursorGuideLineMulti) cursor).Angle;

                return _guideLines[0].Line.Angle;
            }
        }
        #endregion
        
        #region Run

        public override Result OnMouseDown(object sender, MouseEventArgs e, IViewMapGeo viewMap)
        {
            // On the first click the start view map is taken from the active view map, not from
            // the one that raised the event; TransferPoint then accepts points only from that map.
            if (Count == 0)
            {
                IViewMap activeViewMap = Application.ActiveViewMap;
                startViewMap = activeViewMap;
                return base.OnMouseDown(sender, e, activeViewMap as IViewMapGeo);
            }
            return base.OnMouseDown(sender, e, viewMap);
        }

        public override Result OnMouseMove(object sender, MouseEventArgs e, IViewMapGeo viewMap)
        {
            if (Count > 1)
            {
                ((CursorGuideLineMulti)cursor).DrawGuideAtMouse = true;
                GuideMultiControl guideMultiControl = optionsControl as GuideMultiControl;
                // The mouse's distance from the last guide feeds the options control, while the
                // forward test below is measured from the selected guide.
                double lineDistance = _guideLines[_guideLines.Count - 1].Line.GetDistanceTo(currentPoint);
                Line3 perpendicularLine = new Line3(_guideLines[_currentGuideIndex].Line.PerpendicularPoint(currentPoint), currentPoint);
                Vector3 mouseDirection = perpendicularLine.GetDirection(true);
                // True only when the mouse lies on the side of the selected guide that _direction
                // points to; clicks on the other side add no guide.
                _xAxis = _direction.NearEqual(mouseDirection);
                if (guideMultiControl != null)
                {
                    guideMultiControl.Distance = lineDistance;
                    guideMultiControl.OnUpdateToolUIinformation();
                }
            }
            return base.OnMouseMove(sender, e, viewMap);
        }

        protected override Result TransferPoint(Vector3 point)
        {
            // Points from another view map or from a 3D view are ignored without being counted.
            if (CurrentViewMap != StartViewMap || CurrentViewMap is ViewMap3D)
            {
                return Result.GoOn;
            }
            base.TransferPoint(point);
            if (!(CurrentViewMap is ViewMap2D))
            {
                // The base call has already counted the point, so a non-2D map takes it back.
                Count = Count - 1;
                return Result.GoOn;
            }
            if (Count == 1)
            {
                _constructionLineStart = point;
                _xAxis = true;
                return Result.GoOn;
            }
            if (Count == 2)
            {
                Vector3 vConstruct = new Vector3(point);
                // Rotating the second click 90 degrees about the start gives the guide's second
                // point; for example, start (0,0) and click (10,0) give a guide from (0,0) to
                // (0,10) with step direction (1,0).
                vConstruct.Rotate(_constructionLineStart, Vector3.unitZ, Math.PI/2);
                Line3 line3 = new Line3(_constructionLineStart, vConstruct);
                // A click on the start point would give a zero-length guide, so the count is taken
                // back and the user can click again.
                if (line3.Length == 0.0)
                {
                    Count = Count - 1;
                    return Result.GoOn;
                }
                Line3 stepLine = new Line3(_constructionLineStart, point);
                _direction = stepLine.GetDirection(true);
                _guideLines.Add(new GuideLineItem(line3, 0.0));
                // The options control is created only now, once a first guide exists for it to
                // edit.
                optionsControl = new GuideMultiControl(this);
                optionsControl.Focus();
                (optionsControl as GuideMultiControl).OnUpdateToolUIinformation();
                return Result.GoOn;
            }
            if (Count > 2 && _xAxis == true)
            {
                AddGuideLineAtPoint(point);
            }
            // Ends the tool after the 20th added guide, since _currentGuideIndex counts guides beyond
            // the first.
            if (_currentGuideIndex == MAX_GUIDE_LINES)
            {
                return Result.Done;
            }
            return Result.GoOn;
        }

        public override void SetStatusbarText()
        {
            if (Count == 0)
            {
                // For the first two steps the status text shows the angle in degrees, rounded to
                // two places.
                Application.StatusbarText = string.Format(ResourceHelper.GetString("strMultiGuidesStartPoint"), Util.Round(Util.RadiansToDegrees(Angle), 2));
                return;
            }
            if (Count == 1)
            {
                Application.StatusbarText = string.Format(ResourceHelper.GetString("strDefineGuideAngleAndDir"), Util.Round(Util.RadiansToDegrees(Angle), 2));
                return;
            }
            base.SetStatusbarText();
        }
        #endregion

        public override Result OnKeyDown(object sender, KeyEventArgs e, IViewMapGeo viewMap)
        {
            Result result = base.OnKeyDown(sender, e, viewMap);
            if (result == Result.Done)
            {
                // A key that completes the base tool adds a final guide at the mouse and inserts
                // all guides at once.
                AddGuideLineAtPoint(currentPoint);
                CreateBaseObjects();
            }
            // C and V step the selection back and forward, kept within the valid index range.
            if (e.KeyCode == Keys.C && CurrentGuideIndex > 0)
            {
                CurrentGuideIndex -= 1;
            }
            if (e.KeyCode == Keys.V && CurrentGuideIndex < _guideLines.Count - 1)
            {
                CurrentGuideIndex += 1;
            }
            if (e.KeyCode == Keys.Escape)
            {
                // Escape resets the selection to the first guide here; the returned result still
                // comes from the base class.
                CurrentGuideIndex = 0;
                Application.UpdateState(true);
            }
            return result;
        }

        private void CreateCursor()
        {
            cursor = new CursorGuideLineMulti(this, CursorStandard.CursorType.CrossWire);
        }

        private void CreateBaseObjects()
        {
            // The cursor preview is cleared first; a non-2D start view manager ends here with
            // nothing inserted.
            UpdateAllViews(ViewUpdateReason.ClearCursor);
            BaseObjectCollList bocBaseObjects = new BaseObjectCollList();
            ViewMan2D viewMan2D = startViewMap.ViewMan as ViewMan2D;
            if (viewMan2D == null)
            {
                return;
            }
            // The line settings chosen in the tool data are copied into the guide properties used
            // for every new BGuide.
            _props.LineProps.CopyValuesFrom(_data.LineProps);
            bool viewSpecific = viewMan2D.PrefersViewSpecific;
            foreach (GuideLineItem current in _guideLines)
            {
                BGuide guide = new BGuide(document, viewSpecific, GuideType.Line, GuideLineExtensionType.Infinite, GuideLineType.UserDefined, _props, current.Line.p1, current.Line.p2);
                bocBaseObjects.Add(guide);
            }
            // View-specific guides go exclusively into the start view map, others onto the tool's
            // foil, both under undoText.
            if (viewSpecific)
            {
                document.InsertExclusively(bocBaseObjects, startViewMap, undoText);
                return;
            }
            document.Insert(bocBaseObjects, foil, undoText);
        }

        internal void InitMultiGuideLinesWithZDistance(double dDistance)
        {
            // Adds a guide dDistance beyond the last one and also raises Count, so typed guides
            // keep the point count in step with clicked ones; Distance stores the gap to the
            // previous guide.
            Line3 line = new Line3(_guideLines[_guideLines.Count - 1].Line);
            line.Translate(_direction * dDistance);
            _guideLines.Add(new GuideLineItem(line, dDistance));
            _currentGuideIndex++;
            Count += 1;
        }

        internal void AddGuideLineAtPoint(Vector3 vVector)
        {
            Line3 line = _guideLines[_guideLines.Count - 1].Line;
            // The gap is the mouse's distance from the last guide, applied along _direction; for
            // example, last guide at x = 4 and mouse at x = 6.5 give a new guide at x = 6.5 with
            // Distance 2.5.
            double dZDistance = line.GetDistanceTo(currentPoint);
            Line3 line2 = new Line3(line);
            line2.Translate(_direction * dZDistance);
            _guideLines.Add(new GuideLineItem(line2, dZDistance));
            _currentGuideIndex++;
        }

        internal void UpdateInfo(double distance, bool isAllMove)
        {
            // The first guide is the anchor and is not moved here.
            if (_currentGuideIndex == 0)
            {
                return;
            }
            GuideLineItem currentGuide = _guideLines[_currentGuideIndex];
            GuideLineItem movedGuide = _guideLines[_currentGuideIndex];
            // Distance is the gap to the previous guide, so only the change is applied: stored 5
            // and new 8 shift the guide 3 units along _direction, and with isAllMove every later
            // guide shifts by the same 3, keeping its own gap.
            var offsetChange = distance - currentGuide.Distance;
            movedGuide.Line.Translate(offsetChange * _direction);
            movedGuide.Distance = distance;
            if (isAllMove)
            {
                for (int i = _currentGuideIndex + 1; i < _guideLines.Count; i++)
                {
                    _guideLines[i].Line.Translate(offsetChange*_direction);
                }
            }
        }

        internal String GetGuideLinesCountText()
        {
            string max = string.Format(ResourceHelper.GetString("strMaxGuideLines"), MAX_GUIDE_LINES);
            // For example, selected index 1 of 3 guides gives the label followed by "2/3" and the
            // maximum text.
            return ResourceHelper.GetString("strGuideLine") + " " + (_currentGuideIndex + 1) + "/" + _guideLines.Count + max;
        }

        internal void AbortByStack()
        {

            ToolStack toolStack = Document.ToolStack;
            // Both abort helpers pop only when this tool type is on top of the stack; this one
            // finishes with Done, AbortTool with Abort.
            if (toolStack != null && toolStack.Peek() is GuideLineMultiTool)
            {
                toolStack.Pop(Tool.Result.Done);
            }
        }

        internal void RedrawAllLines(bool redrawingGL)
        {
            // Redraws the cursor once with the mouse guide flag off, then turns the flag back on
            // for later mouse moves.
            UpdateAllViews(ViewUpdateReason.ClearCursor);
            CursorGuideLineMulti guideCursor = cursor as CursorGuideLineMulti;
            guideCursor.DrawGuideAtMouse = false;
            UpdateAllViews(ViewUpdateReason.DrawCursor);
            guideCursor.DrawGuideAtMouse = true;
        }

        internal void SetAngle(double angle)
        {
            // Each guide is turned to angle zero and then to the target angle in 2D; only x and y
            // are written back, so z is unchanged.
            for (int i = 0; i < _guideLines.Count; i++)
            {
                Line3 line = _guideLines[i].Line;
                Line2 line2D = new Line2(line);
                line2D.Rotate(-line2D.Angle);
                line2D.Rotate(angle);
                line.p1.x = line2D.p1.x;
                line.p1.y = line2D.p1.y;
                line.p2.x = line2D.p2.x;
                line.p2.y = line2D.p2.y;
            }
            // The step direction is rebuilt from the first guide turned back by 90 degrees,
            // mirroring the +90 degree rotation used when the first guide was created.
            Vector3 stepLineEnd = new Vector3(_guideLines[0].Line.p2);
            stepLineEnd.Rotate(_guideLines[0].Line.p1, Vector3.unitZ, -(Math.PI / 2));
            Line3 stepLine = new Line3(_guideLines[0].Line.p1, stepLineEnd);
            _direction = stepLine.GetDirection(true);
        }
         
        internal void AbortTool()
        {
            ToolStack toolStack = Document.ToolStack;
            if (toolStack != null && toolStack.Peek() is GuideLineMultiTool)
            {
                toolStack.Pop(Result.Abort);
            }
        }

        public override Result Finish(bool aborted)
        {
            base.Finish(aborted);
            // Guides are inserted only when the tool was not aborted; an abort inserts nothing.
            if (!aborted)
            {
                CreateBaseObjects();
                return Tool.Result.Done;
            }
            return Tool.Result.Abort;
        }
    }
}
