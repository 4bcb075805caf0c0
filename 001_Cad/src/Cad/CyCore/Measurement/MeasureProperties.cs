/*
 * Holds the display settings for a dimension (measure) object: measure type, margin style, text
 * placement, decimals, unit, flags, and the text, line and fill sub-objects used to draw it. An
 * instance is filled in one of three ways: from hard-coded values plus configured text defaults
 * (type constructor), by deep copy (copy constructor and Clone via CopyValuesTo), or from a
 * serialization stream whose newer fields are read only when the stored DataVersion is high
 * enough. ReadDefaults and WriteDefaults move the same settings to and from a configuration
 * category, and PrefixIndex keeps the line property sets apart. AddDialogPages binds two editor
 * pages directly to this instance. GetFormatedText turns a length into display text and, as a side
 * effect, replaces textModifier or textModifier2 with superscript marks for that text.
 */
using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Cad.CyCore.Text;
using Cad.CyCore.V2D;
using Cad.CyGUI.Base;
using Cad.CyGUI.Drawing;
using Cad.CyMath;
using Cad.CyUtil;
using Cad.CyUtil.Attributes;
using Cad.CyUtil.Configuration;
using Cad.CyCore.Resources;
using Cad.MiveTro.Measurement;

#pragma warning disable 419
#pragma warning disable 1574

namespace Cad.CyCore.Measurement
{
	[Serializable]
	[ClassVersion(10)]//10.8
	public class MeasureProperties: BaseProperties, ICyDialogPageProvider, ICyDialogDefaultsProvider
	{
		/// <summary>
		/// GetFormatedText puts this before a height value that rounds to zero, where a positive
		/// height gets "+".
		/// </summary>
		public  const char PlusMinus = '±';//Utf-16	00B1

		/// <summary>
		/// These constants are fallbacks in ReadDefaults: ExtensionLengthDefault (0.5) for
		/// GuideLength, and MarginLengthDefault (0.15) for both ExtensionLength and MarginLength.
		/// </summary>
		private const double ExtensionLengthDefault = 0.5;
		private const double GuideOffsetDefault = 0.5;
		private const double MarginLengthDefault = 0.15;
		private const int CurrentDataVersion = 10;

		/// <summary>
		/// measureType chooses the text type number (MeasureTextType), the second dialog page, the
		/// solid height fill, and whether formatted values carry a sign prefix.
		/// </summary>
		private MeasureType measureType;
		private MarginStyle marginStyle;
		private TextBehavior textBehavior;
		private int decimalPlaces;
		private TextProperties textProps;
		private double extensionLength;
		private LineProperties lineProps;
		private double guideLength;
		private LineProperties guideLineProps;
		private double marginLength;
		private LineProperties marginLineProps;
		private bool roundLastPlace05;
		private bool superscriptLastPlace;
		private bool conformDIN1356;
		/// <summary>
		/// Bit set behind the bool properties ShowMeasureUnit, MeterAndCentimeter, UseGlobalUnit,
		/// UseGuideOffset and FillMarginSymbol; each of them reads or changes one bit only.
		/// </summary>
		private MeasureFlags measureFlags;
		/// <summary>
		/// ID of a unit presentation description; GetFormatedText applies it only when the
		/// UseGlobalUnit bit is clear.
		/// </summary>
		private byte measureUnit;
		/// <summary>
		/// Both modifiers are output of GetFormatedText (superscript positions in the text it
		/// returned). CopyValuesTo does not copy them and the defaults methods do not store them;
		/// only the copy constructor and serialization carry them over.
		/// </summary>
		private V2DTextModifier textModifier;
		private LineProperties sectionGuideLineProps;
		private FillProperties heightFillProps;
		private double guideOffset;
		private bool useLevelAboveSea;
		private V2DTextModifier textModifier2;

		/// <summary>
		/// Builds a fresh instance from hard-coded values and fills the text properties from
		/// configured defaults through Init. The measure type goes to the base as an int.
		/// </summary>
		public MeasureProperties(Type type, MeasureType measureType): base(type, (int)measureType)
		{
			// Must be set before Init, because MeasureTextType, passed to Init, reads measureType.
			this.measureType = measureType;
			marginStyle = MarginStyle.Slash;
			textBehavior = TextBehavior.Top;
			decimalPlaces = 2;

			Init(type, true, this.MeasureTextType);

			//Extension Line
			extensionLength = 0.15;
			// The extension, guide and margin lines all start as solid, normal, black lines of
			// width 0.25; ReadDefaults uses the same values when no stored defaults exist.
			lineProps = new LineProperties();
			lineProps.LineColor = Color.Black;
			lineProps.PenStyle = PenStyle.Solid;
			lineProps.LineStyle = LineStyle.Normal;
			lineProps.Width = 0.25f;

			//Guide Line
			guideLength = 0.5;
			guideLineProps = new LineProperties();
			guideLineProps.LineColor = Color.Black;
			guideLineProps.PenStyle = PenStyle.Solid;
			guideLineProps.LineStyle = LineStyle.Normal;
			guideLineProps.Width = 0.25f;

			//Margin Line
			marginLength = 0.15;
			marginLineProps = new LineProperties();
			marginLineProps.LineColor = Color.Black;
			marginLineProps.PenStyle = PenStyle.Solid;
			marginLineProps.LineStyle = LineStyle.Normal;
			marginLineProps.Width = 0.25f;

			//Section Guide LineProperties
			sectionGuideLineProps = new LineProperties();

			//Height fill properties
			heightFillProps = new FillProperties();
			// Only Height2 starts with a solid black height fill; every other type starts with an
			// empty fill.
			if(measureType==MeasureType.Height2)
			{
				heightFillProps.FillStyle = FillStyle.Solid;
				heightFillProps.FillColor = Color.Black;
			}//if
			else
			{
				heightFillProps.FillStyle = FillStyle.Empty;
			}//else

			DataVersion = 10;
			superscriptLastPlace = false;
			roundLastPlace05 = false;
			conformDIN1356 = true;
			measureUnit = 0;
			// By default values are shown in metres with centimetres, in the globally set unit,
			// with no unit suffix.
			measureFlags = MeasureFlags.MeterAndCentimeter | MeasureFlags.UseGlobalUnit;
			textModifier = null;
			textModifier2 = null;

			//get default meatures
			var u = GlobalConfig.Units[1].Clone() as Unit;
			if (u != null)
			{
				measureUnit = u.PresentationDescription.ID;
			}//if

			guideOffset = 0.5;
		}

