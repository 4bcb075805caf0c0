using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using Cad.CyUtil;

namespace Cad.CyGUI.Controls
{
	/// <summary>
	/// The kind of value a NumericEditor holds; it decides the unit shown and the rounding.
	/// </summary>
	public enum NumericValueType
	{
		Double, Integer, Angle, Length, Distance, LineWidth, Decimal, Float, FloatingNumber, Real, NumericalRatio
	}

	/// <summary>
	/// A text box for one number: it parses what the user types, keeps the value within its
	/// bounds and shows it in the program's unit for its value type (lengths stored in metres,
	/// angles in radians).
	/// </summary>
	[DefaultEvent("ValueChanged")]
	public class NumericEditor : UserControl, ISupportInitialize
	{
		private readonly TextBox textBox = new TextBox();
		private readonly Label unitLabel = new Label();
		private double value;
		private double reportedValue;
		private double minValue;
		private double maxValue = double.MaxValue;
		private NumericValueType valueType = NumericValueType.Double;
		private int decimalPlaces = -3;
		private bool initializing;
		private bool settingText;
		private int preferredUnit = -1;
		/// <summary>Set while the text holds an entry that was not taken yet.</summary>
		protected bool valueChanged;

		/// <summary>Raised when the user committed an entry that changed the value.</summary>
		public event EventHandler ValueChanged;
		/// <summary>Raised while the user types a valid number.</summary>
		public event EventHandler ValueChanging;

		public NumericEditor()
		{
			unitLabel.Dock = DockStyle.Right;
			unitLabel.Width = 0;
			unitLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			textBox.Dock = DockStyle.Fill;
			textBox.TextAlign = HorizontalAlignment.Right;
			textBox.TextChanged += OnTextChanged;
			textBox.Validating += delegate
			{
				if (valueChanged)
				{
					Commit();
				}
			};
			textBox.PreviewKeyDown += edtNum_PreviewKeyDown;
			Controls.Add(textBox);
			Controls.Add(unitLabel);
			Height = textBox.PreferredHeight;
			RoundValue = true;
			ShowValue();
		}

		/// <summary>The value in internal units (radians for angles).</summary>
		[DefaultValue(0D)]
		public double Value
		{
			get { return value; }
			set { SetValue(value, true); }
		}

		/// <summary>The smallest value, in internal units.</summary>
		[DefaultValue(0D)]
		public double MinValue
		{
			get { return minValue; }
			set
			{
				minValue = value;
				if (!initializing)
				{
					SetValue(this.value, true);
				}
			}
		}

		/// <summary>The largest value, in internal units.</summary>
		public double MaxValue
		{
			get { return maxValue; }
			set
			{
				maxValue = value;
				if (!initializing)
				{
					SetValue(this.value, true);
				}
			}
		}

		/// <summary>The kind of value, which sets the unit shown.</summary>
		[DefaultValue(NumericValueType.Double)]
		public NumericValueType ValueType
		{
			get { return valueType; }
			set
			{
				valueType = value;
				SetValue(this.value, true);
			}
		}

		/// <summary>Decimals shown: n shows exactly n, -n at most n.</summary>
		[DefaultValue(-3)]
		public int DecimalPlaces
		{
			get { return decimalPlaces; }
			set
			{
				decimalPlaces = value;
				ShowValue();
			}
		}

		/// <summary>Whether an entered value is rounded to the decimals shown.</summary>
		[DefaultValue(true)]
		public bool RoundValue { get; set; }

		/// <summary>Width of the unit label on the right.</summary>
		[DefaultValue(0)]
		public int LabelWidth
		{
			get { return unitLabel.Width; }
			set { unitLabel.Width = value; }
		}

		/// <summary>The text in the box.</summary>
		public override string Text
		{
			get { return textBox.Text; }
			set { textBox.Text = value; }
		}

		/// <summary>Selects the whole text, so the next entry replaces it.</summary>
		public void SelectText()
		{
			textBox.Focus();
			textBox.SelectAll();
		}

		/// <summary>The unit the value is shown in: the preferred one, the program's angle or length unit, or none.</summary>
		private Unit CurrentUnit
		{
			get
			{
				if (preferredUnit >= 0)
				{
					return GlobalConfig.Units[preferredUnit];
				}
				switch (valueType)
				{
					case NumericValueType.Angle:
						return GlobalConfig.Units[(int)PhysicalMagnitude.Angle];
					case NumericValueType.Length:
					case NumericValueType.Distance:
						return GlobalConfig.Units[(int)PhysicalMagnitude.Length];
					default:
						return null;
				}
			}
		}

