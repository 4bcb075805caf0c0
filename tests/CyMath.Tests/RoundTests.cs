/*
 * Checks that Util.Round returns float values as the short decimal doubles 0.5, 0.1 and 0.0254.
 */
using Xunit;

namespace Cad.CyMath.Tests
{
	public class RoundTests
	{
		[Fact]
		public void RoundKeepsAFloatSettingsValueWithoutItsNoise()
		{
			Assert.Equal(0.5, Util.Round(0.5f));
			Assert.Equal(0.1, Util.Round(0.1f));
			Assert.Equal(0.0254, Util.Round(0.0254f));
		}
	}
}
