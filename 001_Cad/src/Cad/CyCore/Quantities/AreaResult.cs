/*
 * Computes the area of one or more 3D polygons and builds a readable formula that explains it. The
 * constructors store copies of the input polygons. When asked, they also dissect each polygon into
 * rectangles, trapezoids and triangles, and tag every piece with its own text. Area is recomputed
 * on each read from the stored polygons, weighted by each polygon's AreaPolyInfo contribution
 * factor and by the overall factor. ComputeFormula walks the dissection results in order and
 * writes one term per piece, joined by the Add token and wrapped in factor brackets;
 * FormulaCreator calls it right after construction.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Cad.CyUtil;
using Cad.CyUtil.Configuration;
using Cad.CyMath;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using Cad.CyGUI.Controls;
using Cad.CyGUI.Base;
using Cad.CyGUI;
using Cad.CyVisu;

namespace Cad.CyCore.Quantities
{
	public class AreaResult
	{
		/// <summary>
		/// Built by the constructors from Clone or Copy of the input; ComputeArea reads only this
		/// list.
		/// </summary>
		private readonly Cad.CyMath.Collections.Poly3ExList polygons;
		/// <summary>
		/// Null until ComputeFormula runs, which sets it to an empty string first so every early
		/// return still leaves a non-null value.
		/// </summary>
		private string formula;
		/// <summary>
		/// One dissection result per polygon, in list order, or null when built with dissect false;
		/// ComputeFormula reads it, and FormulaCreator always builds with dissect true.
		/// </summary>
		private readonly Cad.CyMath.Collections.DissectionResult3List dissectionResults;
		/// <summary>
		/// Multiplies the whole area and wraps the whole formula in a bracket; 1 means no wrapping.
		/// </summary>
		private readonly double overallContributionFactor;

		/// <param name="polygon">Polygon</param>
		/// <param name="dissect">Whether to dissect the polygon.</param>
		public AreaResult(Poly3Ex polygon, bool dissect)
			: this(polygon, dissect, 1)
		{ }

		/// <param name="polygon">Polygon</param>
		/// <param name="dissect">Whether to dissect the polygon.</param>
		/// <param name="overallFactor">Overall contribution factor.</param>
		public AreaResult(Poly3Ex polygon, bool dissect, double overallFactor)
		{
			// The polygon must not be null; its clone is stored, while the dissection below works
			// on the passed polygon and copies that polygon's Tag.
			this.polygons = new Cad.CyMath.Collections.Poly3ExList(1);
			this.polygons.Add(polygon.Clone() as Poly3Ex);

			this.overallContributionFactor = overallFactor;

			if (dissect)
			{
				var dissectionResult = AreaResult.CreateAndTrianglizeDissectionResult(polygon);

				this.dissectionResults = new Cad.CyMath.Collections.DissectionResult3List(1);
				this.dissectionResults.Add(dissectionResult);
			}
			else
				this.dissectionResults = null;
		}

		/// <param name="polygons">Polygons</param>
		/// <param name="dissect">Whether to dissect the polygons.</param>
		public AreaResult(Cad.CyMath.Collections.Poly3ExList polygons, bool dissect)
			: this(polygons, dissect, 1)
		{ }

		/// <param name="polygons">Polygons</param>
		/// <param name="dissect">Whether to dissect the polygons.</param>
		/// <param name="overallFactor">Overall contribution factor.</param>
		public AreaResult(Cad.CyMath.Collections.Poly3ExList polygons, bool dissect, double overallFactor)
		{
			// A null list yields an empty list, so Area returns 0 and dissection produces no
			// results.
			if (polygons != null)
				this.polygons = polygons.Copy();
			else
				this.polygons = new Cad.CyMath.Collections.Poly3ExList();

			this.overallContributionFactor = overallFactor;

			if (dissect)
			{
				this.dissectionResults = new Cad.CyMath.Collections.DissectionResult3List(this.polygons.Count);
				// Dissects the stored copies, so dissection result j belongs to polygon j.
				foreach (var polygon in this.polygons)
				{
					var dissectionResult = AreaResult.CreateAndTrianglizeDissectionResult(polygon);
					this.dissectionResults.Add(dissectionResult);
				}
			}
			else
				this.dissectionResults = null;
		}

		public Cad.CyMath.Collections.Poly3ExList Polygons
		{
			get { return this.polygons; }
		}

		public double Area
		{
			// Not cached: each read sums the polygons again through ComputeArea.
			get { return this.ComputeArea(); }
		}

		public string Formula
		{
			get { return this.formula; }
		}

		public double OverallContributionFactor
		{
			get { return this.overallContributionFactor; }
		}

		public Cad.CyMath.Collections.DissectionResult3List DissectionResult
		{
			get { return this.dissectionResults; }
		}

		internal void ComputeFormula(FormulaCreatorSettings settings)
		{
			// Terms come from the dissection pieces while the value comes from ComputeArea; both
			// apply the same contribution factors.
			this.formula = string.Empty;

			// Works on a clone of configured unit 1 with presentation 0; if that entry is not a
			// Unit the formula stays empty.
			Unit lengthUnit = GlobalConfig.Units[1].Clone() as Unit;
			if (lengthUnit == null)
				return;

			lengthUnit.SetPresentationDescription(0);

			// Angle Unit
			Unit angleUnit = GlobalConfig.Units[2].Clone() as Unit;
			if (angleUnit == null)
				return;

			angleUnit.SetPresentationDescription(1);

			// Formula
			//
			StringBuilder formula = new StringBuilder();
			// A near-zero overall factor leaves the formula empty, matching an area of about zero.
			if (Util.NearZero(this.overallContributionFactor))
				return;

			// Example: factor 2 opens with "2.00 x (" (decimal sign per current culture), and the
			// bracket is closed after the loop.
			if (!Util.NearEqual(this.overallContributionFactor, 1))
				formula.AppendFormat("{0} {1} (", this.overallContributionFactor.ToString("f2"), settings.Multiply);

			for (int j = 0; j < this.dissectionResults.Count; j++)
			{
				Cad.CyMath.Geo3D.DissectionResult3 dissectionResult = this.dissectionResults[j];

				// This is the Tag copied from the polygon during dissection; without AreaPolyInfo
				// the polygon counts fully and gets no bracket.
				AreaPolyInfo polyInfo = dissectionResult.Tag as AreaPolyInfo;
				if (polyInfo != null)
				{
					// A polygon weighted by zero adds no term, just as it adds nothing in
					// ComputeArea.
					if (Util.NearZero(polyInfo.ContributionFactor))
						continue;

					if (!Util.NearEqual(polyInfo.ContributionFactor, 1))
						formula.AppendFormat("{0} {1} (", polyInfo.ContributionFactor.ToString("f2"), settings.Multiply);
				}

				// Rectangles
				//
				if (dissectionResult.Rectangles != null && dissectionResult.Rectangles.Count > 0)
				{
					for (int i = 0; i < dissectionResult.Rectangles.Count; i++)
					{
						formula.AppendFormat("{0} {1} {2}", lengthUnit.FormatValue(dissectionResult.Rectangles[i].Width, false), settings.Multiply, lengthUnit.FormatValue(dissectionResult.Rectangles[i].Height, false));

						// Add follows a rectangle whenever a later term of this polygon exists:
						// another rectangle, a trapezoid or a triangle.
						if (i < dissectionResult.Rectangles.Count - 1 || dissectionResult.Trapezoids.Count > 0 || dissectionResult.Triangles.Count > 0)
							formula.AppendFormat(" {0} ", settings.Add);
					}
				}

				// Trapezoids
				//
				if (dissectionResult.Trapezoids != null && dissectionResult.Trapezoids.Count > 0)
				{
					for (int i = 0; i < dissectionResult.Trapezoids.Count; i++)
					{
						Line3 edge1 = dissectionResult.Trapezoids[i].GetParallelEdge(true);
						Line3 edge2 = dissectionResult.Trapezoids[i].GetParallelEdge(false);
						// Height is the distance from the first parallel edge to an end point of
						// the second, giving Half x (a + b) x h; e.g. sides 4 and 2 with height 3
						// give 0.5 x 6 x 3 = 9.
						double height = edge1.GetDistanceTo(edge2.p1);

						formula.AppendFormat("{0} {1} ({2} {3} {4}) {1} {5}", settings.Half, settings.Multiply,
							lengthUnit.FormatValue(edge1.Length, false), settings.Add, lengthUnit.FormatValue(edge2.Length, false),
							lengthUnit.FormatValue(height, false));

						if (i < dissectionResult.Trapezoids.Count - 1 || dissectionResult.Triangles.Count > 0)
							formula.AppendFormat(" {0} ", settings.Add);
					}
				}

				// Triangles
				//
				if (dissectionResult.Triangles != null && dissectionResult.Triangles.Count > 0)
				{
					for (int i = 0; i < dissectionResult.Triangles.Count; i++)
					{
						int rightAngleIndex = dissectionResult.Triangles[i].GetRightAnglePointIndex();
						// Index 0 means no right angle: the term uses both sides at p1 and the
						// sine of their angle, Half x a x b x Sin(angle); e.g. sides 2 and 3 at 30
						// degrees give 1.5.
						if (rightAngleIndex == 0)
						{
							Vector3 vec1 = dissectionResult.Triangles[i].p2 - dissectionResult.Triangles[i].p1;
							Vector3 vec2 = dissectionResult.Triangles[i].p3 - dissectionResult.Triangles[i].p1;

							double angle = vec1.GetAngleTo(vec2);

							formula.AppendFormat("{0} {1} {2} {1} {3} {1} {4}({5})", settings.Half, settings.Multiply,
								lengthUnit.FormatValue(vec1.Length, false), lengthUnit.FormatValue(vec2.Length, false),
								settings.Sin, angleUnit.FormatValue(angle, false));
						}
						else
						{
							Vector3 vec1;
							Vector3 vec2;

							// Otherwise the index names the right-angle vertex and the two legs
							// from it give Half x leg1 x leg2, e.g. legs 3 and 4 give 6; any other
							// index falls back to p1.
							switch (rightAngleIndex)
							{
								case 2:
									{
										vec1 = dissectionResults[j].Triangles[i].p1 - dissectionResults[j].Triangles[i].p2;     // from p2 to p1
										vec2 = dissectionResults[j].Triangles[i].p3 - dissectionResults[j].Triangles[i].p2;     // from p2 to p3
										break;
									}

								case 3:
									{
										vec1 = dissectionResults[j].Triangles[i].p1 - dissectionResults[j].Triangles[i].p3;     // from p3 to p1
										vec2 = dissectionResults[j].Triangles[i].p2 - dissectionResults[j].Triangles[i].p3;     // from p3 to p2
										break;
									}

								case 1:
								default:
									{
										vec1 = dissectionResults[j].Triangles[i].p2 - dissectionResults[j].Triangles[i].p1;     // from p1 to p2
										vec2 = dissectionResults[j].Triangles[i].p3 - dissectionResults[j].Triangles[i].p1;     // from p1 to p3
										break;
									}
							}

							formula.AppendFormat("{0} {1} {2} {1} {3}", settings.Half, settings.Multiply,
								lengthUnit.FormatValue(vec1.Length, false), lengthUnit.FormatValue(vec2.Length, false));
						}

						// Triangles are the last terms of a polygon, so no Add follows the last
						// one here.
						if (i < dissectionResult.Triangles.Count - 1)
							formula.AppendFormat(" {0} ", settings.Add);
					}
				}

				// Closes the bracket opened for a contribution factor other than 1.
				if (polyInfo != null && !Util.NearEqual(polyInfo.ContributionFactor, 1))
					formula.Append(")");
				// Separates one polygon's terms from the next.
				if (j < dissectionResults.Count - 1)
					formula.AppendFormat(" {0} ", settings.Add);
			}


			if (!Util.NearEqual(this.overallContributionFactor, 1))
				formula.Append(")");

			this.formula = formula.ToString();
		}

		/// <summary>
		/// Sums each polygon's Area, weighted by its AreaPolyInfo factor when tagged, then applies
		/// the overall factor. Example: areas 10 and 4 with the second tagged 0.5, and overall
		/// factor 2, give (10 + 2) x 2 = 24.
		/// </summary>
		private double ComputeArea()
		{
			double res = 0.0;
			if (this.polygons == null)
				return res;

			foreach (var poly in this.polygons)
			{
				AreaPolyInfo polyInfo = poly.Tag as AreaPolyInfo;
				if (polyInfo != null)
					res += polyInfo.ContributionFactor * poly.Area;
				else
					res += poly.Area;
			}

			return res * this.overallContributionFactor;
		}

		/// <summary>
		/// Reduces a polygon to rectangles, trapezoids and triangles only: leftover pieces that
		/// Dissect returns in Polygons are tessellated, and rectangles are extracted from the
		/// resulting triangles. The list is then cleared, so the formula code never sees these
		/// pieces.
		/// </summary>
		private static Cad.CyMath.Geo3D.DissectionResult3 CreateAndTrianglizeDissectionResult(Cad.CyMath.Geo3D.Poly3Ex polygon)
		{
			// dissect
			Cad.CyMath.Geo3D.DissectionResult3 dissectionResult = polygon.Dissect();

			if (dissectionResult.Polygons != null)
			{
				foreach (Cad.CyMath.Geo3D.Poly3 p in dissectionResult.Polygons)
				{
					// Tessalate:
					Cad.CyMath.Collections.Triangle3List tri = Tesselator.Tesselate(p);

					// Extracting rectangles from triangles:
					if (tri != null)
					{
						// Rectangles found among the triangles are added first; whatever tri holds
						// afterwards is added as triangles.
						Cad.CyMath.Collections.Rect3List rectList = tri.ExtractRectangles();
						if (rectList != null && rectList.Count > 0)
							dissectionResult.Rectangles.AddRange(rectList);

						if (tri.Count > 0)
							dissectionResult.Triangles.AddRange(tri);
					}
				}
				dissectionResult.Polygons.Clear();
			}

			// Carries the polygon's AreaPolyInfo over so that ComputeFormula can read its
			// contribution factor.
			dissectionResult.Tag = polygon.Tag;

			// Create texts
			CreateDissectAreaTexts(dissectionResult);

			return dissectionResult;
		}

		/// <summary>
		/// Create formula.
		/// </summary>
		private static void CreateDissectAreaTexts(Cad.CyMath.Geo3D.DissectionResult3 dr)
		{
			// Uses the shared FormulaCreator.Settings, not the settings later passed to
			// ComputeFormula, and stores each piece's term as an AreaResultEntityInfo in its Tag;
			// terms match ComputeFormula but break lines with Environment.NewLine.
			var formulaCreatorSettings = FormulaCreator.Settings;

			Unit lengthUnit = GlobalConfig.Units[1].Clone() as Unit;
			if (lengthUnit == null)
				return;

			lengthUnit.SetPresentationDescription(0);

			Unit angleUnit = GlobalConfig.Units[2].Clone() as Unit;
			if (angleUnit == null)
				return;

			angleUnit.SetPresentationDescription(1);

			if (dr.Rectangles != null && dr.Rectangles.Count > 0)
			{
				for (int i = 0; i < dr.Rectangles.Count; i++)
				{
					string txt = string.Format("{0} {1} {2}", lengthUnit.FormatValue(dr.Rectangles[i].Width, false),
						formulaCreatorSettings.Multiply, lengthUnit.FormatValue(dr.Rectangles[i].Height, false));
					var entityInfo = new AreaResultEntityInfo(txt);
					dr.Rectangles[i].Tag = entityInfo;
				}
			}

			// Create texts from the trapezoidal rectangles
			//
			if (dr.Trapezoids != null && dr.Trapezoids.Count > 0)
			{
				for (int i = 0; i < dr.Trapezoids.Count; i++)
				{
					Line3 edge1 = dr.Trapezoids[i].GetParallelEdge(true);
					Line3 edge2 = dr.Trapezoids[i].GetParallelEdge(false);
					double height = edge1.GetDistanceTo(edge2.p1);

					// Three lines: "Half x", "(a + b)", "x h".
					string txt = string.Format("{0} {1}{6}({2} {3} {4}){6}{1} {5}", formulaCreatorSettings.Half,
						formulaCreatorSettings.Multiply, lengthUnit.FormatValue(edge1.Length, false), formulaCreatorSettings.Add,
						lengthUnit.FormatValue(edge2.Length, false), lengthUnit.FormatValue(height, false), Environment.NewLine);
					var entityInfo = new AreaResultEntityInfo(txt);
					dr.Trapezoids[i].Tag = entityInfo;
				}
			}

			// Create texts from the triangles
			//
			if (dr.Triangles != null && dr.Triangles.Count > 0)
			{
				for (int i = 0; i < dr.Triangles.Count; i++)
				{
					int rightAngleIndex = dr.Triangles[i].GetRightAnglePointIndex();
					if (rightAngleIndex == 0)
					{
						Vector3 vec1 = dr.Triangles[i].p2 - dr.Triangles[i].p1;
						Vector3 vec2 = dr.Triangles[i].p3 - dr.Triangles[i].p1;
						double angle = vec1.GetAngleTo(vec2);

						// Three lines: "Half x", "a x b", "x Sin(angle)".
						string txt = string.Format("{0} {1}{6}{2} {1} {3}{6}{1} {4}({5})", formulaCreatorSettings.Half,
							formulaCreatorSettings.Multiply, lengthUnit.FormatValue(vec1.Length, false),
							lengthUnit.FormatValue(vec2.Length, false), formulaCreatorSettings.Sin, angleUnit.FormatValue(angle, false), Environment.NewLine);
						var entityInfo = new AreaResultEntityInfo(txt);
						dr.Triangles[i].Tag = entityInfo;
					}
					else
					{
						Vector3 vec1, vec2;

						switch (rightAngleIndex)
						{
							case 2:
								{
									vec1 = dr.Triangles[i].p1 - dr.Triangles[i].p2;     // from p2 to p1
									vec2 = dr.Triangles[i].p3 - dr.Triangles[i].p2;     // from p2 to p3

									break;
								}

							case 3:
								{
									vec1 = dr.Triangles[i].p1 - dr.Triangles[i].p3;     // from p3 to p1
									vec2 = dr.Triangles[i].p2 - dr.Triangles[i].p3;     // from p3 to p2
									break;
								}

							case 1:
							default:
								{
									vec1 = dr.Triangles[i].p2 - dr.Triangles[i].p1;     // from p1 to p2
									vec2 = dr.Triangles[i].p3 - dr.Triangles[i].p1;     // from p1 to p3
									break;
								}
						}

						// Two lines: "Half x" and "leg1 x leg2".
						string txt = string.Format("{0} {1}{4}{2} {1} {3}", formulaCreatorSettings.Half,
							formulaCreatorSettings.Multiply, lengthUnit.FormatValue(vec1.Length, false),
							lengthUnit.FormatValue(vec2.Length, false), Environment.NewLine);
						var entityInfo = new AreaResultEntityInfo(txt);
						dr.Triangles[i].Tag = entityInfo;
					}
				}
			}
		}
	}
}
