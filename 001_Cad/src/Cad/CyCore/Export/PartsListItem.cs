using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Security.Permissions;

using Cad.CyUtil;
using Cad.CyUtil.Attributes;
using Cad.CyUtil.Collections;
using Cad.CyUtil.Serialization;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Export
{
	/// <summary>
	/// Class containing the basic properties of an PartsList
	/// </summary>
	[Serializable, ClassVersion(104)]
	public class PartsListItem : ICloneable, ISerializable, ICopyable<PartsListItem>
	{	
		#region constructors

		/// <summary>
		/// Constructor used by serialisation.
		/// </summary>
		/// <param name="info">SerializationInfo.</param>
		/// <param name="context">StreamingContext.</param>
		public PartsListItem(SerializationInfo info, StreamingContext context)
		{
			// If reading fails, infoText is reset to empty and the exception is logged. Fields
			// read before the failure keep their values.
			try
			{
				//BaseArticle
				article = (BaseArticle)info.GetValue("Article", typeof(BaseArticle));

				//Parent entity
				m_parentGuid = (Guid)info.GetValue("PlantGuid", typeof(Guid));

				//Infotext
				infoText = info.GetString("InfoText");

				//Position
				pos = info.GetInt32("Pos");

				amount = info.GetDouble("Amount");

				discount = info.GetDouble("Discount");

				// AmountNet is read only when the version reported for this type is above 102.
				// Otherwise it stays 0.
				if (Util.GetCurrentClassVersion(GetType().FullName) > 102)
				{
					amountNet = info.GetDouble("AmountNet");
				}
			}
			catch (Exception exc)
			{
				infoText = String.Empty;
				Logging.Log(this, exc);
			}
		}

		/// <summary>
		/// Constructor, Article and parent SubPlant GUID required.
		/// </summary>
		/// <param name="article">Reference to the article the PartsListItem is based on.</param>
		/// <param name="parentGuid">Guid of the PartsList this item belongs to.</param>
		public PartsListItem(BaseArticle article, Guid parentGuid) : this(article)
		{
			// m_parentGuid is readonly, so it can be set only in constructors.
			m_parentGuid = parentGuid;
		}

		/// <summary>
		/// Constructor, Article required.
		/// </summary>
		/// <param name="article"></param>
		public PartsListItem(BaseArticle article)
		{
			this.article = article;
			// A new item starts with Amount 1 and AmountNet 0 until the caller sets them.
			Amount = 1.0;
			discount = 0;
		}

		/// <summary>
		/// Copy ctor.
		/// </summary>
		/// <param name="source">Source PartsListItem.</param>
		public PartsListItem(PartsListItem source)
		{
			// The parent Guid is copied here because CopyDataTo cannot assign the readonly field.
			m_parentGuid = source.m_parentGuid;
			source.CopyDataTo(this);
		}

		#endregion constructors

		#region properties

		/// <summary>
		/// The Article Number of the article itself.
		/// </summary>
		public string ArticleNumber
		{
			get
			{
				// Without an article the number is null, so two article-less items match each
				// other by number in the list's merge logic.
				if (article == null) return null;
				return article.ArticleNumber;
			}
		}

		/// <summary>
		/// The description of the article itself.
		/// </summary>
		public string ArticleName
		{
			get
			{
				if (article == null) return string.Empty;
				return article.ArticleName;
			}
		}
		
		/// <summary>
		/// The amount (prefered count) of the article itself.
		/// </summary>
		public double Amount
		{
			get{return amount;}
			set{amount = value;}
		} 

		/// <summary>
		/// The amount of the article itself.
		/// </summary>
		public double UnitAmount
		{
			get 
			{
                if (article != null)
                {
                    return article.UnitAmount;
                }
			    // Without an article, one unit equals one, so Amount becomes the ceiling of
			    // AmountNet.
			    return 1;
			}
		} 

		/// <summary>
		/// The type of unit of the Article
		/// </summary>
		public UnitType UnitType
		{
			// UnitType, DisplayPrice, SinglePrice, Weight and Description all require an article;
			// they read it without a null check.
			get {return article.UnitType;}
		}

		/// <summary>
		/// The Price computed from Amount and Article's Single Price (without VAT,...).
		/// </summary>
		public double Price
		{
			get
			{
				if (article == null || article.Price < 0)
				{
					return 0;
				}

				// The discount is a fraction, not a percentage. For example, price 10, amount 3
				// and discount 0.1 give 27. A negative article price yields 0.
				return article.Price * amount * (1 - discount);
			}
		} 

		/// <summary>
		/// The Article's Price in the current format for displaying.
		/// </summary>
		public string DisplayPrice
		{
			get
			{
				// Formatted as currency in the current culture.
				return String.Format("{0:C}", article.Price);
			}
		}

		/// <summary>
		/// Related article's single price.
		/// </summary>
		public double SinglePrice
		{
			get
			{
				return article.Price;
			}
		}

		/// <summary>
		/// The discount in percent.
		/// </summary>
		public double Discount
		{
			get { return discount; }
			set { discount = value; }
		} 

		/// <summary>
		/// The Info text.
		/// </summary>
		public string InfoText
		{
			get { return infoText; }
			set { infoText = value; }
		}

		/// <summary>
		/// The Position in the partsList.
		/// </summary>
		public int Position
		{
			get	{	return pos;}
			set	{	pos = value;}
		}

		/// <summary>
		/// The weight.
		/// </summary>
		public double Weight
		{
			get {return article.Weight * amount;}
		}

		/// <summary>
		/// Net amount of the article.
		/// </summary>
		public double AmountNet
		{
			get { return amountNet; }
			set { amountNet = value; }
		}

		/// <summary>
		/// Returns the shortcut of the related unit type giving a clear information about the related volume etc.
		/// </summary>
		public string UnitTypeShortText
		{
			get 
			{
				if(article != null)
				{
					// The resource key is "UnitTypeShort" followed by the enum name of the unit
					// type.
					return ResourceHelper.GetString("UnitTypeShort" + article.UnitType);
				}
				return string.Empty;
			}	
		}

		
		/// <summary>
		///  Full description of the article.
		/// </summary>
		public string Description
		{
			get { return article.Description; }
		}

		#endregion properties

		#region interface ISerializable

		/// <summary>
		/// Implementation of the ISerializable interface.
		/// </summary>
		/// <param name="info">The SerializationInfo.</param>
		/// <param name="context">The StreamingContext.</param>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Store own fields...
			info.AddValue("Amount", amount);
			// Keys must match those read in the serialization constructor.
			info.AddValue("Article", article);
			info.AddValue("Discount", discount);
			info.AddValue("PlantGuid", m_parentGuid);
			info.AddValue("InfoText", infoText);
			info.AddValue("Pos", pos);
			info.AddValue("AmountNet", amountNet);
		}

		#endregion interface ISerializable

		#region interface ICopyable
		
		/// <summary>
		/// Copy all instance values to another object using the default copy method.
		/// </summary>
		/// <param name="destination">Reference to the destination instance to copy values to.</param>
		public virtual void CopyValuesTo(PartsListItem destination)
		{
			if(destination == null)
			{
				throw new BaseArgumentNullException("destination");
			}

			if(destination == this)
			{
				return;
			}

			CopyDataTo(destination);
		}

		/// <summary>
		/// Copy all instance values from another object using the default copy method.
		/// </summary>
		/// <param name="source">Reference to the source instance to copy values from.</param>
		public virtual void CopyValuesFrom(PartsListItem source)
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
		private void CopyDataTo(PartsListItem destination)
		{
			destination.amount = amount;
			// The article reference is shared, not duplicated. m_parentGuid is readonly and not
			// copied here, so CopyValuesTo keeps the destination's parent.
			destination.article = article;
			destination.infoText = infoText;
			destination.discount = discount;
			destination.pos = pos;
			destination.amountNet = amountNet;
		}
		
		#endregion interface ICopyable

		#region overridden members

		/// <summary>
		/// Check two PartListitems for equality.
		/// </summary>
		virtual public bool Equals(PartsListItem other)
		{
			if (other is null) return false;
			if ((object)this == other) return true;

			// Amounts are equal within 0.00001. Both items must have an article.
			return ((Math.Abs(other.amount - amount) < 0.00001) && other.article.Price.Equals(article.Price)
					&& other.discount.Equals(discount) && Equals(other.article.ArticleName, article.ArticleName) && Equals(other.article.ArticleNumber, article.ArticleNumber)
					&& other.m_parentGuid.Equals(m_parentGuid) && Equals(other.infoText, infoText));
		}

		/// <summary>
		/// Gets a hash code for this instance.
		/// </summary>
		/// <returns>Returns the hash code for this instance.</returns>
		public override int GetHashCode()
		{
			// The article is not part of the hash.
			return this.Amount.GetHashCode() ^ this.Discount.GetHashCode() ^ this.m_parentGuid.GetHashCode() ^ (this.InfoText != null ? this.InfoText.GetHashCode() : 0);
		}

		#endregion

		#region interface IClonable
		
		/// <summary>
		/// Clone this instance.
		/// </summary>
		virtual public object Clone()
		{
			// The copy constructor keeps the parent Guid, which CopyValuesTo alone would not.
			return new PartsListItem(this);
		}

		#endregion

		#region properties

		/// <summary>
		/// Reference to the articel
		/// </summary>
		[Browsable(false)]
		public BaseArticle Article
		{
			get { return article; }
		}
		
		private BaseArticle			article;
		private double				amount;
		private double				discount;
		private readonly Guid		m_parentGuid;
		private string				infoText;
		private int					pos;
		private double amountNet;

		/// <summary>
		/// Version of this class.
		/// </summary>
		private const int CLASS_VERSION = 104;
		#endregion properties
	}
}
