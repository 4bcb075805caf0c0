/*
 * Holds the snap point and measurement display options for the 3D view: visibility, radius, normal
 * and highlight colors, transparency, and whether measurements are shown. The same six values
 * travel several ways. They are pushed to and pulled from a CadPreview control or a ViewMap3D,
 * copied to another instance, read from and written to a configuration category, and serialized
 * under fixed keys. Through its provider interfaces the object also hands a settings page bound to
 * itself to the dialog and supplies stored defaults.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.Serialization;

using Cad.CyGUI.Base;
using Cad.CyGUI.Controls;
using Cad.CyUtil.Configuration;
using Cad.CyGUI.Controls.ColorSelection;
using Cad.Preview;
using Cad.MiveTro;
using Cad.CyCore.Resources;






namespace Cad.CyCore.Settings
{
	[Serializable()]
	public class Snap3dSettings : BaseProperties, ICyDialogPageProvider, ICyDialogDefaultsProvider
	{
		#region Private Felder

		private bool snapPointsVisible;

		private int snapPointRadius;
		private Color snapPointColor;
		private Color snapPointHighlightColor;
		
		private double snapPointTransparency;
		
		private bool showMeasurements;

		#endregion

		#region Konstruktor(en)

		/// <summary>
		/// Built-in defaults are hidden snap points, radius 10, dark red points with a gold
		/// highlight, transparency 0.25 and measurements shown. The base receives the BView3D type
		/// and 0.
		/// </summary>
		public Snap3dSettings() : base(typeof(BView3D), 0)
		{
			snapPointsVisible = false;
			snapPointRadius = 10;
			snapPointColor = System.Drawing.Color.DarkRed;
			snapPointHighlightColor = System.Drawing.Color.Gold;
			snapPointTransparency = 0.25;
			showMeasurements = true;
		}

		/// <summary>
		/// Used by Clone. Field values come through the base copy and CopyValuesFrom, which is
		/// expected to reach the CopyValuesTo override below.
		/// </summary>
		public Snap3dSettings(Snap3dSettings source) : base(source)
		{
			CopyValuesFrom(source);
		}


		#region Konstruktorüberladung für die Serialisierung

		/// <summary>
		/// The keys read here must match the ones written in GetObjectData. A missing key makes
		/// SerializationInfo throw, so a stream written without one of these entries cannot be
		/// loaded.
		/// </summary>
		protected Snap3dSettings(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			snapPointsVisible = (bool)info.GetValue("snapPointsVisible", typeof(bool));
			snapPointRadius = (int)info.GetValue("snapPointRadius", typeof(int));
			snapPointColor = (System.Drawing.Color)info.GetValue("snapPointColor", typeof(System.Drawing.Color));
			snapPointHighlightColor = (System.Drawing.Color)info.GetValue("snapPointHighlightColor", typeof(System.Drawing.Color));
			snapPointTransparency = (double)info.GetValue("snapPointTransparency", typeof(double));
			showMeasurements = (bool)info.GetValue("showMeasurements", typeof(bool));
		}
		#endregion
		#endregion

		#region Eigenschaften

		public bool SnapPointsVisible
		{
			get { return snapPointsVisible; }
			set { snapPointsVisible = value; }
		}

		public int SnapPointRadius
		{
			get { return snapPointRadius; }
			set
			{ 
				if(snapPointRadius != value)
					snapPointRadius = value;
			}
		}


		public Color SnapPointColor
		{
			get { return snapPointColor; }
			set 
			{ 
				if(snapPointColor != value)
					snapPointColor = value;
			}
		}

		public Color SnapPointHighlightColor
		{
			get { return snapPointHighlightColor; }
			set 
			{ 
				if(snapPointHighlightColor != value)
					snapPointHighlightColor = value;
			}
		}

		public double SnapPointTransparency
		{
			get { return snapPointTransparency; }
			set { snapPointTransparency = value; }
		}

		public bool ShowMeasurements
		{
			get { return showMeasurements; }
			set { showMeasurements = value; }
		}
		#endregion

		public void ApplyToPreview(Cad.Preview.CadPreview previewControl)
		{
			previewControl.SnapPointsVisible = SnapPointsVisible;
			previewControl.SnapPointRadius = SnapPointRadius;
			previewControl.SnapPointColor = SnapPointColor;
			previewControl.SnapPointHighlightColor = SnapPointHighlightColor;
			previewControl.SnapPointTransparency = SnapPointTransparency;
			previewControl.MeasurementsVisible = ShowMeasurements;

		}

		public void RetrieveFromPreview(Cad.Preview.CadPreview previewControl)
		{
			SnapPointsVisible = previewControl.SnapPointsVisible;
			SnapPointRadius = previewControl.SnapPointRadius;
			SnapPointColor = previewControl.SnapPointColor;
			SnapPointHighlightColor = previewControl.SnapPointHighlightColor;
			SnapPointTransparency = previewControl.SnapPointTransparency;
			ShowMeasurements = previewControl.MeasurementsVisible;
		}
		
		/// <summary>
		/// The view map's color members are objects that are updated in place with CopyValuesFrom
		/// rather than replaced. The radius goes to the view map's drawing radius.
		/// </summary>
		public void ApplyToViewMap(ViewMap3D viewMap)
		{
			viewMap.SnapPointsVisible = SnapPointsVisible;
			viewMap.SnapPointDrawingRadius = SnapPointRadius;
			viewMap.SnapPointColor.CopyValuesFrom(this.snapPointColor);
			viewMap.SnapPointHighlightColor.CopyValuesFrom(this.snapPointHighlightColor);
			viewMap.SnapPointTransparency = SnapPointTransparency;
			viewMap.MeasurementsVisible = ShowMeasurements;

		}

		public void RetrieveFromViewMap(ViewMap3D viewMap)
		{
			SnapPointsVisible = viewMap.SnapPointsVisible;
			SnapPointRadius = viewMap.SnapPointDrawingRadius;
			// The colors are written straight into the backing fields through out parameters, so
			// the property setters do not run for them, unlike the other four values.
			viewMap.SnapPointColor.CopyValuesTo(out this.snapPointColor);
			viewMap.SnapPointHighlightColor.CopyValuesTo(out this.snapPointHighlightColor);
			SnapPointTransparency = viewMap.SnapPointTransparency;		
			ShowMeasurements = viewMap.MeasurementsVisible;
		}
		
		#region "implementierte Interfaces"

		#region "implementiert ICyDataObject (überschrieben)"
		/// <summary>
		/// Copies the six values only when the destination is a Snap3dSettings. For any other type,
		/// including null, nothing is copied, and the base version is not called.
		/// </summary>
		public override void CopyValuesTo(CyDialogData destination)
		{
			Snap3dSettings dest = destination as Snap3dSettings;

			if(dest != null)
			{
				dest.SnapPointsVisible = this.SnapPointsVisible;
				dest.SnapPointRadius = this.SnapPointRadius;
				dest.SnapPointColor = this.SnapPointColor;
				dest.SnapPointHighlightColor = this.SnapPointHighlightColor;
				dest.SnapPointTransparency = this.SnapPointTransparency;
				dest.ShowMeasurements = this.ShowMeasurements;
			}
		}
		#endregion
		
		#region "implementiert ICyDialogPageProvider"
		/// <summary>
		/// Returns false for null arguments. Otherwise it creates a page bound to this instance, so
		/// edits on the page apply to this object and not to a copy.
		/// </summary>
		public bool AddDialogPages(CyDialogPageArgs args)
		{
			if(args == null) return false;
			
			Snap3dSettingsPage page = new Snap3dSettingsPage();
					page.SetDataReference(this);
					page.ListImage = ResourceHelper.LoadBitmap("imgSnap3dSettingsPage");
					page.TreeImage = null;

			// With no parent node, the page is added at the top level of the page container.
			if(args.ParentPageNode != null)
				args.ParentPageNode.PageNodes.Add(page);
			else
				args.PageContainer.PageNodes.Add(page);

			return true;
		}
		#endregion

		#region "implementiert ICyDialogDefaultsProvider"
		/// <summary>
		/// Each option that is absent or holds null falls back to a fixed value: hidden, radius 10,
		/// black, red, transparency 0.0 and measurements shown. A stored value of another type
		/// fails the unboxing cast with InvalidCastException; an int stored for
		/// SnapPointTransparency, for example, cannot be unboxed as double.
		/// </summary>
		public bool ReadDefaults(CyDialogDefaultsEventArgs eventArgs)
		{
			CyConfigCategory cat = eventArgs.ConfigCategory;
			if(cat == null) return false;		

			CyConfigOption option;

			option = cat.Options["SnapPointsVisible"];
			if(option != null && option.Value != null)
				snapPointsVisible = (bool)option.Value;
			else
				snapPointsVisible = false;

			option = cat.Options["SnapPointRadius"];
			if(option != null && option.Value != null)
				snapPointRadius = (int)option.Value;
			else
				snapPointRadius = 10;

			option = cat.Options["SnapPointColor"];
			if(option != null && option.Value != null)
				snapPointColor = (System.Drawing.Color)option.Value;
			else
				snapPointColor = System.Drawing.Color.Black;

			option = cat.Options["SnapPointHighlightColor"];
			if(option != null && option.Value != null)
				snapPointHighlightColor = (System.Drawing.Color)option.Value;
			else
				snapPointHighlightColor = System.Drawing.Color.Red;

			option = cat.Options["SnapPointTransparency"];
			if(option != null && option.Value != null)
				snapPointTransparency = (double)option.Value;
			else
				snapPointTransparency = 0.0;


			option = cat.Options["ShowMeasurements"];
			if(option != null && option.Value != null)
				showMeasurements = (bool)option.Value;
			else
				showMeasurements = true;

			return true;
		}

		/// <summary>
		/// Writes each of the six values under the same key names ReadDefaults uses and skips any
		/// option whose lookup returns null.
		/// </summary>
		public bool WriteDefaults(CyDialogDefaultsEventArgs eventArgs)
		{
			CyConfigCategory cat = eventArgs.ConfigCategory;
			if(cat == null) return false;
			
			CyConfigOption option;

			option = cat.Options["SnapPointsVisible", true];
			if(option != null)
				option.Value = this.snapPointsVisible;

			option = cat.Options["SnapPointRadius", true];
			if(option != null)
				option.Value = this.snapPointRadius;

			option = cat.Options["SnapPointColor", true];
			if(option != null)
				option.Value = this.snapPointColor;

			option = cat.Options["SnapPointHighlightColor", true];
			if(option != null)
				option.Value = this.snapPointHighlightColor;

			option = cat.Options["SnapPointTransparency", true];
			if(option != null)
				option.Value = this.snapPointTransparency;
			
			option = cat.Options["ShowMeasurements", true];
			if(option != null)
				option.Value = this.showMeasurements;

			// The result reports only whether the configuration persisted its changes. A false
			// category check above returns before anything is written.
			return cat.Configuration.PersistChanges();

		}
		#endregion

		#endregion
	
		#region Member überschrieben

		public override object Clone()
		{
			return new Snap3dSettings(this);
		}

		#region Serialisierung

		/// <summary>
		/// The base data is written first. Then come the six fields under keys that must stay in
		/// step with the serialization constructor.
		/// </summary>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			
			info.AddValue("snapPointsVisible", snapPointsVisible);
			info.AddValue("snapPointRadius", snapPointRadius);
			info.AddValue("snapPointColor", snapPointColor);
			info.AddValue("snapPointHighlightColor", snapPointHighlightColor);
			info.AddValue("snapPointTransparency", snapPointTransparency);
			info.AddValue("showMeasurements", showMeasurements);
		}
		#endregion

		#endregion
	}
}
