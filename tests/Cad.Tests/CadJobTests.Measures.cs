using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Cad.CyCore;
using Cad.CyCore.Graphics3D;
using Cad.CyCore.Guides;
using Cad.CyCore.Measurement;
using Cad.CyCore.Measuring;
using Cad.CyCore.Settings;
using Cad.CyMath;
using Cad.CyMath.Collections;
using Cad.CyMath.Geo3D;
using Cad.MiveTro.Measurement;
using Xunit;

namespace Cad.Tests
{
	/// <summary>Dimensions and measurings as a user places them, and their settings as a saved document keeps them.</summary>
	public partial class CadJobTests
	{
		[Fact]
		public void MeasuringPropertiesKeepTheirFillWhenSavedAndLoaded()
		{
			MeasuringProperties props = new MeasuringProperties();
			props.FillProps.FillColor = Color.Red;
			MeasuringProperties loaded = SavedAndLoaded(props);
			Assert.NotNull(loaded.FillProps);
			Assert.Equal(Color.Red.ToArgb(), loaded.FillProps.FillColor.ToArgb());
		}

		[Fact]
		public void WalkthroughKeysChosenByTheUserComeBackWithTheDocument()
		{
			WalkthroughSettings settings = new WalkthroughSettings();
			settings.MoveLeftKey = (int)Keys.A;
			settings.MoveRightKey = (int)Keys.D;
			settings.MoveForwardKey = (int)Keys.W;
			settings.MoveBackKey = (int)Keys.S;
			WalkthroughSettings loaded = SavedAndLoaded(settings);
			Assert.Equal(new[] { (int)Keys.A, (int)Keys.D, (int)Keys.W, (int)Keys.S },
				new[] { loaded.MoveLeftKey, loaded.MoveRightKey, loaded.MoveForwardKey, loaded.MoveBackKey });
		}

		[Fact]
		public void CumulativeDimensionPlacedOnItsSecondEndWithoutAMoveIsBuilt()
		{
			InView(false, (main, doc, map) =>
			{
				void Click(double x, double y, bool move)
				{
					Point p = map.WCtoDC(new Vector3(x, y, 0));
					MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0);
					if (move)
						map.OnMouseMove(map.ViewForm, new MouseEventArgs(MouseButtons.None, 0, p.X, p.Y, 0));
					map.OnMouseDown(map.ViewForm, e);
					map.OnMouseUp(map.ViewForm, e, null);
				}
				// As a user clicks "Kettenmass": both ends, the line's place on the second end
				// (the mouse not moved), then the height mark.
				Measures.OnMeasureHow1Click((IView)map.ViewForm, "CumulativeMeasurement");
				Click(0, 0, true);
				Click(4, 0, true);
				Click(4, 0, false);
				Click(4, 0, true);
				Assert.Single(doc.FindBaseObjectsByType<BMeasureCumulative>(true, null, false));
			});
		}

		[Fact]
		public void VerticalGuideOnAPlaneCanBePlacedAgainAfterTheFirst()
		{
			InView(true, (main, doc, map) =>
			{
				void Click(double x, double y)
				{
					Point p = map.WCtoDC(new Vector3(x, y, 0));
					MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0);
					map.OnMouseMove(map.ViewForm, new MouseEventArgs(MouseButtons.None, 0, p.X, p.Y, 0));
					map.OnMouseDown(map.ViewForm, e);
					map.OnMouseUp(map.ViewForm, e, null);
				}
				// As a user takes the vertical guide on a plane: the plane, then the guide, twice.
				Guides.OnGuideGuide3DHow11Click((IView)map.ViewForm, null);
				Click(0, 0);
				Click(1, 1);
				Click(0, 0);
				Click(2, 2);
				Assert.Equal(2, doc.FindBaseObjectsByType<BGuide3D>(true, null, false).Count);
			});
		}

		[Fact]
		public void AngleTextPlacedByHandStaysWhereItIsWhenItsViewRedrawsIt()
		{
			(Document doc, _) = Doc();
			// An angle of a view of its own, as the angle tool makes it there; its text dragged by hand.
			BMeasure angle = new BMeasure(doc, true, new Vector3List { new Vector3(4, 0, 0), new Vector3(0, 0, 0), new Vector3(0, 4, 0), new Vector3() },
				0.0, true, MeasureType.Angle, new MeasureProperties(MeasureType.Angle));
			BMeasureText text = new BMeasureText(doc, angle, null, angle.Props.TextProps, 0);
			text.Move(new Vector3(1, 1, 0), false);
			Vector3 placed = new Vector3(text.Transformation.Matrix.Origin);
			// The view's coordinates are not the world's, as in a section view.
			ViewMan2D view = new ViewMan2D(doc, Matrix4.Translation(5, 2, 0));

			text.Insert2DRep(view);
			text.Insert2DRep(view);

			Near(placed, text.Transformation.Matrix.Origin);
		}

		[Fact]
		public void DimensionLineWithoutHeightTakesItFromAHeightTextWithItsUnit()
		{
			(Document doc, BFoil foil) = Doc();
			MeasureProperties props = new MeasureProperties(MeasureType.Single);
			BMeasureLine line = new BMeasureLine(new BMeasure(doc, false, new Vector3(0, 0, 0), new Vector3(2, 0, 0), 0.5, true, MeasureType.Single, props), View(doc, foil), new Vector3(0, 0, 0), new Vector3(2, 0, 0), 0, props);
			// The height text as a dimension that shows its unit writes it; the line loaded without its height.
			BMeasureText text = new BMeasureText(doc, line, null, props.TextProps, 1);
			text.TextProps.Text = "1.25 m";
			text.OnDeserializationFinished();
			Assert.Equal(1.25, (double)typeof(BMeasureLine).GetProperty("Height", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(line));
		}

		/// <summary>A box whose length a 3D dimension shows.</summary>
		private class MeasuredBox : BMeshObject, IMeasure3DProvider
		{
			public MeasuredBox(Document doc) : base(doc, System.IO.Path.Combine(Dir, "Box.cyg")) { }
			public Line3 MeasureLine => null;
			public void OnMeasure3DClicked(MeasurePosition leftArrow) { }
		}

		[Fact]
		public void ThreeDDimensionDrawnTheFirstTimeHasItsArrowsOneArrowInFromEachEnd()
		{
			(Document doc, _) = Doc();
			Measure3DObject measure = new Measure3DObject();
			measure.Draw3DMeasureObject(new Line3(new Vector3(0, 0, 0), new Vector3(2, 0, 0)), new MeasuredBox(doc), 0, 0, null);
			// The text, the first arrow, the shaft and the second arrow.
			Assert.Equal(0.05, measure.MeasureVisuObject.GetChild(1).GetWorldPosition().GetDistanceTo(new Vector3(0, 0, 0)), 9);
			Assert.Equal(0.05, measure.MeasureVisuObject.GetChild(3).GetWorldPosition().GetDistanceTo(new Vector3(2, 0, 0)), 9);
		}
	}
}
