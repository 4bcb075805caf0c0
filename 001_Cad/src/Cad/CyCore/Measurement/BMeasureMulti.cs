/*
 * Groups several child measurements into one object that can be drawn, hit-tested, saved and
 * restored as a unit, with its spacing and visibility options held in MeasureMultiProperties. Each
 * child BMeasure owns its BMeasureLine list, and the labels of those lines are kept flat in
 * ChildTexts, tied to a line through its ObjectGuid. Insert2DRep stacks the visible children
 * outward from the measured geometry, and GetPoly2D builds an outline from the same offsets. After
 * deserialization, OnDeserializationFinished must run before drawing, because it restores the
 * child, line and text links that serialization drops. The resolve task swaps the group for
 * separate measurements.
 */
using System;
using System.Collections.Generic;
using Cad.CyCore.Collections;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Cad.CyMath;
using Cad.CyMath.Collections;
using Cad.CyUtil;
using Cad.CyCore.Text;
using Cad.CyCore.Resources;
using Cad.CyGUI.Base;
using Cad.CyUtil.Configuration;
using Cad.CyUtil.Attributes;
using Cad.CyMath.Geo2D;
using Cad.CyUtil.Serialization;
using Cad.MiveTro.Measurement;

namespace Cad.CyCore.Measurement {
	/// <summary>
	/// Abstract base for composite measurements; derived types fill measures, which every method
	/// here assumes is non-null.
	/// </summary>
	[Serializable]
	public abstract class BMeasureMulti :
		BaseObject,
		ICustomTaskProvider {
		#region Fields

		/// <summary>
		/// Labels for all child lines in one flat list; a text finds its line through ParentGuid,
		/// not through its position in this list.
		/// </summary>
		public List<BMeasureText> ChildTexts { get; private set; } = new List<BMeasureText>();
		/// <summary>
		/// Child measurements in drawing order; their order sets which one sits closest to the
		/// geometry in Insert2DRep.
		/// </summary>
		protected List<BMeasure> measures;

		#endregion Fields

		#region Constructors (3)

		protected BMeasureMulti(Document document)
			: base(document) { }

		/// <summary>
		/// Deep-copies each child and points it back at the new group, so the copy shares no
		/// BMeasure instances with the source.
		/// </summary>
		protected BMeasureMulti(BMeasureMulti source)
			: base(source) {
			measures = new List<BMeasure>();

			foreach (BMeasure ms in source.measures) {
				BMeasure m = new BMeasure(ms);
				m.ParentMeasure = this;

				measures.Add(m);
			}
		}

		/// <summary>
		/// Reads the keys that GetObjectData writes, so both must keep the same names, for example
		/// "measures2LinesCount" and "measures2measureLine0" for the third child.
		/// </summary>
		protected BMeasureMulti(
			SerializationInfo info,
			StreamingContext context)
			: base(info, context) {
			measures = new List<BMeasure>();
			ChildTexts = info.GetValue("ChildTexts", typeof(List<BMeasureText>)) as List<BMeasureText>;
			// The stored count is trusted as written; a missing or broken entry raises inside the
			// try below and costs only that one child.
			int count = info.GetInt32("measuresCount");

			for (int i = 0; i < count; i++) {
				// Any read error drops the current child and the loop moves on, so a damaged file
				// loads with fewer measurements instead of failing.
				try {
					BMeasure m = info.GetValue("measures" + i.ToString(), typeof(BMeasure)) as BMeasure;
					int lineCount = info.GetInt32("measures" + i.ToString() + "LinesCount");

					for (int j = 0; j < lineCount; j++) {
						// Lines are added even when the cast gave null, and the null-conditional
						// skips them then; a null measure is not added after the loop.
						m?.Lines.Add(
							info.GetValue("measures" + i.ToString() + "measureLine" + j.ToString(), typeof(BMeasureLine)) as BMeasureLine);
					}

					if (m != null) {
						measures.Add(m);
					}
				}
				catch { /* Read error... */ }
			}
		}

		#endregion Constructors

		#region Properties (2)

		[AssignableProperty(
			   typeof(ResourceHelper),
			   "strCommonProps",
			   AssignablePropertyType.Common)]
		public MeasureProperties MeasureProps {
			get {
				return objectProps.GetTypedObject(typeof(MeasureProperties)) as MeasureProperties;
			}
		}

		[AssignableProperty(
				typeof(ResourceHelper),
				"strFullMeasurementSingular",
				AssignablePropertyType.Common)]
		public MeasureMultiProperties MultiProps {
			get {
				return objectProps.GetTypedObject(typeof(MeasureMultiProperties)) as MeasureMultiProperties;
			}
		}

		#endregion Properties

		#region Methods (7)

		// Public Methods (6) 

		public bool AddCustomTasks(CustomTaskList customTasks) {
			if (customTasks == null) {
				throw new BaseArgumentNullException("customTasks");
			}

			// The resolve entry is offered only for a selected object, and the return value tells
			// the caller whether a task was added.
			if (IsSelected) {
				customTasks.Add(new CustomTask(Strings.mnuResolveMultiMeasure, resolve_Click, Shortcut.None));
				return true;
			}

			return false;
		}

		/// <summary>
		/// Lines are written under their own keys next to each measure, and the constructor above
		/// reads them back in the same order.
		/// </summary>
		public override void GetObjectData(SerializationInfo info, StreamingContext context) {
			base.GetObjectData(info, context);
			info.AddValue("ChildTexts", ChildTexts);
			info.AddValue("measuresCount", measures.Count);

			for (int i = 0; i < measures.Count; i++) {
				BMeasure m = measures[i];
				info.AddValue("measures" + i.ToString(), m);
				info.AddValue("measures" + i.ToString() + "LinesCount", m.Lines.Count);

				for (int j = 0; j < m.Lines.Count; j++) {
					BMeasureLine ml = m.Lines[j];
					info.AddValue("measures" + i.ToString() + "measureLine" + j.ToString(), ml);
				}
			}
		}

		/// <summary>
		/// Children whose ParentDisplayType is not set in DisplayOptions are skipped and take up no
		/// slot, so visible measurements sit at even spacing with no gaps.
		/// </summary>
		public override void Insert2DRep(ViewMan2D viewMan) {
			// Setup initial distance.
			MeasureMultiProperties mp = MultiProps;
			double distance = mp.InnerDistance;

			// Insert multi measures.
			foreach (BMeasure m in measures) {
				if (MultiProps.DisplayOptions.HasFlag((Enum)m.ParentDisplayType)) {
					// Set Distance to value from outside...
					m.Distance = distance;

					m.Insert2DRep(viewMan);
					// With the defaults of 3.0 and 0.8, the first, second and third visible
					// children get distances 3.0, 3.8 and 4.6.
					distance += mp.DistanceBetween;
				}
			}

			// Insert texts in the proper places.
			foreach (BMeasureText t in ChildTexts) {
				Cad.CyCore.Text.IChildTextProvider tp = t.Parent as Cad.CyCore.Text.IChildTextProvider;

				// A text is drawn only when its parent is a BMeasureLine that belongs to a
				// BMeasure whose display type is enabled, so labels vanish together with their
				// hidden measurement.
				if (tp is BMeasureLine tpLine && (tpLine.Parent is BMeasure pm && tpLine.Parent != null && tpLine.Parent is BMeasure && MultiProps.DisplayOptions.HasFlag((Enum)pm.ParentDisplayType))) {
					tp.GetAutoPosition(t.ChildTextIndex);
					Vector3 p = tp.GetAutoPosition(t.ChildTextIndex);
					// Place, angle and alignment come from the parent line's auto values; if no
					// position comes back, the text keeps its previous transformation but is still
					// drawn.
					if (p != null) {
						TextProperties tProp = t.TextProps;
						if (tProp != null) {
							tProp.Angle = tp.GetAutoAngle(t.ChildTextIndex);
							tProp.TextData.HAlign = tp.GetAutoHAlign(t.ChildTextIndex);
							tProp.TextData.VAlign = tp.GetAutoVAlign(t.ChildTextIndex);
						}

						t.Transformation.Reset();
						t.Transformation.MoveTo(p);
					}

					t.Insert2DRep(viewMan);
				}
			}
		}

		/// <summary>
		/// Builds a convex outline around the offset dimension lines of every child, with world
		/// points taken to view coordinates and back.
		/// </summary>
		public override Poly2 GetPoly2D(ViewMan2D viewMan) {
			if (viewMan == null) {
				return null;
			}

			Line2List lines = new Line2List();

			foreach (BMeasure measure in measures) {
				foreach (BMeasureLine ml in measure.Lines) {
					// The perpendicular offset is applied in view coordinates, so it follows the
					// view and not the world axes.
					Vector2 p1 = new Vector2(viewMan.WCtoViewManC(ml.P1));
					Vector2 p2 = new Vector2(viewMan.WCtoViewManC(ml.P2));

					// Lines whose ends coincide in the view are skipped, since they have no
					// direction to offset along.
					if (p1.NearEqual(p2) == false) {
						Vector2 norm = p2.SubtractNormalized(p1);

						if (measure.OnLeftSide) {
							norm.Perpendicular();
						}
						else {
							norm.PerpendicularRight();
						}

						// Both ends move by the child's Distance toward the side given by
						// OnLeftSide, which places the line where Insert2DRep drew it.
						p1 = p1.AddedToPoint(measure.Distance, norm);
						p2 = p2.AddedToPoint(measure.Distance, norm);

						Vector3 p1World = viewMan.ViewManCtoWC(p1);
						Vector3 p2World = viewMan.ViewManCtoWC(p2);

						lines.Add(new Line2(p1World, p2World));
					}
				}
			}

			Poly2 hull;

			try {
				bool inflate = true;
				hull = Poly2.ConvexHull(lines);

				// A zero-area hull means all lines are collinear, so a plain inflate would leave a
				// sliver; the case is handled by building a band instead.
				if (hull.Area.NearEqual(0.0)) {
					if (lines.Count > 1) {
						// The whole list goes to the first line's Merge, and every line after the
						// first is then dropped, so one line is left.
						lines[0].Merge(lines, true);

						while (lines.Count > 1) {
							lines.Remove(lines[1]);
						}
					}

					if (lines.Count > 0) {
						// Parallels at minus and plus half of GuideLength turn that line into a
						// band GuideLength wide, and inflate is switched off so the width is not
						// added twice.
						lines.Add(lines[0].CreateParallel(-MeasureProps.GuideLength / 2.0));
						lines.Add(lines[0].CreateParallel(+MeasureProps.GuideLength / 2.0));
						hull = Poly2.ConvexHull(lines);
						inflate = false;
					}
					else {
						return base.GetPoly2D(viewMan);
					}
				}

				// Otherwise the hull grows by half the guide length on every side, for example by
				// 2.5 for a guide length of 5.
				if (inflate) {
					hull.Inflate(MeasureProps.GuideLength / 2.0);
				}
			}
			catch {
				// Any failure while building the hull falls back to the base outline, just as an
				// empty line list does.
				return base.GetPoly2D(viewMan);
			}

			return hull;
		}

		/// <summary>
		/// Only deletion is accepted as a modification; every other kind returns false.
		/// </summary>
		public override bool IsMutableBy(Modifications modification) {
			if (FlagSet.AnyFlagsSet(modification, Modifications.Delete)) {
				return true;
			}

			return false;
		}

		/// <summary>
		/// Sets each child's parent and document, then each line's document, references, parent and
		/// own completion, in that order, before any text is attached to the line.
		/// </summary>
		public override void OnDeserializationFinished() {
			base.OnDeserializationFinished();

			foreach (BMeasure m in measures) {
				m.ParentMeasure = this;
				m.Document = Document;

				foreach (BMeasureLine line in m.Lines) {
					line.Document = m.Document;

					line.OnReconstructReferences();
					line.SetParent(m);
					line.OnDeserializationFinished();

					// Texts are matched to a line by ParentGuid; a text that matches no line keeps
					// whatever parent it had.
					foreach (BMeasureText text in ChildTexts.FindAll(t => t.ParentGuid == line.ObjectGuid)) {
						text.Document = Document;
						text.Parent = line;
					}
				}
			}
		}

		// Private Methods (1) 

		void resolve_Click(object sender, EventArgs e) {
			// View updates are held back while many objects are inserted and this one is removed,
			// and all views are enabled again at the end.
			Document.DisableAllViewMans(ViewManEnableToggleFlags.AccumulateUpdates);

			foreach (BMeasure m in measures) {
				BMeasure newM;

				// MultiAuto children are rebuilt from their endpoints and reference lines, and
				// keep the same type.
				if (m.Type == MeasureType.MultiAuto) {
					newM = new BMeasure(
						Document,
						Application.ActiveView,
						m.P1,
						m.P2,
						m.ReferenceLines,
						m.Distance,
						m.OnLeftSide,
						MeasureType.MultiAuto,
						m.Props,
						null,
						0);
				}
				else {
					// Children with a point list become MultiNPoints measurements with their
					// original points; all others become Single measurements from P1 and P2.
					if (m.Points != null) {
						newM = new BMeasure(
							Document,
							Application.ActiveView,
							false,
							m.Points,
							m.Distance,
							m.OnLeftSide,
							MeasureType.MultiNPoints,
							m.Props,
							null,
							0,
							m.OrigPoints);
					}
					else {
						newM = new BMeasure(
							Document,
							Application.ActiveView,
							false,
							m.P1,
							m.P2,
							m.Distance,
							m.OnLeftSide,
							MeasureType.Single,
							m.Props);
					}
				}

				// Each new measurement lands on this object's foil and keeps its distance, side
				// and properties, so it shows where the child was.
				Document.Insert(newM, Foil);
			}

			// The group is removed only after all of its replacements have been inserted.
			Document.Remove(this);
			Document.EnableAllViewMans(true);
		}

		#endregion Methods
	}