		/// <summary>
		/// Uses BMeasure as the base object type. ReadDefaults checks that type to decide where the
		/// text properties read their defaults from.
		/// </summary>
		public MeasureProperties(MeasureType measureType) : this(typeof(BMeasure), measureType)
		{
		}

		/// <summary>
		/// Deep copy. Init is called with isDefault false, so no configuration is read, and it
		/// creates a new TextProperties. The remaining sub-objects are newly allocated here,
		/// because the private CopyValuesTo copies values into the destination's existing
		/// sub-objects and does not replace them.
		/// </summary>
		public MeasureProperties(MeasureProperties source) : base(source)
		{
			if (source == null)
			{
				throw new BaseArgumentNullException("source", "Trying to initialize a 'MeasureProperties' object using a null reference.");
			}//if

			Init(source.type, false, source.MeasureTextType);

			// Without these instances CopyValuesTo would call CopyValuesTo on null destination
			// members.
			lineProps = new LineProperties();
			guideLineProps = new LineProperties();
			marginLineProps = new LineProperties();
			sectionGuideLineProps = new LineProperties();
			heightFillProps = new FillProperties();

			// Text modifiers are copied here because CopyValuesTo skips them; a null source
			// modifier leaves the copy's modifier null.
			if (source.textModifier != null)
			{
				textModifier = new V2DTextModifier(source.TextModifier);
			}

			if (source.textModifier2 != null)
			{
				textModifier2 = new V2DTextModifier(source.TextModifier2);
			}

			source.CopyValuesTo(this);
		}

		/// <summary>
		/// Fields stored since the first version are read without guards, and a missing one throws.
		/// Fields added later first get the constructor defaults and are then read only when the
		/// stored DataVersion is high enough.
		/// </summary>
		protected MeasureProperties(SerializationInfo info, StreamingContext context): base(info, context)
		{
			measureType = (MeasureType)info.GetValue("MeasureType", typeof(MeasureType));
			marginStyle = (MarginStyle)info.GetValue("MarginStyle", typeof(MarginStyle));
			textBehavior = (TextBehavior)info.GetValue("TextBehavior", typeof(TextBehavior));
			decimalPlaces = (int)info.GetValue("DecimalPlaces", typeof(int));
			textProps = (TextProperties)info.GetValue("TextProps", typeof(TextProperties));
			extensionLength = (double)info.GetValue("ExtensionLength", typeof(double));
			lineProps = (LineProperties)info.GetValue("LineProps", typeof(LineProperties));
			guideLength = (double)info.GetValue("GuideLength", typeof(double));
			guideLineProps = (LineProperties)info.GetValue("GuideLineProps", typeof(LineProperties));
			marginLength = (double)info.GetValue("MarginLength", typeof(double));
			marginLineProps = (LineProperties)info.GetValue("MarginLineProps", typeof(LineProperties));
			sectionGuideLineProps = (LineProperties)info.GetValue("SectionGuideLineProps", typeof(LineProperties));
			heightFillProps = (FillProperties)info.GetValue("HeightFillProps", typeof(FillProperties));

			// These defaults stay in force for streams older than the version that added each
			// field, and also when reading a field fails.
			superscriptLastPlace = false;
			roundLastPlace05 = false;
			conformDIN1356 = true;
			measureUnit = 0;
			measureFlags = MeasureFlags.MeterAndCentimeter | MeasureFlags.UseGlobalUnit;
			textModifier = null;
			textModifier2 = null;

			//get default measures
			var u = (Unit)GlobalConfig.Units[1].Clone();
			if (u != null)
			{
				measureUnit = u.PresentationDescription.ID;
			}//if

			//new datamembers in version 1
			if (DataVersion >= 1)
			{
				// Each version group is read inside its own try block. A missing or mistyped entry
				// is logged and the remaining defaults are kept, so older streams still load.
				try
				{
					superscriptLastPlace = (bool)info.GetValue("SuperscriptLastPlace", typeof(bool));
					roundLastPlace05 = (bool)info.GetValue("RoundLastPlace05", typeof(bool));
				}
				catch (System.Exception ex)
				{
					Logging.Log(this, ex);
				}//catch

				//new datamembers in version 2
				if (DataVersion >= 2)
				{
					// Reads are in sequence within one try block. If MeasureUnit fails, for
					// example, MeasureFlags and TextModifier are not read and keep their defaults.
					try
					{
						conformDIN1356 = (bool)info.GetValue("ConformDIN1356", typeof(bool));
						measureUnit = (byte)info.GetValue("MeasureUnit", typeof(byte));
						measureFlags = (MeasureFlags)info.GetValue("MeasureFlags", typeof(MeasureFlags));
						textModifier = (V2DTextModifier)info.GetValue("TextModifier", typeof(V2DTextModifier));
					}//try
					catch (System.Exception ex)
					{
						Logging.Log(this, ex);
					}//catch

					//new datamembers in version 3
					if (DataVersion >= 3)
					{
						try
						{
							guideOffset = info.GetDouble("guideOffset");
						}//try
						catch (Exception ex)
						{
							Logging.Log(this, ex);
						}//catch
					}//if

					//new datamembers in version 4
					if (DataVersion >= 4)
					{
						try
						{
							textModifier2 = (V2DTextModifier)info.GetValue("TextModifier2", typeof(V2DTextModifier));
						}//try
						catch (Exception ex)
						{
							Logging.Log(this, ex);
						}//catch

						if (DataVersion >= 10)
						{
							try
							{
								useLevelAboveSea = info.GetBoolean("UseLevelAboveSea");
							}
							catch (Exception ex)
							{
								Logging.Log(this, ex);
							}
						}
					}//if
				}//if
			}//if
		}

