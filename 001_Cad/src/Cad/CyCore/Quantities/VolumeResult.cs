/*
 * Builds a readable volume formula for a solid from the pieces it is dissected into. The
 * constructor keeps a clone of the solid and, on request, stores the dissection result;
 * CreateFormula must then be called before Formula holds text. For each piece above a volume
 * threshold it writes one term: the plain volume for non-primitive pieces, or a product of
 * measured lengths, heights and angles for primitive pieces recognized by their face count. Terms
 * are joined with the settings' Add symbol, and values are formatted with copies of configured
 * units.
 */
using System;
using System.Text;

using Cad.CyMath;
using Cad.CyMath.Collections;
using Cad.CyMath.Geo3D;

using Cad.CySolid;
using Cad.CySolid.Collections;

using Cad.CyUtil;

namespace Cad.CyCore.Quantities ;

public class VolumeResult
{
	/// <summary>
	/// With dissect false, Result stays null, so a later CreateFormula leaves Formula empty.
	/// </summary>
	public VolumeResult(Solid solid, bool dissect)
	{
		this.sol = (Solid)solid.Clone();
		if (dissect)
		{
			// The dissection runs on the passed solid, not on the clone kept in sol.
			this.result = solid.Dissect(FormulaCreator.DissectionSettings);
		}
		else
		{
			this.result = null;
		}
	}

	public Solid Solid
	{
		get
		{ return this.sol; }
	}

	public string Formula
	{
		get
		{ return this.formula; }
	}

	public SolidCollList Result
	{
		get
		{ return this.result; }
	}

