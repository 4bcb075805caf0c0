using System.Windows.Forms;

namespace Cad.CyCore.Text
{
	using System;
	using System.Drawing;
	using System.Drawing.Text;
	using System.Runtime.Serialization;

	using Cad.CyCore.V2D;
	using Cad.CyGUI.Base;
	using Cad.CyGUI.Drawing;
	using Cad.CyMath;
	using Cad.CyUtil;
	using Cad.CyUtil.Attributes;
	using Cad.CyUtil.Configuration;
	using Cad.CyCore.Resources;

	/// <summary>
	/// Defines a 'BaseProperties' for text.
	/// </summary>
	[Serializable]
	[ClassVersion(1)]
	public class TextProperties : BaseProperties, ICyDialogPageProvider, ICyDialogDefaultsProvider
	{
		/// <summary>
		/// Texstring delimiters.
		/// </summary>
		private static readonly string[] delimiter = new string[] { "\n" };
		
		/// <summary>
		/// Text string.
		/// </summary>
		private string text;

		/// <summary>
		/// Count of text lines.
		/// </summary>
		private int lineCount;

		/// <summary>
		/// Font.
		/// </summary>
		private Font font;

		/// <summary>
		/// Text properties.
		/// </summary>
		private readonly TextData textData;

		/// <summary>
		/// Is this object disposed?
		/// </summary>
		private bool isDisposed;

		/// <summary>
		/// Text rotation angle in rad.
		/// </summary>
		private double angle;

