/*
 * A text label that rescales its own number when the drawing is scaled: a numeric text is
 * multiplied by the factor and reformatted, then base scaling runs. CreateBaseObject returns null,
 * so the label gives no base object of its own.
 */
using System;
using System.Drawing;
using Cad.CyGUI.Drawing;
using Cad.CyUtil;

namespace Cad.CyCore.V2D
{
	[Serializable()]
	public class V2DDimText : V2DText
	{
		public V2DDimText(CyMath.Vector2 pos, string text, Font font, double worldHeight, double worldWidth,
		                  bool scaled, double angle, Color color, int lineCount, HAlignment hAlign,
		                  VAlignment vAlign, V2DObjectBehaviorFlags behaviorFlags, int priority)
			: base(pos, text, font, worldHeight, worldWidth, scaled, angle, color, lineCount, hAlign,
			       vAlign, behaviorFlags, priority)
		{
		}


		public V2DDimText(V2DDimText source)
			: base(source)
		{
		}


		protected V2DDimText(System.Runtime.Serialization.SerializationInfo info,
		                     System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{
		}


		#region Public override methods
		public override BaseObject CreateBaseObject(ViewMan2D viewMan2D)
		{
			// don't persist - base object is created by V2D dimension
			return null;
		}


		public override object Clone()
		{
			return new V2DDimText(this);
		}

		public override void Scale(double scaleFactor)
		{
			double val = CyMath.Util.ParseNumericString(this.text);
			// A text without a number (NoNumber) is left unscaled, and a factor near 1 skips
			// reformatting.
			if(val != CyMath.Util.NoNumber && !CyMath.Util.NearEqual(scaleFactor, 1.0))
			{
				val *= scaleFactor;
				try
				{
					// The scaled value is formatted with the length unit from the application
					// settings; for example, text "10" scaled by 2.5 becomes 25 in that unit's
					// format.
					Unit unit = Application.Settings.Unit.Units[(int)Unit.UnitType.LENGTH];
					this.text = unit.FormatValue(val);
				}
				catch(Exception ex)
				{
					CyUtil.Logging.Log(this, ex);
					// If the unit lookup or formatting throws, the value falls back to two
					// decimals, so 25 becomes "25.00".
					this.text = val.ToString("f2");
				}

			}

			// Base scaling runs in every case, including when the text was left unchanged.
			base.Scale(scaleFactor);
		}
		#endregion
	}
}
