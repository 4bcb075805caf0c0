/*
 * Holds the image output settings: pixel size, aspect handling, file name and format, compression,
 * background colours and mode, and a raytrace flag. A new instance fills itself from its
 * configuration category through ReadDefaults, and WriteDefaults stores some of these values back
 * and persists them. AddDialogPages creates a RenderSettingsPage bound to this instance.
 * CopyValuesTo, the copy constructor and Clone move values between instances. Binary serialization
 * goes through GetObjectData and the protected constructor, which must use the same keys.
 */
namespace Cad.CyCore.Settings {
	using System;
	using System.Collections;
	using System.Drawing.Imaging;
	using System.Runtime.Serialization;
	using System.Runtime.Versioning;

	using Cad.CyUtil.Configuration;
	using Cad.CyVisu;
	using Cad.CyMath;
	using Cad.CyVisu.Public;
	using Cad.CyGUI.Controls;
	using Cad.CyGUI.Base;
	using Cad.CyUtil;
	using System.Windows.Forms;
	using System.IO;
	using Cad.CyCore.Graphics3D;
	using Infragistics.Win.Misc;
	using Infragistics.Win.UltraWinEditors;
	using Cad.CyCore.Resources;

	[Serializable()]
	public class RenderSettings : BaseProperties , ICyDialogPageProvider , ICyDialogDefaultsProvider , ICyDialogPageCustomizer
	{
		private int imageHeight = 300;
		private int imageWidth = 400;
		private bool preserveAspectRatio = true;
		private bool sizeUserDefined = false;
		private string fileName = string.Empty;
		/// <summary>
		/// The six formats are added only by the parameterless constructor, so an instance made by
		/// the serialization constructor starts with this list empty.
		/// </summary>
		private ArrayList fileFormats = new ArrayList();
		/// <summary>
		/// Stays Jpeg until ReadDefaults or GetFileFormat replaces it. It is not serialized, so a
		/// deserialized instance is back to Jpeg.
		/// </summary>
		private ImageFormat currentFileFormat = System.Drawing.Imaging.ImageFormat.Jpeg;
		private bool create = false;
		private bool fileChecked = false;
		private Color4 backColor;
		private Color4 bottomColor;
		private Color4 highColor;
		private Color4 lowColor;
		private Color4 topColor;
		private Cad.CyVisu.Public.BackgroundMode backMode;
		private int compression = 90;
		private bool disableAntiAliasGroup = false;
		
		private bool raytraceView = false;

		/// <summary>
		/// Caption set through CustomizeText; while it is empty the page keeps its own Text.
		/// </summary>
		private string pageDialogText = string.Empty;

		/// <summary>
		/// The field initializers are the fallbacks. ReadDefaults overwrites a field only when its
		/// option exists, so with no stored options the size stays 400 x 300 and compression stays
		/// 90.
		/// </summary>
		public RenderSettings() : base(typeof(BViewPoint), 0)
		{
			this.fileFormats.Add(System.Drawing.Imaging.ImageFormat.Bmp);
			this.fileFormats.Add(System.Drawing.Imaging.ImageFormat.Gif);
			this.fileFormats.Add(System.Drawing.Imaging.ImageFormat.Jpeg);
			this.fileFormats.Add(System.Drawing.Imaging.ImageFormat.Png);
			this.fileFormats.Add(System.Drawing.Imaging.ImageFormat.Tiff);
			this.fileFormats.Add(System.Drawing.Imaging.ImageFormat.Wmf);
			this.preferedPageDialog = PageDialogType.Dynamic;
			
			CyDialogDefaultsEventArgs args = new CyDialogDefaultsEventArgs();
			// The category is looked up by a name built from the object-list type, BViewPoint,
			// index 0 and this type. If that lookup gives null, ReadDefaults returns false and
			// changes nothing.
			args.ConfigCategory = GlobalConfig.Categories[
				GlobalConfig.GetCategoryName(
					CyConfigCategoryType.ObjectList,
					typeof(BViewPoint),
					0,
					typeof(RenderSettings))];

			this.ReadDefaults(args);
		}

		public RenderSettings(RenderSettings source) : base(source) {
			CopyValuesFrom(source);
		}

