/*
 * Holds the styling of filled 2D shapes: shape kind, line and hatch-fill settings, the segment
 * count used to turn curves into polygons, and width and height. Image2DProperties adds image
 * placement settings on top. Values move between instances through CopyValuesProto, which writes
 * into the destination's own line and fill objects instead of sharing them, so each instance owns
 * and disposes its own. Dialog defaults are read from and written to a configuration category, and
 * the deserialization constructor branches on DataVersion to load older saved layouts.
 */
using System;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Cad.CyGUI;
using ResourceHelper = Cad.CyCore.Resources.ResourceHelper;
using Cad.CyGUI.Base;
using Cad.CyGUI.Drawing;
using Cad.CyUtil;
using Cad.CyUtil.Attributes;
using Cad.CyUtil.Configuration;
using Cad.CyCore.Hatchures;

namespace Cad.CyCore.Graphics2D
{
	#region Filled2DProperties / Image2DProperties

	[Serializable, ClassVersion(Filled2DProperties.DATA_VERSION)]
	public class Filled2DProperties : BaseProperties, ICyDialogPageProvider, ICyDialogDefaultsProvider
	{
		#region Members

		private Filled2DType m_Filled2DType;
		/// <summary>
		/// Created once in each constructor and never replaced; copies change its values, not the
		/// reference.
		/// </summary>
		readonly private LineProperties m_LineProps;
		readonly private HatchFillProperties m_FillProps;
		/// <summary>
		/// This initializer runs in every constructor, so data saved before version 10 deserializes
		/// with 32 segments.
		/// </summary>
		private int m_NumSegments = 32;
		private double m_Width;
		private double m_Height;
		private double m_ExtendIn;	// not used anymore
		private bool m_IsDisposed;
		private const int DATA_VERSION = 11;

		#endregion


		#region CTOR / DTOR

		public Filled2DProperties(Type baseObjectType, int subType) : base(baseObjectType, subType)
		{
			DataVersion = DATA_VERSION;

			m_Filled2DType = Filled2DType.None;
			m_LineProps = new LineProperties();
			m_FillProps = new HatchFillProperties();
		}

		public Filled2DProperties(Type baseObjectType, int subType, Filled2DType filled2DType) : base(baseObjectType, subType)
		{
			DataVersion = DATA_VERSION;

			m_Filled2DType = filled2DType;
			m_LineProps = new LineProperties();
			m_FillProps = new HatchFillProperties();

			// Arcs start unfilled and every other shape starts hatched; all start with a backward
			// diagonal hatch style.
			if (filled2DType == Filled2DType.Arc)
			{
				m_FillProps.FillStyle = FillStyle.NoFill;
			}
			else
			{
				m_FillProps.FillStyle = FillStyle.Hatch;
			}

			m_FillProps.HatchStyle = HatchStyle.BackwardDiagonal;
		}

		public Filled2DProperties(Type baseObjectType, int subType, Filled2DType filled2DType,
			LineProperties defaultLineProps, HatchFillProperties defaultFillProps) : this(baseObjectType, subType, filled2DType)
		{
			// A null default leaves the values set by the chained constructor in place.
			if (m_LineProps != null && defaultLineProps != null)
			{
				m_LineProps.CopyValuesFrom(defaultLineProps);
			}
			if (m_FillProps != null && defaultFillProps != null)
			{
				m_FillProps.CopyValuesFrom(defaultFillProps);
			}
		}

		#endregion


		#region Filled2DProperties: CopyCTOR

		public Filled2DProperties(Filled2DProperties source) : base(source)
		{
			if (source == null)
			{
				throw new BaseArgumentNullException("source", "Trying to initialize a 'Filled2DProperties' object using a null reference.");
			}

			// Fresh line and fill objects are created and then filled from the source, so the copy
			// never shares them with the source.
			m_LineProps = new LineProperties();
			m_FillProps = new HatchFillProperties();
			source.CopyValuesProto(this);
		}

		#endregion


		#region Filled2DProperties: DeserializationCTOR

