/*
 * Checks Vector3 value equality: equal coordinates give equal hashes and let List.Contains find a
 * separate instance, a 1e-7 difference counts as unequal, and comparing with null gives false.
 */
using System.Collections.Generic;
using Xunit;

namespace Cad.CyMath.Tests
{
	public class Vector3EqualityTests
	{
		[Fact]
		public void PointsOfEqualCoordinatesAreEqual()
		{
			Vector3 a = new Vector3(0, 3, 1.5), b = new Vector3(0, 3, 1.5);
			Assert.True(a.Equals(b));
			Assert.Equal(a.GetHashCode(), b.GetHashCode());
			Assert.Contains(b, new List<Vector3> { a });
			Assert.False(a.Equals(new Vector3(0, 3, 1.5000001)));
			Assert.False(a.Equals(null));
		}
	}
}