		/// <summary>
		/// Keys must match GetObjectData. PreserveAspectRatio and RaytraceView are read inside
		/// try/catch because GetValue throws for an absent key, so streams without them keep true
		/// and false; every other key is required.
		/// </summary>
		protected RenderSettings(SerializationInfo info, StreamingContext context) : base(info,context) {
			this.imageHeight = (int)info.GetValue("ImageHeight", typeof(int));
			this.imageWidth = (int)info.GetValue("ImageWidth", typeof(int));
			try {
				this.preserveAspectRatio = (bool)info.GetValue("PreserveAspectRatio", typeof(bool));
			} 
			catch {
			}
			this.sizeUserDefined = (bool)info.GetValue("SizeUserDefined", typeof(bool));
			// Assigned through the property, so invalid path characters are stripped and a dialog
			// update fires during deserialization.
			this.FileName = (string)info.GetValue("FileName", typeof(string));
			this.create = (bool)info.GetValue("Create", typeof(bool)); 
			this.backColor = (Color4)info.GetValue("BackColor", typeof(Color4));
			this.bottomColor = (Color4)info.GetValue("BottomColor", typeof(Color4));
			this.highColor = (Color4)info.GetValue("HighColor", typeof(Color4));
			this.lowColor = (Color4)info.GetValue("LowColor", typeof(Color4));
			this.topColor = (Color4)info.GetValue("TopColor", typeof(Color4));
			this.compression = (int)info.GetValue("Compression", typeof(int));
			this.backMode = (Cad.CyVisu.Public.BackgroundMode)info.GetValue("BackMode", typeof(Cad.CyVisu.Public.BackgroundMode));
			try {
				this.raytraceView = (bool) info.GetValue("RaytraceView" , typeof(bool));
			} catch {
			}
		}

		#region handling of user edit
		/// <summary>
		/// Writes each editable value into the destination through its properties; a destination of
		/// another type is left untouched. The destination's FileName setter strips invalid
		/// characters and fires its own update. FileFormats and the page caption are not copied.
		/// </summary>
		public override void CopyValuesTo(CyDialogData destination) {
			RenderSettings settings = destination as RenderSettings;
			if (settings != null) {
				settings.ImageHeight = this.imageHeight;
				settings.ImageWidth = this.imageWidth;
				settings.PreserveAspectRatio = this.preserveAspectRatio;
				settings.SizeUserDefined = this.sizeUserDefined;
				settings.FileName = this.fileName;
				settings.CurrentFileFormat = this.currentFileFormat;
				settings.Create = this.Create;
				settings.FileChecked = fileChecked;
				settings.BackColor = this.backColor;
				settings.BottomColor = this.bottomColor;
				settings.HighColor = this.highColor;
				settings.LowColor = this.lowColor;
				settings.TopColor = this.topColor;
				settings.BackMode = this.backMode;
				settings.Compression = this.compression;
				settings.DisableAntialiasGroup = this.disableAntiAliasGroup;
				settings.RaytraceView = raytraceView;				
			}
		}

		#endregion

	  #region additions of CyDialogPageProvider


	  /// <summary>
	  /// Returns false only for null args. The page holds a reference to this instance, not a copy,
	  /// so its edits land here. It goes under ParentPageNode when one is given, else at the
	  /// container's top level.
	  /// </summary>
	  public bool AddDialogPages(CyDialogPageArgs args) {
		if (args == null) return false;
		
		RenderSettingsPage page = new RenderSettingsPage();
		page.SetDataReference(this);

		page.ListImage = ResourceHelper.LoadBitmap("imgSaveViewPoint32");

		if (this.pageDialogText != string.Empty) page.Text = this.pageDialogText;
		if (args.ParentPageNode != null) {
		  args.ParentPageNode.PageNodes.Add(page);
		}
		else {
		  args.PageContainer.PageNodes.Add(page);
		}
		return true;
	  }

		#endregion	

		#region additions of CyDialogDefaultsProvider
		/// <summary>
		/// Each option is read on its own. A missing option makes the result false, but the
		/// remaining options are still read. A present option with a null value takes a fallback.
		/// For Create, Compression and RaytraceView these fallbacks (true, 75, true) differ from
		/// the initializers (false, 90, false), so which one applies depends on whether the option
		/// exists.
		/// </summary>
		public bool ReadDefaults(CyDialogDefaultsEventArgs eventArgs) {
			bool readOk = true;
			CyConfigCategory categorySetting = eventArgs.ConfigCategory;

			if (categorySetting != null) {
				CyConfigOption option;
				// sizeuserdefined
				option = categorySetting.Options["SizeUserDefined"];
				if (option == null) readOk = false;
				else this.sizeUserDefined = option.Value == null ? false : (bool)option.Value;

				// imageheight
				option = categorySetting.Options["ImageHeight"];
				if (option == null) readOk = false;
				else this.imageHeight = option.Value == null ? 300 : (int)option.Value;

				// preserveaspectratio
				option = categorySetting.Options["PreserveAspectRatio"];
				if (option == null) readOk = false;
				else this.preserveAspectRatio = option.Value == null ? true : (bool)option.Value;

				// imagewidth
				option = categorySetting.Options["ImageWidth"];
				if (option == null) readOk = false;
				else this.imageWidth = option.Value == null ? 400 : (int)option.Value;

				// create
				option = categorySetting.Options["Create"];
				if (option == null) readOk = false;
				else this.create = option.Value == null ? true : (bool)option.Value;
				
				// compression
				
				option = categorySetting.Options["Compression"];
				if (option == null) readOk = false;
				else this.compression = option.Value == null ? 75 : (int)option.Value;
				
				// raytraceView
				
				option = categorySetting.Options["RaytraceView"];
				if (option == null) readOk = false;
				else this.raytraceView = option.Value == null ? true : (bool)option.Value;
				
				// imagetype
				option = categorySetting.Options["CurrentFileFormat"];
				// The stored name gets a leading dot and goes through GetFileFormat, which also
				// sets currentFileFormat. For example, "Png" becomes ".Png", is lower-cased to
				// ".png" and gives Png; an unknown name gives Bmp.
				if (option == null) readOk = false;
				else this.currentFileFormat = option.Value == null ? ImageFormat.Jpeg : 
					this.GetFileFormat("." + option.Value.ToString());
			}
			else {
				readOk = false;
			}

			return readOk;
		}