		protected Filled2DProperties(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			// Read all saved public data members and properties into the new object
			m_Filled2DType = (Filled2DType)info.GetValue("Filled2DType", typeof(Filled2DType));
			m_LineProps = (LineProperties)info.GetValue("LineProps", typeof(LineProperties));
			
			try
			{
				// Data older than version 11 stored a plain FillProperties, which is wrapped in a
				// HatchFillProperties; any read failure is logged and replaced by default fill
				// settings.
				if (DataVersion < 11)
					m_FillProps = new HatchFillProperties((FillProperties)info.GetValue("FillProps", typeof(FillProperties)));
				else
					m_FillProps = (HatchFillProperties)info.GetValue("FillProps", typeof(HatchFillProperties));
			}
			catch (Exception ex)
			{
				Logging.Log(this, ex);
				m_FillProps = new HatchFillProperties();
			}

			try
			{
				if (DataVersion >= 10)
				{
					// Without this entry, or when reading it fails, the segment count keeps its
					// default of 32.
					m_NumSegments = info.GetInt32("numSegments");
				}
			}
			catch (Exception ex)
			{
				Logging.Log(this, ex);
			}
		}

		#endregion


		#region Class Methods

		#region ICyDialogPageProvider: CopyValuesTo

		public override void CopyValuesTo(CyDialogData destination)
		{
			if (destination == null)
			{
				throw new BaseArgumentNullException("destination");
			}

			if (destination == this) //No copying to itself required
			{
				return;
			}

			// Any subclass such as Image2DProperties is accepted, but only the values defined here
			// are copied.
			Filled2DProperties destProps = destination as Filled2DProperties;
			if (destProps == null)
			{
				throw new BaseArgumentException(
					"Parameter 'destination' is not of type 'Filled2DProperties'.");
			}

			CopyValuesProto(destProps);
		}

		#endregion


		#region ICyDialogPageProvider Members

		public virtual bool AddDialogPages(CyDialogPageArgs args)
		{
			// Fire subscribed events to fill the tab control
			AddDialogPagesEventArgs eventArgs = new AddDialogPagesEventArgs(args);

			// Both events get the same arguments, the adding event first; the method always
			// returns true.
			FireAddingDialogPages(eventArgs);
			FireAddedDialogPages(eventArgs);

			return true;
		}

		#endregion


		#region ICyDialogDefaultsProvider Members

		public virtual bool ReadDefaults(CyDialogDefaultsEventArgs eventArgs)
		{
			CyConfigCategory props = eventArgs.ConfigCategory;
			// Without a category nothing is read and false is returned; with one, a missing entry
			// gives 32 segments.
			if (props == null)
			{
				return false;
			}

			m_NumSegments = props.GetValue<int>("numSegments", 32);
			
			m_LineProps.ReadDefaults(eventArgs);
			m_FillProps.ReadDefaults(eventArgs);

			return true;
		}

		public virtual bool WriteDefaults(CyDialogDefaultsEventArgs eventArgs)
		{
			CyConfigCategory props = eventArgs.ConfigCategory;
			if (props == null)
			{
				return false;
			}

			props.SetValue("numSegments", m_NumSegments);

			m_LineProps.WriteDefaults(eventArgs);
			m_FillProps.WriteDefaults(eventArgs);

			// The result reports whether the configuration could persist the changes.
			return props.Configuration.PersistChanges();
		}

		#endregion


		#region ICloneObject Members

		public override object Clone()
		{
			return new Filled2DProperties(this);
		}

		#endregion


		#region IDisposable Members

		protected override void Dispose(bool disposing)
		{
			try
			{
				// Owned line and fill objects are disposed once and only on an explicit dispose;
				// the flag then blocks repeats.
				if (!m_IsDisposed)
				{
					if (disposing)
					{
						if (m_LineProps != null)
						{
							m_LineProps.Dispose();
						}
						if (m_FillProps != null)
						{
							m_FillProps.Dispose();
						}
					}
				}

				m_IsDisposed = true;
			}
			finally
			{
				// Runs in finally, so the base is disposed even if disposing a child throws.
				base.Dispose(disposing);
			}
		}

