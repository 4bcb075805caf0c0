using System;
using Cad.CyCore;
using Cad.CyCore.Text;
using Cad.CyMath;
using Cad.CyMath.Geo2D;
using Xunit;

namespace Cad.Tests
{
	/// <summary>Turned texts.</summary>
	public partial class CadJobTests
	{
		[Fact]
		public void QuarterTurnedTextIsPickedUpFromItsAnchorWhereItsLettersRun()
		{
			(Document doc, BFoil foil) = Doc();
			TextProperties props = new TextProperties(typeof(BText), 0) { Text = "Hallo", Angle = Math.PI / 2 };
			BText text = new BText(doc, null, false, new Vector3(1, 1, 0), props, false);
			// The letters are drawn counter-clockwise by the angle (V2DText), so they run up from the anchor.
			BBox2 box = text.GetPoly2D(new ViewManTopView(doc, Matrix4.identityMatrix)).GetBBox();
			Assert.True(box.min.y > 0.99 && box.max.y > 1.5, box.min + " " + box.max);
		}
	}
}
