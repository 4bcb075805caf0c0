using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security.Permissions;

using Cad.CyUtil;
using Cad.CyUtil.Attributes;
using Cad.CyUtil.Collections;
using Cad.CyUtil.Serialization;

namespace Cad.CyCore.Export
{
	/// <summary>
	/// Base class holding lists of parts to export.
	/// </summary>
	[Serializable, ClassVersion(BasePartsList.CLASS_VERSION)]
	public class BasePartsList : ICloneable, ISerializable, ICopyable<BasePartsList>
	{
		#region constructors

		/// <overloads>Constructor</overloads>
		/// <summary>
		/// Constructor that sets all properties to standard values.
		/// </summary>
		public BasePartsList()
		{
			// The list is created here and is readonly, so ItemList is never null after default
			// construction.
			itemList = new BaseList<PartsListItem>();
		}
		
		/// <summary>
		/// Constructor that initializes this object using all properties of another one.
		/// </summary>
		/// <param name="source">Object supplying the data requested.</param>
		public BasePartsList(BasePartsList source)
		{
			// The list must exist before CopyDataTo runs, because CopyDataTo copies the items into
			// destination.ItemList rather than replacing it.
			itemList = new BaseList<PartsListItem>();
			source.CopyDataTo(this);
		}
		
		/// <summary>
		/// Constructor used by serialization.
		/// </summary>
		/// <param name="info">Serialization information.</param>
		/// <param name="context">Streaming context.</param>
		protected BasePartsList(SerializationInfo info, StreamingContext context)
		{
			// Exceptions are logged, not rethrown. Fields not reached before a failure keep their
			// defaults, and the list may then be null.
			try
			{
				name = info.GetString("Name");
				id = info.GetString("Id");
				
				// The key names read here must match those written in GetObjectData.
				itemList = info.GetValue("itemList", typeof(BaseList<PartsListItem>)) as BaseList<PartsListItem>;
			}
			catch(Exception exc)
			{
				Logging.Log(this, exc);
			}
		}

		#endregion constructors

		#region properties

		/// <summary>
		/// List containing all parts to export.
		/// </summary>
		public BaseList<PartsListItem> ItemList
		{
			get { return itemList; }
		}

		/// <summary>
		/// Id of the parts list.
		/// </summary>
		public string ID
		{
			set { id = value; }
			get { return id; }
		}

		/// <summary>
		/// Name of the parts list.
		/// </summary>
		public string Name
		{
			set { name = value; }
			get { return name; }
		}

		/// <summary>
		/// The sum of all prices.
		/// </summary>
		public decimal Sum
		{
			get
			{
				decimal sum = (decimal)0;

				foreach (PartsListItem item in itemList)
				{
					decimal single;
					// The price is formatted and parsed back with the current culture. A value
					// that fails to parse adds 0.
					decimal.TryParse(item.Price.ToString(CultureInfo.CurrentCulture), out single);
					sum += single;
				}

				// decimal.Round rounds half to even. For example, 12.345 + 3.1 = 15.445 becomes
				// 15.44, not 15.45.
				return decimal.Round(sum, 2);
			}
		}

		/// <summary>
		/// The sum of all weights.
		/// </summary>
		public double Weight
		{
			get
			{
				double weight = 0.0;
				foreach (PartsListItem item in itemList)
				{
					// Item weights are already multiplied by their amounts, and the total is not
					// rounded.
					weight += item.Weight;
				}
				return weight;
			}
		}

		#endregion properties

		#region methods

		/// <summary>
		/// Add a single part/article to the list.
		/// </summary>
		/// <param name="article">Article to add.</param>
		/// <param name="amountNet">Net amount of the article.</param>
		/// <param name="isAdditional">Defines if the article is an additional (true) or a standard part(false).</param>
		public void AddArticle(BaseArticle article, double amountNet = 1.0, bool isAdditional = false)
		{
			// Items are matched by article number. On a match, isAdditional has no effect and only
			// the amounts change.
			for (int i = 0; i < this.itemList.Count; i++)
			{
				PartsListItem item = this.itemList[i];
				if (item.ArticleNumber == article.ArticleNumber)
				{
				    item.AmountNet += amountNet;
					// Amount is the whole number of units needed to cover the net amount. For
					// example, AmountNet 6 with UnitAmount 2.5 gives Amount 3.
					item.Amount = Math.Ceiling(item.AmountNet/item.UnitAmount);

					return;
				}
			}

			// a new one has to be inserted

			PartsListItem newItem = new PartsListItem(article);

		    newItem.AmountNet = amountNet;
            newItem.Amount = Math.Ceiling(newItem.AmountNet / newItem.UnitAmount);
			
            // InsertPartsListData stores a copy of newItem, so later changes to newItem do not
            // reach the list.
            InsertPartsListData(newItem, isAdditional);
		}

