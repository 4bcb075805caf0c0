/*
 * Static entry point that builds area, length and volume results and computes each formula at once
 * with one shared settings instance. Settings and dissection settings live in a single static
 * SettingsHolder, so changes made through Settings affect every later result and every piece text.
 */
using Cad.CyUtil;
using Cad.CyMath;
using Cad.CyMath.Collections;
using Cad.CyMath.Geo3D;
using Cad.CySolid;

namespace Cad.CyCore.Quantities
{
	/// <summary>
	/// Class for computing the formulae used by the area and the volume.
	/// </summary>
	public sealed class FormulaCreator
	{
		private static readonly SettingsHolder instance = new SettingsHolder();

		/// <summary>
		/// Private: only the static members are used.
		/// </summary>
		private FormulaCreator()
		{
		}

		public static FormulaCreatorSettings Settings
		{
			get { return instance.Settings; }
		}

		public static Cad.CySolid.DissectionSettings DissectionSettings
		{
			get { return instance.DissectionSettings; }
		}

		public static AreaResult CreateAreaResult(Poly3Ex polygon)
		{
			// Checks only the first contour; a near-zero area or an invalid contour returns null
			// instead of a result.
			if (Util.NearZero(polygon.Contours[0].Area) || !polygon.Contours[0].IsValid)
				return null;

			AreaResult ares = new AreaResult(polygon, true);
			ares.ComputeFormula(FormulaCreator.Settings);
			return ares;
		}

		/// <param name="polygons">Polygons</param>
		public static AreaResult CreateAreaResult(Poly3ExList polygons)
		{
			// One failing polygon makes the whole list return null.
			foreach (var polygon in polygons)
			{
				if (Util.NearZero(polygon.Contours[0].Area) || !polygon.Contours[0].IsValid)
					return null;
			}


			AreaResult ares = new AreaResult(polygons, true);
			ares.ComputeFormula(FormulaCreator.Settings);
			return ares;
		}

		public static LengthResult CreateLengthResult(Poly3 polygon)
		{
			// Lengths are not validated; any polygon gets a formula.
			LengthResult lres = new LengthResult(polygon);
			lres.ComputeFormula(FormulaCreator.Settings);
			return lres;
		}

		/// <param name="polygons">Polygons</param>
		public static LengthResult CreateLengthResult(Poly3List polygons)
		{
			LengthResult lres = new LengthResult(polygons);
			lres.ComputeFormula(FormulaCreator.Settings);
			return lres;
		}

		public static VolumeResult CreateVolumeResult(Solid solid)
		{
			// A null or empty solid returns null rather than a result.
			if (solid == null || solid.IsEmpty)
				return null;

			VolumeResult res = new VolumeResult(solid, true);
			res.CreateFormula(FormulaCreator.Settings);
			return res;
		}

		private sealed class SettingsHolder
		{
			private readonly FormulaCreatorSettings settings = new FormulaCreatorSettings();
			private readonly Cad.CySolid.DissectionSettings dissectionSettings = new Cad.CySolid.DissectionSettings();

			public FormulaCreatorSettings Settings
			{
				get { return this.settings; }
			}

			public Cad.CySolid.DissectionSettings DissectionSettings
			{
				get { return this.dissectionSettings; }
			}
		}
	}
}
