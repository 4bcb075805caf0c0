/*
 * Saves values with BinaryFormatter into memory and reads them back, as a drawing stores them. The
 * tests check that a parts list item keeps its discount, net amount and price, and that a
 * dimension line keeps its offset. A parts list's item numbering is checked as well. SavedArticle
 * is a serializable article the round trip can carry.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Cad.CyCore.Export;
using Cad.CyCore.Measurement;
using Cad.CyCore.V2D;
using Cad.CyGUI.Drawing;
using Cad.CyMath;
using Cad.CyMath.Geo2D;
using Cad.CyUtil.Collections;
using Xunit;
using SerializationUtil = Cad.CyUtil.Serialization.Util;

namespace Cad.Tests
{
	/// <summary>An article that can be saved with a parts list and loaded again.</summary>
	[Serializable]
	public class SavedArticle : BaseArticle
	{
		/// <summary>
		/// The name is always "Art " followed by the number.
		/// </summary>
		public SavedArticle(string number, double price) { articleNumber = number; articleName = "Art " + number; this.price = price; }
		/// <summary>
		/// BinaryFormatter uses this constructor when loading and hands the stored values to the
		/// base.
		/// </summary>
		protected SavedArticle(SerializationInfo info, StreamingContext context) : base(info, context) { }
		public override object Clone() { return MemberwiseClone(); }
	}

	/// <summary>Parts lists and 2D view objects, saved and loaded as a drawing stores them.</summary>
	public partial class CadJobTests
	{
		private static T SavedAndLoaded<T>(T value)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				BinaryFormatter formatter = new BinaryFormatter();
				formatter.Serialize(stream, value);
				// The stream is rewound, or Deserialize would start reading at its end.
				stream.Position = 0;
				return (T)formatter.Deserialize(stream);
			}
		}

		[Fact]
		public void PartsListItemKeepsItsDiscountAndNetAmountWhenSavedAndLoaded()
		{
			PartsListItem item = new PartsListItem(new SavedArticle("D4", 10));
			item.Amount = 3;
			item.AmountNet = 2.5;
			item.Discount = 0.1;

			// As read from a file the current version wrote.
			BaseSortedDictionary<string, int> versions = SerializationUtil.CurrentClassVersions;
			// Only PartsListItem is listed, at version 104. The finally block puts the real table
			// back so other tests read their own versions.
			SerializationUtil.CurrentClassVersions = new BaseSortedDictionary<string, int> { { typeof(PartsListItem).FullName, 104 } };
			PartsListItem loaded;
			try
			{
				loaded = SavedAndLoaded(item);
			}
			finally
			{
				SerializationUtil.CurrentClassVersions = versions;
			}
			Assert.Equal(0.1, loaded.Discount);
			Assert.Equal(2.5, loaded.AmountNet);
			// 27 matches 3 × 10 × (1 − 0.1), the amount times the price less the discount.
			Assert.Equal(27, loaded.Price, 9);
		}

		[Fact]
		public void PartsListNumbersTheItemsItStores()
		{
			BasePartsList parts = new BasePartsList();
			parts.AddArticle(new Article("A1", 2.5, 1));
			parts.AddArticle(new Article("B2", 10, 1));
			// A second A1 joins the first item, so two items remain, numbered 1 and 2 in the order
			// added.
			parts.AddArticle(new Article("A1", 2.5, 1));
			Assert.Equal(2, parts.ItemList.Count);
			Assert.Equal(1, parts.ItemList[0].Position);
			Assert.Equal(2, parts.ItemList[1].Position);
		}

		[Fact]
		public void LoadedDimensionLineLiesAtItsOffsetFromTheMeasuredPoints()
		{
			// The measured points lie on y = 0 and the line is placed through (5, 3), an offset of
			// 3.
			V2DDimLine dim = new V2DDimLine(new Vector2(0, 0), new Vector2(10, 0), new Vector2(5, 3),
				MarginStyle.Slash, false, 1, 0, 0, 0, new LineProperties(), V2DObjectBehaviorFlags.Visible);

			Line2 line = SavedAndLoaded(dim).GetLines()[0];
			Assert.Equal(3, line.p1.y, 9);
			Assert.Equal(3, line.p2.y, 9);
		}
	}
}
