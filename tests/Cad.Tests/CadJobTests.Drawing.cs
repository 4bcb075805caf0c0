/*
 * Checks that the guide, dimension, area measuring and text label tools, started through the same
 * static click handlers the main window calls, push the expected tool onto the document's tool
 * stack, with the tool's kind taken from the key string. GraphicView supplies a fake view that
 * answers those handlers' questions. The area test instead drives a real view map through InView.
 * It turns world points into pixels and feeds mouse moves, clicks and Enter, then reads the texts
 * of the measuring's 2D representation.
 */
using System.Linq;
using System.Windows.Forms;
using Cad.CyCore;
using Cad.CyCore.Guides;
using Cad.CyCore.Measurement;
using Cad.CyCore.Measuring;
using Cad.CyCore.Resources;
using Cad.CyCore.Text;
using Cad.CyCore.V2D;
using Cad.CyMath;
using Xunit;

namespace Cad.Tests
{
	/// <summary>The guide, dimension, measuring and text tools, started as the main window's tools start them.</summary>
	public partial class CadJobTests
	{
		/// <summary>A graphic view of doc with foil active, as the tools' click handlers ask it.</summary>
		private static IView GraphicView(Document doc, BFoil foil)
		{
			// Property reads arrive as "get_Name" calls. Every other call gets null or the default
			// value, so any other bool the handler reads is false. The cast makes the nested
			// conditional's type object, so the Document, foil and bool answers fit in one
			// expression.
			return Fake.Of<IView>(c => c.MethodName == "get_IsGraphicView" ? true : c.MethodName == "get_Document" ? doc : c.MethodName == "get_ActiveFoil" ? (object)foil : null);
		}

		[Fact]
		public void GuideToolTakesItsKindFromTheKeyAndItsDistanceDialogCancels()
		{
			(Document doc, BFoil foil) = Doc();
			// The "GuideRange" key picks both the guide type and its extension, as the next
			// asserts check.
			Guides.OnGuideHow8Click(GraphicView(doc, foil), "GuideRange");
			GuideLineTool tool = Assert.IsType<GuideLineTool>(doc.ToolStack.Peek());
			Assert.Equal(GuideLineType.ParallelDistance, tool.Type);
			Assert.Equal(GuideLineExtensionType.Range, tool.ExtensionType);
			// The dialog is only shown, not run modally, so the test does not block. Its accept
			// and cancel buttons are what Enter and Escape trigger on a form.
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
			// Each handler pushes a new tool, so Peek always reads the one this call made.
			Measures.OnMeasureHow2Click(GraphicView(doc, foil), "MultiMeasurement");
			Assert.Equal(MeasureType.MultiNPoints, Assert.IsType<MeasureTool>(doc.ToolStack.Peek()).Type);
			Measures.OnMeasureHow1Click(GraphicView(doc, foil), "HeightMeasurement1");
			Assert.Equal(MeasureType.Height1, Assert.IsType<MeasureTool>(doc.ToolStack.Peek()).Type);
		}

		[Fact]
		public void AreaMeasuringClosedOnItsStartCountsEveryCornerAndAnOpenPathAfterShowsNoArea()
		{
			InView(false, (main, doc, map) =>
			{
				// As a user clicks "Flächen", the points, moves back (or not) and presses Enter.
				string Measure(bool backToStart, params double[] xy)
				{
					void Mouse(double x, double y, bool click)
					{
						// The world point is rounded to a whole device pixel here, which is why
						// the lengths below are matched loosely.
						System.Drawing.Point p = map.WCtoDC(new Vector3(x, y, 0));
						MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, click ? 1 : 0, p.X, p.Y, 0);
						// The move comes first so the tool knows the position before the press and
						// release.
						map.OnMouseMove(map.ViewForm, new MouseEventArgs(MouseButtons.None, 0, p.X, p.Y, 0));
						if (click) { map.OnMouseDown(map.ViewForm, e); map.OnMouseUp(map.ViewForm, e, null); }
					}
					// The coordinates come in x, y pairs, so xy must have an even length.
					for (int i = 0; i < xy.Length; i += 2)
						Mouse(xy[i], xy[i + 1], true);
					// The closing point is only hovered, not clicked, before Enter ends the input.
					if (backToStart)
						Mouse(xy[0], xy[1], false);
					map.OnKeyDown(map.ViewForm, new KeyEventArgs(Keys.Enter));
					BaseObject measuring = doc.FindBaseObjectsByType<BMeasuring>(true, null, false).Single();
					// Only the V2DText parts of the measuring's 2D objects are kept, joined with "
					// | ".
					return string.Join(" | ", ((ViewMap2D)map).ViewMan2D.ObjectV2DDictionary[measuring].OfType<V2DText>().Select(t => t.Text));
				}
				// The tool is started once, before both measurings.
				Measuring.OnMeasuringHow3Click((IView)map.ViewForm);
				// The clicks land on whole pixels: the lengths' last digit may differ.
				Assert.Matches(@"^14\.00\d m \| 12\.00 m²$", Measure(true, 0, 0, 4, 0, 4, 3, 0, 3));
				// The open path (0,0), (5,0), (5,6) gives a length of 5 + 6 = 11, and no area text
				// follows.
				Assert.Matches(@"^11\.00\d m$", Measure(false, 0, 0, 5, 0, 5, 6));
			});
		}

		[Fact]
		public void TextLabelNamesTheTextsType()
		{
			(Document doc, BFoil foil) = Doc();
			TextLabelTool.OnTextLabelHowLineClick(GraphicView(doc, foil));
			Assert.IsType<TextLabelTool>(doc.ToolStack.Peek());
			TextProperties props = new TextProperties(typeof(BText), 0) { Text = "Hallo" };
			BText text = new BText(doc, null, false, new Vector3(1, 1, 0), props, false);
			// The description comes from the resource string strText, not from the text "Hallo".
			Assert.Equal(Strings.strText, text.ItemDescription);
		}
	}
}