		#endregion

		#region IDataSerialization: GetObjectData Implementation

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// The current version is set before the base call; the deserialization constructor
			// uses DataVersion to pick between the old and new fill layout.
			DataVersion = DATA_VERSION;

			base.GetObjectData(info, context);

			// Save all public data members and properties
			info.AddValue("Filled2DType", m_Filled2DType);

			info.AddValue("LineProps", m_LineProps);
			info.AddValue("FillProps", m_FillProps);

			// data version 10
			info.AddValue("numSegments", m_NumSegments);
		}

		#endregion

		#region Internal Methods

		private void CopyValuesProto(Filled2DProperties dest)
		{
			dest.m_Filled2DType = this.m_Filled2DType;

			// Values go into the destination's existing objects, keeping its readonly references
			// and ownership intact.
			this.m_LineProps.CopyValuesTo(dest.m_LineProps);
			this.m_FillProps.CopyValuesTo(dest.m_FillProps);

			dest.m_NumSegments = this.m_NumSegments;
			dest.m_Height = this.m_Height;
			dest.m_Width = this.m_Width;
			dest.m_ExtendIn = this.m_ExtendIn;
		}

		#endregion

		#endregion Class Methods


		#region Properties

		public Filled2DType Filled2DType
		{
			get { return m_Filled2DType; }
			set { m_Filled2DType = value; }
		}

		[AssignableProperty(typeof(ResourceHelper), "strLineProperties", AssignablePropertyType.Shortcut)]
		public LineProperties LineProps
		{
			get { return m_LineProps; }
		}

		[AssignableProperty(typeof(ResourceHelper), "strFillProperties", AssignablePropertyType.Shortcut)]
		public virtual HatchFillProperties FillProps
		{
			get { return m_FillProps; }
		}

		public int NumSegments
		{
			get { return m_NumSegments; }
			set { m_NumSegments = value; }
		}

		[AssignableProperty(typeof(ResourceHelper), "strWidth", AssignablePropertyType.Value)]
		public double Width
		{
			get { return m_Width; }
			set { m_Width = value; }
		}

		[AssignableProperty(typeof(ResourceHelper), "strHeight", AssignablePropertyType.Value)]
		public double Height
		{
			get { return m_Height; }
			set { m_Height = value; }
		}