	/// <summary>
	/// Settings for a composite measurement: which child types are shown and how far apart they
	/// sit, with copy, serialization and stored defaults.
	/// </summary>
	[Serializable]
	public class MeasureMultiProperties :
		BaseProperties,
		ICyDialogPageProvider,
		ICyDialogDefaultsProvider {
		#region Constants (2)

		/// <summary>
		/// Distance of the first visible child from the measured geometry; also the fallback in
		/// ReadDefaults.
		/// </summary>
		private const double initInnerDistance = 3.0;

		/// <summary>
		/// Step added for each further visible child.
		/// </summary>
		private const double initDistanceBetween = 0.8;

        #endregion Constants

        #region Fields (3)

        private MultiMeasureDisplayOptions displayOptions;

		private double innerDistance = initInnerDistance;

		private double distanceBetween = initDistanceBetween;
       #endregion Fields

        #region Constructors (3)

        public MeasureMultiProperties(Type baseObjectType, int subType)
			: base(baseObjectType, subType) {
			// New properties show openings, inner walls, walls and the building edge.
			displayOptions = MultiMeasureDisplayOptions.Openings
				| MultiMeasureDisplayOptions.InnerWall
				| MultiMeasureDisplayOptions.Walls
				| MultiMeasureDisplayOptions.BuildingEdge;
		}

		/// <summary>
		/// Copies all three values through AssignTo, so a clone never shares state with the
		/// original.
		/// </summary>
		public MeasureMultiProperties(MeasureMultiProperties source)
			: base(source) {
			source.AssignTo(this);
		}

		public MeasureMultiProperties(
			SerializationInfo info,
			StreamingContext context)
			: base(info, context) {
			// The flags are read back as an Int32 and cast to the enum; the key names must match
			// GetObjectData.
			displayOptions = (MultiMeasureDisplayOptions)info.GetInt32("displayOptions");

			innerDistance = info.GetDouble("innerDistance");
			distanceBetween = info.GetDouble("distanceBetween");
		}

		#endregion Constructors

		#region Properties (3)

		[AssignableProperty(
				typeof(ResourceHelper),
				"strMultiMeasureDisplayOptions",
				AssignablePropertyType.Custom)]
		public MultiMeasureDisplayOptions DisplayOptions {
			get {
				return displayOptions;
			}
			set {
				displayOptions = value;
			}
		}

		[AssignableProperty(
				typeof(ResourceHelper),
				"strInnerDistance",
				AssignablePropertyType.Custom)]
		public double InnerDistance {
			get {
				return innerDistance;
			}
			set {
				innerDistance = value;
			}
		}

		[AssignableProperty(
				typeof(ResourceHelper),
				"strDistanceBetween",
				AssignablePropertyType.Custom)]
		public double DistanceBetween {
			get {
				return distanceBetween;
			}
			set {
				distanceBetween = value;
			}
		}
		#endregion Properties

		#region Methods (7)

		// Public Methods (6)

		public bool AddDialogPages(CyDialogPageArgs args) {
			AddDialogPagesEventArgs e = new AddDialogPagesEventArgs(args);
			FireAddingDialogPages(e);
			FireAddedDialogPages(e);
			return true;
		}

		public override void CopyValuesTo(CyDialogData destination) {
			if (destination == null) {
				throw new BaseArgumentNullException("destination");
			}

			// Copying onto itself does nothing; a destination of another type raises an exception.
			if (destination == this) {
				return;
			}

			MeasureMultiProperties t = destination as MeasureMultiProperties;

			if (t == null) {
				throw new BaseArgumentException("Parameter 'destination' is not of type 'MeasureProperties'!");
			}

			AssignTo(t);
		}

		public override object Clone() {
			return new MeasureMultiProperties(this);
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context) {
			base.GetObjectData(info, context);
			info.AddValue("displayOptions", displayOptions);
			info.AddValue("distanceBetween", distanceBetween);
			info.AddValue("innerDistance", innerDistance);
		}

		/// <summary>
		/// Loads the user's saved defaults; a key that is not present falls back to the init
		/// constants or to the flags given here, and a missing category leaves all values unchanged
		/// and returns false.
		/// </summary>
		public bool ReadDefaults(CyDialogDefaultsEventArgs eventArgs) {
			CyConfigCategory config = eventArgs.ConfigCategory;

			if (config == null) {
				return false;
			}

			distanceBetween = config.GetValue("distanceBetween", initDistanceBetween);
			innerDistance = config.GetValue("innerDistance", initInnerDistance);
			displayOptions = config.GetValue("displayOptions",
				MultiMeasureDisplayOptions.Openings
				| MultiMeasureDisplayOptions.InnerWall
				| MultiMeasureDisplayOptions.Walls);

			return true;
		}

		/// <summary>
		/// Stores the current values under the same keys that ReadDefaults reads.
		/// </summary>
		public bool WriteDefaults(CyDialogDefaultsEventArgs eventArgs) {
			CyConfigCategory config = eventArgs.ConfigCategory;

			if (config == null) {
				return false;
			}

			config.SetValue("distanceBetween", distanceBetween);
			config.SetValue("innerDistance", innerDistance);
			config.SetValue("displayOptions", displayOptions);

			return true;
		}

		// Private Methods (1) 

		private void AssignTo(MeasureMultiProperties dest) {
			// Only these three fields are copied; base class state is left to the base
			// constructor.
			dest.displayOptions = displayOptions;
			dest.innerDistance = innerDistance;
			dest.distanceBetween = distanceBetween;
		}

		#endregion Methods
	}
}
