/*
 * Tests section defaults, the clipping planes of a loaded section box and the naming of new
 * sections. Defaults are written to and read from a config category. A section box is rebuilt from
 * hand-filled serialization values through its non-public loading constructor. New sections on one
 * foil are named so they skip every name already there.
 */
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using Cad.CyCore;
using Cad.CyCore.Sections;
using Cad.CyGUI.Base;
using Cad.CyMath;
using Cad.CyMath.Geo3D;
using Cad.CyUtil.Configuration;
using Xunit;

namespace Cad.Tests
{
	/// <summary>Sections: their default colour, their clipping planes and their names.</summary>
	public partial class CadJobTests
	{
		[Fact]
		public void SectionDefaultsGiveBackTheSavedSymbolColour()
		{
			// The config lives under the test run's own temporary folder.
			CyConfig config = new CyConfig(Path.Combine(Dir, "section-defaults"), true) { SuppressPersistence = true };
			CyConfigCategory category = config.Categories["Section", true];
			SectionProperties saved = new SectionProperties(typeof(BSection), 0) { SymbolColor = Color.Red };
			// The red symbol colour is written into the category, and a fresh set of properties
			// reads it back.
			saved.WriteDefaults(new CyDialogDefaultsEventArgs(category));

			SectionProperties read = new SectionProperties(typeof(BSection), 0);
			Assert.True(read.ReadDefaults(new CyDialogDefaultsEventArgs(category)));
			Assert.Equal(Color.Red.ToArgb(), read.SymbolColor.ToArgb());
		}

		[Fact]
		public void SectionBoxLimitedSidewaysButNotInDepthGivesItsThreePlanes()
		{
			// As a saved file holds it: sides limited, depth not.
			SerializationInfo info = new SerializationInfo(typeof(SectionBox), new FormatterConverter());
			info.AddValue("LineStart", new Vector3(0, 0, 0));
			info.AddValue("LineDirection", new Vector3(4, 0, 0));
			info.AddValue("ViewDirection", new Vector3(0, 2, 0));
			info.AddValue("LateralLimited", true);
			info.AddValue("LimitedDepth", false);
			info.AddValue("HasLowerLevel", false);
			info.AddValue("LowerLevel", 0.0);
			info.AddValue("HasUpperLevel", false);
			info.AddValue("UpperLevel", 0.0);
			// The constructor is non-public, so it is found and called by reflection.
			SectionBox box = (SectionBox)typeof(SectionBox).GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, null,
				new[] { typeof(SerializationInfo), typeof(StreamingContext) }, null).Invoke(new object[] { info, new StreamingContext() });

			Plane[] planes = new SectionData(box).GetClippingPlanes();
			// With the sides limited and neither depth nor levels limited, three planes are
			// expected, none of them null.
			Assert.Equal(3, planes.Length);
			Assert.All(planes, p => Assert.NotNull(p));
		}

		[Fact]
		public void NewSectionSkipsEveryNameTheFoilHoldsWhateverTheirOrder()
		{
			(Document doc, BFoil foil) = Doc();
			SectionData data = new SectionData(new SectionBox(new Vector3(0, 0, 0), new Vector3(4, 0, 0), new Vector3(0, 2, 0)));
			BSection first = new BSection(doc, data, null, foil);
			foil.BaseObjectList.Add(first);
			BSection second = new BSection(doc, (SectionData)data.Clone(), null, foil);
			foil.BaseObjectList.Add(second);
			// The foil lists B before A.
			first.Props.ObjectName = "B";
			second.Props.ObjectName = "A";

			BSection third = new BSection(doc, (SectionData)data.Clone(), null, foil);
			// The new section takes C, skipping both B and A however the foil orders them.
			Assert.Equal("C", third.Props.ObjectName);
		}
	}
}
