/*
 * Property page that edits the MeasureProperties object held in the page's Data. On init it copies
 * text settings from the matching measure text objects in the document and fills the unit list.
 * For height measures it also locks the margin-style list to a single entry. UpdateDialogData
 * moves values between the controls and the properties in either direction, then calls UpdateData
 * to enable or disable dependent controls. The updatingDialogData flag makes nested calls return
 * at once while controls are being set. GetElementIndexOfProperties and
 * SetPropertiesForElementIndex translate between the six margin-style list entries and the
 * MarginStyle plus FillMarginSymbol pair.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Cad.CyGUI;
using ResourceHelper = Cad.CyCore.Resources.ResourceHelper;
using Cad.MiveTro.Measurement;

namespace Cad.CyCore.Measurement
{
    /// <summary>
    /// Works only on a MeasureProperties found in the inherited Data property; when Data is not of
    /// that type, init returns early and UpdateDialogData returns Cancel.
    /// </summary>
    public class MeasurePropertyPage : Cad.CyGUI.Base.CyUserDialogPage
    {
        public MeasurePropertyPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Holds six designer entries in the order slash, circle, filled circle, arrow, closed
        /// arrow, filled arrow. Its SelectedIndex is the position used by
        /// GetElementIndexOfProperties and SetPropertiesForElementIndex.
        /// </summary>
        Infragistics.Win.UltraWinEditors.UltraComboEditor cboMarginStyle;
        Cad.CyGUI.Controls.TextDataSelector textDataSelector;
        private System.Windows.Forms.ImageList imageList;
        private System.Windows.Forms.GroupBox grpTextProperties;
        private System.Windows.Forms.GroupBox grpNumberRepresentation;
        /// <summary>
        /// Holds three entries loaded from resources, where entry i stands for DecimalPlaces i + 1;
        /// for example, entry 0 means one decimal place.
        /// </summary>
        private System.Windows.Forms.ComboBox cboDecimalPlaces;
        private System.Windows.Forms.Label lblDecimalPlaces;
        private System.Windows.Forms.CheckBox chkSuperscript;
        private System.Windows.Forms.CheckBox chkRound05;
        private System.Windows.Forms.CheckBox chkDIN1356;
        /// <summary>
        /// Filled at init from the localized names of the unit descriptions, so an entry's position
        /// is also its index into unit.Descriptions.
        /// </summary>
        private System.Windows.Forms.ComboBox cboMeasureUnit;
        private System.Windows.Forms.GroupBox grpMeasureUnit;
        private System.Windows.Forms.CheckBox chkShowUnit;
        private System.Windows.Forms.CheckBox chkUseGlobalUnit;
        /// <summary>
        /// Holds three entries whose SelectedIndex is cast directly to and from TextBehavior, so
        /// their order has to follow that enum's values.
        /// </summary>
        private Infragistics.Win.UltraWinEditors.UltraComboEditor cboTextPos;
        private System.Windows.Forms.Label lblBehaviour;
        private System.ComponentModel.IContainer components;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }



        /// <summary>
        /// Refreshes enabled states from the current values: while ConformDIN1356 is set, the
        /// number-representation group and its controls are disabled, and the unit list is disabled
        /// while the global-unit box is checked. The standard flag is read from p but the unit flag
        /// from the check box, so this runs after p and the controls have been brought in line.
        /// </summary>
        void UpdateData(MeasureProperties p)
        {
            if (p == null)
                return;

            grpNumberRepresentation.Enabled = !p.ConformDIN1356;
            lblDecimalPlaces.Enabled = !p.ConformDIN1356;
            cboDecimalPlaces.Enabled = !p.ConformDIN1356;
            chkRound05.Enabled = !p.ConformDIN1356;
            chkSuperscript.Enabled= !p.ConformDIN1356;
            cboMeasureUnit.Enabled = !chkUseGlobalUnit.Checked;
        }

        /// <summary>
        /// Before the page shows anything, this scans every BMeasureText in the document and copies
        /// its TextProps into p.TextProps when its owning measure has the same ObjectGuid as p's
        /// parent. With several matching texts, each copy overwrites the last, so the last one
        /// found wins.
        /// </summary>
        protected override void OnInitDialogPage(object sender, Cad.CyGUI.Base.CyInitDialogEventArgs e)
        {
            MeasureProperties p = Data as MeasureProperties;
            if (p == null)
                return;
            BMeasure m = p.Parent as BMeasure;
            if (m != null)
            {
                //Find the text that the measure presents and get the config properties from that text
                List<BMeasureText> l = m.Document.FindBaseObjectsByType<BMeasureText>(false, null, true);
                foreach (BMeasureText t in l)
                {
                    // A text under a BMeasureLine is owned by the line's parent; a text directly
                    // under a BMeasure is owned by that measure; a text with any other parent is
                    // skipped.
                    BaseObject po = t.Parent as BMeasureLine;
                    Guid g;
                    if (po != null)
                        g = ((BMeasureLine)po).Parent.ObjectGuid;
                    else
                    {
                        po = t.Parent as BMeasure;
                        if (po == null)
                            continue;
                        g = po.ObjectGuid;
                    }
                    if (g == m.ObjectGuid)
                        t.TextProps.CopyValuesTo(p.TextProps);
                }
            }
            
            textDataSelector.TextData = p.TextProps.TextData;


            // While the lists are filled and selections are changed here, any UpdateDialogData
            // call returns None at once without touching p.
            updatingDialogData = true;
            if (p.MeasureType == MeasureType.Height1)
            {
                FillTextBehaviorComboBox(ResourceHelper.GetString("strMeasureHeight1"), 3);
            }
            else if (p.MeasureType == MeasureType.Height2)
            {
                FillTextBehaviorComboBox(ResourceHelper.GetString("strMeasureHeight2"), 4);
            }
            // Uses the unit entry at index 1 of the settings. UpdateDialogData reads the same
            // entry, because the saved unit ID is looked up there by list position.
            Cad.CyUtil.Unit unit = Application.Settings.Unit.Units[1];
            if (unit != null)
            {
                foreach (Cad.CyUtil.UnitDescription desc in unit.Descriptions)
                {
                    this.cboMeasureUnit.Items.Add(desc.LocalizedName);
                }
                // MeasureUnit is cast to int and used as the list position, so its values have to
                // follow the order of unit.Descriptions.
                cboMeasureUnit.SelectedIndex = (int)p.MeasureUnit;
            }

            updatingDialogData = false;
            base.OnInitDialogPage(sender, e);

        }

        /// <summary>
        /// With updateDialogData false it loads the controls from p and returns UpdateDialog; with
        /// true it writes the controls back to p and returns Successful. The finally block clears
        /// the guard flag even if a setter throws, and UpdateData then refreshes enabled states.
        /// </summary>
        protected override Cad.CyGUI.Base.UpdateDialogDataResult UpdateDialogData(bool updateDialogData)
        {
            if (updatingDialogData)
                return Cad.CyGUI.Base.UpdateDialogDataResult.None;
            MeasureProperties p = Data as MeasureProperties;
            if (p == null)
                return Cad.CyGUI.Base.UpdateDialogDataResult.Cancel;
            updatingDialogData = true;
            Cad.CyGUI.Base.UpdateDialogDataResult result = Cad.CyGUI.Base.UpdateDialogDataResult.None;
            try
            {
                if (!updateDialogData)
                {
                    this.cboMarginStyle.SelectedIndex = GetElementIndexOfProperties(p);
                    this.cboTextPos.SelectedIndex = (int)p.TextBehavior;
                    // DecimalPlaces is expected in 1 to 3 to match the three entries; for example,
                    // 2 selects entry 1.
                    this.cboDecimalPlaces.SelectedIndex = p.DecimalPlaces - 1;
                    this.chkSuperscript.Checked = p.SuperscriptLastPlace;
                    this.chkRound05.Checked = p.RoundLastPlace05;
                    this.chkDIN1356.Checked = p.ConformDIN1356;
                    this.chkShowUnit.Checked = p.ShowMeasureUnit;
                    this.chkUseGlobalUnit.Checked = p.UseGlobalUnit;
                    result = Cad.CyGUI.Base.UpdateDialogDataResult.UpdateDialog;
                }
                else
                {
                    SetPropertiesForElementIndex(p, cboMarginStyle.SelectedIndex);
                    p.TextBehavior = (TextBehavior)this.cboTextPos.SelectedIndex;
                    p.DecimalPlaces = this.cboDecimalPlaces.SelectedIndex + 1;
                    p.SuperscriptLastPlace = this.chkSuperscript.Checked;
                    p.RoundLastPlace05 = this.chkRound05.Checked;
                    p.ConformDIN1356 = this.chkDIN1356.Checked;
                    Cad.CyUtil.Unit unit = Application.Settings.Unit.Units[1];
                    if (unit != null)
                    {
                        // The selected position indexes unit.Descriptions and the ID stored there
                        // is saved; for example, position 0 saves the first description's ID.
                        p.MeasureUnit = unit.Descriptions[cboMeasureUnit.SelectedIndex].ID;
                    }
                    p.ShowMeasureUnit = this.chkShowUnit.Checked;
                    p.UseGlobalUnit = this.chkUseGlobalUnit.Checked;
                    result = Cad.CyGUI.Base.UpdateDialogDataResult.Successful;
                }
            }
            finally
            {
                updatingDialogData = false;
            }
            UpdateData(p);
            return result;
        }

        /// <summary>
        /// Replaces all margin-style entries with one entry showing the given text and the image at
        /// imageIndex, selects it, and disables both the margin-style and text-position lists.
        /// Because only entry 0 is left, a later save passes index 0, which
        /// SetPropertiesForElementIndex maps to Slash without fill.
        /// </summary>
        void FillTextBehaviorComboBox(String behavior, int imageIndex)
        {
            cboMarginStyle.Items.Clear();
            Infragistics.Win.ValueListItem newItem = new Infragistics.Win.ValueListItem();
            Infragistics.Win.Appearance app = new Infragistics.Win.Appearance();
            newItem.Appearance = app;
            newItem.Appearance.Image = imageIndex;
            newItem.DisplayText = behavior;
            cboMarginStyle.Items.Add(newItem);
            cboMarginStyle.SelectedIndex = 0;
            this.cboMarginStyle.Enabled = false;
            this.cboTextPos.Enabled = false;
        }

        /// <summary>
        /// Maps the style pair to a list position: Slash gives 0, Circle gives 1 (or 2 when
        /// filled), Arrow gives 3, ArrowClosed gives 4, and either arrow kind gives 5 when filled.
        /// Unknown styles give 0 and a null argument gives -1.
        /// </summary>
        static int GetElementIndexOfProperties(MeasureProperties p)
        {
            if (p == null)
                return -1;
            switch (p.MarginStyle)
            {
                case MarginStyle.Slash:
                    return 0;
                case MarginStyle.Circle:
                    if (!p.FillMarginSymbol)
                        return 1;
                    return 2;
                case MarginStyle.Arrow:
                    if (p.FillMarginSymbol)
                        return 5;
                    return 3;
                case MarginStyle.ArrowClosed:
                    if (p.FillMarginSymbol)
                        return 5;
                    return 4;
                default:
                    break;
            }
            return 0;
        }

        /// <summary>
        /// Inverse of GetElementIndexOfProperties: position 5 sets a filled ArrowClosed, so a
        /// filled Arrow loaded as 5 is saved back as a filled ArrowClosed. Any position outside 0
        /// to 5, including -1, falls back to Slash without fill.
        /// </summary>
        static void SetPropertiesForElementIndex(MeasureProperties p, int index)
        {
            if (p == null)
                return;
            switch (index)
            {
                case 0:
                    p.MarginStyle = MarginStyle.Slash;
                    p.FillMarginSymbol = false;
                    break;
                case 1:
                    p.MarginStyle = MarginStyle.Circle;
                    p.FillMarginSymbol = false;
                    break;
                case 2:
                    p.MarginStyle = MarginStyle.Circle;
                    p.FillMarginSymbol = true;
                    break;
                case 3:
                    p.MarginStyle = MarginStyle.Arrow;
                    p.FillMarginSymbol = false;
                    break;
                case 4:
                    p.MarginStyle = MarginStyle.ArrowClosed;
                    p.FillMarginSymbol = false;
                    break;
                case 5:
                    p.MarginStyle = MarginStyle.ArrowClosed;
                    p.FillMarginSymbol = true;
                    break;
                default:
                    p.MarginStyle = MarginStyle.Slash;
                    p.FillMarginSymbol = false;
                    break;
            }
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MeasurePropertyPage));
            Infragistics.Win.ValueListItem valueListItem1 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.ValueListItem valueListItem2 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.ValueListItem valueListItem3 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.ValueListItem valueListItem4 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.ValueListItem valueListItem5 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.ValueListItem valueListItem6 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.ValueListItem valueListItem7 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.ValueListItem valueListItem8 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.ValueListItem valueListItem9 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.grpTextProperties = new System.Windows.Forms.GroupBox();
            this.grpMeasureUnit = new System.Windows.Forms.GroupBox();
            this.chkUseGlobalUnit = new System.Windows.Forms.CheckBox();
            this.chkShowUnit = new System.Windows.Forms.CheckBox();
            this.cboMeasureUnit = new System.Windows.Forms.ComboBox();
            this.chkDIN1356 = new System.Windows.Forms.CheckBox();
            this.grpNumberRepresentation = new System.Windows.Forms.GroupBox();
            this.chkRound05 = new System.Windows.Forms.CheckBox();
            this.chkSuperscript = new System.Windows.Forms.CheckBox();
            this.cboDecimalPlaces = new System.Windows.Forms.ComboBox();
            this.lblDecimalPlaces = new System.Windows.Forms.Label();
            this.textDataSelector = new Cad.CyGUI.Controls.TextDataSelector();
            this.cboMarginStyle = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.cboTextPos = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.lblBehaviour = new System.Windows.Forms.Label();
            this.grpTextProperties.SuspendLayout();
            this.grpMeasureUnit.SuspendLayout();
            this.grpNumberRepresentation.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cboMarginStyle)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboTextPos)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Magenta;
            this.imageList.Images.SetKeyName(0, "");
            this.imageList.Images.SetKeyName(1, "");
            this.imageList.Images.SetKeyName(2, "");
            this.imageList.Images.SetKeyName(3, "");
            this.imageList.Images.SetKeyName(4, "");
            this.imageList.Images.SetKeyName(5, "MarginStyleSlash");
            this.imageList.Images.SetKeyName(6, "MarginStyleCircle");
            this.imageList.Images.SetKeyName(7, "MarginStyleCircleFilled");
            this.imageList.Images.SetKeyName(8, "MarginStyleArrow");
            this.imageList.Images.SetKeyName(9, "MarginStyleArrowClosed");
            this.imageList.Images.SetKeyName(10, "MarginStyleArrowFilled");
            // 
            // grpTextProperties
            // 
            this.grpTextProperties.Controls.Add(this.grpMeasureUnit);
            this.grpTextProperties.Controls.Add(this.chkDIN1356);
            this.grpTextProperties.Controls.Add(this.grpNumberRepresentation);
            this.grpTextProperties.Controls.Add(this.textDataSelector);
            resources.ApplyResources(this.grpTextProperties, "grpTextProperties");
            this.grpTextProperties.Name = "grpTextProperties";
            this.grpTextProperties.TabStop = false;
            // 
            // grpMeasureUnit
            // 
            this.grpMeasureUnit.Controls.Add(this.chkUseGlobalUnit);
            this.grpMeasureUnit.Controls.Add(this.chkShowUnit);
            this.grpMeasureUnit.Controls.Add(this.cboMeasureUnit);
            resources.ApplyResources(this.grpMeasureUnit, "grpMeasureUnit");
            this.grpMeasureUnit.Name = "grpMeasureUnit";
            this.grpMeasureUnit.TabStop = false;
            // 
            // chkUseGlobalUnit
            // 
            resources.ApplyResources(this.chkUseGlobalUnit, "chkUseGlobalUnit");
            this.chkUseGlobalUnit.Name = "chkUseGlobalUnit";
            // 
            // chkShowUnit
            // 
            resources.ApplyResources(this.chkShowUnit, "chkShowUnit");
            this.chkShowUnit.Name = "chkShowUnit";
            this.chkShowUnit.UseVisualStyleBackColor = true;
            // 
            // cboMeasureUnit
            // 
            this.cboMeasureUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cboMeasureUnit, "cboMeasureUnit");
            this.cboMeasureUnit.Name = "cboMeasureUnit";
            // 
            // chkDIN1356
            // 
            resources.ApplyResources(this.chkDIN1356, "chkDIN1356");
            this.chkDIN1356.Name = "chkDIN1356";
            this.chkDIN1356.UseVisualStyleBackColor = true;
            this.chkDIN1356.CheckedChanged += new System.EventHandler(this.OnDialogPageChanged);
            // 
            // grpNumberRepresentation
            // 
            this.grpNumberRepresentation.Controls.Add(this.chkRound05);
            this.grpNumberRepresentation.Controls.Add(this.chkSuperscript);
            this.grpNumberRepresentation.Controls.Add(this.cboDecimalPlaces);
            this.grpNumberRepresentation.Controls.Add(this.lblDecimalPlaces);
            resources.ApplyResources(this.grpNumberRepresentation, "grpNumberRepresentation");
            this.grpNumberRepresentation.Name = "grpNumberRepresentation";
            this.grpNumberRepresentation.TabStop = false;
            // 
            // chkRound05
            // 
            resources.ApplyResources(this.chkRound05, "chkRound05");
            this.chkRound05.Name = "chkRound05";
            this.chkRound05.UseVisualStyleBackColor = true;
            // 
            // chkSuperscript
            // 
            resources.ApplyResources(this.chkSuperscript, "chkSuperscript");
            this.chkSuperscript.Name = "chkSuperscript";
            this.chkSuperscript.UseVisualStyleBackColor = true;
            // 
            // cboDecimalPlaces
            // 
            this.cboDecimalPlaces.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cboDecimalPlaces, "cboDecimalPlaces");
            this.cboDecimalPlaces.Items.AddRange(new object[] {
            resources.GetString("cboDecimalPlaces.Items"),
            resources.GetString("cboDecimalPlaces.Items1"),
            resources.GetString("cboDecimalPlaces.Items2")});
            this.cboDecimalPlaces.Name = "cboDecimalPlaces";
            // 
            // lblDecimalPlaces
            // 
            resources.ApplyResources(this.lblDecimalPlaces, "lblDecimalPlaces");
            this.lblDecimalPlaces.Name = "lblDecimalPlaces";
            // 
            // textDataSelector
            // 
            resources.ApplyResources(this.textDataSelector, "textDataSelector");
            this.textDataSelector.Name = "textDataSelector";
            this.textDataSelector.TextPositionControlsEnabled = true;
            // 
            // cboMarginStyle
            // 
            this.cboMarginStyle.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            this.cboMarginStyle.ImageList = this.imageList;
            this.cboMarginStyle.ImageTransparentColor = System.Drawing.Color.Magenta;
            appearance1.Image = "MarginStyleSlash";
            valueListItem1.Appearance = appearance1;
            resources.ApplyResources(valueListItem1, "valueListItem1");
            appearance2.Image = "MarginStyleCircle";
            valueListItem2.Appearance = appearance2;
            resources.ApplyResources(valueListItem2, "valueListItem2");
            appearance3.Image = "MarginStyleCircleFilled";
            valueListItem3.Appearance = appearance3;
            resources.ApplyResources(valueListItem3, "valueListItem3");
            appearance4.Image = "MarginStyleArrow";
            valueListItem4.Appearance = appearance4;
            resources.ApplyResources(valueListItem4, "valueListItem4");
            appearance5.Image = "MarginStyleArrowClosed";
            valueListItem5.Appearance = appearance5;
            resources.ApplyResources(valueListItem5, "valueListItem5");
            appearance6.Image = "MarginStyleArrowFilled";
            valueListItem6.Appearance = appearance6;
            resources.ApplyResources(valueListItem6, "valueListItem6");
            this.cboMarginStyle.Items.AddRange(new Infragistics.Win.ValueListItem[] {
            valueListItem1,
            valueListItem2,
            valueListItem3,
            valueListItem4,
            valueListItem5,
            valueListItem6});
            resources.ApplyResources(this.cboMarginStyle, "cboMarginStyle");
            this.cboMarginStyle.Name = "cboMarginStyle";
            // 
            // cboTextPos
            // 
            this.cboTextPos.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            this.cboTextPos.ImageList = this.imageList;
            this.cboTextPos.ImageTransparentColor = System.Drawing.Color.Magenta;
            appearance7.Image = 0;
            valueListItem7.Appearance = appearance7;
            resources.ApplyResources(valueListItem7, "valueListItem7");
            appearance8.Image = 1;
            valueListItem8.Appearance = appearance8;
            resources.ApplyResources(valueListItem8, "valueListItem8");
            appearance9.Image = 2;
            valueListItem9.Appearance = appearance9;
            resources.ApplyResources(valueListItem9, "valueListItem9");
            this.cboTextPos.Items.AddRange(new Infragistics.Win.ValueListItem[] {
            valueListItem7,
            valueListItem8,
            valueListItem9});
            resources.ApplyResources(this.cboTextPos, "cboTextPos");
            this.cboTextPos.Name = "cboTextPos";
            // 
            // lblBehaviour
            // 
            resources.ApplyResources(this.lblBehaviour, "lblBehaviour");
            this.lblBehaviour.Name = "lblBehaviour";
            // 
            // MeasurePropertyPage
            // 
            this.Controls.Add(this.lblBehaviour);
            this.Controls.Add(this.cboTextPos);
            this.Controls.Add(this.cboMarginStyle);
            this.Controls.Add(this.grpTextProperties);
            this.Name = "MeasurePropertyPage";
            resources.ApplyResources(this, "$this");
            this.grpTextProperties.ResumeLayout(false);
            this.grpTextProperties.PerformLayout();
            this.grpMeasureUnit.ResumeLayout(false);
            this.grpMeasureUnit.PerformLayout();
            this.grpNumberRepresentation.ResumeLayout(false);
            this.grpNumberRepresentation.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cboMarginStyle)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboTextPos)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