		public MeasureType MeasureType
		{
			get
			{
				return measureType;
			}

			set
			{
				measureType = value;
			}
		}

		[AssignableProperty(typeof(ResourceHelper), "strMarginStyle")]
		public MarginStyle MarginStyle
		{
			get
			{
				return marginStyle;
			}

			set
			{
				marginStyle = value;
			}
		}

		[AssignableProperty(typeof(ResourceHelper), "strTextBehaviour")]
		public TextBehavior TextBehavior
		{
			get
			{
				return textBehavior;
			}

			set
			{
				textBehavior = value;
			}
		}

		[AssignableProperty(typeof(ResourceHelper), "strDecimalPlaces")]
		public int DecimalPlaces
		{
			get
			{
				return decimalPlaces;
			}

			set
			{
				decimalPlaces = value;
			}
		}

		[AssignableProperty(typeof(ResourceHelper), "strTextProperties", AssignablePropertyType.Extended)]
		public TextProperties TextProps
		{
			get
			{
				return textProps;
			}

			set
			{
				textProps = value;
			}
		}

		[AssignableProperty(typeof(ResourceHelper), "strExtensionLength")]
		public double ExtensionLength
		{
			get
			{
				return extensionLength;
			}

			set
			{
				extensionLength = value;
			}
		}

		[AssignableProperty(typeof(ResourceHelper), "strLineProperties", AssignablePropertyType.Extended)]
		public LineProperties LineProps
		{
			get
			{
				return lineProps;
			}

			set
			{
				lineProps = value;
			}
		}

		[AssignableProperty(typeof(ResourceHelper), "strGuideLength")]
		public double GuideLength
		{
			get
			{
				return guideLength;
			}

			set
			{
				guideLength = value;
			}
		}

		[AssignableProperty(typeof(ResourceHelper), "strGuideOffset")]
		public double GuideOffset
		{
			get
			{
				return guideOffset;
			}
			set
			{
				guideOffset = value;
			}
		}

		[AssignableProperty(typeof(ResourceHelper), "strGuideLineProperties", AssignablePropertyType.Extended)]
		public LineProperties GuideLineProps
		{
			get
			{
				return guideLineProps;
			}

			set
			{
				guideLineProps = value;
			}
		}

		[AssignableProperty(typeof(ResourceHelper), "strMarginLength")]
		public double MarginLength
		{
			get
			{
				return marginLength;
			}

			set
			{
				marginLength = value;
			}
		}

		[AssignableProperty(typeof(ResourceHelper), "strMarginLineProperties", AssignablePropertyType.Extended)]
		public LineProperties MarginLineProps
		{
			get
			{
				return marginLineProps;
			}

			set
			{
				marginLineProps = value;
			}
		}

		public LineProperties SectionGuideLineProps
		{
			get
			{
				return sectionGuideLineProps;
			}
			set
			{
				sectionGuideLineProps = value;
			}
		}

		[AssignableProperty(typeof(ResourceHelper), "strHeightFillProperties", AssignablePropertyType.Extended)]
		public FillProperties HeightFillProps
		{
			get
			{
				return heightFillProps;
			}
			set
			{
				heightFillProps = value;
			}
		}

		[AssignableProperty(typeof(ResourceHelper), "strSuperscriptLastPlace")]
		public bool SuperscriptLastPlace
		{
			get
			{
				return superscriptLastPlace;
			}

			set
			{
				superscriptLastPlace = value;
			}
		}

		[AssignableProperty(typeof(ResourceHelper), "strRoundLastPlace05")]
		public bool RoundLastPlace05
		{
			get
			{
				return roundLastPlace05;
			}

			set
			{
				roundLastPlace05 = value;
			}
		}

		[AssignableProperty(typeof(ResourceHelper), "strConformDIN1356")]
		public bool ConformDIN1356
		{
			get
			{
				return conformDIN1356;
			}

			set
			{
				conformDIN1356 = value;
			}
		}

		[AssignableProperty(typeof(ResourceHelper), "strMeasureFlags")]
		public MeasureFlags MeasureFlags
		{
			get
			{
				return measureFlags;
			}

			set
			{
				measureFlags = value;
			}
		}

		[AssignableProperty(typeof(ResourceHelper), "strMeasureUnit")]
		public byte MeasureUnit
		{
			get
			{
				return measureUnit;
			}

			set
			{
				measureUnit = value;
			}
		}

		public V2DTextModifier TextModifier
		{
			get
			{
				return textModifier;
			}

			set
			{
				textModifier = value;
			}
		}

		public V2DTextModifier TextModifier2
		{
			get
			{
				return textModifier2;
			}

			set
			{
				textModifier2 = value;
			}
		}

		public bool ShowMeasureUnit
		{
			get
			{
				// The flag wrappers compare the masked bits with the bit itself. Setting the
				// property to true ORs the bit in, and false clears it with the complement.
				// Example: MeterAndCentimeter|UseGlobalUnit with ShowMeasureUnit set to true
				// becomes all three bits, and the other bits stay unchanged.
				return ((measureFlags & MeasureFlags.ShowMeasureUnit) == MeasureFlags.ShowMeasureUnit);
			}
			set
			{
				if (value == true)
				{
					measureFlags |= MeasureFlags.ShowMeasureUnit;
				}//if
				else
				{
					measureFlags &= ~MeasureFlags.ShowMeasureUnit;
				}
			}
		}

