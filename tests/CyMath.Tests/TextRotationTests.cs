using System;
using Cad.CyMath.Geo3D;
using Xunit;

namespace Cad.CyMath.Tests
{
	public class TextRotationTests
	{
		[Fact]
		public void ADirectionJustBelowTheXAxisHasASmallNegativeAngle()
		{
			// A measure's text folds a direction into -60°..120° with one half turn: 359.9° would turn it over.
			Assert.Equal(-0.001, new Vector2(4, -0.004).Angle, 9);
			Assert.Equal(-Math.PI / 2, new Line3(new Vector3(1, 1, 0), new Vector3(1, -2, 5)).Angle, 12);
		}
	}
}
