/*
 * Moves raytrace options between a RaytraceSettings object held in Data and the controls of a
 * settings dialog page, in either direction. UpdateDialogData(false) fills the controls from the
 * settings, and UpdateDialogData(true) writes the controls back. Each call then runs
 * AdjustEnables, so dependent editors are greyed out to match their check boxes. The antialiasing
 * and priority combo boxes are matched to enum values by position, so their resource item lists
 * must keep the same order as the switch statements.
 */
using System;
using System.Windows.Forms;

using Cad.CyGUI.Base;
using Cad.Preview;
using Cad.CyVisu.Public;

namespace Cad.CyCore.Settings
{
	public class RaytraceSettingsPage
		:CyUserDialogPage
	{
		/// <summary>
		/// Only builds the controls; they show no settings until Data holds a RaytraceSettings and
		/// UpdateDialogData(false) has run.
		/// </summary>
		public RaytraceSettingsPage()
		{
			InitializeComponent();
		}

		private System.Windows.Forms.GroupBox grpAntialias;
		private System.Windows.Forms.Label lblAntialias;
		private System.Windows.Forms.ComboBox cboAntialiasing;
		private System.Windows.Forms.GroupBox grpAmbient;
		private System.Windows.Forms.CheckBox chkAmbientOcclusion;
		private System.Windows.Forms.Label lblAmbientOcclusionIntensity;
		private Cad.CyGUI.Controls.NumericEditor edtAmbientOcclusionIntensity;
		private System.Windows.Forms.Label lblAmbientOcclusionSamples;
		private Cad.CyGUI.Controls.NumericEditor edtAmbientOcclusionSamples;
		private System.Windows.Forms.Label lblEnvironmentLightingSamples;
		private Cad.CyGUI.Controls.NumericEditor edtEnvironmentLightingSamples;
		private System.Windows.Forms.Label lblEnvironmentLightingIntesity;
		private Cad.CyGUI.Controls.NumericEditor edtEnvironmentLightingIntensity;
		private System.Windows.Forms.CheckBox chkEnvironmentLighting;
		private System.Windows.Forms.CheckBox chkEnvironmentLightingShadows;
		private System.Windows.Forms.ComboBox cboPriority;
		private System.Windows.Forms.Label lblPriority;
		private System.Windows.Forms.CheckBox chkPanorama;
		private Infragistics.Win.Misc.UltraGroupBox groupSmoothShadows;
		/// <summary>
		/// Limited by the designer to 1 through 35 samples; enabled only when both smooth shadows
		/// and the override box are checked.
		/// </summary>
		private Cad.CyGUI.Controls.NumericEditor numShadowSamples;
		private Infragistics.Win.UltraWinEditors.UltraCheckEditor chkSmoothShadows;
		private System.Windows.Forms.Label lblShadowSamples;
		private Infragistics.Win.UltraWinEditors.UltraCheckEditor chkOverrideShadowSettings;
		/// <summary>
		/// Bound to AmbientOcclusionShadowing, and enabled together with the other ambient
		/// occlusion editors.
		/// </summary>
		private System.Windows.Forms.CheckBox chkShadowOnly;
		private System.Windows.Forms.Label lblMaxDistance;
		/// <summary>
		/// A length editor limited to 0.001 through 10000; it shows and stores
		/// AmbientOcclusionDistance.
		/// </summary>
		private Cad.CyGUI.Controls.NumericEditor numMaxDistance;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// The designer container is disposed only on an explicit dispose where it exists; the base
		/// class handles the rest.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components!=null )
			{
				components.Dispose();
			}

			base.Dispose( disposing );
		}

