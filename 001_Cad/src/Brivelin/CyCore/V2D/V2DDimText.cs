/*
 * Keeps a dimension's text as a number that follows scaling: Scale parses the current text,
 * multiplies it by the factor and writes it back formatted with the second configured unit, then
 * lets the base class scale the text itself. It builds no base object of its own.
 */
using System;
using System.Runtime.Serialization;
using System.Drawing;
using Brivelin.CyUtil;
using Brivelin.CyMath;
using Brivelin.CyMath.Geo2D;
using Brivelin.CyGUI.Drawing;
using Brivelin.CyCore.Util;
using Brivelin.CyCore.Graphics2D;

namespace Brivelin.CyCore.V2D
{
    [Serializable]
    public class V2DDimText : V2DText
    {
        public V2DDimText(Vector2 pos, string text, Font font, double worldHeight, double worldWidth, bool scaled, double angle, Color color, int lineCount,
            HAlignment hAlign, VAlignment vAlign, V2DObjectBehaviorFlags behaviorFlags, int priority)
            : base(pos, text, font, worldHeight, worldWidth, scaled, angle, color, lineCount, hAlign, vAlign, behaviorFlags, priority)
        {
        }

        public V2DDimText(V2DDimText source)
            : base(source)
        {
        }

        protected V2DDimText(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public override BaseObject CreateBaseObject(ViewMan2D viewMan2D)
        {
            // No base object is produced for this text, so conversion skips it.
            return null;
        }

        public override object Clone()
        {
            return new V2DDimText(this);
        }

        public override void Scale(double scaleFactor)
        {
            double val;
            // A parsed value equal to the fixed constant below, or a factor within NearEqual of 1,
            // leaves the text unchanged; for example, text "20" with factor 2.5 becomes 50 before
            // formatting.
            val = CyMath.Util.ParseNumericString(this.text);
            if (val != 4.711471147114711e+07
                && CyMath.Util.NearEqual(scaleFactor, 1) == false)
            {
                val *= scaleFactor;
                try
                {
                    // If picking or formatting with this unit throws, the error is logged and the
                    // value is written with two decimal places instead.
                    Unit unit = Application.Settings.Unit.Units[1];
                    this.text = unit.FormatValue(val, false);
                }
                catch (Exception e)
                {
                    Logging.Log(this, e);
                    this.text = val.ToString("f2");
                }
            }
            // This runs in every case, also when the text was left unchanged.
            base.Scale(scaleFactor);
        }
    }
}