		public bool MeterAndCentimeter
		{
			get
			{
				return ((measureFlags & MeasureFlags.MeterAndCentimeter) == MeasureFlags.MeterAndCentimeter);
			}
			set
			{
				if (value == true)
				{
					measureFlags |= MeasureFlags.MeterAndCentimeter;
				}//if
				else
				{
					measureFlags &= ~MeasureFlags.MeterAndCentimeter;
				}
			}
		}

		public bool UseGlobalUnit
		{
			get
			{
				return ((measureFlags & MeasureFlags.UseGlobalUnit) == MeasureFlags.UseGlobalUnit);
			}
			set
			{
				if (value == true)
				{
					measureFlags |= MeasureFlags.UseGlobalUnit;
				}//if
				else
				{
					measureFlags &= ~MeasureFlags.UseGlobalUnit;
				}
			}
		}

		public bool UseGuideOffset
		{
			get
			{
				return ((measureFlags & MeasureFlags.UseGuideOffset) == MeasureFlags.UseGuideOffset);
			}
			set
			{
				if (value == true)
				{
					measureFlags |= MeasureFlags.UseGuideOffset;
				}//if
				else
				{
					measureFlags &= ~MeasureFlags.UseGuideOffset;
				}
			}
		}

		public bool FillMarginSymbol
		{
			get
			{
				return ((measureFlags & MeasureFlags.FillMarginSymbol) == MeasureFlags.FillMarginSymbol);
			}
			set
			{
				if (value == true)
				{
					measureFlags |= MeasureFlags.FillMarginSymbol;
				}//if
				else
				{
					measureFlags &= ~MeasureFlags.FillMarginSymbol;
				}
			}
		}

		/// <summary>
		/// Extension lengths apply only to slash and circle margins.
		/// </summary>
		public bool UseExtensionLength
		{
			get
			{
				return marginStyle == MarginStyle.Slash || marginStyle == MarginStyle.Circle;
			}
		}

		/// <summary>
		/// Maps the measure type to the text type number passed to TextProperties: 3 for Height1
		/// and Height2, 7 for Angle, 8 for Full, and 0 for every other type.
		/// </summary>
		public int MeasureTextType
		{
			get
			{
				if (this.MeasureType == MeasureType.Height1 || this.MeasureType == MeasureType.Height2)
				{
					return 3;
				}//if

				if(this.MeasureType == MeasureType.Angle)
				{
					return 7;
				}//if

				if (this.MeasureType == MeasureType.Full)
				{
					return 8;
				}//if

				return 0;
			}
		}//MeasureTextType()

		[AssignableProperty(typeof(ResourceHelper), "strUseLevelAboveSea")]
		public bool UseLevelAboveSea
		{
			get
			{
				return useLevelAboveSea;
			}
			set
			{
				useLevelAboveSea = value;
			}
		}

		#region ICyDialogData members
		/// <summary>
		/// Public entry for copying. It rejects a null destination or one of another type, treats
		/// copying onto itself as a no-op, and then copies through the private overload.
		/// </summary>
		public override void CopyValuesTo(CyDialogData destination)
		{
			if (destination == null)
			{
				throw new BaseArgumentNullException("destination");
			}//if

			if (destination == this)
			{
				return;
			}//if

			MeasureProperties destData = destination as MeasureProperties;
			if (destData == null)
			{
				throw new BaseArgumentException("Parameter 'destination' is not of type 'MeasureProperties'!");
			}//if

			CopyValuesTo(destData);
		}//CopyValuesTo(destination)
		#endregion

		#region ICyDialogPageProvider Members

		/// <summary>
		/// Returns false only when args is null. The AddingDialogPages and AddedDialogPages events
		/// surround page creation, so handlers see the container before and after the two pages are
		/// added.
		/// </summary>
		public bool AddDialogPages(CyDialogPageArgs args)
		{
			if (args == null)
				return false;

			//Prepare event args.
			AddDialogPagesEventArgs eventArgs = new AddDialogPagesEventArgs(args);

			//Fire 'AddingDialogPages' event.
			FireAddingDialogPages(eventArgs);

			//Create pages.
			MeasurePropertyPage measurePage = new MeasurePropertyPage();
			// Both pages get a reference to this instance and not a copy, so edits made in the
			// dialog change this object directly.
			measurePage.SetDataReference(this);
			measurePage.TreeImage = ResourceHelper.LoadBitmap("imgMeasurePropertyPage16");
			measurePage.ListImage = ResourceHelper.LoadBitmap("imgMeasurePropertyPage32");

			CyUserDialogPage detailsPage;
			// Height measures get MeasureHeightPage as their second page; all other types get
			// MeasureDetailsPage.
			if (measureType == MeasureType.Height1 || measureType == MeasureType.Height2)
			{
				detailsPage = new MeasureHeightPage();
			}
			else
			{
				detailsPage = new MeasureDetailsPage();
			}
			detailsPage.SetDataReference(this);
			detailsPage.TreeImage = ResourceHelper.LoadBitmap("imgMeasureDetailsPage16");
			detailsPage.ListImage = ResourceHelper.LoadBitmap("imgMeasureDetailsPage32");

			//Add page to the page container.
			if (args.ParentPageNode != null)
			{
				args.ParentPageNode.PageNodes.Add(measurePage);
				args.ParentPageNode.PageNodes.Add(detailsPage);
			}
			else
			{
				args.PageContainer.PageNodes.Add(measurePage);
				args.PageContainer.PageNodes.Add(detailsPage);
			}//else

			//Fire 'AddedDialogPages' event.
			FireAddedDialogPages(eventArgs);

			return true;
		}

		#endregion

		#region ICyDialogDefaultsProvider Members

