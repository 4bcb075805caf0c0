using Cad.CyMath;
using Cad.CyMath.Collections;
using Cad.CyMath.Geo3D;

namespace Cad.CyCore.Tools.Relative
{
	/// <summary>
	/// Builds the direction glyph of the relative point cursor: arrows along the local x and y axes
	/// and the letters X and Y at their tips, one unit long, moved by the given matrix.
	/// </summary>
	internal class DirectionLineFactory
	{
		// Each row is one line: x1, y1, x2, y2 in the glyph's own plane.
		private static readonly double[] arrowX = { 0, 0, 1, 0, 1, 0, 0.8, 0.1, 1, 0, 0.8, -0.1 };
		private static readonly double[] arrowY = { 0, 0, 0, 1, 0, 1, 0.1, 0.8, 0, 1, -0.1, 0.8 };
		private static readonly double[] letterX = { 1.1, -0.1, 1.3, 0.1, 1.1, 0.1, 1.3, -0.1 };
		private static readonly double[] letterY = { -0.1, 1.3, 0, 1.2, 0.1, 1.3, 0, 1.2, 0, 1.2, 0, 1.1 };

		public Line3[] GetArrowX(Matrix34 matrix) { return Lines(arrowX, matrix); }

		public Line3[] GetArrowY(Matrix34 matrix) { return Lines(arrowY, matrix); }

		public Line3[] GetLetterX(Matrix34 matrix) { return Lines(letterX, matrix); }

		public Line3[] GetLetterY(Matrix34 matrix) { return Lines(letterY, matrix); }

		/// <summary>
		/// Both arrows and both letters, scaled by scale before the matrix is applied.
		/// </summary>
		public Line3List GetAllLines(Matrix34 matrix, double scale)
		{
			Matrix34 m = Matrix34.Scaling(scale, scale, scale) * matrix;
			Line3List list = new Line3List();
			foreach (double[] glyph in new[] { arrowX, arrowY, letterX, letterY })
				list.AddRange(Lines(glyph, m));
			return list;
		}

		private static Line3[] Lines(double[] xy, Matrix34 m)
		{
			Line3[] lines = new Line3[xy.Length / 4];
			for (int i = 0; i < lines.Length; i++)
				lines[i] = new Line3(m.MultPoint(xy[4 * i], xy[4 * i + 1], 0), m.MultPoint(xy[4 * i + 2], xy[4 * i + 3], 0));
			return lines;
		}
	}
}