		/// <summary>
		/// Stores only size, aspect, size mode, Create, Compression, RaytraceView and the format
		/// name; colours, background mode, file name and the antialias flag are not written. An
		/// option the indexer returns as null is skipped. The result is PersistChanges' return
		/// value, or false when there is no category.
		/// </summary>
		public bool WriteDefaults(CyDialogDefaultsEventArgs eventArgs) {
			bool saveOk = true;
			CyConfigCategory categorySetting = eventArgs.ConfigCategory;
			if (categorySetting != null) {
				CyConfigOption option = null;
 
				// imageheight
				option = categorySetting.Options["ImageHeight", true];
				if (option != null) option.Value = this.imageHeight;
				// imagewidth
				option = categorySetting.Options["ImageWidth", true];
				if (option != null) option.Value = this.imageWidth;
				// preserveaspectratio
				option = categorySetting.Options["PreserveAspectRatio", true];
				if (option != null) option.Value = this.preserveAspectRatio;
				// sizeuserdefined
				option = categorySetting.Options["SizeUserDefined", true];
				if (option != null) option.Value = this.sizeUserDefined;
				// create
				option = categorySetting.Options["Create", true];
				if (option != null) option.Value = this.create;
				// compression
				option = categorySetting.Options["Compression", true];
				if (option != null) option.Value = this.compression;
				// raytraceView
				option = categorySetting.Options["RaytraceView", true];
				if (option != null) option.Value = this.raytraceView;
				// imagetype
				option = categorySetting.Options["CurrentFileFormat", true];
				// For the built-in formats ImageFormat.ToString gives the name, such as "Jpeg".
				// ReadDefaults turns that into ".jpeg" and so back into Jpeg.
				if (option != null) option.Value = this.currentFileFormat.ToString();
				saveOk = saveOk && categorySetting.Configuration.PersistChanges();
			}
			else {
				saveOk = false;
			}
			return saveOk;
		}

		#endregion

		#region additions of CyDialogPageCustomizer
		/// <summary>
		/// AddDialogPages adds exactly one page, so the customizer methods ignore pageIndex.
		/// </summary>
		public int PageCount {
			get {
				return 1;
			}
		}
		public void CustomizeText(int pageIndex, string text) {
			this.pageDialogText = text;
		}
		/// <summary>
		/// Does nothing: the list image is the fixed bitmap loaded in AddDialogPages.
		/// </summary>
		public void CustomizeImage(int pageIndex, System.Drawing.Image listImage, System.Drawing.Image treeImage) {
		}
		#endregion

		#region Cloning
		/// <summary>
		/// The copy runs the base copy constructor and then CopyValuesFrom.
		/// </summary>
		public override object Clone() {
			return new RenderSettings(this);
		}
		#endregion

		#region ISerializable Members
		/// <summary>
		/// Base data is written first. currentFileFormat, fileChecked, disableAntiAliasGroup and
		/// fileFormats are not stored.
		/// </summary>
		public override void GetObjectData(SerializationInfo info, StreamingContext context) {
			base.GetObjectData (info, context);
			info.AddValue("ImageHeight", this.imageHeight);
			info.AddValue("ImageWidth", this.imageWidth);
			info.AddValue("SizeUserDefined", this.sizeUserDefined);
			info.AddValue("FileName", this.fileName);
			info.AddValue("Create", this.create);
			info.AddValue("BackColor", this.backColor);
			info.AddValue("BottomColor", this.bottomColor);
			info.AddValue("HighColor", this.highColor);
			info.AddValue("LowColor", this.lowColor);
			info.AddValue("TopColor", this.topColor);
			info.AddValue("BackMode", this.backMode);
			info.AddValue("Compression", this.compression);
			info.AddValue("PreserveAspectRatio", this.preserveAspectRatio);
			info.AddValue("RaytraceView", this.raytraceView);
		}
		#endregion
		