		#endregion
	}

	[Serializable, ClassVersion(Image2DProperties.DATA_VERSION)]
	public class Image2DProperties : Filled2DProperties
	{
		#region Members

		private BaseImage.Adjustment m_Adjustment;
		private bool m_KeepAspectRatio;
		private bool m_KeepWidth;
		private const int DATA_VERSION = 1;

		#endregion


		#region CTOR / DTOR

		public Image2DProperties(Type baseObjectType, int subType) : base(baseObjectType, subType)
		{
			DataVersion = DATA_VERSION;

			FillProperties fillProps = FillProps;
			if (fillProps != null)
			{
				// Image properties fill with the image instead of the hatch chosen by the base
				// constructor.
				fillProps.FillStyle = FillStyle.ImageFill;
			}

			// Defaults are image-to-rectangle adjustment, aspect ratio not kept and width kept;
			// ReadDefaults falls back to the same values.
			m_Adjustment = BaseImage.Adjustment.ImageToRect;
			m_KeepAspectRatio = false;
			m_KeepWidth = true;
		}

		public Image2DProperties(Type baseObjectType, int subType, Filled2DType fillType) : base(baseObjectType, subType, fillType)
		{
			DataVersion = DATA_VERSION;

			FillProperties fillProps = FillProps;
			if (fillProps != null)
			{
				fillProps.FillStyle = FillStyle.ImageFill;
			}

			m_Adjustment = BaseImage.Adjustment.ImageToRect;
			m_KeepAspectRatio = false;
			m_KeepWidth = true;
		}

		#endregion


		#region Image2DProperties: CopyCTOR

		public Image2DProperties(Image2DProperties source) : base(source)
		{
			m_Adjustment = source.m_Adjustment;
			m_KeepAspectRatio = source.m_KeepAspectRatio;
			m_KeepWidth = source.m_KeepWidth;
		}

		#endregion


		#region Image2DProperties: DeserializationCTOR

		protected Image2DProperties(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			// Read all saved public data members and properties into the new object
			m_Adjustment = (BaseImage.Adjustment)info.GetValue("Adjustment", typeof(BaseImage.Adjustment));

			if (DataVersion >= 1)
			{
				m_KeepAspectRatio = info.GetBoolean("KeepAspectRatio");
				m_KeepWidth = info.GetBoolean("KeepWidth");
			}
		}

		#endregion


		#region Class Methods

		#region ICyDialogPageProvider: CopyValuesTo

		public override void CopyValuesTo(CyDialogData destination)
		{
			if (destination == null)
			{
				throw new BaseArgumentNullException("destination");
			}

			if (destination == this) //No copying to itself required
			{
				return;
			}

			Image2DProperties destProps = destination as Image2DProperties;
			// The type check comes before any copying, so a wrong destination is left untouched.
			if (!(destination is Image2DProperties))
			{
				throw new BaseArgumentException(
					"Parameter 'destination' is not of type 'Image2DProperties'.");
			}

			// The base copies the shared filled-shape values first, then the image fields are
			// added.
			base.CopyValuesTo(destination);

			destProps.m_Adjustment = m_Adjustment;
			destProps.m_KeepAspectRatio = m_KeepAspectRatio;
			destProps.m_KeepWidth = m_KeepWidth;
		}

		#endregion

		#endregion


		#region ICyDialogDefaultsProvider Members

		public override bool ReadDefaults(CyDialogDefaultsEventArgs eventArgs)
		{
			CyConfigCategory props = eventArgs.ConfigCategory;
			if (props == null)
			{
				return false;
			}

			// The base result is not checked; once a category exists this method returns true.
			base.ReadDefaults(eventArgs);

			m_Adjustment = props.GetValue<BaseImage.Adjustment>("Adjustment", BaseImage.Adjustment.ImageToRect);
			m_KeepAspectRatio = props.GetValue<bool>("KeepAspectRatio", false);
			m_KeepWidth = props.GetValue<bool>("KeepWidth", true);

			return true;
		}

		public override bool WriteDefaults(CyDialogDefaultsEventArgs eventArgs)
		{
			CyConfigCategory props = eventArgs.ConfigCategory;
			if (props == null)
			{
				return false;
			}

			// The base already persists its own values; the image values are then written and
			// persisted again, and only that second result is returned.
			base.WriteDefaults(eventArgs);

			props.SetValue("Adjustment", m_Adjustment);
			props.SetValue("KeepAspectRatio", m_KeepAspectRatio);
			props.SetValue("KeepWidth", m_KeepWidth);

			return props.Configuration.PersistChanges();
		}

		#endregion
		#region ICloneObject Members

		public override object Clone()
		{
			// The copy constructor runs the base copy, so line and fill objects are fresh
			// instances holding the source's values.
			return new Image2DProperties(this);
		}

		#endregion


		#region IDataSerialization: GetObjectData Implementation

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			DataVersion = DATA_VERSION;

			base.GetObjectData(info, context);

			// Save all public data members and properties
			info.AddValue("Adjustment", m_Adjustment);
			info.AddValue("KeepAspectRatio", m_KeepAspectRatio);
			info.AddValue("KeepWidth", m_KeepWidth);
		}

		#endregion


		#region Properties

		public BaseImage.Adjustment Adjustment
		{
			get { return m_Adjustment; }
			set { m_Adjustment = value; }
		}

		public bool KeepAspectRatio
		{
			get { return m_KeepAspectRatio; }
			set { m_KeepAspectRatio = value; }
		}

		public bool KeepWidth
		{
			get { return m_KeepWidth; }
			set { m_KeepWidth = value; }
		}

		#endregion
	}

	#endregion
}
