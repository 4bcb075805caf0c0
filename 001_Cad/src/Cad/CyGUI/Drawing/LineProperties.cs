using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using Cad.CyGUI.Base;

namespace Cad.CyGUI.Drawing
{
	/// <summary>
	/// A user defined dash pattern: in pen widths, or in fixed lengths that do not scale with the pen.
	/// </summary>
	[Serializable]
	public class UserPenStyle
	{
		public UserPenStyle() { }

		/// <summary>A copy of source.</summary>
		public UserPenStyle(UserPenStyle source) { CopyValuesFrom(source); }

		/// <summary>Whether the pattern is given in fixed lengths.</summary>
		public bool FixedLength { get; set; }

		/// <summary>Dash and gap lengths in pen widths.</summary>
		public float[] UserLinePattern { get; set; }

		/// <summary>Dash and gap lengths in world units.</summary>
		public double[] UserFixedLinePattern { get; set; }

		/// <summary>Copies the pattern of source (an empty one when source is null).</summary>
		public void CopyValuesFrom(UserPenStyle source)
		{
			FixedLength = source != null && source.FixedLength;
			UserLinePattern = (float[])source?.UserLinePattern?.Clone();
			UserFixedLinePattern = (double[])source?.UserFixedLinePattern?.Clone();
		}
	}

	/// <summary>
	/// The look of a line: width in millimetres, colour, dash style and caps.
	/// </summary>
	[Serializable]
	public partial class LineProperties : CyDialogData
	{
		/// <summary>A thin black solid line.</summary>
		public static readonly LineProperties Default = new LineProperties(0.25f, Color.Black);
		/// <summary>A line that draws nothing.</summary>
		public static readonly LineProperties Empty = new LineProperties(0f, Color.Transparent);

		private float width;
		private Color lineColor;
		private PenStyle penStyle;
		private LineStyle lineStyle;
		private LineCap endCap;
		private bool useSymbol;
		private UserPenStyle userPenstyle;

		public LineProperties()
			: this(0.25f, Color.Black)
		{
		}

		public LineProperties(float width, Color lineColor)
		{
			this.width = width;
			this.lineColor = lineColor;
			endCap = LineCap.Flat;
		}

		public LineProperties(LineProperties source)
			: base(source)
		{
			source.CopyValuesTo(this);
		}

		protected LineProperties(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			width = info.GetSingle("Width");
			lineColor = (Color)info.GetValue("LineColor", typeof(Color));
			penStyle = (PenStyle)info.GetValue("PenStyle", typeof(PenStyle));
			lineStyle = (LineStyle)info.GetValue("LineStyle", typeof(LineStyle));
			endCap = (LineCap)info.GetValue("EndCap", typeof(LineCap));
			useSymbol = info.GetBoolean("UseSymbol");
			userPenstyle = (UserPenStyle)info.GetValue("UserPenstyle", typeof(UserPenStyle));
		}

		/// <summary>Width in millimetres; 0 draws a hairline.</summary>
		public float Width
		{
			get { return width; }
			set { width = value; }
		}

		public Color LineColor
		{
			get { return lineColor; }
			set { lineColor = value; }
		}

		public PenStyle PenStyle
		{
			get { return penStyle; }
			set { penStyle = value; }
		}

		public LineStyle LineStyle
		{
			get { return lineStyle; }
			set { lineStyle = value; }
		}

		public LineCap EndCap
		{
			get { return endCap; }
			set { endCap = value; }
		}

		/// <summary>Whether the line is drawn with a symbol along it.</summary>
		public bool UseSymbol
		{
			get { return useSymbol; }
			set { useSymbol = value; }
		}

		/// <summary>A user dash pattern that replaces PenStyle, or null.</summary>
		public UserPenStyle UserPenstyle
		{
			get { return userPenstyle; }
			set { userPenstyle = value; }
		}

		/// <summary>A pen of the given device width and colour in this line's style.</summary>
		public Pen GetPen(Graphics graphics, float deviceWidth, Color color)
		{
			Pen pen = new Pen(color, deviceWidth);
			pen.DashStyle = (DashStyle)penStyle;
			pen.StartCap = endCap;
			pen.EndCap = endCap;
			if (userPenstyle != null && !userPenstyle.FixedLength && userPenstyle.UserLinePattern != null)
			{
				pen.DashPattern = userPenstyle.UserLinePattern;
			}
			return pen;
		}

		/// <summary>A pen of this line's width in millimetres on the device of graphics.</summary>
		public Pen CreatePen(Graphics graphics)
		{
			return GetPen(graphics, width / 25.4f * graphics.DpiX, lineColor);
		}

		/// <summary>A one pixel pen in this line's style.</summary>
		public Pen CreateHairlinePen(Color color)
		{
			return GetPen(null, 1f, color);
		}

		public override void CopyValuesTo(CyDialogData destination)
		{
			LineProperties d = destination as LineProperties;
			if (d == null || d == this)
			{
				return;
			}
			d.width = width;
			d.lineColor = lineColor;
			d.penStyle = penStyle;
			d.lineStyle = lineStyle;
			d.endCap = endCap;
			d.useSymbol = useSymbol;
			d.userPenstyle = userPenstyle;
		}

		public override object Clone()
		{
			return new LineProperties(this);
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("Width", width);
			info.AddValue("LineColor", lineColor);
			info.AddValue("PenStyle", penStyle);
			info.AddValue("LineStyle", lineStyle);
			info.AddValue("EndCap", endCap);
			info.AddValue("UseSymbol", useSymbol);
			info.AddValue("UserPenstyle", userPenstyle);
		}
	}
}
