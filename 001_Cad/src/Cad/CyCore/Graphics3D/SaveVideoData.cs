namespace Cad.CyCore.Graphics3D
{
	using Cad.CyGUI;
	using ResourceHelper = Cad.CyCore.Resources.ResourceHelper;
	using Cad.CyGUI.Base;
	using Cad.CyUtil.Configuration;
	using System.Runtime.Serialization;
	using Cad.CyCore.Resources;
	using Cad.CyUtil;
	using System;

	/// <summary>
	/// Summary description for SaveVideo.
	/// </summary>
	[Serializable]
	public class SaveVideoData : CyDialogData, ICyDialogDefaultsProvider
	{
		#region Private Members
		private double frameRate;
		private string savePath;
		#endregion Private Members

		/// <summary>
		/// Initializes a new instance of the SaveVideoData class.
		/// </summary>
		public SaveVideoData()
		{
			// Default of 25 frames and an empty path; ReadDefaults falls back to the same values.
			this.frameRate = 25;
			this.savePath = string.Empty;
		}

		/// <summary>
		/// Initializes a new instance of the SaveVideoData class.
		/// </summary>
		/// <param name="source">the parameter source.</param>
		public SaveVideoData(SaveVideoData source)
			: base(source)
		{
			// This check runs after base(source) has already received the argument.
			if (source == null)
				throw new BaseArgumentNullException("source");
			source.CopyDataTo(this);
		}

		/// <summary>
		/// Initializes a new instance of the SaveVideoData class.
		/// </summary>
		/// <param name="info">the parameter info.</param>
		/// <param name="context">the parameter context.</param>
		protected SaveVideoData(SerializationInfo info, StreamingContext context)
				: base(info,context)
		{
			// The keys must match the names written in GetObjectData, or old data will not load.
			this.frameRate = info.GetDouble("frameRate");
			this.savePath = info.GetString("savePath");
		}

		#region Properties

		/// <summary>
		/// Gets or sets a value indicating whether the FrameRate.
		/// </summary>
		public double FrameRate
		{
			get { return this.frameRate; }
			set { this.frameRate = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the SavePath.
		/// </summary>
		public string SavePath
		{
			get { return this.savePath; }
			set { this.savePath = value; }
		}
		#endregion

		/// <summary>
		/// the method op_Eqality.
		/// </summary>
		/// <param name="saveData1">the parameter saveData1.</param>
		/// <param name="saveData2">the parameter saveData2.</param>
		/// <returns>the return value.</returns>
		public static bool operator ==(SaveVideoData saveData1, SaveVideoData saveData2)
		{
			// Comparing as object avoids calling this operator again. Two nulls count as equal;
			// one null does not.
			if ((object)saveData1 == (object)saveData2)
				return true;
			if ((object)saveData1 == null || (object)saveData2 == null)
				return false;
			return saveData1.Equals(saveData2);
		}

		/// <summary>
		/// the method op_Inequality.
		/// </summary>
		/// <param name="saveData1">the parameter saveData1.</param>
		/// <param name="saveData2">the parameter saveData2.</param>
		/// <returns>the return value.</returns>
		public static bool operator !=(SaveVideoData saveData1, SaveVideoData saveData2)
		{
			return !(saveData1 == saveData2);
		}

		/// <summary>
		/// the method Equals.
		/// </summary>
		/// <param name="obj">the parameter obj.</param>
		/// <returns>the return value.</returns>
		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;
			SaveVideoData rhs = obj as SaveVideoData;
			if (rhs != null)
				return this.frameRate.Equals(rhs.frameRate) &&
					string.Compare(this.savePath, rhs.savePath, true) == 0;
			else
				return false;
		}

		/// <summary>
		/// the method GetHashCode.
		/// </summary>
		/// <returns>the return value.</returns>
		public override int GetHashCode()
		{
			// Throws if savePath is null, which a setter or deserialization can allow.
			return this.frameRate.GetHashCode() ^ this.savePath.GetHashCode();
		}

		#region Properties
		/// <summary>
		/// Gets a value indicating whether DialogTitle.
		/// </summary>
		public override string DialogTitle
		{
			get { return ResourceHelper.GetString("strFillProperties"); }
		}
		#endregion Properties

		#region Public Methods
		/// <summary>
		/// the method CopyValuesTo.
		/// </summary>
		/// <param name="destination">the parameter destination.</param>
		public override void CopyValuesTo(CyDialogData destination)
		{
			if (destination == null)
				throw new BaseArgumentNullException("destination");
			// Copying into itself does nothing.
			if (destination == this)
				return;
			SaveVideoData rhs = destination as SaveVideoData;
			if (rhs == null)
				throw new BaseArgumentException("Parameter has not type 'SaveVideoData'.", "destination");
			this.CopyDataTo(rhs);
		}
		#endregion Public Methods

		#region Public Properties
		/// <summary>
		/// Gets a value indicating whether DialogType.
		/// </summary>
		public override System.Type DialogType
		{
			get { return typeof(SaveVideoDialog); }
		}
		#endregion Public Properties

		#region Public Methods
		/// <summary>
		/// the method ReadDefaults.
		/// </summary>
		/// <param name="eventArgs">the parameter eventArgs.</param>
		/// <returns>the return value.</returns>
		public bool ReadDefaults(CyDialogDefaultsEventArgs eventArgs)
		{
			CyConfigCategory configCategory = eventArgs.ConfigCategory;
			if (configCategory == null)
				return false;
			// Missing settings fall back to 25 and an empty path, the same as the constructor.
			this.FrameRate = configCategory.GetValue<double>("frameRate", 25);
			this.SavePath = configCategory.GetValue<string>("savePath", String.Empty);
			return true;
		}

		/// <summary>
		/// the method WriteDefaults.
		/// </summary>
		/// <param name="eventArgs">the parameter eventArgs.</param>
		/// <returns>the return value.</returns>
		public bool WriteDefaults(CyDialogDefaultsEventArgs eventArgs)
		{
			CyConfigCategory configCategory = eventArgs.ConfigCategory;
			if (configCategory == null)
				return false;
			configCategory.SetValue("frameRate", this.FrameRate);
			configCategory.SetValue("savePath", this.SavePath);
			// Writes the settings out straight away; the result is whether that save worked.
			return configCategory.Configuration.PersistChanges();
		}

		/// <summary>
		/// the method Clone.
		/// </summary>
		/// <returns>the return value.</returns>
		public override object Clone()
		{
			return new SaveVideoData((SaveVideoData)this);
		}

		/// <summary>
		/// the method GetObjectData.
		/// </summary>
		/// <param name="info">the parameter info.</param>
		/// <param name="context">the parameter context.</param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("frameRate", this.frameRate);
			info.AddValue("savePath", this.savePath);
		}
		#endregion Public Methods

		#region Private Methods
		/// <summary>
		/// the method CopyDataTo.
		/// </summary>
		/// <param name="destination">the parameter destination.</param>
		private void CopyDataTo(SaveVideoData destination)
		{
			// Copies fields only; the string reference is shared, which is fine as strings do not
			// change.
			destination.frameRate = this.frameRate;
			destination.savePath = this.savePath;
		}
		#endregion Private Methods
	}
}
