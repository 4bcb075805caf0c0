/*
 * Holds copies of one or more 3D polygons and writes their total edge length as one sum of every
 * edge.
 */
using System;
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
	public class LengthResult
	{
		private Cad.CyMath.Collections.Poly3List polygons;
		private string formula;

		/// <param name="polygon">Polygon.</param>
		public LengthResult(Poly3 polygon)
		{
			this.polygons = new Cad.CyMath.Collections.Poly3List(1);
			this.polygons.Add((Poly3)polygon.Clone());
		}

		/// <param name="polygons">Polygons.</param>
		public LengthResult(Cad.CyMath.Collections.Poly3List polygons)
		{
			this.polygons = polygons.Copy();
		}

		public Cad.CyMath.Collections.Poly3List Polygons
		{
			get { return this.polygons; }
		}

		public string Formula
		{
			get { return this.formula; }
		}

		/// <summary>
		/// Compute the formula.
		/// </summary>
		internal void ComputeFormula(FormulaCreatorSettings settings)
		{
			// A null or empty list gives an empty formula.
			if (this.polygons == null || this.polygons.Count < 1)
			{
				this.formula = string.Empty;
				return;
			}

			// Formula
			//
			StringBuilder formula = new StringBuilder();
			// One Line3 is reused as the output buffer for GetEdge on every edge.
			Line3 edge = new Line3();
			for (int k = 0; k < this.polygons.Count; k++)
			{
				Poly3 polygon = this.polygons[k];
				for (int j = 0; j < polygon.EdgeCount; j++)
				{
					polygon.GetEdge(j, edge);
					// Lengths use default number formatting, not the length unit; a triangle with
					// sides 3, 4 and 5 gives "3 + 4 + 5".
					formula.AppendFormat("{0}", edge.Length);

					if (j < polygon.EdgeCount - 1)
						formula.AppendFormat(" {0} ", settings.Add);
				}

				// Polygons are joined with the same Add token as edges, so the text reads as one
				// flat sum.
				if (k < this.polygons.Count - 1)
					formula.AppendFormat(" {0} ", settings.Add);
			}

			this.formula = formula.ToString();
		}
	}
}
