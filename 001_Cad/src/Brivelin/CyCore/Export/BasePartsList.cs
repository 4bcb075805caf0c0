/*
 * Keeps a parts list: a name, an id and an ordered list of PartsListItem entries merged by article
 * number. AddArticle and InsertPartsListData either add incoming quantities to an entry with the
 * same article number or append a stored copy numbered by its position, and RemoveArticle lowers
 * or drops an entry. Sum and Weight are recomputed from the items on each read. The item list is
 * readonly, so copying fills the destination's existing list instead of replacing it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Brivelin.CyUtil;
using Brivelin.CyUtil.Attributes;
using Brivelin.CyUtil.Collections;
using Brivelin.CyUtil.Serialization;

namespace Brivelin.CyCore.Export
{
	[Serializable()]
	[ClassVersion(6)]
	public class BasePartsList : ICloneable, ISerializable, ICopyable<BasePartsList>
	{
		#region structors

		public BasePartsList() {
			itemList = new BaseList<PartsListItem>();
		}

		/// <summary>
		/// The target list must exist before CopyValuesToBasePartsList runs, because it copies into
		/// destination.ItemList rather than assigning a new list.
		/// </summary>
		public BasePartsList(BasePartsList source) {
			itemList = new BaseList<PartsListItem>();
			source.CopyValuesToBasePartsList(this);
		}

		#region serialization

		protected BasePartsList(SerializationInfo info, StreamingContext context) {
			// A failing read is logged and swallowed, so the fields after the failing key stay
			// null, including itemList.
			try {
				this.name = info.GetString("Name");
				this.id = info.GetString("Id");
				this.itemList =
					info.GetValue("itemList", typeof (BaseList<PartsListItem>)) as BaseList<PartsListItem>;
			} catch (Exception ex) {
				Logging.Log(this, ex);
			}
		}

		#endregion serialization

		#endregion structors

		#region properties

		// Property itemList
		public BaseList<PartsListItem> ItemList {
			get { return this.itemList; }
		}

		public string ID {
			get { return this.id; }
			set { this.id = value; }
		}

		public string Name {
			get { return this.name; }
			set { this.name = value; }
		}

		public decimal Sum {
			get {
				decimal sum = 0.0M;
				foreach (PartsListItem item in itemList) {
					Decimal ad;
					// Each item price passes through a current-culture string and back to decimal.
					// If TryParse cannot read the string, ad is left at 0 and that item adds
					// nothing.
					Decimal.TryParse(item.Price.ToString(System.Globalization.CultureInfo.CurrentCulture), out ad);
					sum += ad;
				}
				// Decimal.Round with two places uses banker's rounding: 12.345 becomes 12.34 and
				// 12.355 becomes 12.36.
				return Decimal.Round(sum, 2);
			}
		}

		/// <summary>
		/// Sums each item's article weight times Amount, so the result follows the rounded-up unit
		/// count, not AmountNet.
		/// </summary>
		public double Weight {
			get {
				double Weight = 0.0;
				foreach (PartsListItem item in itemList) {
					Weight += item.Weight;
				}
				return Weight;
			}
		}

		#endregion properties

		#region methods

		/// <summary>
		/// Amount is the whole-unit count, AmountNet divided by UnitAmount and rounded up. With
		/// UnitAmount 5, adding 3 and then 4 gives AmountNet 7 and Amount Ceiling(1.4) = 2.
		/// </summary>
		public void AddArticle(BaseArticle article, double amountNet = 1.0d, bool isAdditional = false) {
			for (int i = 0; i < itemList.Count; i++) {
				var listItem = itemList[i];
				if (listItem.ArticleNumber == article.ArticleNumber) {
					listItem.AmountNet += amountNet;
					listItem.Amount = Math.Ceiling(listItem.AmountNet / listItem.UnitAmount);
					return;
				}
			}
			// With no match, PartsListItem(article) sets Amount to 1, which is overwritten just
			// below. The insert call then finds no match either and stores a copy.
			PartsListItem newItem = new PartsListItem(article);
			newItem.AmountNet = amountNet;
			newItem.Amount = Math.Ceiling(newItem.AmountNet / newItem.UnitAmount);
			InsertPartsListData(newItem, isAdditional);
		}

		/// <summary>
		/// Only the first matching entry is handled. Its Amount drops by one while above 1,
		/// otherwise the entry is removed; AmountNet is left unchanged.
		/// </summary>
		public void RemoveArticle(String articleId) {
			for (int i = 0; i < itemList.Count; i++) {
				PartsListItem listItem = itemList[i];
				if (listItem.ArticleNumber == articleId) {
					if (listItem.Amount > 1) {
						listItem.Amount--;
					} else {
						itemList.Remove(listItem);
					}
					return;
				}
			}
		}

		public void InsertPartsListData(PartsListItem newItem) {
			InsertPartsListData(newItem, false);
		}

		/// <summary>
		/// Merges into an existing item with the same article number. Otherwise a copy is stored,
		/// and Position is set on the stored copy.
		/// </summary>
		public void InsertPartsListData(PartsListItem newItem, bool isAdditional) {
			for (int i = 0; i < itemList.Count; i++) {
				PartsListItem listItem = itemList[i];
				if (listItem.ArticleNumber == newItem.ArticleNumber) {
					// Unlike AddArticle, Amount is added as given and not recomputed from
					// AmountNet, so 2 + 1 gives 3 whatever the unit amount.
					listItem.Amount += newItem.Amount;
					listItem.AmountNet += newItem.AmountNet;
					return;
				}
			}
			PartsListItem storedItem = new PartsListItem(newItem);
			itemList.Add(storedItem);
			// Set after Add, so positions are 1-based and the first stored item gets 1.
			storedItem.Position = itemList.Count;
		}

		#endregion methods

		#region serialization

		/// <summary>
		/// These three keys are read back without presence checks, so all of them must be written.
		/// </summary>
		public virtual void GetObjectData(SerializationInfo info, StreamingContext context) {
			info.AddValue("Name", this.name);
			info.AddValue("Id", this.id);
			info.AddValue("itemList", this.itemList);
		}

		#endregion serialization

		private const int currentVersion = 6;

		private readonly BaseList<PartsListItem> itemList;

		private string id;

		private string name;

		#region interfaces

		#region ICopyable

		public virtual void CopyValuesTo(BasePartsList destination) {
			if (destination == null) {
				throw new BaseArgumentNullException("destination");
			}
			if (destination == this) {
				return;
			}
			// Call method to copy values
			this.CopyValuesToBasePartsList(destination);
		}

		public virtual void CopyValuesFrom(BasePartsList source) {
			if (source == null) {
				throw new BaseArgumentNullException("source");
			}
			if (source == this) {
				return;
			}
			// Call method to copy values
			source.CopyValuesTo(this);
		}

		private void CopyValuesToBasePartsList(BasePartsList destination) {
			this.itemList.CopyValuesTo(destination.ItemList);
			destination.name = this.name;
			destination.id = this.id;
		}

		#endregion ICopyable

		#region ICloneable

		public virtual object Clone() {
			return new BasePartsList();
		}

		#endregion ICloneable

		#endregion interfaces
	}
}
