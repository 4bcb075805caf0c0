/*
 * Binds a ChildTextPositionProperties object to a set of editors: fill and line previews, a
 * three-option display set, a label-type combo box and a text selector. Initialize loads the
 * object's values into the editors. OnChangePreview writes the display and label type back into
 * that same object whenever an editor reports a change. The initializing flag stops those
 * write-backs while Initialize is still filling the editors.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Cad.CyCore;
using Cad.CyUtil;
using Cad.CyGUI.Base;
using Cad.CyGUI.Drawing;
using Cad.CyGUI.Controls;
using Cad.CyVisu;
using Cad.CyMath;
using Cad.CySolid;
using Cad.CyCore.Collections;
using Cad.CyCore.Controls;
using Cad.CyCore.Graphics2D;
using Cad.CyMath.Collections;
using Cad.CyGUI;

namespace Cad.CyCore.Text
{
   /// <summary>
   /// A control for the auto-position text properties
   /// </summary>
   public class AutoPositionTextControl : UserControl
   {
      private ChildTextPositionProperties autoPositionProps;
      private bool initializing;
      private System.ComponentModel.IContainer components;
      private System.Windows.Forms.GroupBox grpLayout;
      private System.Windows.Forms.Label lblDisplaySettings;
      private Infragistics.Win.UltraWinEditors.UltraOptionSet optDisplay;
      private System.Windows.Forms.Label lblFillProps;
      private System.Windows.Forms.Label lblLineProps;
      private System.Windows.Forms.Label lblLabelType;
      private Cad.CyCore.Graphics2D.FillPropertiesPreview prvFillProps;
      private Cad.CyGUI.Drawing.LinePropertiesPreview prvLineProps;
      private PositionTextTypeComboBox cboLabelType;
      private System.Windows.Forms.Label lblText;
      private Cad.CyGUI.Controls.TextDataSelector txtSel;

      
      
      /// <summary>
      /// Create a new instance of this class
      /// </summary>
      public AutoPositionTextControl()
      {
         InitializeComponent();
      }


      /// <summary>
      /// Initialize this control
      /// </summary>
      /// <param name="props"></param>
      public void Initialize(ChildTextPositionProperties props)
      {
         // Assigning the editors below can raise their change events, so the flag is set first to
         // keep OnChangePreview from writing half-loaded values back.
         initializing = true;
         autoPositionProps = props;
         cboLabelType.InitializeContent();
         // Each call to Initialize adds these two subscriptions again.
         prvLineProps.PropertiesChanged += OnChangePreview;
         prvFillProps.PropertiesChanged += OnChangePreview;
         prvFillProps.FillProperties = props.FillProps;
         prvLineProps.LineProperties = props.LineProps;
         // Display values are one higher than option indices: value 1 selects option 0.
         optDisplay.CheckedIndex = (int)props.DisplayType - 1;
         cboLabelType.SelectedIndex = (int)props.LabelType;
         txtSel.TextData = props.TextProps.TextData;
         initializing = false;
      }

      private void OnChangePreview(object sender, EventArgs e)
      {
         if (initializing)
            return;
         // Option index 0 becomes 1 and index 1 becomes 2. Index 2 becomes 3. With nothing
         // checked, index -1 gives 0.
         autoPositionProps.DisplayType = (PositionTextLabelFlags)(optDisplay.CheckedIndex < 2 ? optDisplay.CheckedIndex + 1 : 3);
         // The combo index is used directly as the enum value, mirroring how Initialize sets
         // SelectedIndex.
         autoPositionProps.LabelType = (PositionTextLabelType)cboLabelType.SelectedIndex;
      }

      protected override void Dispose(bool disposing)
      {
         if (disposing && components != null)
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      private void InitializeComponent()
      {
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AutoPositionTextControl));
         Infragistics.Win.ValueListItem valueListItem5 = new Infragistics.Win.ValueListItem();
         Infragistics.Win.ValueListItem valueListItem4 = new Infragistics.Win.ValueListItem();
         Infragistics.Win.ValueListItem valueListItem6 = new Infragistics.Win.ValueListItem();
         this.grpLayout = new System.Windows.Forms.GroupBox();
         this.lblText = new System.Windows.Forms.Label();
         this.txtSel = new Cad.CyGUI.Controls.TextDataSelector();
         this.lblDisplaySettings = new System.Windows.Forms.Label();
         this.optDisplay = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
         this.lblFillProps = new System.Windows.Forms.Label();
         this.lblLineProps = new System.Windows.Forms.Label();
         this.lblLabelType = new System.Windows.Forms.Label();
         this.prvFillProps = new Cad.CyCore.Graphics2D.FillPropertiesPreview();
         this.prvLineProps = new Cad.CyGUI.Drawing.LinePropertiesPreview();
         this.cboLabelType = new PositionTextTypeComboBox();
         this.grpLayout.SuspendLayout();
         ((System.ComponentModel.ISupportInitialize)(this.optDisplay)).BeginInit();
         this.SuspendLayout();
         // 
         // grpLayout
         // 
         resources.ApplyResources(this.grpLayout, "grpLayout");
         this.grpLayout.Controls.Add(this.lblText);
         this.grpLayout.Controls.Add(this.txtSel);
         this.grpLayout.Controls.Add(this.lblDisplaySettings);
         this.grpLayout.Controls.Add(this.optDisplay);
         this.grpLayout.Controls.Add(this.lblFillProps);
         this.grpLayout.Controls.Add(this.lblLineProps);
         this.grpLayout.Controls.Add(this.lblLabelType);
         this.grpLayout.Controls.Add(this.prvFillProps);
         this.grpLayout.Controls.Add(this.prvLineProps);
         this.grpLayout.Controls.Add(this.cboLabelType);
         this.grpLayout.Name = "grpLayout";
         this.grpLayout.TabStop = false;
         // 
         // lblText
         // 
         resources.ApplyResources(this.lblText, "lblText");
         this.lblText.Name = "lblText";
         // 
         // txtSel
         // 
         resources.ApplyResources(this.txtSel, "txtSel");
         this.txtSel.Name = "txtSel";
         this.txtSel.TextPositionControlsEnabled = true;
         // 
         // lblDisplaySettings
         // 
         resources.ApplyResources(this.lblDisplaySettings, "lblDisplaySettings");
         this.lblDisplaySettings.Name = "lblDisplaySettings";
         // 
         // optDisplay
         // 
         resources.ApplyResources(this.optDisplay, "optDisplay");
         this.optDisplay.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
         valueListItem5.DataValue = "";
         resources.ApplyResources(valueListItem5, "valueListItem5");
         valueListItem5.ForceApplyResources = "";
         valueListItem4.DataValue = "Default Item";
         resources.ApplyResources(valueListItem4, "valueListItem4");
         valueListItem4.ForceApplyResources = "";
         valueListItem6.DataValue = "ValueListItem2";
         resources.ApplyResources(valueListItem6, "valueListItem6");
         valueListItem6.ForceApplyResources = "";
         this.optDisplay.Items.AddRange(new Infragistics.Win.ValueListItem[] {
            valueListItem5,
            valueListItem4,
            valueListItem6});
         this.optDisplay.Name = "optDisplay";
         this.optDisplay.ValueChanged += new System.EventHandler(this.OnChangePreview);
         // 
         // lblFillProps
         // 
         resources.ApplyResources(this.lblFillProps, "lblFillProps");
         this.lblFillProps.Name = "lblFillProps";
         // 
         // lblLineProps
         // 
         resources.ApplyResources(this.lblLineProps, "lblLineProps");
         this.lblLineProps.Name = "lblLineProps";
         // 
         // lblLabelType
         // 
         resources.ApplyResources(this.lblLabelType, "lblLabelType");
         this.lblLabelType.Name = "lblLabelType";
         // 
         // prvFillProps
         // 
         resources.ApplyResources(this.prvFillProps, "prvFillProps");
         this.prvFillProps.Cursor = System.Windows.Forms.Cursors.Hand;
         this.prvFillProps.FillProperties = null;
         this.prvFillProps.Name = "prvFillProps";
         // 
         // prvLineProps
         // 
         resources.ApplyResources(this.prvLineProps, "prvLineProps");
         this.prvLineProps.Cursor = System.Windows.Forms.Cursors.Hand;
         this.prvLineProps.Name = "prvLineProps";
         // 
         // cboLabelType
         // 
         resources.ApplyResources(this.cboLabelType, "cboLabelType");
         this.cboLabelType.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
         this.cboLabelType.DropDownHeight = 120;
         this.cboLabelType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
         this.cboLabelType.FormattingEnabled = true;
         this.cboLabelType.Name = "cboLabelType";
         this.cboLabelType.SelectedIndexChanged += new System.EventHandler(this.OnChangePreview);
         // 
         // AutoPositionTextControl
         // 
         resources.ApplyResources(this, "$this");
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.Controls.Add(this.grpLayout);
         this.Name = "AutoPositionTextControl";
         this.grpLayout.ResumeLayout(false);
         this.grpLayout.PerformLayout();
         ((System.ComponentModel.ISupportInitialize)(this.optDisplay)).EndInit();
         this.ResumeLayout(false);
      }
   }
}
