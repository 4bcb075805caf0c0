/*
 * Checks that a mesh object whose edit names a file that does not load still has its mesh for a
 * later edit. Also checks that a grid column with border lines and fields equals its clone, hash
 * code included.
 */
using System;
using System.Collections;
using System.IO;
using Cad.CyCore;
using Cad.CyCore.Graphics3D;
using Cad.CyCore.Grids;
using Cad.CyMath;
using Cad.CyMath.Geo3D;
using Xunit;

namespace Cad.Tests
{
	/// <summary>Grids and 3D objects.</summary>
	public partial class CadJobTests
	{
		[Fact]
		public void MeshObjectGivenAFileThatDoesNotLoadKeepsItsMeshForTheNextEdit()
		{
			(Document doc, BFoil foil) = Doc();
			BMeshObject box = Box(doc);
			doc.Insert(box, foil);

			IList data = box.GetDataFromObject(true);
			((MeshObjectProperties)data[0]).FileName = Path.Combine(Dir, "Missing.cyg");
			// Applying data that names a missing file throws.
			Assert.ThrowsAny<Exception>(() => box.ApplyDataToObject(data, null));

			// The next edit of the object works on the mesh it still has.
			data = box.GetDataFromObject(true);
			((MeshObjectProperties)data[0]).Width = 2.0;
			// The width edit succeeds on the mesh the object kept after the failed load.
			Assert.True(box.ApplyDataToObject(data, null));
			Assert.NotNull(box.GetVisualizationObject());
		}

		[Fact]
		public void GridColumnEqualsItsCloneWithBorderLines()
		{
			GridColumnBase column = new GridColumnBase(GridOrientation.Vertical, null, 0, 2.0);
			column.FieldBorders.Add(new Line3(0, 0, 0, 0, 3, 0));
			column.GridFields.Add(new GridField(2.0, 3.0, new Vector3(1, 1.5, 0), new[] { 0.1, 0.1 }, new[] { 0.1, 0.1 }, 0, 0));

			object clone = column.Clone();
			Assert.True(column.Equals(clone));
			// Equal objects must give equal hash codes, so both are checked.
			Assert.Equal(column.GetHashCode(), clone.GetHashCode());
		}
	}
}