		#region Internal methods

		/// <summary>
		/// Maps a dot-prefixed extension to a format, ignoring case, and stores the result in
		/// currentFileFormat as a side effect. ".tif" and ".tiff" give Tiff, ".jpg" and ".jpeg"
		/// give Jpeg, and anything else, including an extension without the dot, gives Bmp.
		/// </summary>
		public ImageFormat GetFileFormat(string extension) {
			switch(extension.ToLower()) {
				case ".bmp":
					return this.currentFileFormat = System.Drawing.Imaging.ImageFormat.Bmp;
				case ".jpg":
					return this.currentFileFormat = System.Drawing.Imaging.ImageFormat.Jpeg;
				case ".jpeg":
					return this.currentFileFormat = System.Drawing.Imaging.ImageFormat.Jpeg;
				case ".gif":
					return this.currentFileFormat = System.Drawing.Imaging.ImageFormat.Gif;
				case ".wmf":
					return this.currentFileFormat = System.Drawing.Imaging.ImageFormat.Wmf;
				case ".png":
					return this.currentFileFormat = System.Drawing.Imaging.ImageFormat.Png;
				case ".tif":
				case ".tiff":
					return this.currentFileFormat = System.Drawing.Imaging.ImageFormat.Tiff;

				default:
					return this.currentFileFormat = ImageFormat.Bmp;
			}
		}

		/// <summary>
		/// Public entry to FireUpdateDialog with a null argument, for callers outside this class.
		/// </summary>
		public void StartFireUpdateDialog() {
			this.FireUpdateDialog(null);
		}

		#endregion

		#region Public Properties
		public bool Create {
			get {
				return this.create;
			}
			set {
				this.create = value;
			}
		}
		public bool SizeUserDefined {
			get {
				return this.sizeUserDefined;
			}
			set {
				this.sizeUserDefined = value;
			}
		}

		public bool PreserveAspectRatio{
			get {
				return this.preserveAspectRatio;
			}
			set {
				this.preserveAspectRatio = value;
			}
		}

		public int ImageHeight {
			get {
				return this.imageHeight;
			}
			set {
				this.imageHeight = value;
			}
		}
		public int ImageWidth {
			get {
				return this.imageWidth;
			}
			set {
				this.imageWidth = value;
			}
		}

		public string FileName {
			get {
				return fileName;
			}
			// Removes every character listed by Path.GetInvalidPathChars; on Windows "a|b.png"
			// becomes "ab.png". It then fires a dialog update so a bound page can refresh.
			set {
				this.fileName = value;

				char[] invalidPathChars = Path.GetInvalidPathChars();
				foreach (char invalidPathChar in invalidPathChars) {
					if (this.fileName.Contains(invalidPathChar.ToString())) {
						this.fileName = this.fileName.Replace(invalidPathChar.ToString(), "");
					}
				}

				this.FireUpdateDialog(null);
			}
		}

		public ArrayList FileFormats {
			get {
				return fileFormats;
			}
			set {
				// Replaces the list reference itself. GetFileFormat does not consult this list.
				fileFormats = value;
			}
		}

		public ImageFormat CurrentFileFormat {
			get {
				return currentFileFormat;
			}
			set {
				currentFileFormat = value;
			}
		}

		public bool FileChecked {
			get {
				return fileChecked;
			}
			set {
				fileChecked = value;
			}
		}

		public Color4 BackColor
		{
			get
			{
				return this.backColor;
			}
			set
			{
				this.backColor  = value;
			}
		}
	
		public Color4 BottomColor
		{
			get
			{
				return this.bottomColor;
			}
			set
			{
				this.bottomColor  = value;
			}
		}

		public Color4 HighColor
		{
			get
			{
			return this.highColor;
			}
			set
			{
			this.highColor  = value;
			}
		}

		public Color4 LowColor
		{
			get
			{
			return this.lowColor;
			}
			set
			{
			this.lowColor  = value;
			}
		}

		public Color4 TopColor
		{
			get
			{
			return this.topColor;
			}
			set
			{
			this.topColor  = value;
			}
		}

		public	int Compression {
			get {
				return this.compression;
			}
			set {
				this.compression = value;
			}
		}

		public Cad.CyVisu.Public.BackgroundMode BackMode
		{
			get
			{
				return this.backMode;
			}
			set
			{
				this.backMode  = value;
			}
		}

		public bool DisableAntialiasGroup {
			get {
				return this.disableAntiAliasGroup;
			}
			set {
				this.disableAntiAliasGroup = value;
			}
		}


		public bool RaytraceView {
			get {
				return raytraceView;
			}
			set {
				raytraceView = value;
			}
		}

		#endregion
	}
}
