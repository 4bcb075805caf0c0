/*
 * Cumulative measure settings add nothing to MeasureProperties; every constructor only forwards to
 * the base.
 */
using System;

namespace Cad.CyCore.Measurement
{
	[Serializable]
	public class MeasureCumulativeProperties : MeasureProperties
	{
		public MeasureCumulativeProperties(MeasureType measureType)
			: base(measureType)
		{ }

		// ReSharper disable once UnusedMember.Global
		public MeasureCumulativeProperties(MeasureProperties source)
			: base(source)
		{ }

		/// <summary>
		/// Deserialization constructor; the stored data goes to the base unchanged.
		/// </summary>
		protected MeasureCumulativeProperties(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{ }
	}
}
