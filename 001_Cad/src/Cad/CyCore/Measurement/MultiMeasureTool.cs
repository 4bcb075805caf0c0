/*
 * Interactive tool that builds an angle measurement from picked points. The constructor takes
 * angle-measure properties from the application defaults, or makes new ones if none exist, and
 * copies in the default text properties for their text type. TransferPoint resets when the third
 * point equals the second. On the fourth point it inserts a BMeasure built from the vertex, both
 * leg points and the offset that MultiMeasureCursor stored, then clears the points for the next
 * measurement.
 */
using Cad.CyMath;
using Cad.CyCore.Collections;
using Cad.CyCore.Cursors;
using Cad.CyCore.Measurement;
using Cad.CyCore.Tools;
using Cad.CyUtil;
using Cad.CyCore;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Measurement {
	class MultiMeasureTool : Cad.CyCore.Tools.ToolAngle {
		Vector3 offset;
		readonly MeasureProperties multiMeasureAreaProp;

		public MultiMeasureTool(Document doc, BFoil foil) :
			base(doc, foil, ResourceHelper.GetString("strMeasureToolAngle"), new MultiMeasureCursor(null), 4) {

			multiMeasureAreaProp = (MeasureProperties)Application.BaseProps.FindBaseProperties(typeof(BMeasure), (int)MeasureType.Angle);

			if (multiMeasureAreaProp == null) {
				multiMeasureAreaProp = new MeasureProperties(MeasureType.Angle);
			}

			BasePropertiesCollList bpList = Application.BaseProps.FindBasePropertiesList(typeof(BMeasureText), multiMeasureAreaProp.MeasureTextType);

			if (bpList != null) {
				if (bpList.Count > 0) {
					Cad.CyCore.Text.TextProperties textProps = bpList.GetTypedObject(typeof(Cad.CyCore.Text.TextProperties)) as Cad.CyCore.Text.TextProperties;

					if (textProps != null) {
						textProps.ReadDefaults(new Cad.CyGUI.Base.CyDialogDefaultsEventArgs(textProps, false));
						multiMeasureAreaProp.TextProps.CopyValuesFrom(textProps);
					}
				}
			}

			offset = new Vector3();
		}

		protected override Tool.Result TransferPoint(Vector3 point) {
			Tool.Result res = base.TransferPoint(point);

			ViewMap2D v = startViewMap as ViewMap2D;

			// Any point taken outside a 2D view with a view manager aborts the tool.
			if (v == null || v.ViewMan == null) {
				return Tool.Result.Abort;
			}

			// A third point equal to the second gives a zero-length leg, so the picked points and
			// the offset are cleared and picking starts again.
			if (Points.Count == 3 && Points[1].NearEqual(Points[2])) {
				Count = 0;
				offset = new Vector3();
				Points.Clear();
				return Tool.Result.GoOn;
			}

			if (Points.Count == 4) {
				Count = 0;

				// The point list is given as leg, vertex, leg, offset, so Points[0] ends up
				// second.
				BMeasure m = new BMeasure(
						document,
						v.ViewMan.PrefersViewSpecific,
						new Cad.CyMath.Collections.Vector3List { Points[1], Points[0], Points[2], offset },
						0.0,
						true,
						MeasureType.Angle,
						multiMeasureAreaProp);

				// View-specific measurements go only into the start view; the others are placed on
				// the foil. Both are recorded as one undo item.
				if (m.IsViewSpecific) {
					document.InsertExclusively(m, startViewMap, Document.UndoMode.CreateItem);
				}
				else {
					document.Insert(m, foil, Document.UndoMode.CreateItem);
				}

				offset = new Vector3();
				Points.Clear();
				return Tool.Result.GoOn;
			}

			return res;
		}

		public Vector3 Offset {
			get {
				return offset;
			}
			set {
				offset = value;
			}
		}
	}
}
