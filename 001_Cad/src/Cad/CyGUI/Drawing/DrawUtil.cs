using System;
using System.Collections.Generic;
using System.Drawing;

namespace Cad.CyGUI.Drawing
{
	/// <summary>Which drawing properties ApplyDrawingProps copies.</summary>
	[Flags]
	public enum ApplyDrawingPropsFlags
	{
		None = 0, LineProps = 1, FillProps = 2, All = LineProps | FillProps
	}

	/// <summary>
	/// An object whose line and fill properties can be set from outside.
	/// </summary>
	public interface IDrawingPropsTarget
	{
		void ApplyDrawingProps(ApplyDrawingPropsFlags flags, LineProperties lineProps, FillProperties fillProps);
	}

	/// <summary>
	/// What a text variable may need to compute its value.
	/// </summary>
	public class TextVariableArgs : EventArgs
	{
	}

	/// <summary>
	/// A placeholder (its key, e.g. "[$ViewName]") that texts replace by a value when drawn.
	/// </summary>
	public class TextVariable
	{
		/// <summary>The placeholder text.</summary>
		protected string internalKey;

		public TextVariable(string key, string name)
		{
			internalKey = key;
			Name = name;
		}

		public string Key
		{
			get { return internalKey; }
		}

		/// <summary>The name shown to the user.</summary>
		public string Name { get; }

		/// <summary>The value that replaces the key; this base leaves the key as it is.</summary>
		public virtual string GetValue(TextVariableArgs args)
		{
			return internalKey;
		}
	}

	/// <summary>A list of text variables.</summary>
	public class TextVariableList : List<TextVariable>
	{
	}

	/// <summary>
	/// Helpers for drawing 2D objects.
	/// </summary>
	public static class DrawUtil
	{
		private static readonly TextVariableList globalTextVariables = new TextVariableList();

		/// <summary>The text variables every text knows.</summary>
		public static TextVariableList GlobalTextVariables
		{
			get { return globalTextVariables; }
		}

		/// <summary>The colour of highlighted objects.</summary>
		public static Color HighlightColor
		{
			get { return SystemColors.Highlight; }
		}

		/// <summary>The colour two thirds of the way from color to white, for objects in the background.</summary>
		public static Color PaleColorFrom(Color color)
		{
			return Color.FromArgb(color.A, (color.R + 510) / 3, (color.G + 510) / 3, (color.B + 510) / 3);
		}

		/// <summary>The smallest rectangle that holds all points.</summary>
		public static Rectangle ComputeBounds(Point[] points)
		{
			if (points == null || points.Length == 0)
			{
				return Rectangle.Empty;
			}
			int left = int.MaxValue, top = int.MaxValue, right = int.MinValue, bottom = int.MinValue;
			foreach (Point p in points)
			{
				left = Math.Min(left, p.X);
				top = Math.Min(top, p.Y);
				right = Math.Max(right, p.X);
				bottom = Math.Max(bottom, p.Y);
			}
			return Rectangle.FromLTRB(left, top, right, bottom);
		}

		/// <summary>Copies the line and/or fill properties the flags name into the targets.</summary>
		public static void ApplyDrawingProps(ApplyDrawingPropsFlags flags, LineProperties lineProps, FillProperties fillProps, LineProperties targetLineProps, FillProperties targetFillProps)
		{
			if ((flags & ApplyDrawingPropsFlags.LineProps) != 0 && lineProps != null && targetLineProps != null)
			{
				lineProps.CopyValuesTo(targetLineProps);
			}
			if ((flags & ApplyDrawingPropsFlags.FillProps) != 0 && fillProps != null && targetFillProps != null)
			{
				fillProps.CopyValuesTo(targetFillProps);
			}
		}
	}
}