		/// <summary>The unit description the value is shown in: the unit's presentation.</summary>
		private UnitDescription Description
		{
			get { return CurrentUnit?.PresentationDescription; }
		}

		/// <summary>Takes the value as kept in base unit id (a <see cref="BaseUnits"/>) and shows it in the user's description of that unit, whatever the value type.</summary>
		public void SetPreferredUnitDescription(byte id)
		{
			preferredUnit = id;
			ShowValue();
		}

		/// <summary>The value shown for an internal value.</summary>
		private double ToDisplay(double internalValue)
		{
			UnitDescription d = Description;
			return d != null ? internalValue * d.Factor : internalValue;
		}

		/// <summary>The internal value of a shown value.</summary>
		private double FromDisplay(double displayValue)
		{
			UnitDescription d = Description;
			return d != null ? displayValue / d.Factor : displayValue;
		}

		private string UnitText
		{
			get { return Description?.Symbol ?? string.Empty; }
		}

		private int Decimals
		{
			get { return valueType == NumericValueType.Integer ? 0 : Math.Abs(decimalPlaces); }
		}

		/// <summary>Parses text as a shown value; false when it is no number.</summary>
		public bool TryParse(string text, out double internalValue)
		{
			internalValue = 0;
			string s = text.Trim();
			if (UnitText.Length > 0 && s.EndsWith(UnitText))
			{
				s = s.Substring(0, s.Length - UnitText.Length).Trim();
			}
			double d;
			if (!double.TryParse(s, NumberStyles.Float, CultureInfo.CurrentCulture, out d)
				&& !double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
			{
				return false;
			}
			if (double.IsNaN(d) || double.IsInfinity(d))
			{
				return false;
			}
			if (RoundValue || valueType == NumericValueType.Integer)
			{
				d = Math.Round(d, Decimals);
			}
			internalValue = FromDisplay(d);
			return true;
		}

		private double Bound(double v)
		{
			if (initializing)
			{
				return v;
			}
			if (valueType == NumericValueType.Integer)
			{
				v = Math.Round(v);
			}
			return Math.Max(minValue, Math.Min(maxValue, v));
		}

		private void SetValue(double newValue, bool show, bool byUser = false)
		{
			newValue = Bound(newValue);
			bool changed = newValue != reportedValue;
			value = newValue;
			if (!initializing)
			{
				reportedValue = newValue;
			}
			if (show)
			{
				ShowValue();
			}
			if (changed && byUser && !initializing)
			{
				OnValueChanged(EventArgs.Empty);
			}
		}

		private void ShowValue()
		{
			string format = decimalPlaces >= 0 || valueType == NumericValueType.Integer ? "F" + Decimals : "0." + new string('#', Decimals);
			settingText = true;
			string text = ToDisplay(value).ToString(format, CultureInfo.CurrentCulture);
			textBox.Text = unitLabel.Width == 0 && UnitText.Length > 0 ? text + " " + UnitText : text;
			settingText = false;
			unitLabel.Text = UnitText;
		}

		/// <summary>Takes the typed text as value, or shows the value again when the text is no number.</summary>
		private void Commit()
		{
			valueChanged = false;
			double parsed;
			if (TryParse(textBox.Text, out parsed))
			{
				SetValue(parsed, true, true);
			}
			else
			{
				ShowValue();
			}
		}

		private void OnTextChanged(object sender, EventArgs e)
		{
			double parsed;
			if (settingText)
			{
				return;
			}
			valueChanged = true;
			if (TryParse(textBox.Text, out parsed) && parsed >= minValue && parsed <= maxValue)
			{
				value = parsed;
				ValueChanging?.Invoke(this, EventArgs.Empty);
			}
		}

		/// <summary>Enter takes the typed text, Escape shows the value again.</summary>
		protected virtual void edtNum_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
			{
				Commit();
			}
			else if (e.KeyCode == Keys.Escape)
			{
				ShowValue();
			}
		}

		protected virtual void OnValueChanged(EventArgs e)
		{
			ValueChanged?.Invoke(this, e);
		}

		public void BeginInit()
		{
			initializing = true;
		}

		public void EndInit()
		{
			initializing = false;
			SetValue(value, true);
		}
	}
}
