/*
 * Holds the text tokens that formulas are built from, plus the volume threshold, and moves them
 * between copies, serialized form and the configuration store. Defaults come from the
 * parameterless constructor. ReadDefaults overlays the stored options, and WriteDefaults writes
 * them back and persists them. GetObjectData and the protected constructor handle serialization
 * under the same key names.
 */
using System;
using System.Runtime.Serialization;
using Cad.CyUtil;
using Cad.CyUtil.Configuration;
using Cad.CyGUI.Controls;
using Cad.CyGUI.Base;

namespace Cad.CyCore.Quantities
{
	/// <summary>
	/// Configuration for the computation of the quantities.
	/// </summary>
	[Serializable]
	public class FormulaCreatorSettings : CyDialogData, ICyDialogDefaultsProvider
	{
		/// <summary>
		/// These tokens are inserted verbatim into formula and piece texts.
		/// </summary>
		private string half;
		private string third;
		private string twoThird;
		private string add;
		private string multiply;
		private string sin;
		private double volumeThreshold;

		/// <summary>
		/// Used as the constructor default and passed as the fallback to GetValue in ReadDefaults.
		/// </summary>
		private const double defVolumeThreshold = 1e-6;

		/// <summary>
		/// Constructor.
		/// </summary>
		public FormulaCreatorSettings()
			: base()
		{
			this.half = "0,5";
			this.third = "1/3";
			this.twoThird = "2/3";
			this.add = "+";
			this.multiply = "x";
			this.sin = "Sin";
			this.volumeThreshold = defVolumeThreshold;
		}

		/// <summary>
		/// Copy constructor.
		/// </summary>
		/// <param name="source">Source.</param>
		public FormulaCreatorSettings(FormulaCreatorSettings source)
			: base(source)
		{
			// The base data is copied by the base constructor, then the fields by the private
			// overload.
			source.CopyValuesTo(this);
		}

		/// <summary>
		/// Deserialization constructor.
		/// </summary>
		/// <param name="info">Serialization info.</param>
		/// <param name="context">Serialization context.</param>
		protected FormulaCreatorSettings(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			// Keys must match those written in GetObjectData; a missing key makes GetString throw.
			this.half = info.GetString("Half");
			this.third = info.GetString("Third");
			this.twoThird = info.GetString("TwoThird");
			this.add = info.GetString("Add");
			this.multiply = info.GetString("Multiply");
			this.sin = info.GetString("Sin");
			this.volumeThreshold = info.GetDouble("VolumeThreshold");
		}

		#region Properties

		public string Half
		{
			get { return this.half; }
			set { this.half = value; }
		}

		public string Third
		{
			get { return this.third; }
			set { this.third = value; }
		}

		public string TwoThird
		{
			get { return this.twoThird; }
			set { this.twoThird = value; }
		}

		public string Add
		{
			get { return this.add; }
			set { this.add = value; }
		}

		public string Multiply
		{
			get { return this.multiply; }
			set { this.multiply = value; }
		}

		public string Sin
		{
			get { return this.sin; }
			set { this.sin = value; }
		}

		public double VolumeThreshold
		{
			get { return this.volumeThreshold; }
			set { this.volumeThreshold = value; }
		}

		#endregion

		#region Overridden CyDialogData methods

		public override void CopyValuesTo(CyDialogData destination)
		{
			// A null destination throws, self is a no-op, and a destination of another type is
			// left unchanged without error.
			if (destination == null)
				throw new BaseArgumentNullException("destination");
			if (destination == this)
				return;
			FormulaCreatorSettings dest = destination as FormulaCreatorSettings;
			if (dest == null)
				return;

			// Binds to the more specific private overload, so this call does not recurse.
			this.CopyValuesTo(dest);
		}
		#endregion

		#region ICyDialogDefaultsProvider Members

		public bool ReadDefaults(CyDialogDefaultsEventArgs eventArgs)
		{
			CyConfigCategory category = eventArgs.ConfigCategory;
			if (category == null)
				return false;
			CyConfigOption option;

			option = category.Options["Half"];
			// A missing or null option keeps the current value; a stored value that is not a
			// string makes the cast throw.
			if (option != null && option.Value != null)
				this.half = (string)option.Value;

			option = category.Options["Third"];
			if (option != null && option.Value != null)
				this.third = (string)option.Value;

			option = category.Options["TwoThird"];
			if (option != null && option.Value != null)
				this.twoThird = (string)option.Value;

			option = category.Options["Add"];
			if (option != null && option.Value != null)
				this.add = (string)option.Value;

			option = category.Options["Multiply"];
			if (option != null && option.Value != null)
				this.multiply = (string)option.Value;

			option = category.Options["Sin"];
			if (option != null && option.Value != null)
				this.sin = (string)option.Value;

			// other
			//
			this.volumeThreshold = category.GetValue<double>("VolumeThreshold", FormulaCreatorSettings.defVolumeThreshold);

			// Returns true once a category exists, whatever options were found.
			return true;
		}

		public bool WriteDefaults(CyDialogDefaultsEventArgs eventArgs)
		{
			CyConfigCategory category = eventArgs.ConfigCategory;
			if (category == null)
				return false;
			CyConfigOption option;

			// Uses the indexer with true; an option that still comes back null is skipped.
			option = category.Options["Half", true];
			if (option != null)
				option.Value = this.half;

			option = category.Options["Third", true];
			if (option != null)
				option.Value = this.third;

			option = category.Options["TwoThird", true];
			if (option != null)
				option.Value = this.twoThird;

			option = category.Options["Add", true];
			if (option != null)
				option.Value = this.add;

			option = category.Options["Multiply", true];
			if (option != null)
				option.Value = this.multiply;

			option = category.Options["Sin", true];
			if (option != null)
				option.Value = this.sin;

			// other
			category.SetValue("VolumeThreshold", this.volumeThreshold);

			// Returns whatever PersistChanges reports for the whole configuration.
			return ((CyConfigBase)category).Configuration.PersistChanges();
		}

		#endregion

		#region ICloneable Members

		public override object Clone()
		{
			// Goes through the copy constructor, so both the base data and all seven fields are
			// copied.
			return new FormulaCreatorSettings(this);
		}

		#endregion

		#region Serialization

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);

			info.AddValue("Half", this.half);
			info.AddValue("Third", this.third);
			info.AddValue("TwoThird", this.twoThird);
			info.AddValue("Add", this.add);
			info.AddValue("Multiply", this.multiply);
			info.AddValue("Sin", this.sin);
			info.AddValue("VolumeThreshold", this.volumeThreshold);
		}
		#endregion

		/// <summary>
		/// Copies every field; a new field must be added here and in both serialization methods to
		/// survive cloning and saving.
		/// </summary>
		private void CopyValuesTo(FormulaCreatorSettings dest)
		{
			dest.half = this.half;
			dest.third = this.third;
			dest.twoThird = this.twoThird;
			dest.add = this.add;
			dest.multiply = this.multiply;
			dest.sin = this.sin;
			dest.volumeThreshold = this.volumeThreshold;
		}
	}
}
