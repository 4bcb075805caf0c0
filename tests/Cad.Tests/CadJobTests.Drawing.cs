using System.Windows.Forms;
using Cad.CyCore;
using Cad.CyCore.Guides;
using Cad.CyCore.Measurement;
using Cad.CyCore.Measuring;
using Cad.CyCore.Resources;
using Cad.CyCore.Text;
using Cad.CyMath;
using Cad.CyMath.Geo3D;
using Cad.CyUtil;
using Xunit;
using Application = Cad.CyCore.Application;

namespace Cad.Tests
{
	/// <summary>The guide, dimension, measuring and text tools, started as the main window's tools start them.</summary>
	public partial class CadJobTests
	{
		/// <summary>A graphic view of doc with foil active, as the tools' click handlers ask it.</summary>
		private static IView GraphicView(Document doc, BFoil foil)
		{
			return Fake.Of<IView>(c => c.MethodName == "get_IsGraphicView" ? true : c.MethodName == "get_Document" ? doc : c.MethodName == "get_ActiveFoil" ? (object)foil : null);
		}

		[Fact]
		public void GuideToolTakesItsKindFromTheKeyAndItsDistanceDialogCancels()
		{
			(Document doc, BFoil foil) = Doc();
			Guides.OnGuideHow8Click(GraphicView(doc, foil), "GuideRange");
			GuideLineTool tool = Assert.IsType<GuideLineTool>(doc.ToolStack.Peek());
			Assert.Equal(GuideLineType.ParallelDistance, tool.Type);
			Assert.Equal(GuideLineExtensionType.Range, tool.ExtensionType);
			using (GuideDistanceDialog dialog = new GuideDistanceDialog())
			{
				dialog.Show();
				Assert.Equal(DialogResult.OK, ((Button)dialog.AcceptButton).DialogResult);
				Assert.Equal(DialogResult.Cancel, ((Button)dialog.CancelButton).DialogResult);
			}
		}

		[Fact]
		public void DimensionToolsTakeTheirKindFromTheKey()
		{
			(Document doc, BFoil foil) = Doc();
			Measures.OnMeasureHow2Click(GraphicView(doc, foil), "MultiMeasurement");
			Assert.Equal(MeasureType.MultiNPoints, Assert.IsType<MeasureTool>(doc.ToolStack.Peek()).Type);
			Measures.OnMeasureHow1Click(GraphicView(doc, foil), "HeightMeasurement1");
			Assert.Equal(MeasureType.Height1, Assert.IsType<MeasureTool>(doc.ToolStack.Peek()).Type);
		}

		[Fact]
		public void AreaMeasuringShowsSquareMetres()
		{
			(Document doc, BFoil foil) = Doc();
			Measuring.OnMeasuringHow5Click(GraphicView(doc, foil));
			Assert.IsType<MeasuringToolPolygon>(doc.ToolStack.Peek());
			Poly3 square = new Poly3(new[] { new Vector3(0, 0, 0), new Vector3(4, 0, 0), new Vector3(4, 3, 0), new Vector3(0, 3, 0) }, true);
			Assert.Equal("12.00 m²", Application.Settings.Unit.Units[(int)PhysicalMagnitude.Area].FormatValue(square.Area, true));
		}

		[Fact]
		public void TextLabelNamesTheTextsType()
		{
			(Document doc, BFoil foil) = Doc();
			TextLabelTool.OnTextLabelHowLineClick(GraphicView(doc, foil));
			Assert.IsType<TextLabelTool>(doc.ToolStack.Peek());
			TextProperties props = new TextProperties(typeof(BText), 0) { Text = "Hallo" };
			BText text = new BText(doc, null, false, new Vector3(1, 1, 0), props, false);
			Assert.Equal(Strings.strText, text.ItemDescription);
		}
	}
}