		/// <summary>
		/// Initializes a new instance of the <see cref="TextProperties"/> class.
		/// </summary>
		/// <param name="baseObjectType">BaseObject type.</param>
		/// <param name="subType">Subtype of 'BaseObject'.</param>
		public TextProperties(Type baseObjectType, int subType)
			: base(baseObjectType, subType)
		{
			// New instances are always written in the version 1 layout, with the text settings in
			// one TextData entry.
			this.DataVersion = 1;
			this.text = string.Empty;
			// An empty text still counts as one line, matching what splitting an empty string
			// yields.
			this.lineCount = 1;
			this.textData = new TextData();

			this.angle = 0.0;
			if (baseObjectType == typeof(BChildTextLabel))
			{
				// Child labels anchor at their bottom edge by default; every other type keeps the
				// TextData default.
				this.textData.VAlign = VAlignment.Bottom;
			}

			// Must run after textData is set up, since the font is built from it.
			this.CreateFontObject();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TextProperties"/> class.
		/// </summary>
		/// <param name="baseObjectType">BaseObject type.</param>
		/// <param name="subType">Subtype of 'BaseObject'.</param>
		/// <param name="v2dText">
		/// The <see cref="V2DText"/> used for initialization.
		/// </param>
		public TextProperties(Type baseObjectType, int subType, V2DText v2dText)
			: base(baseObjectType, subType)
		{
			// Checked here because the base constructor has already run and every field below is
			// read from v2dText.
			if (v2dText == null)
			{
				throw new BaseArgumentNullException("v2dText", "Trying to initialize a 'TextProperties' object using a null reference.");
			} // if

			// Initialize up private fields
			this.text = v2dText.Text;
			// Taken as given and not recounted from Text, so the two can disagree until Text is
			// set again.
			this.lineCount = v2dText.LineCount;
			this.angle = v2dText.Angle;

			// textData is readonly, so it can only be set up here in the constructor.
			this.textData = new TextData(
				v2dText.TheFont,
				v2dText.FontColor,
				v2dText.Scaled,
				v2dText.WorldHeight,
				v2dText.HAlign,
				v2dText.VAlign);

			// Special case for the width factor
			if (v2dText.Scaled == true)
			{
				// Scaled texts take their world height from the font size: a 40 point font gives
				// 2.0 after rounding.
				this.textData.WorldHeight = Cad.CyMath.Util.Round(v2dText.TheFont.Size * 0.05f);
			}

			// Create the font object
			this.CreateFontObject();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TextProperties"/> class.
		/// </summary>
		/// <param name="source">
		/// The <see cref="TextProperties"/> instance to copy.
		/// </param>
		public TextProperties(TextProperties source)
			: base(source)
		{
			// The base constructor has already received source, so a null source may fail there
			// before this check.
			if (source == null)
			{
				throw new BaseArgumentNullException("source", "Trying to initialize a 'TextProperties' object using a null reference.");
			} // if

			// Initialize the object
			this.textData = new TextData();
			// Goes through the public CopyValuesTo, which copies the values and also builds a font
			// on this instance; the call below then replaces that font.
			source.CopyValuesTo(this);

			// Create the font object
			this.CreateFontObject();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TextProperties"/> class.
		/// </summary>
		/// <param name="info">Serialization info.</param>
		/// <param name="context">Streaming context.</param>
		protected TextProperties(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			// Load serialized data
			this.text = (string)info.GetValue("Text", typeof(string));
			// The TextData entry only exists from data version 1; older streams store the font
			// fields one by one.
			this.lineCount = (int)info.GetValue("LineCount", typeof(int));

			// DataVersion 1
			if (this.DataVersion >= 1)
			{
				// DataVersion is filled in by the base deserialization constructor, so it reflects
				// the stored data.
				this.textData = (TextData)info.GetValue("TextData", typeof(TextData));
			}
			else
			{
				// Older data has no width, alignment or scaling settings, so those keep the
				// TextData defaults.
				this.textData = new TextData();
				// Only family, style, colour and height were stored in the old layout.
				this.textData.FamilyName = (string)info.GetValue("FamilyName", typeof(string));
				this.textData.Style = (FontStyle)info.GetValue("Style", typeof(FontStyle));
				this.textData.Color = (Color)info.GetValue("Color", typeof(Color));
				// Stored under the key "TextHeight", not "Height".
				this.textData.Height = (float)info.GetValue("TextHeight", typeof(float));
			} // if

			// Continue loading serialized data
			this.angle = (double)info.GetValue("Angle", typeof(double));

			// Create the font object
			this.CreateFontObject();
		}

		#region Dispose Pattern

		/// <summary>
		/// Releases the unmanaged resources used by the 'TextProperties' and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">
		/// Indicates that the method was called from the user code and we should try to release the resources from all referenced objects!
		/// If <see langword="false"/> then we were called from the finalizer and we should only release our own resources.
		/// </param>
		protected override void Dispose(bool disposing)
		{
			// The base Dispose runs in the finally block even if releasing the font throws.
			try
			{
				// Guards against a double dispose of the font when Dispose is called more than
				// once.
				if (!this.isDisposed)
				{
					if (disposing)
					{
						// Release unmanaged resources
						if (this.font != null)
						{
							// Release the 'Font'
							this.font.Dispose();
							// Cleared so that a later CreateFontObject does not dispose this font
							// a second time.
							this.font = null;
						} // if
					} // if
				} // if

				// Set even when called from the finalizer, so the font is never released after
				// finalization.
				this.isDisposed = true;
			}
			finally
			{
				// Call the base method
				base.Dispose(disposing);
			} // try (finally)
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the text.
		/// </summary>
		[AssignableProperty(typeof(ResourceHelper), "strText", AssignablePropertyType.MultiLine)]
		public string Text
		{
			get
			{
				return this.text;
			}
			set
			{
				this.text = value;
				// Keeps lineCount in step with the text; setting LineCount directly skips this.
				this.UpdateLineCount();
			}
		}

		/// <summary>
		/// Gets or sets the count of the text lines.
		/// </summary>
		public int LineCount
		{
			get
			{
				return this.lineCount;
			}
			set
			{
				// Not checked against Text; the dialog page sets it after Text from its own line
				// split.
				this.lineCount = value;
			}
		}

		/// <summary>
		/// Gets the text properties.
		/// </summary>
		[AssignableProperty(typeof(ResourceHelper), "strTextData", AssignablePropertyType.Embedded)]
		public TextData TextData
		{
			get { return this.textData; }
		}

		/// <summary>
		/// Gets the font.
		/// </summary>
		public Font Font
		{
			get
			{
				// Owned and disposed by this instance; it is replaced on every CreateFontObject,
				// so callers must not hold on to it.
				return this.font;
			}
		}

		/// <summary>
		/// Gets the color of the text.
		/// </summary>
		public Color Color
		{
			get
			{
				// Read from TextData on each call, so a colour change shows without rebuilding the
				// font.
				return this.textData.Color;
			}
		}

		/// <summary>
		/// Gets or sets the angle in [rad].
		/// </summary>
		[AssignableProperty(typeof(ResourceHelper), "strTextAngle", AssignablePropertyType.MultiLine)]
		public double Angle
		{
			get
			{
				return this.angle;
			}
			set
			{
				// Radians, not degrees; nothing here normalises the range.
				this.angle = value;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Creates the font object using the attributes.
		/// </summary>
		public void CreateFontObject()
		{
			// Dispose of any exiting font
			if (this.font != null)
			{
				// The old font is released before the new one is made, so earlier references to
				// Font must not be used afterwards.
				this.font.Dispose();
			} // if

			// Create the font
			this.font = this.textData.CreateFont();
		}

		/// <summary>
		/// Updates width and height of the text.
		/// </summary>
		/// <param name="view">
		/// The <see cref="IView"/> to measure.
		/// </param>
		/// <param name="worldHeight">
		/// The world height.
		/// </param>
		/// <param name="worldWidth">
		/// The world width.
		/// </param>
		public void UpdateWorldDimensions(
			IView view,
			ref double worldHeight,
			ref double worldWidth)
		{
			// Get the output text
			string outText;
			if (view == null)
			{
				// Without a view the placeholders are filled with no document and no view, so they
				// take their fallback values.
				outText = V2DText.GetOutputText(this.text, null, view);
			}
			else
			{
				// Placeholders are filled in first, so the size fits the text as it is shown, not
				// the raw keys.
				outText = V2DText.GetOutputText(this.text, view.Document, view);
			} // if

			// Do the work
			this.UpdateWorldDimensions(view, ref worldHeight, ref worldWidth, outText);
		}

		/// <summary>
		/// Updates width and height of the text.
		/// </summary>
		/// <param name="view">
		/// The <see cref="IView"/> to measure.
		/// </param>
		/// <param name="worldHeight">
		/// Calculated world height of the text.
		/// </param>
		/// <param name="worldWidth">
		/// Calculated world width of the text.
		/// </param>
		/// <param name="customText">
		/// Use this custom text for calculation instead of current settings.
		/// </param>
		public void UpdateWorldDimensions(
			IView view,
			ref double worldHeight,
			ref double worldWidth,
			string customText)
		{
			// Get a temporary form to access creating objects
			Form form = view as Form;
			// A view that is not a Form gets its graphics from the main window instead.
			if (form == null)
			{
				// May still be null, for example before the main window exists; nothing is
				// measured then.
				form = Application.MDIForm;
			} // if

			// If nothing is measured both ref values come back unchanged, so callers should preset
			// them.
			if ((form != null) && form.Visible)
			{
				// Create a 'Graphics' object
				Graphics graphics = form.CreateGraphics();

				// Height factor
				double heightFactor = 1.0;

				// Check old text measure mode
				bool oldTextMeasure = this.Parent is BaseObject ? ((BaseObject)this.Parent).OldTextMeasure : false;

				// Call V2DText
				V2DText.GetTextBoxDIN(
					graphics,
					this.font,
					customText,
					ref worldHeight,
					ref worldWidth,
					ref heightFactor,
					oldTextMeasure);

				// Dispose of objects
				graphics.Dispose();

				// Adjust the height to the size attribute, when scaled
				if (this.textData.Scaled == true)
				{
					// Calculate the width/height ration of the source
					double factor = Equals(worldWidth, 0.0) ? 1.0 : (worldHeight / worldWidth);

					// Adjust the size properties
					worldHeight = heightFactor * this.textData.WorldHeight * this.lineCount;
					// Keeps the measured aspect: a box 10 high by 40 wide gives a factor of 0.25,
					// so a new height of 5 becomes width 20 before the 1.2 widening, i.e. 24.
					worldWidth = worldHeight / factor;
					// A zero measured width gives factor 1.0 above, so the width then equals the
					// height times 1.2.
					worldWidth *= 1.2; // compensate weird calculation of 'GetTextBoxDIN'
				} // if
			} // if
		}

		/// <summary>
		/// Copies the values from this instance. No destination lists are cleared. So the copy operation
		/// appends to existing data.
		/// </summary>
		/// <param name="destination">
		/// The <see cref="CyDialogData"/> instance that receives the copied values.
		/// </param>
		public override void CopyValuesTo(CyDialogData destination)
		{
			// Fails loudly, unlike AddDialogPages which just returns false on null input.
			if (destination == null)
			{
				throw new BaseArgumentNullException("destination");
			} // if

			if (destination == this)
			{
				// Copying onto itself would recreate the font for nothing.
				return;
			} // if

			TextProperties dest = destination as TextProperties;
			if (dest == null)
			{
				// Only another TextProperties can take these values.
				throw new BaseArgumentException("Parameter 'destination' is not of type 'TextProperties'!");
			} // if

			// Copy simple types
			this.CopyValuesTo(dest);

			// Create the font object
			dest.CreateFontObject();
		}

		#endregion

		#region ICyDialogPageProvider Members

		/// <summary>
		/// Adds one or more <see cref="CyDialogPage"/>s.
		/// </summary>
		/// <param name="args">
		/// A <see cref="CyDialogPageArgs"/> object that contains the event data.
		/// </param>
		/// <returns>
		/// <see langword="true"/> if successful; otherwise <see langword="false"/> is returned.
		/// </returns>
		public bool AddDialogPages(CyDialogPageArgs args)
		{
			// Without args there is nowhere to add the page, so the caller is told it failed.
			if (args == null)
			{
				return false;
			} // if

			TextPropertiesPage page = new TextPropertiesPage();
			page.ListImage = ResourceHelper.LoadBitmap("imgText32");
			page.TreeImage = ResourceHelper.LoadBitmap("imgText16");
			// The page edits this instance directly, not a copy.
			page.SetDataReference(this);
			
			if (args.ParentPageNode != null)
			{
				// Nested under the parent page when one is given; otherwise added at top level.
				args.ParentPageNode.PageNodes.Add(page);
			}
			else
			{
				// Assumes PageContainer is set whenever there is no parent page.
				args.PageContainer.PageNodes.Add(page);
			} // if
			
			return true;
		}

		#endregion

		#region ICyDialogDefaultsProvider Members

		/// <summary>
		/// Reads the default settings from the configuration.
		/// </summary>
		/// <param name="eventArgs">
		/// The <see cref="CyDialogDefaultsEventArgs"/> with additional parameters.
		/// </param>
		/// <returns>
		/// <see langword="true"/>, if successful; otherwise <see langword="false"/>.
		/// </returns>
		public bool ReadDefaults(CyDialogDefaultsEventArgs eventArgs)
		{
			// Get the correct configuration category
			CyConfigCategory cat = eventArgs.ConfigCategory;
			// An embedded category gets its own subcategory per instance so several text settings
			// can share one configuration.
			if (GlobalConfig.IsEmbeddedCategory(cat, this))
			{
				// May return null, which makes the whole read fail below.
				cat = GlobalConfig.CreateSubCategory(cat, this, eventArgs.PrefixIndex);
			} // if

			// Check resulting configuration category
			if (cat == null)
			{
				return false;
			} // if

			// Read the parameters from an embedded category
			CyConfigCategory oldCat = eventArgs.ConfigCategory;
			// The event args are shared with the caller, so the old category and prefix are
			// restored after the nested read.
			int oldPrefixIndex = eventArgs.PrefixIndex;
			eventArgs.ConfigCategory = cat;
			// -1 stops TextData from creating a further indexed subcategory.
			eventArgs.PrefixIndex = -1;
			// An exception here skips the restore of ConfigCategory and PrefixIndex below.
			this.textData.ReadDefaults(eventArgs);
			eventArgs.ConfigCategory = oldCat;
			eventArgs.PrefixIndex = oldPrefixIndex;

			// Read angle
			CyConfigOption opt = cat.Options["Angle"];
			if (opt != null)
			{
				if (opt.Value != null)
				{
					// Unboxed straight to double; a stored value of another type throws here.
					this.angle = (double)opt.Value;
				} // if
			} // if

			// Create the font object
			this.CreateFontObject();

			// True even when no angle was stored; the current angle is kept then.
			return true;
		}

		/// <summary>
		/// Writes the default settings to the configuration.
		/// </summary>
		/// <param name="eventArgs">
		/// The <see cref="CyDialogDefaultsEventArgs"/> with additional parameters.
		/// </param>
		/// <returns>
		/// <see langword="true"/>, if successful; otherwise <see langword="false"/>.
		/// </returns>
		public bool WriteDefaults(CyDialogDefaultsEventArgs eventArgs)
		{
			// Get the correct configuration category
			CyConfigCategory cat = eventArgs.ConfigCategory;
			// Must pick the same subcategory as ReadDefaults, or saved defaults are not found
			// again.
			if (GlobalConfig.IsEmbeddedCategory(cat, this))
			{
				cat = GlobalConfig.CreateSubCategory(cat, this, eventArgs.PrefixIndex);
			} // if

			// Check resulting configuration category
			if (cat == null)
			{
				// Nothing is written when no category can be found.
				return false;
			} // if

			// Write the parameters into an embedded category
			CyConfigCategory oldCat = eventArgs.ConfigCategory;
			int oldPrefixIndex = eventArgs.PrefixIndex;
			eventArgs.ConfigCategory = cat;
			// Same nesting rule as ReadDefaults.
			eventArgs.PrefixIndex = -1;
			this.textData.WriteDefaults(eventArgs);
			eventArgs.ConfigCategory = oldCat;
			eventArgs.PrefixIndex = oldPrefixIndex;

			// Write angle
			CyConfigOption opt = cat.Options["Angle", true];
			// The second argument creates the option when missing, so it is expected to be
			// non-null.
			if (opt != null)
			{
				opt.Value = this.angle;
			} // if

			// Persist changes
			return cat.Configuration.PersistChanges();
		}

		#endregion

		#region ICloneable Members

		/// <summary>
		/// Creates a new object that is a copy of the current instance.
		/// </summary>
		/// <returns>
		/// A new object that is a copy of this instance.
		/// </returns>
		public override object Clone()
		{
			// The copy constructor gives the clone its own TextData and its own font.
			return new TextProperties(this);
		}

		#endregion

		/// <summary>
		/// Populates a SerializationInfo with the data needed to serialize the 'TextProperties'.
		/// </summary>
		/// <param name="info">
		/// The <see cref="SerializationInfo"/> to populate with data.
		/// </param>
		/// <param name="context">
		/// Streaming context.
		/// </param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Update the base data
			this.DataVersion = 1;
			// DataVersion is set before the base writes it, so every save uses the version 1
			// layout.
			base.GetObjectData(info, context);

			// Save text-specific data
			info.AddValue("Text", this.text);
			info.AddValue("LineCount", this.lineCount);
			// TextData must itself be serializable for this entry.
			info.AddValue("TextData", this.textData);
			info.AddValue("Angle", this.angle);
		}

		#region Helper functions

		/// <summary>
		/// Copies simple values to another 'TextProperties' instance.
		/// </summary>
		/// <param name="destination">
		/// The 'TextProperties' to copy the values to.
		/// </param>
		private void CopyValuesTo(TextProperties destination)
		{
			// Copy simple types
			destination.text = this.text;
			destination.lineCount = this.lineCount;
			destination.angle = this.angle;
			// The destination keeps its own TextData object and gets this one's values copied into
			// it, so the two stay separate.
			this.textData.CopyValuesTo(destination.textData);
		}

		/// <summary>
		/// Updates 'lineCount' based on actual 'text' content.
		/// </summary>
		private void UpdateLineCount()
		{
			// Only "\n" counts: "a\nb" gives 2 lines, an empty text 1, and "a\r\nb" also 2 with
			// the "\r" left on the first line.
			string[] strings = this.text.Split(TextProperties.delimiter, StringSplitOptions.None);
			this.lineCount = strings.Length;
		}

		#endregion
	}
}