		///<inheritdoc/>
		public bool ReadDefaults(CyDialogDefaultsEventArgs eventArgs)
		{
			// Returns false and changes nothing when there is no category. Otherwise every setting
			// is overwritten: each option that is missing or has a null value falls back to a
			// hard-coded default, so the result never mixes in earlier values of this instance.
			// eventArgs.PrefixIndex is changed in place and is left at -1 on return.
			var category = eventArgs.ConfigCategory;
			if(category == null)
			{
				return false;
			}//if

			var option = category.Options["MeasureType"];
			if (option != null && option.Value != null)
			{
				measureType = (MeasureType)option.Value;
			} //if
			else
			{
				measureType = MeasureType.Single;
			} //else

			option = category.Options["MarginStyle"];
			if (option != null && option.Value != null)
			{
				marginStyle = (MarginStyle)option.Value;
			} //if
			else
			{
				marginStyle = MarginStyle.Slash;
			} //else

			option = category.Options["TextBehavior"];
			if (option != null && option.Value != null)
			{
				textBehavior = (TextBehavior)option.Value;
			} //if
			else
			{
				textBehavior = TextBehavior.Top;
			} //else

			option = category.Options["DecimalPlaces"];
			if (option != null && option.Value != null)
			{
				decimalPlaces = (int)option.Value;
			} //if
			else
			{
				decimalPlaces = 2;
			} //else

			var eventArgs2 = eventArgs;
			// For BMeasure-based settings, the text properties read their defaults through new
			// event args built around textProps, not through the caller's category.
			if (this.BaseObjectType == typeof(BMeasure))
			{
				eventArgs2 = new CyDialogDefaultsEventArgs(textProps, false);
			}

			textProps.ReadDefaults(eventArgs2);

			// With no stored value, the extension length falls back to 0.15 (MarginLengthDefault).
			// The type constructor starts it at 0.15 as well.
			option = category.Options["ExtensionLength"];
			if (option != null && option.Value != null)
			{
				extensionLength = (double)option.Value;
			} //if
			else
			{
				extensionLength = MarginLengthDefault;
			} //else

			// Extension line.
			eventArgs.PrefixIndex = 0;
			// PrefixIndex tells the four line property sets apart within one category: 0
			// extension, 1 guide, 2 margin, 3 section guide. WriteDefaults uses the same indices,
			// so each set reads back what it wrote. When a set reports that nothing was read, it
			// is reset to a solid black line of width 0.25.
			if (!lineProps.ReadDefaults(eventArgs))
			{
				lineProps.LineColor = Color.Black;
				lineProps.PenStyle = PenStyle.Solid;
				lineProps.LineStyle = LineStyle.Normal;
				lineProps.Width = 0.25f;
			} //if

			//Guide Line
			guideLength = category.GetValue("GuideLength", ExtensionLengthDefault);
			// GuideLength falls back to 0.5 through category.GetValue, while MarginLength below
			// falls back to 0.15.
			eventArgs.PrefixIndex = 1;
			if (!guideLineProps.ReadDefaults(eventArgs))
			{
				guideLineProps.LineColor = Color.Black;
				guideLineProps.PenStyle = PenStyle.Solid;
				guideLineProps.LineStyle = LineStyle.Normal;
				guideLineProps.Width = 0.25f;
			} //if

			//Margin Line
			marginLength = category.GetValue("MarginLength", MarginLengthDefault);
			eventArgs.PrefixIndex = 2;
			if (!marginLineProps.ReadDefaults(eventArgs))
			{
				marginLineProps.LineColor = Color.Black;
				marginLineProps.PenStyle = PenStyle.Solid;
				marginLineProps.LineStyle = LineStyle.Normal;
				marginLineProps.Width = 0.25f;
			} //if

			option = category.Options["SuperscriptLastPlace"];
			if (option != null && option.Value != null)
			{
				superscriptLastPlace = (bool)option.Value;
			} //if
			else
			{
				superscriptLastPlace = false;
			} //else

			option = category.Options["RoundLastPlace0/5"];
			if (option != null && option.Value != null)
			{
				roundLastPlace05 = (bool)option.Value;
			} //if
			else
			{
				roundLastPlace05 = false;
			} //else
			option = category.Options["ConformDIN1356"];
			if (option != null && option.Value != null)
			{
				conformDIN1356 = (bool)option.Value;
			} //if
			else
			{
				conformDIN1356 = true;
			} //else

			option = category.Options["MeasureUnit"];
			if (option != null && option.Value != null)
			{
				measureUnit = (byte)option.Value;
			} //if
			else
			{
				// This fallback uses the default description ID of the second global unit; the
				// constructors use the presentation description ID of a clone.
				measureUnit = GlobalConfig.Units[1].DefaultDescription.ID;
			} //else

			option = category.Options["MeasureFlags"];
			if (option != null && option.Value != null)
			{
				measureFlags = (MeasureFlags)option.Value;
			} //if
			else
			{
				measureFlags = MeasureFlags.MeterAndCentimeter | MeasureFlags.UseGlobalUnit;
			} //else

			//Section Guide Line
			eventArgs.PrefixIndex = 3;
			if (!sectionGuideLineProps.ReadDefaults(eventArgs))
			{
				sectionGuideLineProps.LineColor = Color.Black;
				sectionGuideLineProps.LineStyle = LineStyle.Normal;
				sectionGuideLineProps.PenStyle = PenStyle.Solid;
				sectionGuideLineProps.Width = 0.25f;
			} //if

			//Height fill properties
			eventArgs.PrefixIndex = -1;
			// The height fill uses PrefixIndex -1. Its fallback is an empty fill with black fill
			// colour, white background and backward-diagonal hatch, so Height2 also gets an empty
			// fill on this path.
			if (!heightFillProps.ReadDefaults(eventArgs))
			{
				heightFillProps.FillStyle = FillStyle.Empty;
				heightFillProps.FillColor = Color.Black;
				heightFillProps.BackColor = Color.White;
				heightFillProps.HatchStyle = System.Drawing.Drawing2D.HatchStyle.BackwardDiagonal;
			} //if

			//TextModfier is not saved as default
			guideOffset = category.GetValue("GuideOffset", 0.5);

			// The option keys here, such as "RoundLastPlace0/5", are configuration keys and differ
			// from the serialization keys, such as "RoundLastPlace05"; each pair of methods must
			// keep its own keys in step.
			useLevelAboveSea = category.GetValue("UseLevelAboveSea", false);

			return true;
		}//ReadDefaults(eventArgs)

