/*
 * Moves a point onto the nearest spot on a poly or polyline. Each segment in turn is projected
 * onto and clamped to its ends, the closest candidate replaces the input point, and LineIndex
 * records which segment won.
 */
using Cad.CyMath;
using Cad.CyMath.Geo3D;

using Cad.CyUtil;

namespace Cad.CyCore.Tools
{
	/// <summary>
	/// Restrict Points to a poly (or poly line)
	/// </summary>
	public class ToolConstraintPoly : ToolConstraint
	{
		#region Fields (2)

		private Poly3 constraintPoly;
		/// <summary>
		/// Start vertex index of the segment that a ConstrainPoint call snapped to. It is -1 until
		/// some call finds a segment, and PointCount - 1 for the closing segment.
		/// </summary>
		private int lineIndex = -1;

		#endregion Fields

		#region Constructors (1)

		public ToolConstraintPoly(Poly3 constraintPoly)
		{
			if (constraintPoly == null)
			{
				throw new BaseArgumentNullException("constraintPoly");
			}

			this.constraintPoly = constraintPoly;
		}

		#endregion Constructors

		#region Properties (1)

		public int LineIndex
		{
			get { return lineIndex; }
		}

		#endregion Properties

		#region Methods (1)

		// Public Methods (1) 

		public override bool ConstrainPoint(Tool tool, ref Vector3 point)
		{
			if (point != null)
			{
				Vector3 found = null;
				double foundDist = double.MaxValue;
				for (int i = 1; i < constraintPoly.PointCount; i++)
				{
					Line3 lin = new Line3(constraintPoly.Points[i - 1], constraintPoly.Points[i]);
					Vector3 test = lin.Project(point);

					// A projection that falls beyond the segment is clamped to the nearer end. For
					// example, segment (0,0,0)-(10,0,0) and point (15,3,0) project to (15,0,0),
					// which becomes (10,0,0) at a distance of about 5.83.
					if (!lin.OnLineSegment(test))
					{
						if (test.GetDistanceTo(lin.p1) < test.GetDistanceTo(lin.p2))
						{
							test = lin.p1;
						}
						else
						{
							test = lin.p2;
						}
					}

					double dist = test.GetDistanceTo(point);
					// The strict comparison keeps the earlier segment when two are equally near.
					if (dist < foundDist)
					{
						foundDist = dist;
						found = test;
						lineIndex = i - 1;
					}
				}

				// Close the Poly plz
				if (constraintPoly.Closed)
				{
					Line3 lin = new Line3(constraintPoly.Points[constraintPoly.PointCount - 1], constraintPoly.Points[0]);
					Vector3 test = lin.Project(point);

					if (!lin.OnLineSegment(test))
					{
						if (test.GetDistanceTo(lin.p1) < test.GetDistanceTo(lin.p2))
						{
							test = lin.p1;
						}
						else
						{
							test = lin.p2;
						}
					}

					double dist = test.GetDistanceTo(point);
					if (dist < foundDist)
					{
						foundDist = dist;
						found = test;
						lineIndex = constraintPoly.PointCount - 1;
					}
				}

				// found stays null when neither the loop nor the closing test runs, as for an open
				// poly with fewer than two points. The point is then left unchanged and false is
				// returned.
				if (found != null)
				{
					point = found;
					return true;
				}
			}

			return false;
		}

		#endregion Methods
	}
}
