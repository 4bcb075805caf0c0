/*
 * Represents one line of a parts list: a reference to a BaseArticle plus quantity, net quantity,
 * discount, info text, position and an owning Guid. Price, weight, names and unit data are derived
 * on each read from the article and the stored Amount, so changing the article changes the line.
 * Serialization writes every field including parentGuid. CopyValuesTo copies all fields except the
 * readonly parentGuid, which only the constructors set, and it shares the article by reference.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using Brivelin.CyUtil;
using Brivelin.CyUtil.Attributes;
using Brivelin.CyUtil.Serialization;

namespace Brivelin.CyCore.Export
{
	[Serializable()]
	[ClassVersion(104)]
	public class PartsListItem : ICloneable, ISerializable, ICopyable<PartsListItem>
	{
		#region structors

		/// <summary>
		/// AmountNet is read only when Util.GetCurrentClassVersion reports above 102 for this type.
		/// On a failing read the exception is logged, infoText becomes empty, and the fields after
		/// the failing key keep their defaults.
		/// </summary>
		public PartsListItem(SerializationInfo info, StreamingContext context) {
			try /* Deserialize all information */ {
				this.article = (BaseArticle) info.GetValue("Article", typeof (BaseArticle));
				this.parentGuid = (Guid) info.GetValue("PlantGuid", typeof (Guid));
				this.infoText = info.GetString("InfoText");
				this.pos = info.GetInt32("Pos");
				this.amount = info.GetDouble("Amount");
				this.discount = info.GetDouble("Discount");
				if (Util.GetCurrentClassVersion(this.GetType().FullName) > 102) {
					this.amountNet = info.GetDouble("AmountNet");
				}
			} catch (Exception ex) {
				this.infoText = string.Empty;
				Logging.Log(this, ex);
			}
		}

		public PartsListItem(BaseArticle article, Guid parentGuid) : this(article) {
			this.parentGuid = parentGuid;
		}

		public PartsListItem(BaseArticle article) {
			this.article = article;
			this.Amount = 1;
			this.discount = 0.0;
		}

		/// <summary>
		/// parentGuid is readonly, so it must be set here; CopyValuesToPartsListItem cannot assign
		/// it and does not carry it to an existing item.
		/// </summary>
		public PartsListItem(PartsListItem source) {
			this.parentGuid = source.parentGuid;
			source.CopyValuesToPartsListItem(this);
		}

		#endregion structors

		#region properties

		/// <summary>
		/// Returns null when there is no article. BasePartsList compares these values with ==, so
		/// two items without an article match each other.
		/// </summary>
		public String ArticleNumber {
			get {
				if (this.article == null) {
					return null;
				}
				return this.article.ArticleNumber;
			}
		}

		public String ArticleName {
			get {
				if (article == null) {
					return string.Empty;
				}
				return this.article.ArticleName;
			}
		}

		public Double Amount {
			get { return this.amount; }
			set { this.amount = value; }
		}

		/// <summary>
		/// Falls back to 1 without an article, so Ceiling(AmountNet / UnitAmount) still yields a
		/// count.
		/// </summary>
		public double UnitAmount {
			get {
				if (this.article != null) {
					return this.article.UnitAmount;
				}
				return 1;
			}
		}

		public UnitType UnitType {
			get { return this.article.UnitType; }
		}

		public Double Price {
			get {
				if (this.article == null || this.article.Price < 0) {
					return 0;
				}
				// Line total is unit price times Amount times (1 - discount); price 10, Amount 3
				// and discount 0.1 give 27.
				return this.article.Price * this.amount * (1.0d - this.discount);
			}
		}

		public String DisplayPrice {
			get { return String.Format("{0:C}", this.article.Price); }
		}

		public double SinglePrice {
			get { return this.article.Price; }
		}

		public Double Discount {
			get { return this.discount; }
			set { this.discount = value; }
		}

		public String InfoText {
			get { return this.infoText; }
			set { this.infoText = value; }
		}

		public Int32 Position {
			get { return this.pos; }
			set { this.pos = value; }
		}

		public double Weight {
			get {
				Double weight = this.article.Weight * this.amount;
				return weight;
			}
		}

		public Double AmountNet {
			get { return this.amountNet; }
			set { this.amountNet = value; }
		}

		public string UnitTypeShortText {
			get {
				if (this.article != null) {
					// The resource key is "UnitTypeShort" followed by the enum member's name from
					// ToString.
					return ResourceHelper.GetString("UnitTypeShort" + this.article.UnitType);
				}
				return string.Empty;
			}
		}

		public string Description {
			get { return article.Description; }
		}

		[Browsable(false)]
		public BaseArticle Article {
			get { return this.article; }
		}

		#endregion

		#region fields

		private BaseArticle article;

		private double amount;

		private double discount;

		private readonly Guid parentGuid;

		private string infoText;

		private Int32 pos;

		private double amountNet;

		private const int currentVersion = 104;

		#endregion fields

		#region serialization

		public virtual void GetObjectData(SerializationInfo info, StreamingContext context) {
			info.AddValue("Amount", this.amount);
			info.AddValue("Article", this.article);
			info.AddValue("Discount", this.discount);
			info.AddValue("PlantGuid", this.parentGuid);
			info.AddValue("InfoText", this.infoText);
			info.AddValue("Pos", this.pos);
			info.AddValue("AmountNet", this.amountNet);
		}

		#endregion serialization

		#region interfaces

		#region ICopyable

		public virtual void CopyValuesTo(PartsListItem destination) {
			if (destination == null) {
				throw new BaseArgumentNullException("destination");
			}
			if (destination == this) {
				return;
			}
			// Call method to copy values
			this.CopyValuesToPartsListItem(destination);
		}

		public virtual void CopyValuesFrom(PartsListItem source) {
			if (source == null) {
				throw new BaseArgumentNullException("source");
			}
			if (source == this) {
				return;
			}
			// Call method to copy values
			source.CopyValuesTo(this);
		}

		private void CopyValuesToPartsListItem(PartsListItem a) {
			a.amount = this.amount;
			// The article is shared, not cloned, so both items see later changes to it.
			a.article = this.article;
			a.infoText = this.infoText;
			a.discount = this.discount;
			a.pos = this.pos;
			a.amountNet = this.amountNet;
		}

		#endregion ICopyable

		#region IEquatable

		public virtual bool Equals(PartsListItem other) {
			if (other == null) {
				return false;
			}
			if (this == other) {
				return true;
			}
			// Amount may differ by less than 1e-05; price, discount, Guid, names and info text
			// must match exactly.
			if (Math.Abs(other.amount - this.amount) < 1e-05 &&
				other.article.Price.Equals(this.article.Price) &&
				other.discount.Equals(this.discount) &&
				Equals(other.article.ArticleName, this.article.ArticleName) &&
				Equals(other.article.ArticleNumber, this.article.ArticleNumber) &&
				other.parentGuid.Equals(this.parentGuid) &&
				Equals(other.infoText, this.infoText)) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// XORs the hashes of Amount, Discount, parentGuid and InfoText, using 0 for a null
		/// InfoText.
		/// </summary>
		public override int GetHashCode() {
			return this.Amount.GetHashCode() ^ this.Discount.GetHashCode() ^ this.parentGuid.GetHashCode() ^
					(this.InfoText != null ? this.InfoText.GetHashCode() : 0);
		}

		#endregion IEquatable

		#region ICloneable

		/// <summary>
		/// Uses the copy constructor, so the clone keeps parentGuid and shares the article.
		/// </summary>
		public virtual object Clone() {
			return new PartsListItem(this);
		}

		#endregion ICloneable

		#endregion interfaces
	}
}