		///<inheritdoc/>
		public bool WriteDefaults(CyDialogDefaultsEventArgs eventArgs)
		{
			// Mirrors ReadDefaults with the same keys and PrefixIndex values. Each option is set
			// only when the lookup returns one. The text properties write through their own event
			// args and not into this category. The return value is the result of persisting the
			// category's configuration.
			var category = eventArgs.ConfigCategory;
			if (category == null)
			{
				return false;
			}//if

			CyConfigOption option = category.Options["MeasureType", true];
			if (option != null)
			{
				option.Value = measureType;
			} //if

			option = category.Options["MarginStyle", true];
			if (option != null)
			{
				option.Value = marginStyle;
			} //if

			option = category.Options["TextBehavior", true];
			if (option != null)
			{
				option.Value = textBehavior;
			} //if

			option = category.Options["DecimalPlaces", true];
			if (option != null)
			{
				option.Value = decimalPlaces;
			} //if

			//Write defaults for text properties.
			textProps.WriteDefaults(new CyDialogDefaultsEventArgs(textProps, true));

			// Extension length is stored under "ExtensionLength", which ReadDefaults reads back
			// with the 0.15 fallback.
			option = category.Options["ExtensionLength", true];
			if (option != null)
			{
				option.Value = extensionLength;
			} //if

			//Write defaults of the line properties.
			eventArgs.PrefixIndex = 0;
			lineProps.WriteDefaults(eventArgs);

			category.SetValue("GuideLength", guideLength);
			eventArgs.PrefixIndex = 1;
			guideLineProps.WriteDefaults(eventArgs);

			category.SetValue("MarginLength", marginLength);
			eventArgs.PrefixIndex = 2;
			marginLineProps.WriteDefaults(eventArgs);

			option = category.Options["SuperscriptLastPlace", true];
			if (option != null)
			{
				option.Value = superscriptLastPlace;
			} //if

			option = category.Options["RoundLastPlace0/5", true];
			if (option != null)
			{
				option.Value = roundLastPlace05;
			} //if

			option = category.Options["ConformDIN1356", true];
			if (option != null)
			{
				option.Value = conformDIN1356;
			} //if

			option = category.Options["MeasureUnit", true];
			if (option != null)
			{
				option.Value = measureUnit;
			} //if

			option = category.Options["MeasureFlags", true];
			if (option != null)
			{
				option.Value = measureFlags;
			} //if

			//Write section guide line properties.
			eventArgs.PrefixIndex = 3;
			sectionGuideLineProps.WriteDefaults(eventArgs);

			//TextModfier is not saved as default
			//Write defaults of the fill properties.
			eventArgs.PrefixIndex = -1;
			heightFillProps.WriteDefaults(eventArgs);

			category.SetValue("GuideOffset", guideOffset);

			category.SetValue("UseLevelAboveSea", useLevelAboveSea);

			// Nothing written above is known to be persisted until this call; a false result is
			// returned to the caller unchanged.
			return category.Configuration.PersistChanges();
		}//WriteDefaults(eventArgs)

		#endregion

		#region ICloneable Member

		/// <summary>
		/// Returns a deep copy made by the copy constructor, including copies of both text
		/// modifiers.
		/// </summary>
		public override object Clone()
		{
			return new MeasureProperties(this);
		}//Clone()

		#endregion

		#region ISerializable Overrides

		/// <summary>
		/// DataVersion is set to 10 before the base writes its data, so the stored version matches
		/// the full set of fields written below. The deserializing constructor reads those fields
		/// based on that version.
		/// </summary>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			//Set data version.
			DataVersion = 10;//10.8

			base.GetObjectData(info, context);

			info.AddValue("MeasureType", measureType);
			info.AddValue("MarginStyle", marginStyle);
			info.AddValue("TextBehavior", textBehavior);
			info.AddValue("DecimalPlaces", decimalPlaces);
			info.AddValue("TextProps", textProps);
			info.AddValue("ExtensionLength", extensionLength);
			info.AddValue("LineProps", lineProps);
			info.AddValue("GuideLength", guideLength);
			info.AddValue("GuideLineProps", guideLineProps);
			info.AddValue("MarginLength", marginLength);
			info.AddValue("MarginLineProps", marginLineProps);
			info.AddValue("TextPosAuto", true);
			info.AddValue("SectionGuideLineProps", sectionGuideLineProps);
			info.AddValue("HeightFillProps", heightFillProps);
			info.AddValue("SuperscriptLastPlace", superscriptLastPlace);
			info.AddValue("RoundLastPlace05", roundLastPlace05);
			info.AddValue("ConformDIN1356", conformDIN1356);
			info.AddValue("MeasureUnit", measureUnit);
			info.AddValue("MeasureFlags", measureFlags);
			// Keys must match the deserializing constructor exactly, including the lower-case
			// "guideOffset".
			info.AddValue("TextModifier", textModifier);

			//new added
			info.AddValue("guideOffset", guideOffset);

			//new added in version 4
			info.AddValue("TextModifier2", textModifier2);

			//10.8
			info.AddValue("UseLevelAboveSea", useLevelAboveSea);
		}//GetObjectData(info, context)

		#endregion ISerializable Overrides