		/// <summary>
		/// The flag gives the direction: false loads the controls from Data, true stores the
		/// controls into Data. Returns Unchanged for a nested call, FatalError when Data is not a
		/// RaytraceSettings, OK after loading and Modified after storing.
		/// </summary>
		protected override UpdateDialogDataResult UpdateDialogData( bool updateDialogData )
		{
			// A call made while another one is still running returns at once and touches neither
			// the controls nor the settings.
			if( updatingDialogData )
			{
				return UpdateDialogDataResult.Unchanged;
			}

			updatingDialogData=true;

			RaytraceSettings settings = Data as RaytraceSettings;
			if( settings==null )
			{
				// The flag must be cleared before this early return, or every later call would
				// stop at the guard and report Unchanged.
				updatingDialogData=false;
				return UpdateDialogDataResult.FatalError;
			}

			UpdateDialogDataResult result;
			if( !updateDialogData )
			{
				// An AAMode outside these four cases matches nothing, so the combo box keeps its
				// previous selection.
				switch( settings.AAMode )
				{
					case AntialiasMode._1x1:
						this.cboAntialiasing.SelectedIndex=0;
						break;
					case AntialiasMode._3x3:
						this.cboAntialiasing.SelectedIndex=1;
						break;
					case AntialiasMode._5x5:
						this.cboAntialiasing.SelectedIndex=2;
						break;
					case AntialiasMode._7x7:
						this.cboAntialiasing.SelectedIndex=3;
						break;
				}

				// Index 0 is Highest and index 4 is Lowest, so the priority list must be ordered
				// from highest to lowest.
				switch( settings.Priority )
				{
					case System.Threading.ThreadPriority.Highest:
						this.cboPriority.SelectedIndex=0;
						break;
					case System.Threading.ThreadPriority.AboveNormal:
						this.cboPriority.SelectedIndex=1;
						break;
					case System.Threading.ThreadPriority.Normal:
						this.cboPriority.SelectedIndex=2;
						break;
					case System.Threading.ThreadPriority.BelowNormal:
						this.cboPriority.SelectedIndex=3;
						break;
					case System.Threading.ThreadPriority.Lowest:
						this.cboPriority.SelectedIndex=4;
						break;
				}

				this.chkAmbientOcclusion.Checked=settings.AmbientOcclusion;
				this.edtAmbientOcclusionIntensity.Value=settings.AmbientOcclusionIntensity;
				this.edtAmbientOcclusionSamples.Value=settings.AmbientOcclusionSamples;
				this.chkEnvironmentLighting.Checked=settings.EnvironmentLighting;
				this.edtEnvironmentLightingIntensity.Value=settings.EnvironmentLightingIntensity;
				this.edtEnvironmentLightingSamples.Value=settings.EnvironmentLightingSamples;
				this.chkEnvironmentLightingShadows.Checked=settings.EnvironmentLightingShadows;
				this.chkPanorama.Checked=settings.Panorama;
				this.chkSmoothShadows.Checked=settings.SmoothShadows;
				this.chkOverrideShadowSettings.Checked=settings.OverrideShadowSettings;
				this.numShadowSamples.Value=settings.ShadowSamples;
				this.numMaxDistance.Value=settings.AmbientOcclusionDistance;
				this.chkShadowOnly.Checked=settings.AmbientOcclusionShadowing;
				result=UpdateDialogDataResult.OK;
			}
			else
			{
				// SelectedIndex is -1 when nothing is selected; no case matches, and
				// settings.AAMode keeps its old value. The same holds for the priority switch
				// below.
				switch( cboAntialiasing.SelectedIndex )
				{
					case 0:
						settings.AAMode=AntialiasMode._1x1;
						break;
					case 1:
						settings.AAMode=AntialiasMode._3x3;
						break;
					case 2:
						settings.AAMode=AntialiasMode._5x5;
						break;
					case 3:
						settings.AAMode=AntialiasMode._7x7;
						break;
				}

				switch( cboPriority.SelectedIndex )
				{
					case 0:
						settings.Priority=System.Threading.ThreadPriority.Highest;
						break;
					case 1:
						settings.Priority=System.Threading.ThreadPriority.AboveNormal;
						break;
					case 2:
						settings.Priority=System.Threading.ThreadPriority.Normal;
						break;
					case 3:
						settings.Priority=System.Threading.ThreadPriority.BelowNormal;
						break;
					case 4:
						settings.Priority=System.Threading.ThreadPriority.Lowest;
						break;
				}

				settings.AmbientOcclusion=this.chkAmbientOcclusion.Checked;
				settings.AmbientOcclusionIntensity=edtAmbientOcclusionIntensity.Value;
				// Casting the editor value to int drops any fraction; for example, 3.9 is stored
				// as 3.
				settings.AmbientOcclusionSamples=(int) edtAmbientOcclusionSamples.Value;
				settings.EnvironmentLighting=this.chkEnvironmentLighting.Checked;
				settings.EnvironmentLightingIntensity=edtEnvironmentLightingIntensity.Value;
				settings.EnvironmentLightingSamples=(int) edtEnvironmentLightingSamples.Value;
				settings.EnvironmentLightingShadows=this.chkEnvironmentLightingShadows.Checked;
				settings.Panorama=this.chkPanorama.Checked;
				settings.SmoothShadows=this.chkSmoothShadows.Checked;
				settings.ShadowSamples=(int)this.numShadowSamples.Value;
				settings.OverrideShadowSettings=this.chkOverrideShadowSettings.Checked;
				settings.AmbientOcclusionDistance=this.numMaxDistance.Value;
				settings.AmbientOcclusionShadowing=this.chkShadowOnly.Checked;

				// Storing always reports Modified, even when every value equals what the settings
				// already held.
				result=UpdateDialogDataResult.Modified;
			}

			// Runs in both directions, so the enabled states follow the check boxes that were just
			// loaded or just read.
			AdjustEnables();

			updatingDialogData=false;
			return result;
		}

