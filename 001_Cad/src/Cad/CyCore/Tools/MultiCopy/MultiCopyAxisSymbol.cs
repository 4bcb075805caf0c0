/*
 * Builds the line geometry of a small two-axis symbol: an outlined arrow along X, one along Y, and
 * the letters X and Y beside their tips. DefinePoints fills four lists once, in unit-size local
 * coordinates, when the object is constructed. The Get methods push those points through a
 * Matrix34 and return new Line3 arrays, leaving the stored lists unchanged. GetAllLines optionally
 * scales the matrix first and concatenates all four parts.
 */
using System.Collections.Generic;
using Cad.CyMath.Geo3D;
using Cad.CyMath;

namespace Cad.CyCore.Tools.MultiCopy
{
    class MultiCopyAxisSymbol
    {
        #region » Fields

        /// <summary>
        /// Vertex lists of the two arrow outlines; Create closes each into a loop, so the last
        /// vertex is joined back to the first.
        /// </summary>
        private List<Vector3> p1 = new List<Vector3>();
        private List<Vector3> p2 = new List<Vector3>();

        /// <summary>
        /// Ready-made segments for the two letters, transformed one by one without joining.
        /// </summary>
        private List<Line3> l1 = new List<Line3>();
        private List<Line3> l2 = new List<Line3>();

        /// <summary>
        /// DefinePoints uses d2 as the arrow length s and d as the arrow width q.
        /// </summary>
        private double d2 = 1.0;
        private double d = 0.25;

        #endregion

        #region » Constructor

        public MultiCopyAxisSymbol()
        {
            DefinePoints();
        }
        /// <summary>
        /// With s = 1 and q = 0.25 the X arrow runs (0,0), (0.875,0), (1,0.125), (0.875,0.25),
        /// (0,0.25): a shaft 0.25 wide with a pointed tip at x = 1. The Y arrow is the same shape
        /// with the axes swapped. All points lie at z = h = 0.
        /// </summary>
        private void DefinePoints()
        {
            double s = d2;
            double q = d;

            double h = 0;

            p1.Add(new Vector3(0, 0, h));
            p1.Add(new Vector3(s - 0.5 * q, 0, h));
            p1.Add(new Vector3(s, 0.5 * q, h));
            p1.Add(new Vector3(s - 0.5 * q, q, h));
            p1.Add(new Vector3(0, q, h));

            p2.Add(new Vector3(0, 0, h));
            p2.Add(new Vector3(q, 0, h));
            p2.Add(new Vector3(q, s - 0.5 * q, h));
            p2.Add(new Vector3(0.5 * q, s, h));
            p2.Add(new Vector3(0, s - 0.5 * q, h));

            // Letter half-size a = 0.1 puts the X letter's centre at (1.25, 0.15), so its two
            // diagonals span x 1.15 to 1.35 and y 0.05 to 0.25, just past the arrow tip.
            double a = 0.4 * q;
            double X = s + 2.5 * a;
            double Y = q - a;

            l1.Add(new Line3(X - a, Y - a, h, X + a, Y + a, h));
            l1.Add(new Line3(X - a, Y + a, h, X + a, Y - a, h));

            X = q - a;
            Y = s + 2.5 * a;

            l2.Add(new Line3(X - a, Y - a, h, X + a, Y + a, h));
            // The second stroke stops at the centre, so one full diagonal and one half diagonal
            // form a Y.
            l2.Add(new Line3(X - a, Y + a, h, X, Y, h));
        }

        #endregion

        #region » Methods

        /// <summary>
        /// Joins each point to the next and uses (i + 1) % Count to wrap the last one to index 0.
        /// Five points therefore give five lines.
        /// </summary>
        private static Line3[] Create(Matrix34 m34, List<Vector3> points)
        {
            Line3[] lines = new Line3[points.Count];

            for (int i = 0; i < points.Count; i++)
            {
                lines[i] = new Line3(m34.MultPoint(points[i]),
                    m34.MultPoint(points[(i + 1) % points.Count]));
            }

            return lines;
        }

        public Line3[] GetArrowX(Matrix34 m34)
        {
            return Create(m34, p1);
        }

        public Line3[] GetArrowY(Matrix34 m34)
        {
            return Create(m34, p2);
        }

        /// <summary>
        /// Transforms both ends of every given segment and keeps the segments separate.
        /// </summary>
        private static Line3[] Create(Matrix34 m34, List<Line3> lines)
        {
            Line3[] result = new Line3[lines.Count];

            for (int i = 0; i < lines.Count; i++)
            {
                result[i] = new Line3(m34.MultPoint(lines[i].p1), m34.MultPoint(lines[i].p2));
            }

            return result;
        }

        public Line3[] GetLetterX(Matrix34 m34)
        {
            return Create(m34, l1);
        }

        public Line3[] GetLetterY(Matrix34 m34)
        {
            return Create(m34, l2);
        }

        /// <summary>
        /// The result holds 14 lines in this order: 5 for the X arrow, 5 for the Y arrow, 2 for
        /// letter X and 2 for letter Y.
        /// </summary>
        public Cad.CyMath.Collections.Line3List GetAllLines(Matrix34 m34, double size)
        {
            if (m34 == null)
                m34 = new Matrix34();

            // A size of zero, a negative size or a size at most 1e-08 leaves the matrix unscaled.
            if (size > 1e-08)
                m34 = Matrix34.Scaling(size, size, size) * m34;

            Cad.CyMath.Collections.Line3List lines = new Cad.CyMath.Collections.Line3List();

            Line3[] lineArrowX = GetArrowX(m34);
            Line3[] lineLetterX = GetLetterX(m34);

            Line3[] lineArrowY = GetArrowY(m34);
            Line3[] lineLetterY = GetLetterY(m34);

            foreach (Line3 xLine in lineArrowX)
            {
                lines.Add(xLine);
            }

            foreach (Line3 xLine in lineArrowY)
            {
                lines.Add(xLine);
            }

            foreach (Line3 xLine in lineLetterX)
            {
                lines.Add(xLine);
            }

            foreach (Line3 xLine in lineLetterY)
            {
                lines.Add(xLine);
            }

            return lines;
        }

        #endregion
    }
}