	internal void CreateFormula(FormulaCreatorSettings settings)
	{
		// Reset first so that every early return below leaves an empty string rather than a
		// previous formula.
		this.formula = string.Empty;

		if (this.result == null || this.result.Count == 0)
		{ return; }

		// The units are cloned so that SetPresentationDescription changes only these copies; if a
		// configured entry is not a Unit, the formula stays empty.
		Unit lengthUnit = GlobalConfig.Units[1].Clone() as Unit;
		if (lengthUnit == null)
		{ return; }
		lengthUnit.SetPresentationDescription(0);

		Unit angleUnit = GlobalConfig.Units[2].Clone() as Unit;
		if (angleUnit == null)
		{ return; }
		angleUnit.SetPresentationDescription(1);

		Unit volumeUnit = GlobalConfig.Units[11].Clone() as Unit;
		if (volumeUnit == null)
		{ return; }
		volumeUnit.SetPresentationDescription(0);

		StringBuilder sb = new StringBuilder();
		string separator = string.Format(" {0} ", settings.Add);

		for (int i = 0; i < this.result.Count; i++)
		{
			Solid solid = this.result[i];

			double volume = solid.Volume();
			// Pieces below the threshold contribute neither a term nor a separator.
			if (volume < settings.VolumeThreshold)
			{ continue; }

			// Non-primitive pieces are written as their computed volume, not as a product of
			// dimensions.
			if (!solid.IsPrimitve)
			{
				sb.Append(volumeUnit.FormatValue(volume, false));
			}
			else
			{
				Poly3ExList polys = solid.FacesPolys();

				if (polys.Count == 5)
				{
					Poly3Ex faceTriangle1 = null;
					Poly3Ex faceTriangle2 = null;
					Poly3Ex faceRectangle = null;
					int faceTriangleCount = 0;

					// The first triangular face seen becomes faceTriangle1 and the last one
					// faceTriangle2, while faceRectangle holds the last non-triangular face.
					foreach (Poly3Ex poly in polys)
					{
						if (poly.Contours[0].PointCount == 3)
						{
							faceTriangleCount++;
							if (faceTriangle1 == null)
							{
								faceTriangle1 = poly;
							}
							else
							{
								faceTriangle2 = poly;
							}
						}
						else
						{
							faceRectangle = poly;
						}
					}

					// Four triangles and one rectangle give Third × length × width × height, with
					// length and width taken from the rectangle's first two edges; a 4 by 3 base
					// with height 6 gives Third × 4 × 3 × 6, i.e. 24.
					if (faceRectangle != null && faceTriangleCount == 4 && faceRectangle.Contours[0].IsRectangle)
					{
						// triangular prism
						double length = faceRectangle.Contours[0].Points[0].GetDistanceTo(
							faceRectangle.Contours[0].Points[1]);
						double width = faceRectangle.Contours[0].Points[1].GetDistanceTo(
							faceRectangle.Contours[0].Points[2]);
						Plane pl = faceRectangle.Contours[0].GetPolygonPlane();
						// A rectangle that is not horizontal is only logged; the term is still
						// written.
						if (!pl.Normal.NearEqual(Cad.CyMath.Vector3.unitZ) &&
							!pl.Normal.NearEqual(Cad.CyMath.Vector3.negativeUnitZ))
						{
							Logging.Log(this, "CreateFormula", "Invalid triangular prism or pyramid in dissection result!", LoggingType.Error);
						}

						// The height is the bounding-box height of all faces together.
						double height = polys.GetBBox().Height;

						sb.AppendFormat("{0} {1} {2} {1} {3} {1} {4}", settings.Third, settings.Multiply,
							lengthUnit.FormatValue(length, false), lengthUnit.FormatValue(width, false), lengthUnit.FormatValue(height, false));
					}
					else if (faceTriangle1 != null && faceTriangle2 != null)
					{
						// ok, it is a triangular pyramid or a prism, since both faceTriangle1 and faceTriangle2 are set now
						Cad.CyMath.Vector3 p1 = faceTriangle1.Contours[0].GetCenter();
						Cad.CyMath.Vector3 p2 = faceTriangle2.Contours[0].GetCenter();
						double height = p1.GetDistanceTo(p2);

						Triangle3 tr = new Triangle3(faceTriangle1.Contours[0]);
						// For index 0 the term uses the general triangle area Half × a × b ×
						// sin(angle), with both sides and the angle taken at p1.
						int corner = tr.GetRightAnglePointIndex();
						if (corner == 0)
						{
							Cad.CyMath.Vector3 p2mp1 = tr.p2 - tr.p1;
							Cad.CyMath.Vector3 p3mp1 = tr.p3 - tr.p1;
							double angle = p2mp1.GetAngleTo(p3mp1);

							sb.AppendFormat("{0} {1} {2} {1} {3} {1} {4}({5}) {1} {6}", settings.Half, settings.Multiply,
								lengthUnit.FormatValue(p2mp1.Length, false), lengthUnit.FormatValue(p3mp1.Length, false), settings.Sin,
								angleUnit.FormatValue(angle, false), lengthUnit.FormatValue(height, false));
						}
						else
						{
							Cad.CyMath.Vector3 p1mp2;
							Cad.CyMath.Vector3 p3mp2;
							// Indices 2 and 3 take the two edges meeting at p2 or p3, and any
							// other index uses the edges at p1; legs 3 and 4 with height 10 give
							// Half × 3 × 4 × 10, i.e. 60.
							switch (corner)
							{
								case 2:
								{
									p1mp2 = tr.p1 - tr.p2;
									p3mp2 = tr.p3 - tr.p2;
									break;
								}
								case 3:
								{
									p1mp2 = tr.p1 - tr.p3;
									p3mp2 = tr.p2 - tr.p3;
									break;
								}
								default:
								{
									p1mp2 = tr.p2 - tr.p1;
									p3mp2 = tr.p3 - tr.p1;
									break;
								}
							}

							sb.AppendFormat("{0} {1} {2} {1} {3} {1} {4}", settings.Half, settings.Multiply,
								lengthUnit.FormatValue(p1mp2.Length, false), lengthUnit.FormatValue(p3mp2.Length, false), lengthUnit.FormatValue(height, false));
						}
					}
					else
					{
						// A five-face primitive matching neither pattern is logged and skipped
						// without a separator.
						Logging.Log(this, "CreateFormula", "Invalid triangular prism or pyramid in dissection result!", LoggingType.Error);
						continue;
					}
				}
				else if (polys.Count == 6)
				{
					// rectangular prism
					Poly3Ex face0 = polys[0];
					// The opposite face is the first later face whose normal is the reverse of
					// face0's normal.
					Poly3Ex oppositeFace = null;
					Cad.CyMath.Vector3 invertedNormal = face0.Contours[0].GetPolygonPlane().Normal.Inverted();
					for (int j = 1; j < polys.Count; j++)
					{
						if (polys[j].GetPolygonPlane().Normal.NearEqual(invertedNormal))
						{
							oppositeFace = polys[j];
							break;
						}
					}

					if (oppositeFace == null)
					{
						Logging.Log(this, "CreateFormula", "Invalid rectangular prism in dissection result!", LoggingType.Error);
						continue;
					}

					// Length and width come from face0's first two edges, and the height from the
					// distance between the centers of face0 and its opposite face.
					double length = face0.Contours[0].Points[0].GetDistanceTo(
						face0.Contours[0].Points[1]);
					double width = face0.Contours[0].Points[1].GetDistanceTo(
						face0.Contours[0].Points[2]);
					Cad.CyMath.Vector3 p1 = face0.Contours[0].GetCenter();
					Cad.CyMath.Vector3 p2 = oppositeFace.Contours[0].GetCenter();
					double height = p1.GetDistanceTo(p2);

					sb.AppendFormat("{0} {1} {2} {1} {3}", lengthUnit.FormatValue(length, false), settings.Multiply,
						lengthUnit.FormatValue(width, false), lengthUnit.FormatValue(height, false));
				}
				else if (polys.Count == 7)
				{
					// ok, it is pyramid with rectangular base
					Poly3Ex faceRectangle = null;
					int faceTriangleCount = 0;

					foreach (Poly3Ex poly in polys)
					{
						if (poly.Contours[0].PointCount == 3)
						{
							faceTriangleCount++;
							continue;
						}

						// Only a non-triangular face with a downward normal is taken as the base;
						// any other non-triangular face is ignored.
						if (poly.Contours[0].GetPolygonPlane().Normal.NearEqual(Cad.CyMath.Vector3.negativeUnitZ))
						{
							faceRectangle = poly;
						}
					}

					if (faceRectangle != null && faceTriangleCount == 4 && faceRectangle.Contours[0].IsRectangle)
					{
						double length = faceRectangle.Contours[0].Points[0].GetDistanceTo(
							faceRectangle.Contours[0].Points[1]);
						double width = faceRectangle.Contours[0].Points[1].GetDistanceTo(
							faceRectangle.Contours[0].Points[2]);
						Plane pl = faceRectangle.Contours[0].GetPolygonPlane();
						if (!pl.Normal.NearEqual(Cad.CyMath.Vector3.unitZ) &&
							!pl.Normal.NearEqual(Cad.CyMath.Vector3.negativeUnitZ))
						{
							Logging.Log(this, "CreateFormula", "Invalid negative pyramid in dissection result!", LoggingType.Error);
						}

						double height = polys.GetBBox().Height;

						// Seven faces with four triangles and a rectangular downward base give
						// TwoThird × length × width × height.
						sb.AppendFormat("{0} {1} {2} {1} {3} {1} {4}", settings.TwoThird, settings.Multiply,
							lengthUnit.FormatValue(length, false), lengthUnit.FormatValue(width, false), lengthUnit.FormatValue(height, false));
					}
					else
					{
						Logging.Log(this, "CreateFormula", "Invalid negative pyramid in dissection result!", LoggingType.Error);
						continue;
					}
				}
				else if (polys.Count == 4)
				{
					// ok, it is tetrahedron
					Poly3Ex faceTriangle1 = null;
					int faceTriangleCount = 0;

					foreach (Poly3Ex poly in polys)
					{
						if (poly.Contours[0].PointCount == 3)
						{
							faceTriangleCount++;
						}

						// The base is the last face whose normal points down, while the count
						// still includes every triangular face.
						if (poly.Contours[0].GetPolygonPlane().Normal.NearEqual(Cad.CyMath.Vector3.negativeUnitZ))
						{
							faceTriangle1 = poly;
						}
					}

					// The term is Third times the base-triangle area times the bounding-box
					// height, with the area written in the same two forms as in the five-face
					// case.
					if (faceTriangle1 != null && faceTriangleCount == 4)
					{
						double height = polys.GetBBox().Height;

						Triangle3 tr = new Triangle3(faceTriangle1.Contours[0]);
						int corner = tr.GetRightAnglePointIndex();
						if (corner == 0)
						{
							Cad.CyMath.Vector3 p2mp1 = tr.p2 - tr.p1;
							Cad.CyMath.Vector3 p3mp1 = tr.p3 - tr.p1;
							double angle = p2mp1.GetAngleTo(p3mp1);

							sb.AppendFormat("{0} {1} ({2} {1} {3} {1} {4} {1} {5}({6})) {1} {7}", settings.Third, settings.Multiply,
								settings.Half, lengthUnit.FormatValue(p2mp1.Length, false), lengthUnit.FormatValue(p3mp1.Length, false), settings.Sin,
								angleUnit.FormatValue(angle, false), lengthUnit.FormatValue(height, false));
						}
						else
						{
							Cad.CyMath.Vector3 p1mp2;
							Cad.CyMath.Vector3 p3mp2;
							switch (corner)
							{
								case 2:
								{
									p1mp2 = tr.p1 - tr.p2;
									p3mp2 = tr.p3 - tr.p2;
									break;
								}
								case 3:
								{
									p1mp2 = tr.p1 - tr.p3;
									p3mp2 = tr.p2 - tr.p3;
									break;
								}
								default:
								{
									p1mp2 = tr.p2 - tr.p1;
									p3mp2 = tr.p3 - tr.p1;
									break;
								}
							}

							sb.AppendFormat("{0} {1} ({2} {1} {3} {1} {4}) {1} {5}",
								settings.Third, settings.Multiply, settings.Half,
								lengthUnit.FormatValue(p1mp2.Length, false), lengthUnit.FormatValue(p3mp2.Length, false),
								lengthUnit.FormatValue(height, false));
						}
					}
					else
					{
						Logging.Log(this, "CreateFormula", "Invalid tetrahedron in dissection result!", LoggingType.Error);
						continue;
					}
				}
			}

			// The separator is written after every written term; the trailing one is removed
			// after the loop.
			sb.Append(separator);
		}

		// Removes the one separator left after the last written term; with Add as "+", terms a and
		// b give "a + b + ", which is trimmed to "a + b".
		if (sb.Length >= separator.Length && sb.ToString().EndsWith(separator, StringComparison.Ordinal))
		{
			sb.Length -= separator.Length;
		}

		this.formula = sb.ToString();
	}

	readonly Solid sol = null;
	/// <summary>
	/// Null until CreateFormula runs, so Formula returns null before that.
	/// </summary>
	string formula = null;
	readonly SolidCollList result = null;
} // VolumeResult
