/*
 * Holds the settings for measuring objects: line style, hatch fill, and a Permanent flag that
 * MeasuringTool checks to decide whether earlier measurements are removed before it creates a new
 * one. The object is registered for BMeasuring at index 0. It adds MeasuringPropertyPage to
 * property dialogs, copies its values into another instance, clones through the copy constructor,
 * and persists through both binary serialization and configuration defaults. Each instance owns
 * its line and fill objects: the copy constructor creates new ones, and CopyValuesTo writes into
 * the destination's existing ones.
 */
namespace Brivelin.CyCore.Measuring
{
	using System;
	using System.Drawing;
	using System.Runtime.Serialization;
	using System.Xml.Serialization;

	using CyCore.Collections;
	using CyCore.Graphics2D;
	using CyCore.Hatchures;
	using CyGUI.Base;
	using CyGUI.Drawing;
	using CyUtil;
	using CyUtil.Configuration;

	[Serializable]
	public class MeasuringProperties : BaseProperties, ICyDialogPageProvider, ICyDialogDefaultsProvider
	{
		# region Constructors

		public MeasuringProperties()
			: base(typeof(BMeasuring), 0)
		{
			// Defaults are a copy of the default line, a solid black fill and non-permanent, so
			// each new measurement replaces the previous ones.
			linePr = new LineProperties(LineProperties.Default);
			fillPr = new HatchFillProperties(FillStyle.Solid, Color.Black);
			permanent = false;
		}

		public MeasuringProperties(MeasuringProperties source)
			: base(source)
		{
			if (source == null)
			{
				throw new BaseArgumentNullException("source",	"Trying to initialize a 'MeasuringProperties' object using a null reference.");
			}

			// New line and fill objects are made, so editing a clone leaves the source unchanged.
			linePr = new LineProperties(source.linePr);
			fillPr = new HatchFillProperties(source.fillPr);
			permanent = source.permanent;
		}

		protected MeasuringProperties(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			linePr = (LineProperties)info.GetValue("LineProps", typeof(LineProperties));
			// The entries are enumerated because the stored fill may be a plain FillProperties or
			// a HatchFillProperties. If no "FillStle" entry exists, fillPr stays null.
			SerializationInfoEnumerator enumerator = info.GetEnumerator();
			while (enumerator.MoveNext())
			{
				// The entry is found and read under "FillStle", the name GetObjectData writes the
				// fill under; this name must be kept consistent with stored files.
				if (enumerator.Name == "FillStle")
				{
					// Only an exact FillProperties type is wrapped into a new HatchFillProperties;
					// any other type is read as HatchFillProperties.
					if (enumerator.ObjectType == typeof(FillProperties))
					{
						fillPr = new HatchFillProperties(info.GetValue("FillStle", typeof(FillProperties)) as FillProperties);
						break;
					}

					fillPr = info.GetValue("FillStle", typeof(HatchFillProperties)) as HatchFillProperties;
					break;
				}
			}

			// GetValue throws SerializationException when "Permanent" is missing.
			this.permanent = (bool)info.GetValue("Permanent", typeof(bool));
		}

		#endregion

		#region IPropertiesCategory Members

		public override void CopyValuesTo(CyDialogData destination)
		{
			if (destination == null)
			{
				throw new BaseArgumentNullException("destination");
			}

			// Copying onto itself does nothing.
			if (destination == this)
			{
				return;
			}

			MeasuringProperties mDestination = destination as MeasuringProperties;
			if (mDestination == null)
			{
				throw new BaseArgumentException("Parameter 'destination' is not of type 'MeasuringProperties'!");
			}

			// The values go into the destination's existing line and fill objects, because those
			// fields are readonly and cannot be replaced.
			linePr.CopyValuesTo(mDestination.LineProps);
			fillPr.CopyValuesTo(mDestination.FillProps);
			mDestination.Permanent = permanent;
		}

		#endregion

		#region ICyDialogPageProvider Members

		public bool AddDialogPages(CyDialogPageArgs args)
		{
			if (args == null)
			{
				return false;
			}

			// The same event args go to both the adding and added events.
			AddDialogPagesEventArgs eventArgs = new AddDialogPagesEventArgs(args);
			this.FireAddingDialogPages(eventArgs);

			MeasuringPropertyPage prPropPage = new MeasuringPropertyPage();
			prPropPage.SetDataReference(this);
			prPropPage.TreeImage = ResourceHelper.LoadBitmap("imgMeasuringPropertyPage16");
			prPropPage.ListImage = ResourceHelper.LoadBitmap("imgMeasuringPropertyPage32");

			// The page is nested under the given parent node, or added at the container's top
			// level when there is none.
			if (args.ParentPageNode != null)
			{
				args.ParentPageNode.PageNodes.Add(prPropPage);
			}
			else
			{
				args.PageContainer.PageNodes.Add(prPropPage);
			}

			this.FireAddedDialogPages(eventArgs);

			return true;
		}

		#endregion

		#region ICyDialogDefaultsProvider Members

		public bool ReadDefaults(CyDialogDefaultsEventArgs eventArgs)
		{
			CyConfigCategory cat = eventArgs.ConfigCategory;
			if (cat == null)
			{
				return false;
			}

			this.linePr.ReadDefaults(eventArgs);
			this.fillPr.ReadDefaults(eventArgs);
			// Permanent falls back to false when the category has no entry; with no category, the
			// method returns false and nothing is read.
			this.permanent = cat.GetValue<bool>("Permanent", false);

			return true;
		}

		public bool WriteDefaults(CyDialogDefaultsEventArgs eventArgs)
		{
			CyConfigCategory cat = eventArgs.ConfigCategory;
			if (cat == null)
			{
				return false;
			}

			this.linePr.WriteDefaults(eventArgs);
			this.fillPr.WriteDefaults(eventArgs);
			cat.SetValue("Permanent", this.permanent);

			// The result reports whether the configuration could persist the changes.
			return cat.Configuration.PersistChanges();
		}

		#endregion

		#region ICloneable Members

		public override object Clone()
		{
			return new MeasuringProperties(this);
		}

		#endregion

		#region ISerializable Members
		
		/// <summary>
		/// Implements the ISerializable interface and returns the
		/// data needed to serialize the MeasuringProperties instance.
		/// </summary>
		/// <param name="info">A SerializationInfo instance that contains the information required to serialize the
		/// MeasuringProperties instance.</param>
		/// <param name="context">A StreamingContext structure that contains the source and destination of the serialized stream
		/// associated with the MeasuringProperties instance.</param>
		/// <remarks>
		/// This method is called during serialization of MeasuringProperties instance.
		/// </remarks>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);

			info.AddValue("LineProps", this.linePr);
			info.AddValue("FillStle", this.fillPr);
			info.AddValue("Permanent", this.permanent);
		}
		#endregion

		#region Attributes

		public LineProperties LineProps
		{
			get
			{
				return linePr;
			}
		}

		public HatchFillProperties FillProps
		{
			get
			{
				return fillPr;
			}
		}

		public bool Permanent
		{
			get { return permanent; }
			set { permanent = value; }
		}
		#endregion

		private readonly LineProperties linePr;
		private readonly HatchFillProperties fillPr;
		private bool permanent;
	}
}