		/// <summary>
		/// Removes an item from the parts list by its article number.
		/// </summary>
		/// <param name="articleId">Article number of the item to remove.</param>
		public void RemoveArticle(string articleId)
		{
			for(int i = 0; i < this.ItemList.Count; ++i)
			{
				PartsListItem item = this.itemList[i];
				if(item.ArticleNumber == articleId)
				{
					// Only the first item with this number is touched. Amount drops by one while
					// AmountNet stays unchanged, and the item is removed once Amount is 1 or less.
					if(item.Amount > 1)
					{
						item.Amount--;
					}
					else
					{
						this.ItemList.Remove(item);
					}
					return;
				}
			}
		}

		/// <summary>
		/// Inserts an article number into the list.
		/// </summary>
		/// <remarks>Listitem with the same number is increasing in amount.
		/// Other inserted, pos. is set automatically. If the item exists already it's just increasing in amount otherwise it is added to the list</remarks>
		/// <param name="newItem">List item to insert.</param>
		public void InsertPartsListData(PartsListItem newItem)
		{
			InsertPartsListData(newItem, false);
		}

		/// <summary>
		/// Inserts an article number into the list.
		/// </summary>
		/// <remarks>Listitem with the same number is increasing in amount.
		/// Other inserted, pos. is set automatically. If the item exists already it's just increasing in amount otherwise it is added to the list</remarks>
		/// <param name="newItem">List item to insert.</param>
		/// <param name="isAdditional">Defines if the relevant item is additional part (true) or a standard one (false).</param>
		public void InsertPartsListData(PartsListItem newItem, bool isAdditional)
		{
			for (int i = 0; i < this.itemList.Count; i++)
			{
				PartsListItem item = this.itemList[i];
                if (item.ArticleNumber == newItem.ArticleNumber)
				{
					// Amounts are added as given and are not rounded again. For example, Amount 3
					// merged with 2 gives 5.
					item.Amount += newItem.Amount;
					item.AmountNet += newItem.AmountNet;
					return;
				}

			}
			PartsListItem storedItem = new PartsListItem(newItem);
			itemList.Add(storedItem);
			// Positions are 1-based: the first item added gets 1.
			storedItem.Position = itemList.Count;
			newItem.Position = itemList.Count;
		}

		#endregion methods

		#region interface ISerializable

		/// <summary>
		/// Implementation of the ISerializable interface.
		/// </summary>
		/// <param name="info">The SerializationInfo.</param>
		/// <param name="context">The StreamingContext.</param>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("Name", name);
			info.AddValue("Id", id);

			// Keys must match the serialization constructor: "Name", "Id" and "itemList".
			info.AddValue("itemList", itemList);
			
		}

		#endregion interface ISerializable

		#region interface ICopyable<BasePartsList>

		/// <summary>
		/// Copy all instance values to another object.
		/// </summary>
		/// <param name="destination">Reference to the destination instance to copy values to.</param>
		public virtual void CopyValuesTo(BasePartsList destination)
		{
			if(destination == null)
			{
				throw new BaseArgumentNullException("destination");
			}

			// A self-copy returns early, so the list is never copied onto itself.
			if(destination == this)
			{
				return;
			}

			CopyDataTo(destination);
		}

		/// <summary>
		/// Copy all instance values from another object.
		/// </summary>
		/// <param name="source">Reference to the source instance to copy values from.</param>
		public virtual void CopyValuesFrom(BasePartsList source)
		{
			if(source == null)
			{
				throw new BaseArgumentNullException("source");
			}

			if(source == this)
			{
				return;
			}

			source.CopyValuesTo(this);
		}

		/// <summary>
		/// Copy all instance values... internal use only.
		/// </summary>
		/// <param name="destination">Reference to the destination instance to copy values to.</param>
		private void CopyDataTo(BasePartsList destination)
		{
			itemList.CopyValuesTo(destination.ItemList);
			destination.name = name;
			destination.id = id;
		}

		#endregion interface ICopyable

		#region interface IClonable

		/// <summary>
		/// Clone this instance.
		/// </summary>
		public virtual object Clone()
		{
			// This always creates a BasePartsList, so a subclass must override Clone to keep its
			// own type and fields.
			BasePartsList dest = new BasePartsList();
			this.CopyValuesTo(dest);
			return dest;
		}

		#endregion

		#region private properties

		private readonly BaseList<PartsListItem> itemList;
        private string id;
        private string name;

		/// <summary>
		/// Version of the class.
		/// </summary>
		private const int CLASS_VERSION = 6;

		#endregion private properties
	}
}