		#region Public methods
		/// <summary>
		/// Converts a length into display text with the second application unit (or measureUnit
		/// when UseGlobalUnit is off). DIN rules apply for mm, cm and m, imperial formatting is
		/// used when the unit calls for it, and plain fixed decimals are used otherwise. Before
		/// formatting, it clears the modifier for the slot being built: textModifier when
		/// childTextIndex is below 1, textModifier2 otherwise. The modifier it then fills marks
		/// superscript positions in the returned string, so callers should read it only after this
		/// call.
		/// </summary>
		public string GetFormatedText(double defaultValue, int childTextIndex = -1)
		{
			// Works on a clone of the unit; measureUnit is applied to that clone only when
			// UseGlobalUnit is off.
			var u = (Unit)Application.Settings.Unit.Units[1].Clone();

			if (!UseGlobalUnit)
			{
				u.SetPresentationDescription(measureUnit);
			}//if

			double presValue = u.GetPresentationValue(defaultValue);
			string unitToken = u.PresentationDescription.Symbol;
			
			// For heights a sign is shown: "±" for a value that rounds to zero and "+" for a
			// positive one; negatives carry their own "-".
			bool exchange = (measureType == MeasureType.Height1 || measureType == MeasureType.Height2);

			if (childTextIndex < 1) textModifier = null;//clear value
			else textModifier2 = null;//clear value

			string s = "";
			// The mm, cm and m rules below are applied only when DIN 1356 conformance is on; any
			// other unit in this branch is formatted by the unit itself.
			if (conformDIN1356 && u.PresentationDescription != null)
			{
				if (unitToken == "mm")
				{
					// Whole millimetres, using two steps: round to one decimal, then add 0.5 and
					// floor. Example: 12.46 becomes 12.5, then floor(13.0) gives "13"; a height of
					// 5 gives "+5" and a height of 0 gives "±0".
					presValue = Cad.CyMath.Util.Round(presValue, 1);
					presValue = Math.Floor(presValue + 0.5);
					if (exchange)
					{
						var val = (int)presValue;
						if (val == 0)
						{
							s += PlusMinus;
						}
						else if (val > 0)
						{
							s += "+";
						}
					}//if
					s += string.Format("{0:G}", (int)presValue);
				}//if
				else if (unitToken == "cm")
				{
					// Centimetres are rounded to one decimal and printed as an integer when no
					// fraction is left. Example: 12.04 becomes 12.0 and shows as "12"; 12.37
					// becomes 12.4 and shows as "12.4", with "+" in front only for a positive
					// height.
					presValue = Cad.CyMath.Util.Round(presValue, 1);
					if (Util.NearZero(presValue - Math.Truncate(presValue)) == true)
					{
						if (exchange)
						{
							if ((int)presValue == 0) s += PlusMinus;
							else if (0 < (int)presValue) s += "+";
						}//if
						s += string.Format("{0:G}", (int)presValue);
					}
					else
					{
						if (exchange)
						{
							if (0.0 < presValue) s += "+";
						}//if
						s += string.Format("{0:F1}", presValue);
					}
				}//if
				else if (unitToken == "m")
				{
					// Metres with centimetres: hundredths are truncated, and the remainder, in
					// hundredths, rounds down below 0.25, rounds up from 0.75, and in between adds
					// a superscript "5" after the digits.
					if ((this.MeasureFlags & MeasureFlags.MeterAndCentimeter) == MeasureFlags.MeterAndCentimeter)
					{
						bool wantOneMore = false;
						double roundedVal;
						// Non-height values under 1 m are shown as whole centimetres. Example:
						// 0.4537 gives 45.4, so iVal is 45 and the remainder |45.37 - 45| is 0.37,
						// which adds the superscript 5 ("45⁵"); 0.458 gives a remainder of 0.8, so
						// the text is "46".
						if (Util.Abs(presValue) < 1 && !exchange)
						{
							roundedVal = Util.Round(presValue, 3) * 100.0;
							var iVal = (int)Math.Truncate(roundedVal);
							var decimalVal = Util.Round(Math.Abs(presValue * 100.0 - Math.Truncate(roundedVal)), 2);
							if (decimalVal >= 0.25 && decimalVal < 0.75)
							{
								wantOneMore = true;
							}
							else if (decimalVal >= 0.75)
							{
								++iVal;
							}

							s += string.Format("{0:G}", iVal);
						}
						else
						{
							// Values of 1 m or more, and all heights, are truncated to two
							// decimals. Example: 1.2537 gives 1.25 with a remainder of 0.37
							// hundredths, shown as "1.25" plus a superscript 5; 1.258 has a
							// remainder of 0.8 and becomes "1.26".
							double den = Math.Pow(10, 2);
							roundedVal = Math.Truncate(presValue * den) / den;
							double decimalPart = presValue - roundedVal;
							decimalPart *= den;
							decimalPart = Util.Round(Math.Abs(decimalPart), 2);
							if (decimalPart >= 0.25 && decimalPart < 0.75)
							{
								wantOneMore = true;
							}
							else if (decimalPart >= 0.75)
							{
								// Steps one hundredth away from zero, so negative values round in
								// the same direction as positive ones.
								roundedVal += presValue > 0.0 ? 0.01 : -0.01;
							}

							if (exchange)
							{
								if (Util.NearZero(roundedVal))
								{
									s += PlusMinus;
								}
								else if (0.0 < roundedVal)
								{
									s += "+";
								}
							}//if
							s += string.Format("{0:F2}", roundedVal);
						}
						// The appended "5" is the last character, so its index is Length - 1. A
						// new modifier replaces any old one in the slot chosen by childTextIndex.
						if (wantOneMore)
						{
							s += "5";
							int idx = s.Length - 1;
							if (childTextIndex < 1)
							{
								textModifier = new V2DTextModifier();
								textModifier.AddModification(idx, V2DTextModificationType.Superscript);
							}
							else
							{
								textModifier2 = new V2DTextModifier();
								textModifier2.AddModification(idx, V2DTextModificationType.Superscript);
							}
						}
					}//if
				}//if
				else
				{
					// The raw value goes to the unit's own formatter. The flag for the wrong
					// imperial fraction comes from the grandparent BMeasure and is false when the
					// parent chain is not a BMeasureLine inside a BMeasure.
					var bMeasure = (base.Parent as BMeasureLine)?.Parent as BMeasure;

					u.UseWrongImperialFraction = bMeasure?.ShowWrongImperial ?? false;

					s = u.FormatValue(defaultValue, false);
				}//else
			}//if
			else if (u.ShouldBeFormattedImperial)
			{
				var bMeasure = (base.Parent as BMeasureLine)?.Parent as BMeasure;

				u.UseWrongImperialFraction = bMeasure?.ShowWrongImperial ?? false;

				s = u.FormatValue(defaultValue, false);
			}//if
			else
			{
				// Plain decimal output. With roundLastPlace05, the last shown place is rounded to
				// 0 or 5: the value is truncated to one place fewer, and the remainder in that
				// place adds 0 (below 0.25), 5 (0.25 to below 0.75) or 10 (0.75 and up) in the
				// last place.
				double partialVal = Cad.CyMath.Util.Round(presValue, decimalPlaces);

				if (roundLastPlace05)
				{
					// Example with decimalPlaces 2: den is 10. 1.237 truncates to 1.2 with a
					// remainder of 0.37, adds 0.05 and shows "1.25"; 1.28 has a remainder of 0.8,
					// adds 0.1 and shows "1.30".
					double den = Math.Pow(10, decimalPlaces - 1);
					partialVal = Math.Truncate(presValue * den) / den;
					double decimalPart = presValue - partialVal;
					decimalPart *= den;
					decimalPart = Util.Round(Math.Abs(decimalPart), 2);
					if (decimalPart >= 0.25 && decimalPart < 0.75)
					{
						partialVal += 0.5 / den;
					}
					else if (decimalPart >= 0.75)
					{
						partialVal += 1 / den;
					}
				}//if

				s = String.Format(String.Format("{{0:F{0}}}", decimalPlaces), partialVal);

				//superscript
				if (this.SuperscriptLastPlace)
				{
					// Marks the last character of the formatted number as superscript.
					int modIdx = s.Length - 1;
					var textMod = new V2DTextModifier();
					if (childTextIndex == 0)
					{
						this.textModifier = textMod;
					}
					else
					{
						this.textModifier2 = textMod;
					}
					textMod.AddModification(modIdx, V2DTextModificationType.Superscript);
				}//if
			}//else

			// add unit
			if (this.ShowMeasureUnit)
			{
				// When the DIN metre branch printed centimetres (non-height, under 1 m,
				// MeterAndCentimeter set), the suffix becomes "cm" so it matches the digits.
				if (unitToken == "m" && conformDIN1356)
				{
					if (this.MeterAndCentimeter) //cm
					{
						if (Cad.CyMath.Util.Abs(presValue) < 1 && !exchange) //unit to cent
						{
							unitToken = "cm";
						}//if
					}//if
				}//if

				// With a modifier in the first slot the unit follows the number with no space, for
				// example "45⁵cm"; otherwise a space separates them, as in "1.25 m".
				if (this.textModifier != null && childTextIndex == 0)
				{
					s = s + unitToken;
				}//if
				else
				{
					s = s + " " + unitToken;
				}//else
			}//if

			return s;
		}//GetFormatedText()
		#endregion Public methods