		/// <summary>
		/// Each editor depends on one check box. Shadow samples need both boxes checked: with
		/// smooth shadows on and override off, the override box is enabled but the samples editor
		/// is not. Disabled controls keep their values, and the store branch still writes them
		/// back.
		/// </summary>
		private void AdjustEnables()
		{
			edtAmbientOcclusionIntensity.Enabled=chkAmbientOcclusion.Checked;
			edtAmbientOcclusionSamples.Enabled=chkAmbientOcclusion.Checked;
			edtEnvironmentLightingIntensity.Enabled=chkEnvironmentLighting.Checked;
			edtEnvironmentLightingSamples.Enabled=chkEnvironmentLighting.Checked;
			chkEnvironmentLightingShadows.Enabled=chkEnvironmentLighting.Checked;
			numShadowSamples.Enabled=chkSmoothShadows.Checked && chkOverrideShadowSettings.Checked;
			chkOverrideShadowSettings.Enabled=chkSmoothShadows.Checked;
			this.numMaxDistance.Enabled=this.chkAmbientOcclusion.Checked;
			this.chkShadowOnly.Enabled=this.chkAmbientOcclusion.Checked;
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( RaytraceSettingsPage ) );
			this.grpAntialias = new System.Windows.Forms.GroupBox();
			this.chkPanorama = new System.Windows.Forms.CheckBox();
			this.cboPriority = new System.Windows.Forms.ComboBox();
			this.lblPriority = new System.Windows.Forms.Label();
			this.cboAntialiasing = new System.Windows.Forms.ComboBox();
			this.lblAntialias = new System.Windows.Forms.Label();
			this.grpAmbient = new System.Windows.Forms.GroupBox();
			this.chkEnvironmentLightingShadows = new System.Windows.Forms.CheckBox();
			this.lblEnvironmentLightingSamples = new System.Windows.Forms.Label();
			this.edtEnvironmentLightingSamples = new Cad.CyGUI.Controls.NumericEditor();
			this.lblEnvironmentLightingIntesity = new System.Windows.Forms.Label();
			this.edtEnvironmentLightingIntensity = new Cad.CyGUI.Controls.NumericEditor();
			this.chkEnvironmentLighting = new System.Windows.Forms.CheckBox();
			this.lblAmbientOcclusionSamples = new System.Windows.Forms.Label();
			this.edtAmbientOcclusionSamples = new Cad.CyGUI.Controls.NumericEditor();
			this.lblAmbientOcclusionIntensity = new System.Windows.Forms.Label();
			this.edtAmbientOcclusionIntensity = new Cad.CyGUI.Controls.NumericEditor();
			this.chkAmbientOcclusion = new System.Windows.Forms.CheckBox();
			this.groupSmoothShadows = new Infragistics.Win.Misc.UltraGroupBox();
			this.chkOverrideShadowSettings = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
			this.numShadowSamples = new Cad.CyGUI.Controls.NumericEditor();
			this.chkSmoothShadows = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
			this.lblShadowSamples = new System.Windows.Forms.Label();
			this.lblMaxDistance = new System.Windows.Forms.Label();
			this.numMaxDistance = new Cad.CyGUI.Controls.NumericEditor();
			this.chkShadowOnly = new System.Windows.Forms.CheckBox();
			this.grpAntialias.SuspendLayout();
			this.grpAmbient.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.edtEnvironmentLightingSamples)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.edtEnvironmentLightingIntensity)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.edtAmbientOcclusionSamples)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.edtAmbientOcclusionIntensity)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.groupSmoothShadows)).BeginInit();
			this.groupSmoothShadows.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numShadowSamples)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numMaxDistance)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.SuspendLayout();
			// 
			// grpAntialias
			// 
			this.grpAntialias.Controls.Add(this.chkPanorama);
			this.grpAntialias.Controls.Add(this.cboPriority);
			this.grpAntialias.Controls.Add(this.lblPriority);
			this.grpAntialias.Controls.Add(this.cboAntialiasing);
			this.grpAntialias.Controls.Add(this.lblAntialias);
			resources.ApplyResources(this.grpAntialias, "grpAntialias");
			this.grpAntialias.Name = "grpAntialias";
			this.grpAntialias.TabStop = false;
			// 
			// chkPanorama
			// 
			resources.ApplyResources(this.chkPanorama, "chkPanorama");
			this.chkPanorama.Name = "chkPanorama";
			this.chkPanorama.UseVisualStyleBackColor = true;
			// 
			// cboPriority
			// 
			this.cboPriority.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.cboPriority, "cboPriority");
			this.cboPriority.Items.AddRange( new object[] {
					resources.GetString( "cboPriority.Items" ),
					resources.GetString( "cboPriority.Items1" ),
					resources.GetString( "cboPriority.Items2" ),
					resources.GetString( "cboPriority.Items3" ),
					resources.GetString( "cboPriority.Items4" )} );
			this.cboPriority.Name = "cboPriority";
			// 
			// lblPriority
			// 
			resources.ApplyResources(this.lblPriority, "lblPriority");
			this.lblPriority.Name = "lblPriority";
			// 
			// cboAntialiasing
			// 
			this.cboAntialiasing.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.cboAntialiasing, "cboAntialiasing");
			this.cboAntialiasing.Items.AddRange( new object[] {
					resources.GetString( "cboAntialiasing.Items" ),
					resources.GetString( "cboAntialiasing.Items1" ),
					resources.GetString( "cboAntialiasing.Items2" ),
					resources.GetString( "cboAntialiasing.Items3" )} );
			this.cboAntialiasing.Name = "cboAntialiasing";
			// 
			// lblAntialias
			// 
			resources.ApplyResources(this.lblAntialias, "lblAntialias");
			this.lblAntialias.Name = "lblAntialias";
			// 
			// grpAmbient
			// 
			this.grpAmbient.Controls.Add(this.chkShadowOnly);
			this.grpAmbient.Controls.Add(this.lblMaxDistance);
			this.grpAmbient.Controls.Add(this.numMaxDistance);
			this.grpAmbient.Controls.Add(this.chkEnvironmentLightingShadows);
			this.grpAmbient.Controls.Add(this.lblEnvironmentLightingSamples);
			this.grpAmbient.Controls.Add(this.edtEnvironmentLightingSamples);
			this.grpAmbient.Controls.Add(this.lblEnvironmentLightingIntesity);
			this.grpAmbient.Controls.Add(this.edtEnvironmentLightingIntensity);
			this.grpAmbient.Controls.Add(this.chkEnvironmentLighting);
			this.grpAmbient.Controls.Add(this.lblAmbientOcclusionSamples);
			this.grpAmbient.Controls.Add(this.edtAmbientOcclusionSamples);
			this.grpAmbient.Controls.Add(this.lblAmbientOcclusionIntensity);
			this.grpAmbient.Controls.Add(this.edtAmbientOcclusionIntensity);
			this.grpAmbient.Controls.Add(this.chkAmbientOcclusion);
			resources.ApplyResources(this.grpAmbient, "grpAmbient");
			this.grpAmbient.Name = "grpAmbient";
			this.grpAmbient.TabStop = false;
			// 
			// chkEnvironmentLightingShadows
			// 
			resources.ApplyResources(this.chkEnvironmentLightingShadows, "chkEnvironmentLightingShadows");
			this.chkEnvironmentLightingShadows.Name = "chkEnvironmentLightingShadows";
			this.chkEnvironmentLightingShadows.UseVisualStyleBackColor = true;
			// 
			// lblEnvironmentLightingSamples
			// 
			resources.ApplyResources(this.lblEnvironmentLightingSamples, "lblEnvironmentLightingSamples");
			this.lblEnvironmentLightingSamples.Name = "lblEnvironmentLightingSamples";
			// 
			// edtEnvironmentLightingSamples
			// 
			this.edtEnvironmentLightingSamples.BackColor = System.Drawing.Color.Transparent;
			this.edtEnvironmentLightingSamples.LabelWidth = 20;
			resources.ApplyResources(this.edtEnvironmentLightingSamples, "edtEnvironmentLightingSamples");
			this.edtEnvironmentLightingSamples.MaxValue = 40D;
			this.edtEnvironmentLightingSamples.Name = "edtEnvironmentLightingSamples";
			this.edtEnvironmentLightingSamples.Value = 1D;
			// 
			// lblEnvironmentLightingIntesity
			// 
			resources.ApplyResources(this.lblEnvironmentLightingIntesity, "lblEnvironmentLightingIntesity");
			this.lblEnvironmentLightingIntesity.Name = "lblEnvironmentLightingIntesity";
			// 
			// edtEnvironmentLightingIntensity
			// 
			this.edtEnvironmentLightingIntensity.BackColor = System.Drawing.Color.Transparent;
			this.edtEnvironmentLightingIntensity.LabelWidth = 20;
			resources.ApplyResources(this.edtEnvironmentLightingIntensity, "edtEnvironmentLightingIntensity");
			this.edtEnvironmentLightingIntensity.MaxValue = 10D;
			this.edtEnvironmentLightingIntensity.MinValue = 0.01D;
			this.edtEnvironmentLightingIntensity.Name = "edtEnvironmentLightingIntensity";
			this.edtEnvironmentLightingIntensity.Value = 5D;
			this.edtEnvironmentLightingIntensity.ValueType = Cad.CyGUI.Controls.NumericValueType.Float;
			// 
			// chkEnvironmentLighting
			// 
			resources.ApplyResources(this.chkEnvironmentLighting, "chkEnvironmentLighting");
			this.chkEnvironmentLighting.Name = "chkEnvironmentLighting";
			this.chkEnvironmentLighting.UseVisualStyleBackColor = true;
			// 
			// lblAmbientOcclusionSamples
			// 
			resources.ApplyResources(this.lblAmbientOcclusionSamples, "lblAmbientOcclusionSamples");
			this.lblAmbientOcclusionSamples.Name = "lblAmbientOcclusionSamples";
			// 
			// edtAmbientOcclusionSamples
			// 
			this.edtAmbientOcclusionSamples.BackColor = System.Drawing.Color.Transparent;
			this.edtAmbientOcclusionSamples.LabelWidth = 20;
			resources.ApplyResources(this.edtAmbientOcclusionSamples, "edtAmbientOcclusionSamples");
			this.edtAmbientOcclusionSamples.MaxValue = 35D;
			this.edtAmbientOcclusionSamples.Name = "edtAmbientOcclusionSamples";
			this.edtAmbientOcclusionSamples.Value = 1D;
			// 
			// lblAmbientOcclusionIntensity
			// 
			resources.ApplyResources(this.lblAmbientOcclusionIntensity, "lblAmbientOcclusionIntensity");
			this.lblAmbientOcclusionIntensity.Name = "lblAmbientOcclusionIntensity";
			// 
			// edtAmbientOcclusionIntensity
			// 
			this.edtAmbientOcclusionIntensity.BackColor = System.Drawing.Color.Transparent;
			this.edtAmbientOcclusionIntensity.LabelWidth = 20;
			resources.ApplyResources(this.edtAmbientOcclusionIntensity, "edtAmbientOcclusionIntensity");
			this.edtAmbientOcclusionIntensity.MaxValue = 5D;
			this.edtAmbientOcclusionIntensity.MinValue = 0.01D;
			this.edtAmbientOcclusionIntensity.Name = "edtAmbientOcclusionIntensity";
			this.edtAmbientOcclusionIntensity.Value = 5D;
			this.edtAmbientOcclusionIntensity.ValueType = Cad.CyGUI.Controls.NumericValueType.Float;
			// 
			// chkAmbientOcclusion
			// 
			resources.ApplyResources(this.chkAmbientOcclusion, "chkAmbientOcclusion");
			this.chkAmbientOcclusion.Name = "chkAmbientOcclusion";
			this.chkAmbientOcclusion.UseVisualStyleBackColor = true;
			// 
			// groupSmoothShadows
			// 
			this.groupSmoothShadows.Controls.Add(this.chkOverrideShadowSettings);
			this.groupSmoothShadows.Controls.Add(this.numShadowSamples);
			this.groupSmoothShadows.Controls.Add(this.chkSmoothShadows);
			this.groupSmoothShadows.Controls.Add(this.lblShadowSamples);
			resources.ApplyResources(this.groupSmoothShadows, "groupSmoothShadows");
			this.groupSmoothShadows.Name = "groupSmoothShadows";
			// 
			// chkOverrideShadowSettings
			// 
			resources.ApplyResources(this.chkOverrideShadowSettings, "chkOverrideShadowSettings");
			this.chkOverrideShadowSettings.Name = "chkOverrideShadowSettings";
			// 
			// numShadowSamples
			// 
			this.numShadowSamples.BackColor = System.Drawing.Color.Transparent;
			this.numShadowSamples.LabelWidth = 20;
			resources.ApplyResources(this.numShadowSamples, "numShadowSamples");
			this.numShadowSamples.MaxValue = 35D;
			this.numShadowSamples.MinValue = 1D;
			this.numShadowSamples.Name = "numShadowSamples";
			this.numShadowSamples.Value = 1D;
			// 
			// chkSmoothShadows
			// 
			resources.ApplyResources(this.chkSmoothShadows, "chkSmoothShadows");
			this.chkSmoothShadows.Name = "chkSmoothShadows";
			// 
			// lblShadowSamples
			// 
			resources.ApplyResources(this.lblShadowSamples, "lblShadowSamples");
			this.lblShadowSamples.Name = "lblShadowSamples";
			// 
			// lblMaxDistance
			// 
			resources.ApplyResources(this.lblMaxDistance, "lblMaxDistance");
			this.lblMaxDistance.Name = "lblMaxDistance";
			// 
			// numMaxDistance
			// 
			this.numMaxDistance.BackColor = System.Drawing.Color.Transparent;
			this.numMaxDistance.LabelWidth = 20;
			resources.ApplyResources(this.numMaxDistance, "numMaxDistance");
			this.numMaxDistance.MaxValue = 10000D;
			this.numMaxDistance.MinValue = 0.001D;
			this.numMaxDistance.Name = "numMaxDistance";
			this.numMaxDistance.Value = 10000D;
			this.numMaxDistance.ValueType = Cad.CyGUI.Controls.NumericValueType.Length;
			// 
			// chkShadowOnly
			// 
			resources.ApplyResources(this.chkShadowOnly, "chkShadowOnly");
			this.chkShadowOnly.Name = "chkShadowOnly";
			this.chkShadowOnly.UseVisualStyleBackColor = true;
			// 
			// RaytraceSettingsPage
			// 
			this.Controls.Add(this.groupSmoothShadows);
			this.Controls.Add(this.grpAmbient);
			this.Controls.Add(this.grpAntialias);
			this.Name = "RaytraceSettingsPage";
			resources.ApplyResources(this, "$this");
			this.grpAntialias.ResumeLayout(false);
			this.grpAntialias.PerformLayout();
			this.grpAmbient.ResumeLayout(false);
			this.grpAmbient.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.edtEnvironmentLightingSamples)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.edtEnvironmentLightingIntensity)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.edtAmbientOcclusionSamples)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.edtAmbientOcclusionIntensity)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.groupSmoothShadows)).EndInit();
			this.groupSmoothShadows.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numShadowSamples)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numMaxDistance)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
