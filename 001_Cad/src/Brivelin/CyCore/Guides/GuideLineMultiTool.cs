/*
 * Lets the user place a series of parallel guide lines in one 2D view and insert them as infinite
 * guides when the tool finishes. The first accepted click fixes a start point. The second click
 * creates a guide through that point, perpendicular to the click direction, and sets the offset
 * direction from the start point toward the click. Later clicks, or DrawGuideLine(double), append
 * a copy of the newest line shifted along that direction. TransferPoint, the DrawGuideLine
 * overloads and SetDistanceOfSelectedGuideLine all edit the shared line list and selected index,
 * which the cursor reads when it paints. Finish, or a key that ends the tool, turns the list into
 * BGuide objects.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Brivelin.CyCore.Collections;
using Brivelin.CyCore.Cursors;
using Brivelin.CyCore.Tools;
using Brivelin.CyGUI.Base;
using Brivelin.CyMath;
using Brivelin.CyMath.Geo2D;
using Brivelin.CyMath.Geo3D;
using Brivelin.CyUtil;

namespace Brivelin.CyCore.Guides
{
	/// <summary>
	/// Guide line multi tool.
	/// </summary>
	public class GuideLineMultiTool : ToolNPoints
	{
		#region members

		/// <summary>
		/// Tool data whose stored defaults are read in the constructor; its line properties are
		/// copied onto _properties before guides are inserted.
		/// </summary>
		private GuideMultiToolData _guideMultiData;
		/// <summary>
		/// Properties passed to each BGuide built in UpdateGuideLines; the constructor forces the
		/// user-defined line type and a 45° angle onto them.
		/// </summary>
		readonly GuideProperties _properties;
		/// <summary>
		/// Guides in creation order: index 0 passes through the start point, and each later entry
		/// is the previous line shifted along _dirOfLines by its stored distance.
		/// </summary>
		List<Line3ToDistMap> _line3ToDistMaps;
		/// <summary>
		/// Index into _line3ToDistMaps of the highlighted line; each appended line advances it by
		/// one, and reaching MaxGuideLinesCount ends the tool in TransferPoint.
		/// </summary>
		int _selectedGuideLine;
		/// <summary>
		/// Gates both the cursor preview and whether a click appends a line; OnMouseMove clears it
		/// while the mouse is on the side opposite _dirOfLines.
		/// </summary>
		bool _drawCursorGuideLine = false;
		/// <summary>
		/// Unit vector every new line is shifted along; it points from the start point to the
		/// second click, so it is perpendicular to the guides.
		/// </summary>
		Vector3 _dirOfLines;
		/// <summary>
		/// Start point kept from the first accepted click until the second click defines the first
		/// line.
		/// </summary>
		Vector3 _storedStartPoint;
		internal const int MaxGuideLinesCount = 20;

		#endregion members

		#region construction

		/// <summary> Creates a new instance of GuideLineMultiTool type. </summary>
		/// <param name="doc">Document.</param>
		/// <param name="foil">Foil.</param>
		/// <param name="undoText">Undo text to display in undo list.</param>
		public GuideLineMultiTool( Document doc, BFoil foil, string undoText )
		: base( doc, foil, undoText, null, ExclusiveMode.Exclusive, ToolFlags.StartPoint  )
		{
			// Base properties
			_properties = (GuideProperties)Application.BaseProps.FindBaseProperties(typeof(BGuide), 0);
			
			if (_properties == null)
			{
				Logging.Log(this, "GuideLineMultiTool", "No base properties registered for 'BGuide(0)'!", LoggingType.Warning);
				_properties = new GuideProperties();
			}

			// Tool data class (Lets the user store tool settings persistently so that the tool can load these settings at its startup.)
			_line3ToDistMaps = new List<Line3ToDistMap>();
			_guideMultiData = new GuideMultiToolData();
			// Loads saved settings into the tool data, including the line colour the cursor uses
			// for its preview.
			_guideMultiData.ReadDefaults(new CyDialogDefaultsEventArgs(_guideMultiData, false));

			// Tools
			_properties.LineType = GuideLineType.UserDefined;
			this.restrictToWorkingPlane = false;
			// PIHalf * 0.5 is a quarter pi, that is 45°.
			_properties.Angle = MathHelpers.PIHalf * 0.5;

			// Views
			Tool.EnsureVisibiliy(Application.ActiveView, typeof(BGuide));

			_drawCursorGuideLine = true;

			// The cursor must exist before CurrentAngle is read, because with no lines yet the
			// angle comes from the cursor.
			SetCursor();

			// Focusing hotkeys
			flags |= ToolFlags.FocusOptionsControl;
		}

		#endregion construction

		#region properties

		/// <summary> Sets or gets the properties of this tool. This method returns a BasePropertiesCollList with BaseProperties.</summary>
		/// <value>The `Properties` of this <see cref="GuideLineMultiTool">GuideLineMultiTool</see> type object.</value>
		public override BasePropertiesCollList Properties
		{
			get
			{
				// A new list is built on every read and holds only the single guide properties
				// instance.
				var props = new BasePropertiesCollList();
				props.Add(_properties);
				return props;
			}
		}
		internal GuideMultiToolData GuideMultiData
		{ 
			get
			{
				return _guideMultiData;
			}
		}
		internal List<Line3ToDistMap> Line3ToDistMaps
		{
			get { return _line3ToDistMaps; }
			set { _line3ToDistMaps = value; }
		}
		internal int SelectedGuideLine
		{
			get { return _selectedGuideLine; }
			set { _selectedGuideLine = value; }
		}
		internal bool DrawCursorGuideLine
		{
			get { return _drawCursorGuideLine; }
		}
		internal double CurrentAngle
		{
			get 
			{
				// Before any line exists this is the angle the cursor last drew its preview at;
				// afterwards it is the first line's angle, which all the parallel lines share.
				return Line3ToDistMaps.Count == 0
					? ((CursorGuideLineMulti)cursor).Angle
					: this.Line3ToDistMaps[0].Line3.Angle;
			}
		}
		#endregion properties

		#region methods

		#region mouse & key operations

		/// <summary>
		/// The first click goes to the application's active view map, which becomes the start view;
		/// later clicks use their own view, and TransferPoint rejects those outside the start view.
		/// </summary>
		public override Result OnMouseDown(object sender, MouseEventArgs e, IViewMapGeo viewMap)
		{
			if (Count == 0)
			{
				IViewMap startViewMap = Application.ActiveViewMap;
				this.startViewMap = startViewMap;

				// Let base tool class do the job
				return base.OnMouseDown(sender, e, startViewMap as IViewMapGeo);
			}
			else
			{
				// Let base tool class do the job
				return base.OnMouseDown(sender, e, viewMap);
			}
		}
		public override Result OnMouseMove(object sender, MouseEventArgs e, IViewMapGeo viewMap)
		{
			// A line to measure against exists only after two points.
			if(Count > 1)
			{
				// Force
				CursorGuideLineMulti cursorGuide = (CursorGuideLineMulti)cursor;
				cursorGuide.DrawGuideAtMouse = true;
				GuideMultiControl option = optionsControl as GuideMultiControl;

				// The distance shown in the options control is measured from the newest line, not
				// from the selected one.
				double distFromLastLineToCurrentPoint = _line3ToDistMaps[_line3ToDistMaps.Count - 1].Line3.GetDistanceTo(this.currentPoint);
				// Direction from the foot point on the selected line to the mouse; it equals
				// _dirOfLines only when the mouse lies on the side that new lines are added to.
				Vector3 dirOfMouseLine = new Line3(this._line3ToDistMaps[_selectedGuideLine].Line3.PerpendicularPoint(this.currentPoint), this.currentPoint).GetDirection(true);

				_drawCursorGuideLine = _dirOfLines.NearEqual(dirOfMouseLine);

				if (option != null)
				{
					option.DistanceToLastLine = distFromLastLineToCurrentPoint;
					option.UpdateDistance();
				}

			}
			return base.OnMouseMove(sender, e, viewMap);
		}
		/// <summary>
		/// Only points from the 2D start view are kept; a point from another view returns GoOn
		/// before it is counted.
		/// </summary>
		protected override Tool.Result TransferPoint(Vector3 point)
		{
			// No points may lay in a view different from the start view.
			if (this.CurrentViewMap != this.StartViewMap || CurrentViewMap is ViewMap3D)
			{
				return Tool.Result.GoOn;
			}

			// Count is read after this call, so the branches below see the count including this
			// point.
			base.TransferPoint(point);
			if (CurrentViewMap is ViewMap2D)
			{
				if (Count == 1)
				{
					// Temporarily store startPoint to use it when defining the guide line's direction
					_storedStartPoint = point;
					// Create the guide line's position here
					_drawCursorGuideLine = true;

					return Result.GoOn;
				}
				else if (Count == 2)
				{
					// Example: start (0,0) and click (10,0) give p2 on the perpendicular through
					// (0,0) at distance 10, so the first guide lies on the y axis and _dirOfLines
					// becomes (1,0).
					Vector3 p2 = new Vector3(point);
					p2.Rotate(_storedStartPoint, Vector3.unitZ, MathHelpers.PIHalf);
					Line3 tempLine = new Line3(_storedStartPoint, p2);
					// A second click on the start point would give a zero-length line with no
					// direction, so the click is uncounted and the user can click again.
					if (tempLine.Length == 0.0)
					{
						--this.Count;
						return Tool.Result.GoOn;
					}
					Line3 line3 = new Line3(_storedStartPoint, point);
					this._dirOfLines = line3.GetDirection(true);
					// The first line gets offset 0 because it is the reference that later offsets
					// are measured from.
					this._line3ToDistMaps.Add(new Line3ToDistMap(tempLine, 0.0));
					// The options control is created only now, once there is a line to edit.
					this.optionsControl = new GuideMultiControl(this);
					this.optionsControl.Focus();
					((GuideMultiControl)this.optionsControl).InitializeControls();
					return Tool.Result.GoOn;
				}
				else if (Count > 2 && _drawCursorGuideLine)
				{
					// Later clicks append a line only while the mouse is on the side lines are
					// added to.
					DrawGuideLine(point);
				}
				// Once the selected index reaches MaxGuideLinesCount the tool ends by itself.
				if (_selectedGuideLine == MaxGuideLinesCount)
				{
					return Result.Done;
				}
				return Result.GoOn;
			}
			// A point from a view that is not 2D was already counted by the base call, so the
			// count is taken back.
			--this.Count;
			return Result.GoOn;
		}
		#endregion mouse & key operations

		#region other methods

		public override void SetStatusbarText()
		{
			if (Count == 0)
			{
				// Prompts before the first line show the current angle in degrees rounded to two
				// places; for example a quarter pi shows as 45.
				Application.StatusbarText = string.Format(ResourceHelper.GetString("strMultiGuidesStartPoint"), Util.Round(Util.RadiansToDegrees(CurrentAngle), 2));
			}
			else if (Count == 1)
			{
				Application.StatusbarText = string.Format(ResourceHelper.GetString("strDefineGuideAngleAndDir"), Util.Round(Util.RadiansToDegrees(CurrentAngle), 2));
			}
			else
			{
				base.SetStatusbarText();
			}
		}
		public override Result OnKeyDown(object sender, KeyEventArgs e, IViewMapGeo viewMap)
		{
			// When the base key handling ends the tool, one last line is appended at the current
			// point and all lines are then inserted.
			var result = base.OnKeyDown(sender, e, viewMap);
			if (result == Result.Done)
			{
				DrawGuideLine(currentPoint);
				UpdateGuideLines();
			}

			// C and V move the highlight to the previous or next line, clamped to the list bounds.
			if (e.KeyCode == Keys.C)
			{
				if (SelectedGuideLine > 0)
				{
					SelectedGuideLine--;
				}
			}
			if (e.KeyCode == Keys.V)
			{
				if (SelectedGuideLine < this._line3ToDistMaps.Count - 1)
				{
					SelectedGuideLine++;
				}
			}
			if (e.KeyCode == Keys.Escape)
			{
				SelectedGuideLine = 0;
				Application.UpdateViews(true);
			}
			return result;
		}
		void SetCursor()
		{
			cursor = new CursorGuideLineMulti(this, CursorStandard.CursorType.CrossWire);
		}
		void UpdateGuideLines()
		{
			// The cursor drawing is cleared first so its preview lines do not stay on screen once
			// the guides are inserted.
			this.UpdateAllViews(ViewUpdateReason.ClearCursor);

			BaseObjectCollList baseObjects = new BaseObjectCollList();
			ViewMan2D viewMan = startViewMap.ViewMan as ViewMan2D;
			// Only 2D view managers are handled; with any other manager nothing is inserted.
			if (viewMan == null)
			{
				return;
			}
			// The line style chosen in the tool data is copied onto the shared properties so every
			// guide gets it.
			_properties.LineProps.CopyValuesFrom(_guideMultiData.LineProps);
			var preferViewSpecific = viewMan.PrefersViewSpecific;
			foreach (Line3ToDistMap t in this._line3ToDistMaps)
			{
				BGuide guide = new BGuide(this.document, preferViewSpecific, GuideType.Line, GuideLineExtensionType.Infinite, GuideLineType.UserDefined, _properties, t.Line3.p1, t.Line3.p2);
				baseObjects.Add(guide);
			}
			// View-specific guides go into the start view alone; otherwise they go onto the tool's
			// foil.
			if (preferViewSpecific)
			{
				this.document.InsertExclusively(baseObjects, startViewMap, undoText);
				return;
			}
			this.document.Insert(baseObjects, this.foil, undoText);
		}
		/// <summary>
		/// Appends a line at a given offset from the newest one and also counts it as a point; the
		/// click variant does not, because TransferPoint has already counted that point.
		/// </summary>
		internal void DrawGuideLine(double distance)
		{
			var line3 = new Line3(this._line3ToDistMaps[this._line3ToDistMaps.Count - 1].Line3);
			line3.Translate(_dirOfLines * distance);
			_line3ToDistMaps.Add(new Line3ToDistMap(line3, distance));
			++_selectedGuideLine;
			int num = this.Count;
			this.Count = num + 1;
		}
		internal void DrawGuideLine(Vector3 p)
		{
			var line3 = this._line3ToDistMaps[this._line3ToDistMaps.Count - 1].Line3;
			// The offset is the distance from the newest line to currentPoint. For example, a
			// newest line at x=5 with _dirOfLines (1,0) and the cursor at x=8 gives a new line at
			// x=8 with stored distance 3.
			var distance = line3.GetDistanceTo(currentPoint);
			var line4 = new Line3(line3);
			line4.Translate(_dirOfLines * distance);
			_line3ToDistMaps.Add(new Line3ToDistMap(line4, distance));
			++_selectedGuideLine;
		}
		internal void SetDistanceOfSelectedGuideLine(double distance, bool updateToNewLines)
		{
			// The first line is the reference and cannot be moved.
			if (this._selectedGuideLine == 0)
			{
				return;
			}
			Line3ToDistMap oldMap = this._line3ToDistMaps[this._selectedGuideLine];
			Line3ToDistMap newMap = this._line3ToDistMaps[this._selectedGuideLine];
			var toTranslate = distance - oldMap.Distance;
			newMap.Line3.Translate(toTranslate * _dirOfLines);
			newMap.Distance = distance;
			// Moving all later lines by the same amount keeps their own stored gaps correct;
			// otherwise the following gap would change by that amount.
			if (updateToNewLines)
			{
				for (int index = this._selectedGuideLine + 1; index < this._line3ToDistMaps.Count; ++index)
				{
					this._line3ToDistMaps[index].Line3.Translate(toTranslate * _dirOfLines);
				}
			}
		}
		internal string GetInfoString()
		{
			string str = string.Format(ResourceHelper.GetString("strMaxGuideLines"), MaxGuideLinesCount);
			// Shows the selected index one-based against the number of lines, for example 2/3,
			// followed by the text naming the maximum.
			return ResourceHelper.GetString("strGuideLine") + " " + (this._selectedGuideLine + 1).ToString() + "/" + this._line3ToDistMaps.Count + str;
		}
		internal void UpdateTool()
		{
			// Pops the topmost tool with Done, but only if it is a GuideLineMultiTool.
			ToolStack toolStack = this.Document.ToolStack;
			if (toolStack == null)
			{
				return;
			}
			if (toolStack.Peek() is GuideLineMultiTool)
			{
				toolStack.Pop(Tool.Result.Done);
			}
		}
		internal void SetViewToDefault(bool forePart)
		{
			// Clears the cursor and repaints it once without the mouse guide, then turns that flag
			// back on for later paints.
			this.UpdateAllViews(ViewUpdateReason.ClearCursor);
			CursorGuideLineMulti cursorGuide = this.cursor as CursorGuideLineMulti;
			cursorGuide.DrawGuideAtMouse = false;
			this.UpdateAllViews(ViewUpdateReason.DrawCursor);
			cursorGuide.DrawGuideAtMouse = true;
		}
		internal void RotateAllGuideLines(double angleInRad)
		{
			for (int index = 0; index < this._line3ToDistMaps.Count; ++index)
			{
				Line3 line3 = this._line3ToDistMaps[index].Line3;
				var line2 = new Line2(line3);
				// Rotating by minus its own angle and then by angleInRad gives every line the
				// absolute angle angleInRad, whatever angle it had before.
				line2.Rotate(-line2.Angle);
				line2.Rotate(angleInRad);
				// Only x and y are written back, so each line keeps its z values.
				line3.p1.x = line2.p1.x;
				line3.p1.y = line2.p1.y;
				line3.p2.x = line2.p2.x;
				line3.p2.y = line2.p2.y;
			}
			Vector3 p = new Vector3(this._line3ToDistMaps[0].Line3.p2);
			// Turning p2 back a quarter turn about p1 reverses the rotation used to build the
			// first line, so the offset direction is again perpendicular to the rotated lines.
			p.Rotate(this._line3ToDistMaps[0].Line3.p1, Vector3.unitZ, -MathHelpers.PIHalf);
			var line = new Line3(this._line3ToDistMaps[0].Line3.p1, p);
			this._dirOfLines = line.GetDirection(true);
		}
		internal void CloseTool()
		{
			// Same as UpdateTool, but pops with Abort; Finish skips insertion when aborted.
			ToolStack toolStack = this.Document.ToolStack;
			if (toolStack == null)
			{
				return;
			}
			if (toolStack.Peek() is GuideLineMultiTool)
			{
				toolStack.Pop(Result.Abort);
			}
		}
		public override Result Finish(bool aborted)
		{
			base.Finish(aborted);

			// Guides are inserted only on normal completion; an aborted run drops the list.
			if (!aborted)
			{
				UpdateGuideLines();
			}
			else
			{
				return Result.Abort;
			}

			return Result.Done;
		}
		#endregion other methods

		#endregion methods
	}
}