		#region Private methods

		/// <summary>
		/// Copies scalar fields by assignment and sub-object contents into the destination's
		/// existing instances, so destination sub-objects must not be null. Text modifiers are not
		/// copied here.
		/// </summary>
		private void CopyValuesTo(MeasureProperties destination)
		{
			destination.measureType = this.measureType;
			destination.marginStyle = this.marginStyle;
			destination.textBehavior = this.textBehavior;
			destination.decimalPlaces = this.decimalPlaces;
			this.textProps.CopyValuesTo(destination.textProps);
			destination.extensionLength = this.extensionLength;
			this.lineProps.CopyValuesTo(destination.lineProps);
			destination.guideLength = this.guideLength;
			this.guideLineProps.CopyValuesTo(destination.guideLineProps);
			destination.marginLength = this.marginLength;
			this.marginLineProps.CopyValuesTo(destination.marginLineProps);
			destination.roundLastPlace05 = this.roundLastPlace05;
			destination.superscriptLastPlace = this.superscriptLastPlace;
			destination.conformDIN1356 = this.conformDIN1356;
			destination.measureUnit = this.measureUnit;
			destination.measureFlags = this.measureFlags;
			this.sectionGuideLineProps.CopyValuesTo(destination.sectionGuideLineProps);
			this.heightFillProps.CopyValuesTo(destination.heightFillProps);
			destination.guideOffset = this.guideOffset;
			destination.useLevelAboveSea = this.useLevelAboveSea;
		}//copyValuesTo(destination)

		/// <summary>
		/// Always replaces textProps with a new TextProperties for the given type and text type.
		/// Text type 8 (Full measures) gets scaled text with a world height of 0.25. With
		/// isDefault, configured text defaults are then read over these values.
		/// </summary>
		private void Init(Type type, bool isDefault,int textType)
		{
			textProps = new TextProperties(type, textType);
			if (textType == 8)
			{
				textProps.TextData.Scaled = true;
				textProps.TextData.WorldHeight = 0.25;			
			}
			if (isDefault == true)
			{
				this.textProps.ReadDefaults(new CyDialogDefaultsEventArgs(this.textProps));
			}//if
		}//Init(type, isDefault)

		#endregion Private methods
	}//class MeasureProperties
}
