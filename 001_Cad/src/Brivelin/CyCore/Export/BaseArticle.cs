/*
 * Holds the catalogue data of one article (number, name, price, unit, weight, dimensions and file
 * references) and moves it between instances by serialization, a copy constructor and
 * CopyValuesTo/CopyValuesFrom. GetObjectData writes each field under a fixed key, and the
 * protected deserialization constructor reads the same keys back, so a key renamed on one side
 * must be renamed on the other. Subclasses supply Clone and may override the three dimension
 * properties. Both copy paths build a new Paths list rather than sharing the source's list.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Brivelin.CyUtil;
using Brivelin.CyUtil.Attributes;
using Brivelin.CyUtil.Collections;
using Brivelin.CyUtil.Serialization;

namespace Brivelin.CyCore.Export
{

	[Serializable()]
	[ClassVersion(5)]
	public abstract class BaseArticle : ISerializable, ICloneable, ICopyable<BaseArticle>
	{
		#region structors

		#region serialization

		/// <summary>
		/// Reads fields in the same order they are written. A missing key is skipped and its field
		/// keeps its default; a stored value that cannot be read is passed on.
		/// </summary>
		protected BaseArticle(SerializationInfo info, StreamingContext context) {
			// Field initializers (articleNumber empty, unitAmount 1) run before this body, so an
			// absent "ASrticleNumber" or "UnitAmount" key leaves those values rather than null or
			// 0.
			if (HasKey(info, "sceneObjectFile")) this.sceneObjectFile = info.GetString("sceneObjectFile");
			if (HasKey(info, "ASrticleNumber")) this.articleNumber = info.GetString("ASrticleNumber");
			if (HasKey(info, "ArticleName")) this.articleName = info.GetString("ArticleName");
			if (HasKey(info, "Price")) this.price = info.GetDouble("Price");
			if (HasKey(info, "UnitType")) this.unitType = (UnitType) info.GetValue("UnitType", typeof (UnitType));
			if (HasKey(info, "Discountable")) this.discountable = info.GetBoolean("Discountable");
			if (HasKey(info, "Info")) this.info = info.GetString("Info");
			if (HasKey(info, "Weight")) this.weight = info.GetDouble("Weight");
			if (HasKey(info, "UnitAmount")) this.unitAmount = info.GetDouble("UnitAmount");
			// Paths is the only field with an explicit fallback. No key gives a new empty list,
			// while a stored value that is not a BaseList<String> gives null through the as-cast.
			this.paths = HasKey(info, "Paths") ?
				info.GetValue("Paths", typeof (BaseList<String>)) as BaseList<String> : new BaseList<String>();
			if (HasKey(info, "Description")) this.description = info.GetString("Description");
			if (HasKey(info, "Height")) this.height = info.GetDouble("Height");
			// The depth field is stored under the key "Width", matching GetObjectData, so the two
			// sides must change together.
			if (HasKey(info, "Width")) this.depth = info.GetDouble("Width");
			if (HasKey(info, "Length")) this.length = info.GetDouble("Length");
			if (HasKey(info, "imageFile")) this.imageFile = info.GetString("imageFile");
		}

		/// <summary>
		/// Get methods on SerializationInfo throw for an absent name, and there is no name test, so
		/// this scans every entry; each of the fields checked costs one pass over all entries.
		/// </summary>
		private static bool HasKey(SerializationInfo info, string name) {
			foreach (SerializationEntry entry in info)
				if (entry.Name == name)
					return true;
			return false;
		}

		#endregion serialization

		/// <summary>
		/// Strings are assigned directly because they are immutable, while Paths gets a new list
		/// with the same entries so later edits to one article's list do not show in the other.
		/// </summary>
		protected BaseArticle(BaseArticle a) {
			this.sceneObjectFile = a.sceneObjectFile;
			this.articleNumber = a.articleNumber;
			this.articleName = a.articleName;
			this.price = a.price;
			this.unitType = a.unitType;
			this.info = a.info;
			this.unitAmount = a.unitAmount;
			this.discountable = a.discountable;
			this.weight = a.weight;
			this.description = a.description;
			this.paths = new BaseList<String>(a.paths);
			this.height = a.height;
			this.depth = a.depth;
			this.length = a.length;
			this.imageFile = a.imageFile;
		}

		/// <summary>
		/// Only Paths needs setting here; the other fields keep their initializers or type
		/// defaults.
		/// </summary>
		protected BaseArticle() {
			this.paths = new BaseList<string>();
		}

		#endregion structors

		#region properties

		public String ArticleName {
			get { return this.articleName; }
			set { this.articleName = value; }
		}

		public string ArticleNumber {
			get { return this.articleNumber; }
			set { this.articleNumber = value; }
		}

		public BaseList<string> Paths {
			get { return this.paths; }
			set { this.paths = value; }
		}

		public String SceneObjectFile {
			get { return this.sceneObjectFile; }
			set { this.sceneObjectFile = value; }
		}

		/// <summary>
		/// A negative stored price reads as 0, so -5 returns 0. The setter stores negatives
		/// unchanged, so the field itself can still be negative.
		/// </summary>
		public Double Price {
			get {
				if (this.price >= 0) {
					return this.price;
				}
				return 0;
			}
			set { this.price = value; }
		}

		/// <summary>
		/// Formats with the current culture's "C" currency format and treats a negative price as 0,
		/// the same way as Price.
		/// </summary>
		public string DisplayPrice {
			get {
				if (this.price >= 0) {
					return this.price.ToString("C");
				}
				return 0.ToString("C");
			}
		}

		public UnitType UnitType {
			get { return this.unitType; }
			set { this.unitType = value; }
		}

		public double UnitAmount {
			get { return this.unitAmount; }
			set { this.unitAmount = value; }
		}

		public string Info {
			get { return this.info; }
			set { this.info = value; }
		}

		public Boolean Discountable {
			get { return this.discountable; }
			set { this.discountable = value; }
		}

		public double Weight {
			get { return this.weight; }
			set { this.weight = value; }
		}

		public string Description {
			get { return this.description; }
			set { this.description = value; }
		}

		/// <summary>
		/// Virtual so that subclasses can derive dimensions differently; copy and serialization
		/// code reads the fields directly, not these properties.
		/// </summary>
		public virtual double Height {
			get { return this.height; }
			set { this.height = value; }
		}

		public virtual double Depth {
			get { return this.depth; }
			set { this.depth = value; }
		}

		public virtual double Length {
			get { return this.length; }
			set { this.length = value; }
		}

		public String ImageFile {
			get { return this.imageFile; }
			set { this.imageFile = value; }
		}

		#endregion

		#region fields

		protected String articleNumber = string.Empty;

		protected String sceneObjectFile;

		protected String articleName;

		protected Double price;

		protected UnitType unitType;

		protected String info;

		/// <summary>
		/// Written under "CurrentVersion" by GetObjectData and equal to the ClassVersion attribute
		/// (5); the deserialization constructor does not read it back.
		/// </summary>
		private const int currentVersion = 5;

		protected Double unitAmount = 1;

		protected bool discountable;

		protected double weight;


		protected BaseList<String> paths;
		protected string description;

		protected double height;

		protected double depth;

		protected double length;

		protected string imageFile;

		#endregion fields

		#region serialization

		/// <summary>
		/// An override that skips this call leaves the base fields at their defaults when read
		/// back, because the reading constructor tolerates missing keys.
		/// </summary>
		public virtual void GetObjectData(SerializationInfo sInfo, StreamingContext context) {
			sInfo.AddValue("sceneObjectFile", this.sceneObjectFile);
			sInfo.AddValue("ASrticleNumber", this.articleNumber);
			sInfo.AddValue("ArticleName", this.articleName);
			sInfo.AddValue("Price", this.price);
			sInfo.AddValue("UnitType", this.unitType);
			sInfo.AddValue("Discountable", this.discountable);
			sInfo.AddValue("Info", this.info);
			sInfo.AddValue("CurrentVersion", currentVersion);
			sInfo.AddValue("Weight", this.weight);
			sInfo.AddValue("UnitAmount", this.unitAmount);
			sInfo.AddValue("Paths", this.paths);
			sInfo.AddValue("Description", this.description);
			sInfo.AddValue("Height", this.height);
			sInfo.AddValue("Width", this.depth);
			sInfo.AddValue("Length", this.length);
			sInfo.AddValue("imageFile", this.imageFile);
		}

		#endregion serialization

		#region interfaces

		#region ICopyable

		/// <summary>
		/// Copies only the base fields, so a subclass that overrides this must add its own fields.
		/// </summary>
		public virtual void CopyValuesTo(BaseArticle destination) {
			if (destination == null) {
				throw new BaseArgumentNullException("destination");
			}
			if (destination == this) {
				return;
			}
			// Copy values from BaseArticle
			this.CopyValuesToBaseArticle(destination);
		}

		/// <summary>
		/// Delegates to source.CopyValuesTo so that an override in the source's own type decides
		/// what is copied.
		/// </summary>
		public virtual void CopyValuesFrom(BaseArticle source) {
			if (source == null) {
				throw new BaseArgumentNullException("source");
			}
			if (source == this) {
				return;
			}
			// Call source's copy method
			source.CopyValuesTo(this);
		}

		/// <summary>
		/// Assigns the destination's protected fields directly, which bypasses the Price setter and
		/// the virtual dimension properties.
		/// </summary>
		private void CopyValuesToBaseArticle(BaseArticle a) {
			a.sceneObjectFile = this.sceneObjectFile;
			a.articleNumber = this.articleNumber;
			a.articleName = this.articleName;
			a.price = this.price;
			a.unitType = this.unitType;
			a.unitAmount = this.unitAmount;
			a.info = this.info;
			a.discountable = this.discountable;
			a.weight = this.weight;
			// Like the copy constructor, the destination gets its own Paths list.
			a.paths = this.paths == null ? null : new BaseList<String>(this.paths);
			a.description = this.description;
			a.height = this.height;
			a.depth = this.depth;
			a.length = this.length;
			a.imageFile = imageFile;
		}

		#endregion ICopyable

		#region ICloneable

		public abstract object Clone();

		#endregion ICloneable

		#endregion interfaces
	}
}
