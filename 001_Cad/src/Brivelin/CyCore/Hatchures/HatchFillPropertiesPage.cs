/*
 * Edits a HatchFillProperties object held in Data through a page of colour, style, image and
 * symbol controls. UpdateDialogData moves values one way or the other: with true it reads the
 * controls into the properties, and with false it loads the controls from them. Either way it then
 * calls UpdateOptions, which enables the controls the selected fill style uses. The picker,
 * dimension and click handlers write into the data and then raise OnDialogPageChanged. The
 * updatingDialogData flag is set around code that writes to controls, so the handlers those writes
 * fire return early instead of feeding changes back. Symbols are previewed in view2DControl and
 * images in picPreview.
 */
namespace Brivelin.CyCore.Hatchures
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Brivelin.CyCore;
    using Brivelin.CyCore.Collections;
    using Brivelin.CyCore.V2D;
    using Brivelin.CyGUI;
    using Brivelin.CyGUI.Base;
    using Brivelin.CyGUI.Controls;
    using Brivelin.CyGUI.Controls.ColorSelection;
    using Brivelin.CyGUI.Drawing;
    using Brivelin.CyUtil.IO;
    using System.IO;
    using Infragistics.Win.UltraWinEditors;
    using System.Collections.Generic;

	/// <exclude/>
    public class HatchFillPropertiesPage : CyUserDialogPage
    {
        private GroupBox grpFillStyle;
        private UltraOptionSet optFillStyle;
        private GroupBox grpOptions;
        private Label lblFillColor;
        private Label lblBackColor;
        private Label lblHatchStyle;
        private Label lblLinearGradientMode;
        private HatchStyleComboBox cboHatchStyle;
        private LinearGradientModeComboBox cboLinearGradientMode;
        private GroupBox grpImage;
        private FilePicker pickImage;
        private Label lblPath;
        private PathLabel lblImagePath;
        private CheckBox chkStoreImagePath;
        /// <summary>
        /// Image preview; its Click handler opens a file dialog instead of going through
        /// pickImage's own button.
        /// </summary>
        private PictureBox picPreview;
        private ColorSelector colFillColor;
        private ColorSelector colBackColor;
        /// <summary>
        /// Symbol preview, redrawn whenever the symbol or its line overrides change.
        /// </summary>
        private View2DControl view2DControl;
        private GroupBox grpSymbol;
        private GroupBox grpSymbolDimensions;
        private FilePicker pickSymbol;
        private Label label4;
        private PathLabel pathLabel1;
        private GroupBox grpSymbolDisplayOptions;
        private CheckBox chkKeepSymbolAspectRatio;
        private Label label1;
        private NumericEditor numSymbolHeight;
        private NumericEditor numSymbolWidth;
        private Label label2;
        private CheckBox chkKeepAspectRatio;
        /// <summary>
        /// Holds the texture size, angle and aspect-lock controls; UpdateDialogData disables it
        /// while chkZoomImage is checked.
        /// </summary>
        private System.Windows.Forms.Panel pnlEditDimesions;
        private Label lblWidth;
        private CheckBox chkZoomImage;
        private NumericEditor numTextureWidth;
        private NumericEditor numTextureAngle;
        private Label lblTextureAngle;
        private Label lblHeight;
        private NumericEditor numTextureHeight;
        private CheckBox chkImageAsHatchure;
        private GroupBox grpDimensions;
        private ColorSelector colSymbolFillColor;
        private Label lblSymbolFillColor;
        private ColorSelector colSymbolLineColor;
        private CheckBox chkSymbolAsHatchure;
        private NumericEditor numSymbolAngle;
        private Label label3;
        private CheckBox chkCustomLineColor;
        private CheckBox chkUseSymbolLineWidth;
        private PenWidthComboBox cboPenWidth;
		private Label lblTransparency;
		private NumericEditor numTransparency;
        private IContainer components;

        /// <summary>
        /// Disposes the designer's component container only on explicit disposal; base.Dispose
        /// still runs when finalizing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Click handler for picPreview: opens an image dialog for the Image style and a symbol
        /// dialog for any other style, and hands the choice to pickImage.
        /// </summary>
        private void OnManualPickTexture(object sender, EventArgs e)
        {
            FillProperties fp = Data as FillProperties;
            if (fp != null)
            {
                CyOpenFileDialog dlg;
                if (fp.FillStyle == FillStyle.Image)
                    dlg = new CyOpenFileDialog(CyFileType.Image);
                else
                    dlg = new CyOpenFileDialog(CyFileType.Symbol);

                // The current path is offered as the starting file only if it names an existing
                // file, so a stale or empty path opens the dialog at its default location.
                if (!string.IsNullOrEmpty(pickImage.Path) && File.Exists(pickImage.Path))
                    dlg.InitialFile = pickImage.Path;

                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    // The chosen file is made relative to the image file type's default paths; a
                    // null result keeps the absolute path. Setting pickImage.Path fires
                    // pickImage_PathChanged, which loads the file into the data.
                    string relativePath = IOManager.IORegistry[CyFileType.Image].DefaultPaths.GetRelativePath(dlg.ChosenFile);
                    pickImage.Path = relativePath ?? dlg.ChosenFile;
                }
            }
        }

        private void pickSymbol_PathChanged(object sender, EventArgs e)
        { 
            HatchFillProperties hfp = Data as HatchFillProperties;
            if (hfp != null)
            {
                // An emptied picker is refilled from the data's symbol path. This runs even during
                // a dialog update, so the picker is never left blank while the data still names a
                // symbol.
                if (hfp.SymbolPath != string.Empty && pickSymbol.Path == string.Empty)
                    pickSymbol.Path = hfp.SymbolPath;
            }
            if (updatingDialogData)
                return;
            UpdateSymbol(true);
        }

        /// <summary>
        /// Writes the picker path into SymbolPath, shows the symbol's dimensions, and redraws the
        /// preview with any custom line width or colour applied. triggerEvent is false when called
        /// from UpdateDialogData, so no page-changed event is raised during a data transfer.
        /// </summary>
        private void UpdateSymbol(bool triggerEvent)
        {
            HatchFillProperties hfp = Data as HatchFillProperties;
            if (hfp == null)
                return;

            // Set before writing the size editors so OnDimensionsChangeEvent ignores those writes
            // and the aspect lock does not rescale them.
            updatingDialogData = true;

            hfp.SymbolPath = pickSymbol.Path;

            numSymbolHeight.Value = hfp.SymbolDimensions.y;
            numSymbolWidth.Value = hfp.SymbolDimensions.x;

            view2DControl.ClearView();

            if(hfp.Symbol != null)
            {
            // The overrides are written into the symbol's own objects, not only into the preview
            // copy.
            foreach (V2DObject o in hfp.Symbol)
            {
                if (hfp.CustomSymbolLineWidth)
                    o.LineProps.Width = hfp.SymbolLineWidth;

                if (hfp.CustomSymbolLineColor)
                    o.LineProps.LineColor = hfp.SymbolLineColor;
            }
            view2DControl.Add(hfp.Symbol, true);
            }

            updatingDialogData = false;
            if (triggerEvent)
                OnDialogPageChanged(null, null);
        }

        /// <summary>
        /// Stores the newly picked image and resets the texture size to the image's proportions,
        /// with the shorter side set to 1.
        /// </summary>
        private void pickImage_PathChanged(object sender, EventArgs e)
        {
            if (updatingDialogData)
                return;

            HatchFillProperties hfp = Data as HatchFillProperties;
            if (hfp == null)
                return;

            updatingDialogData = true;

            hfp.StoreImagePath = true;
            hfp.ImagePath = pickImage.Path;

            // Worked example: an 800x400 image gives x = 2, y = 1, and a 300x600 image gives x =
            // 1, y = 2. A square image falls into the else branch and gives 1 by 1.
            if (hfp.Image.Width > hfp.Image.Height)
            {
                hfp.TextureDimensions.y = 1;
                hfp.TextureDimensions.x = (double)hfp.Image.Width / (double)hfp.Image.Height;
            }
            else
            {
                hfp.TextureDimensions.x = 1;
                hfp.TextureDimensions.y = (double)hfp.Image.Height / (double)hfp.Image.Width;
            }

            numTextureWidth.Value = hfp.TextureDimensions.x;
            numTextureHeight.Value = hfp.TextureDimensions.y;

            
            ShowImage(hfp);

            updatingDialogData = false;

            OnDialogPageChanged(sender, e);
        }

        /// <summary>
        /// Wired to both ValueChanging and ValueChanged of the four size editors, so the partner
        /// value follows while the user is still editing.
        /// </summary>
        private void OnDimensionsChangeEvent(object sender, EventArgs e)
        {
            if (updatingDialogData)
                return;

            bool isTexture = sender == numTextureWidth || sender == numTextureHeight;
            bool isSymbol = (sender == numSymbolHeight || sender == numSymbolWidth);

            // The aspect lock applies only to its own group: texture editors follow
            // chkKeepAspectRatio and symbol editors follow chkKeepSymbolAspectRatio.
            if ((isSymbol && chkKeepSymbolAspectRatio.Checked) || (isTexture && chkKeepAspectRatio.Checked))
            {
                NumericEditor ned;
                // The partner is the other axis in the same group: a width drives the height, and
                // a height drives the width.
                if(sender == numSymbolWidth || sender == numTextureWidth)
                    ned = isTexture ? numTextureHeight : numSymbolHeight; 
                else
                    ned = isTexture ? numTextureWidth : numSymbolWidth;

                CalculatePropotionalDimensions(sender as NumericEditor, ned);
            }

            OnDialogPageChanged(sender, e);
        }

        /// <summary>
        /// After the base handling, a Symbol-style fill gets a new V2DObjectList if it has none, so
        /// the page never finishes with a null Symbol for that style.
        /// </summary>
        protected override void OnFinishedDialogPage(object sender, CyFinishDialogEventArgs e)
        {
            base.OnFinishedDialogPage(sender, e);

            HatchFillProperties hfp = Data as HatchFillProperties;
            if (hfp == null) return;

            if (hfp.FillStyle == FillStyle.Symbol && hfp.Symbol == null)
                hfp.Symbol = new V2DObjectList(1);
        }

        /// <summary>
        /// Refreshes both previews from the data each time the page is shown, because the data may
        /// have changed while another page was active.
        /// </summary>
        public override void OnPageActivated(CyDialogPageContainer sender, CyPageSelectionEventArgs psea)
        {
            HatchFillProperties hfp = Data as HatchFillProperties;

            if (hfp != null)
            {
                if (hfp.Symbol != null)
                {
                    view2DControl.ClearView();
                    view2DControl.Add(hfp.Symbol, true);
                }

                ShowImage(hfp);
            }


            base.OnPageActivated(sender, psea);
        }

        protected override UpdateDialogDataResult UpdateDialogData(bool updateDialogData)
        {
            // A nested call made while controls are being written returns None and does nothing.
            if (updatingDialogData)
                return UpdateDialogDataResult.None;

            HatchFillProperties hfp = Data as HatchFillProperties;
            if (hfp == null)
                return UpdateDialogDataResult.BadData;

            updatingDialogData = true;
            UpdateDialogDataResult result;
            if (updateDialogData)
            {
                hfp.FillStyle = (FillStyle)optFillStyle.Value;
                hfp.FillColor = colFillColor.Color;
                hfp.BackColor = colBackColor.Color;

                hfp.SymbolLineColor = colSymbolLineColor.Color;
                hfp.SymbolFillColor = colSymbolFillColor.Color;

                hfp.HatchStyle = cboHatchStyle.SelectedHatchStyle;
                hfp.LinearGradientMode = cboLinearGradientMode.SelectedLinearGradientMode;

                hfp.TextureDimensions.x = numTextureWidth.Value;
                hfp.TextureDimensions.y = numTextureHeight.Value;

                hfp.SymbolDimensions.x = numSymbolWidth.Value;
                hfp.SymbolDimensions.y = numSymbolHeight.Value;

                hfp.KeepImageAspectRatio = chkKeepAspectRatio.Checked;
                hfp.KeepSymbolAspectRatio = chkKeepSymbolAspectRatio.Checked;

                hfp.ImageAsHatchure = chkImageAsHatchure.Checked;
                hfp.SymbolAsHatchure = chkSymbolAsHatchure.Checked;

                hfp.UserTextureRotation = numTextureAngle.Value;
                hfp.UserSymbolRotation = numSymbolAngle.Value;
                // The old width is kept so the preview is redrawn only when the width actually
                // changes.
                float oldLineWidth = hfp.SymbolLineWidth;
                hfp.SymbolLineWidth = cboPenWidth.PenWidth;

                hfp.ZoomImage = chkZoomImage.Checked;

                hfp.Transparency = numTransparency.Value;

                // This runs before the custom flags are read from the checkboxes, so it uses the
                // previous CustomSymbolLineWidth. A width override that is being turned on now is
                // handled by the block below.
                if (oldLineWidth != hfp.SymbolLineWidth)
                    UpdateDisplayedFill(hfp);

                bool oldUseLineWidth = hfp.CustomSymbolLineWidth;
                bool oldUseLineColor = hfp.CustomSymbolLineColor;
                hfp.CustomSymbolLineColor = chkCustomLineColor.Checked;
                hfp.CustomSymbolLineWidth = chkUseSymbolLineWidth.Checked;

                // Turning an override off calls UpdateSymbol(false), which reassigns SymbolPath
                // and redraws. Turning it on reapplies the overrides through UpdateDisplayedFill.
                if (oldUseLineWidth != hfp.CustomSymbolLineWidth)
                    if (hfp.CustomSymbolLineWidth == false)
                        UpdateSymbol(false);
                    else
                        UpdateDisplayedFill(hfp);

                if (oldUseLineColor != hfp.CustomSymbolLineColor)
                    if (hfp.CustomSymbolLineColor == false)
                        UpdateSymbol(false);
                    else
                        UpdateDisplayedFill(hfp);

                result = UpdateDialogDataResult.ToData;
            }
            else
            {
                optFillStyle.Value = (int)hfp.FillStyle;
                colFillColor.Color = hfp.FillColor;
                colBackColor.Color = hfp.BackColor;

                colSymbolLineColor.Color = hfp.SymbolLineColor;
                colSymbolFillColor.Color = hfp.SymbolFillColor;

                cboHatchStyle.SelectedHatchStyle = hfp.HatchStyle;
                cboLinearGradientMode.SelectedLinearGradientMode = hfp.LinearGradientMode;

                numTextureWidth.Value = hfp.TextureDimensions.x;
                numTextureHeight.Value = hfp.TextureDimensions.y;

                numSymbolWidth.Value = hfp.SymbolDimensions.x;
                numSymbolHeight.Value = hfp.SymbolDimensions.y;

                chkKeepAspectRatio.Checked = hfp.KeepImageAspectRatio;
                chkKeepSymbolAspectRatio.Checked = hfp.KeepSymbolAspectRatio;

                // With the flag set, pickImage_PathChanged returns at once. pickSymbol_PathChanged
                // still runs its refill step but skips UpdateSymbol.
                pickImage.Path = hfp.ImagePath;
                pickSymbol.Path = hfp.SymbolPath;

                chkImageAsHatchure.Checked = hfp.ImageAsHatchure;
                chkSymbolAsHatchure.Checked = hfp.SymbolAsHatchure;

                numTextureAngle.Value = hfp.UserTextureRotation;
                numSymbolAngle.Value = hfp.UserSymbolRotation;
                cboPenWidth.PenWidth = hfp.SymbolLineWidth;

                chkUseSymbolLineWidth.Checked = hfp.CustomSymbolLineWidth;
                chkCustomLineColor.Checked = hfp.CustomSymbolLineColor;

                chkZoomImage.Checked = hfp.ZoomImage;

                numTransparency.Value = hfp.Transparency;


                ShowImage(hfp);

                result = UpdateDialogDataResult.FromData;
            }

            // Runs in both directions, so control enabling always matches the selected style and
            // checkboxes.
            UpdateOptions();
            cboPenWidth.Enabled = chkUseSymbolLineWidth.Checked;
            pnlEditDimesions.Enabled = chkZoomImage.Checked == false;

            // view2DControl sits inside grpSymbol, which UpdateOptions enables only for the Symbol
            // style. A WinForms child reports itself disabled when its parent is disabled.
            if(view2DControl.Enabled)
                view2DControl.BackColor = hfp.DrawSymbolFillColor;

            updatingDialogData = false;
            return result;
        }

        /// <summary>
        /// Applies the line overrides to the symbol objects and redraws. Unlike UpdateSymbol, it
        /// leaves SymbolPath, the size editors, the flag and the page-changed event alone. With a
        /// null Symbol the view is left unchanged.
        /// </summary>
        private void UpdateDisplayedFill(HatchFillProperties hfp)
        {
            if (hfp.Symbol != null)
            {
                foreach (V2DObject o in hfp.Symbol)
                {
                    if (hfp.CustomSymbolLineWidth)
                        o.LineProps.Width = hfp.SymbolLineWidth;

                    if (hfp.CustomSymbolLineColor)
                        o.LineProps.LineColor = hfp.SymbolLineColor;
                }
                view2DControl.ClearView();
                view2DControl.Add(hfp.Symbol, true);

            }

        }

        private void ShowImage(FillProperties fp)
        {
            if (fp == null)
                return;

            // Only the Image style updates picPreview; other styles leave the last image in place.
            if (fp.FillStyle == FillStyle.Image)
            {
                picPreview.Image = fp.Image;
                picPreview.Refresh();
            }
        }

        /// <summary>
        /// First disables every colour and style control, then enables only those the selected
        /// style needs, relabelling the colour labels to fit that style.
        /// </summary>
        private void UpdateOptions()
        {
            // disable all
            this.lblFillColor.Enabled = false;
            this.colFillColor.Enabled = false;
            this.lblBackColor.Enabled = false;
            this.colBackColor.Enabled = false;
            this.lblHatchStyle.Enabled = false;
            this.cboHatchStyle.Enabled = false;
            this.lblLinearGradientMode.Enabled = false;
            this.cboLinearGradientMode.Enabled = false;
            grpSymbol.Enabled = (FillStyle)optFillStyle.Value == FillStyle.Symbol;
            grpImage.Enabled = (FillStyle)optFillStyle.Value == FillStyle.Image;

            // enable required ones
            switch ((FillStyle)optFillStyle.Value)
            {
                // With no fill, every control stays disabled.
                case FillStyle.None:
                    break;

                case FillStyle.Solid:

                    this.lblFillColor.Text = CyGUI.ResourceHelper.GetString("strFillColor");

                    this.lblFillColor.Enabled = true;
                    this.colFillColor.Enabled = true;
                    break;
                case FillStyle.Image:
                    grpImage.Text = ResourceHelper.GetString("strImageSingular");

                    picPreview.Visible = true;

                    lblPath.Enabled = true;
                    break;
                case FillStyle.Hatch:

                    this.lblFillColor.Text = CyGUI.ResourceHelper.GetString("strHatchColor");
                    this.lblFillColor.Enabled = true;
                    this.colFillColor.Enabled = true;

                    this.lblBackColor.Text = CyGUI.ResourceHelper.GetString("strBackColor");
                    this.lblBackColor.Enabled = true;
                    this.colBackColor.Enabled = true;

                    this.lblHatchStyle.Enabled = true;
                    this.cboHatchStyle.Enabled = true;
                    break;
                case FillStyle.LinearGradient:

                    this.lblFillColor.Text = CyGUI.ResourceHelper.GetString("strStartColor");
                    this.lblFillColor.Enabled = true;
                    this.colFillColor.Enabled = true;

                    this.lblBackColor.Text = CyGUI.ResourceHelper.GetString("strEndColor");
                    this.lblBackColor.Enabled = true;
                    this.colBackColor.Enabled = true;

                    this.lblLinearGradientMode.Enabled = true;
                    this.cboLinearGradientMode.Enabled = true;

                    break;
                // The Symbol style enables both colour selectors without changing their labels, so
                // the labels keep the text from the last style that set them.
                case FillStyle.Symbol:

                    this.grpImage.Text = ResourceHelper.GetString("strSymbolFileDescription");

                    this.lblFillColor.Enabled = true;
                    this.colFillColor.Enabled = true;

                    this.lblBackColor.Enabled = true;
                    this.colBackColor.Enabled = true;
                    break;
            }
        }

        #region Designer

        /// <summary>
        /// Builds the controls and loads their texts and layout from the page's resources. It also
        /// sets value ranges: sizes from 0.001 to 10000, angles between minus and plus 2π, and
        /// transparency up to 0.9 as a percent. Finally it wires the pickers, size editors and
        /// preview click to the handlers above.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.ValueListItem valueListItem1 = new Infragistics.Win.ValueListItem();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HatchFillPropertiesPage));
            Infragistics.Win.ValueListItem valueListItem2 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem3 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem4 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem5 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem6 = new Infragistics.Win.ValueListItem();
            this.grpFillStyle = new System.Windows.Forms.GroupBox();
            this.optFillStyle = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
            this.grpOptions = new System.Windows.Forms.GroupBox();
            this.lblTransparency = new System.Windows.Forms.Label();
            this.colBackColor = new Brivelin.CyGUI.Controls.ColorSelection.ColorSelector();
            this.numTransparency = new Brivelin.CyGUI.Controls.NumericEditor();
            this.colFillColor = new Brivelin.CyGUI.Controls.ColorSelection.ColorSelector();
            this.cboLinearGradientMode = new Brivelin.CyGUI.Controls.LinearGradientModeComboBox();
            this.cboHatchStyle = new Brivelin.CyGUI.Controls.HatchStyleComboBox();
            this.lblHatchStyle = new System.Windows.Forms.Label();
            this.lblLinearGradientMode = new System.Windows.Forms.Label();
            this.lblBackColor = new System.Windows.Forms.Label();
            this.lblFillColor = new System.Windows.Forms.Label();
            this.grpImage = new System.Windows.Forms.GroupBox();
            this.chkImageAsHatchure = new System.Windows.Forms.CheckBox();
            this.grpDimensions = new System.Windows.Forms.GroupBox();
            this.chkZoomImage = new System.Windows.Forms.CheckBox();
            this.pnlEditDimesions = new System.Windows.Forms.Panel();
            this.lblWidth = new System.Windows.Forms.Label();
            this.chkKeepAspectRatio = new System.Windows.Forms.CheckBox();
            this.numTextureWidth = new Brivelin.CyGUI.Controls.NumericEditor();
            this.numTextureAngle = new Brivelin.CyGUI.Controls.NumericEditor();
            this.lblTextureAngle = new System.Windows.Forms.Label();
            this.lblHeight = new System.Windows.Forms.Label();
            this.numTextureHeight = new Brivelin.CyGUI.Controls.NumericEditor();
            this.pickImage = new Brivelin.CyGUI.Controls.FilePicker();
            this.lblPath = new System.Windows.Forms.Label();
            this.chkStoreImagePath = new System.Windows.Forms.CheckBox();
            this.picPreview = new System.Windows.Forms.PictureBox();
            this.lblImagePath = new Brivelin.CyGUI.Controls.PathLabel();
            this.view2DControl = new Brivelin.CyCore.V2D.View2DControl();
            this.grpSymbol = new System.Windows.Forms.GroupBox();
            this.grpSymbolDisplayOptions = new System.Windows.Forms.GroupBox();
            this.chkCustomLineColor = new System.Windows.Forms.CheckBox();
            this.chkUseSymbolLineWidth = new System.Windows.Forms.CheckBox();
            this.cboPenWidth = new Brivelin.CyGUI.Controls.PenWidthComboBox();
            this.chkSymbolAsHatchure = new System.Windows.Forms.CheckBox();
            this.colSymbolFillColor = new Brivelin.CyGUI.Controls.ColorSelection.ColorSelector();
            this.lblSymbolFillColor = new System.Windows.Forms.Label();
            this.colSymbolLineColor = new Brivelin.CyGUI.Controls.ColorSelection.ColorSelector();
            this.grpSymbolDimensions = new System.Windows.Forms.GroupBox();
            this.numSymbolAngle = new Brivelin.CyGUI.Controls.NumericEditor();
            this.label3 = new System.Windows.Forms.Label();
            this.chkKeepSymbolAspectRatio = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.numSymbolHeight = new Brivelin.CyGUI.Controls.NumericEditor();
            this.numSymbolWidth = new Brivelin.CyGUI.Controls.NumericEditor();
            this.label2 = new System.Windows.Forms.Label();
            this.pickSymbol = new Brivelin.CyGUI.Controls.FilePicker();
            this.label4 = new System.Windows.Forms.Label();
            this.pathLabel1 = new Brivelin.CyGUI.Controls.PathLabel();
            this.grpFillStyle.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.optFillStyle)).BeginInit();
            this.grpOptions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numTransparency)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboLinearGradientMode)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboHatchStyle)).BeginInit();
            this.grpImage.SuspendLayout();
            this.grpDimensions.SuspendLayout();
            this.pnlEditDimesions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numTextureWidth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numTextureAngle)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numTextureHeight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picPreview)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.view2DControl)).BeginInit();
            this.grpSymbol.SuspendLayout();
            this.grpSymbolDisplayOptions.SuspendLayout();
            this.grpSymbolDimensions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numSymbolAngle)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numSymbolHeight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numSymbolWidth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();

            this.SuspendLayout();
            // 
            // grpFillStyle
            // 
            this.grpFillStyle.Controls.Add(this.optFillStyle);
            resources.ApplyResources(this.grpFillStyle, "grpFillStyle");
            this.grpFillStyle.Name = "grpFillStyle";
            this.grpFillStyle.TabStop = false;
            // 
            // optFillStyle
            // 
            this.optFillStyle.BackColor = System.Drawing.Color.Transparent;
            this.optFillStyle.BackColorInternal = System.Drawing.Color.Transparent;
            this.optFillStyle.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            valueListItem1.DataValue = 0;
            resources.ApplyResources(valueListItem1, "valueListItem1");
            valueListItem1.ForceApplyResources = "";
            valueListItem2.DataValue = 1;
            resources.ApplyResources(valueListItem2, "valueListItem2");
            valueListItem2.ForceApplyResources = "";
            valueListItem3.DataValue = 2;
            resources.ApplyResources(valueListItem3, "valueListItem3");
            valueListItem3.ForceApplyResources = "";
            valueListItem4.DataValue = 3;
            resources.ApplyResources(valueListItem4, "valueListItem4");
            valueListItem4.ForceApplyResources = "";
            valueListItem5.DataValue = 4;
            resources.ApplyResources(valueListItem5, "valueListItem5");
            valueListItem5.ForceApplyResources = "";
            valueListItem6.DataValue = 5;
            resources.ApplyResources(valueListItem6, "valueListItem6");
            valueListItem6.ForceApplyResources = "";
            this.optFillStyle.Items.AddRange(new Infragistics.Win.ValueListItem[] {
            valueListItem1,
            valueListItem2,
            valueListItem3,
            valueListItem4,
            valueListItem5,
            valueListItem6});
            this.optFillStyle.ItemSpacingVertical = 4;
            resources.ApplyResources(this.optFillStyle, "optFillStyle");
            this.optFillStyle.Name = "optFillStyle";
            this.optFillStyle.TextIndentation = 2;

            // 
            // grpOptions
            // 
            this.grpOptions.Controls.Add(this.lblTransparency);

            this.grpOptions.Controls.Add(this.colBackColor);
            this.grpOptions.Controls.Add(this.numTransparency);

            this.grpOptions.Controls.Add(this.colFillColor);
            this.grpOptions.Controls.Add(this.cboLinearGradientMode);
            this.grpOptions.Controls.Add(this.cboHatchStyle);
            this.grpOptions.Controls.Add(this.lblHatchStyle);
            this.grpOptions.Controls.Add(this.lblLinearGradientMode);
            this.grpOptions.Controls.Add(this.lblBackColor);
            this.grpOptions.Controls.Add(this.lblFillColor);
            resources.ApplyResources(this.grpOptions, "grpOptions");
            this.grpOptions.Name = "grpOptions";
            this.grpOptions.TabStop = false;

            resources.ApplyResources(this.lblTransparency, "lblTransparency");
            this.lblTransparency.Name = "lblTransparency";

            // 
            // colBackColor
            // 
            this.colBackColor.Color = System.Drawing.Color.White;
            resources.ApplyResources(this.colBackColor, "colBackColor");
            this.colBackColor.Name = "colBackColor";

            // 
            // numTransparency
            // 
            this.numTransparency.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.numTransparency, "numTransparency");
            this.numTransparency.MaxValue = 0.9D;
            this.numTransparency.Name = "numTransparency";
            this.numTransparency.Value = 0;
            this.numTransparency.ValueType = CyGUI.Controls.NumericValueType.Percent;
            // 
            // colFillColor
            // 
            this.colFillColor.Color = System.Drawing.Color.White;
            resources.ApplyResources(this.colFillColor, "colFillColor");
            this.colFillColor.Name = "colFillColor";
            // 
            // cboLinearGradientMode
            // 
            this.cboLinearGradientMode.DropDownStyle = ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cboLinearGradientMode, "cboLinearGradientMode");
            this.cboLinearGradientMode.Name = "cboLinearGradientMode";
            // 
            // cboHatchStyle
            // 
            this.cboHatchStyle.DrawMode = DrawMode.OwnerDrawVariable;
            this.cboHatchStyle.DropDownStyle = ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cboHatchStyle, "cboHatchStyle");
            this.cboHatchStyle.Name = "cboHatchStyle";
            // 
            // lblHatchStyle
            // 
            resources.ApplyResources(this.lblHatchStyle, "lblHatchStyle");
            this.lblHatchStyle.Name = "lblHatchStyle";
            // 
            // lblLinearGradientMode
            // 
            resources.ApplyResources(this.lblLinearGradientMode, "lblLinearGradientMode");
            this.lblLinearGradientMode.Name = "lblLinearGradientMode";
            // 
            // lblBackColor
            // 
            resources.ApplyResources(this.lblBackColor, "lblBackColor");
            this.lblBackColor.Name = "lblBackColor";
            // 
            // lblFillColor
            // 
            resources.ApplyResources(this.lblFillColor, "lblFillColor");
            this.lblFillColor.Name = "lblFillColor";
            // 
            // grpImage
            // 
            this.grpImage.Controls.Add(this.chkImageAsHatchure);
            this.grpImage.Controls.Add(this.grpDimensions);
            this.grpImage.Controls.Add(this.pickImage);
            this.grpImage.Controls.Add(this.lblPath);
            this.grpImage.Controls.Add(this.chkStoreImagePath);
            this.grpImage.Controls.Add(this.picPreview);
            this.grpImage.Controls.Add(this.lblImagePath);
            resources.ApplyResources(this.grpImage, "grpImage");
            this.grpImage.Name = "grpImage";
            this.grpImage.TabStop = false;

            // 
            // chkImageAsHatchure
            // 
            resources.ApplyResources(this.chkImageAsHatchure, "chkImageAsHatchure");
            this.chkImageAsHatchure.Name = "chkImageAsHatchure";
            this.chkImageAsHatchure.UseVisualStyleBackColor = true;

            // 
            // grpDimensions
            // 
            this.grpDimensions.Controls.Add(this.chkZoomImage);
            this.grpDimensions.Controls.Add(this.pnlEditDimesions);
            resources.ApplyResources(this.grpDimensions, "grpDimensions");
            this.grpDimensions.Name = "grpDimensions";
            this.grpDimensions.TabStop = false;

            // 
            // chkZoomImage
            // 
            resources.ApplyResources(this.chkZoomImage, "chkZoomImage");
            this.chkZoomImage.Name = "chkZoomImage";
            this.chkZoomImage.UseVisualStyleBackColor = true;

            // 
            // pnlEditDimesions
            // 
            this.pnlEditDimesions.Controls.Add(this.lblWidth);
            this.pnlEditDimesions.Controls.Add(this.chkKeepAspectRatio);
            this.pnlEditDimesions.Controls.Add(this.numTextureWidth);
            this.pnlEditDimesions.Controls.Add(this.numTextureAngle);
            this.pnlEditDimesions.Controls.Add(this.lblTextureAngle);
            this.pnlEditDimesions.Controls.Add(this.lblHeight);
            this.pnlEditDimesions.Controls.Add(this.numTextureHeight);
            resources.ApplyResources(this.pnlEditDimesions, "pnlEditDimesions");
            this.pnlEditDimesions.Name = "pnlEditDimesions";

            // 
            // lblWidth
            // 
            resources.ApplyResources(this.lblWidth, "lblWidth");
            this.lblWidth.Name = "lblWidth";

            // 
            // chkKeepAspectRatio
            // 
            resources.ApplyResources(this.chkKeepAspectRatio, "chkKeepAspectRatio");
            this.chkKeepAspectRatio.Name = "chkKeepAspectRatio";
            this.chkKeepAspectRatio.UseVisualStyleBackColor = true;

            // 
            // numTextureWidth
            // 
            this.numTextureWidth.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.numTextureWidth, "numTextureWidth");
            this.numTextureWidth.MaxValue = 10000D;
            this.numTextureWidth.MinValue = 0.001D;
            this.numTextureWidth.Name = "numTextureWidth";
            this.numTextureWidth.ValueType = CyGUI.Controls.NumericValueType.Distance;
            this.numTextureWidth.ValueChanging += OnDimensionsChangeEvent;
            this.numTextureWidth.ValueChanged += OnDimensionsChangeEvent;
            // 
            // numTextureAngle
            // 
            this.numTextureAngle.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.numTextureAngle, "numTextureAngle");
            this.numTextureAngle.MaxValue = 6.2831853071795862D;
            this.numTextureAngle.MinValue = -6.2831853071795862D;
            this.numTextureAngle.Name = "numTextureAngle";
            this.numTextureAngle.Value = 0.001;
            this.numTextureAngle.ValueType = CyGUI.Controls.NumericValueType.Angle;
            // 
            // lblTextureAngle
            // 
            resources.ApplyResources(this.lblTextureAngle, "lblTextureAngle");
            this.lblTextureAngle.Name = "lblTextureAngle";
            // 
            // lblHeight
            // 
            resources.ApplyResources(this.lblHeight, "lblHeight");
            this.lblHeight.Name = "lblHeight";
            // 
            // numTextureHeight
            // 
            this.numTextureHeight.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.numTextureHeight, "numTextureHeight");
            this.numTextureHeight.MaxValue = 10000D;
            this.numTextureHeight.MinValue = 0.001D;
            this.numTextureHeight.Name = "numTextureHeight";
            this.numTextureHeight.ValueType = CyGUI.Controls.NumericValueType.Distance;
            this.numTextureHeight.ValueChanging += OnDimensionsChangeEvent;
            this.numTextureHeight.ValueChanged += OnDimensionsChangeEvent;
            // 
            // pickImage
            // 
            this.pickImage.FileType = CyUtil.IO.CyFileType.Image;
            resources.ApplyResources(this.pickImage, "pickImage");
            this.pickImage.Name = "pickImage";
            this.pickImage.Path = "*\\*\\*\\*\\*\\*\\*\\*";
            this.pickImage.PathChanged += pickImage_PathChanged;
            // 
            // lblPath
            // 
            resources.ApplyResources(this.lblPath, "lblPath");
            this.lblPath.Name = "lblPath";
            // 
            // chkStoreImagePath
            // 
            resources.ApplyResources(this.chkStoreImagePath, "chkStoreImagePath");
            this.chkStoreImagePath.Name = "chkStoreImagePath";
            // 
            // picPreview
            // 
            this.picPreview.BorderStyle = BorderStyle.Fixed3D;
            this.picPreview.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.picPreview, "picPreview");
            this.picPreview.Name = "picPreview";
            this.picPreview.TabStop = false;
            this.picPreview.Click += new System.EventHandler(OnManualPickTexture);
            // 
            // lblImagePath
            // 
            resources.ApplyResources(this.lblImagePath, "lblImagePath");
            this.lblImagePath.Name = "lblImagePath";

            // 
            // view2DControl
            // 
            this.view2DControl.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.view2DControl, "view2DControl");
            this.view2DControl.Name = "view2DControl";
            // 
            // grpSymbol
            // 
            this.grpSymbol.Controls.Add(this.grpSymbolDisplayOptions);
            this.grpSymbol.Controls.Add(this.grpSymbolDimensions);
            this.grpSymbol.Controls.Add(this.view2DControl);
            this.grpSymbol.Controls.Add(this.pickSymbol);
            this.grpSymbol.Controls.Add(this.label4);
            this.grpSymbol.Controls.Add(this.pathLabel1);
            resources.ApplyResources(this.grpSymbol, "grpSymbol");
            this.grpSymbol.Name = "grpSymbol";
            this.grpSymbol.TabStop = false;
            // 
            // grpSymbolDisplayOptions
            // 
            this.grpSymbolDisplayOptions.Controls.Add(this.chkCustomLineColor);
            this.grpSymbolDisplayOptions.Controls.Add(this.chkUseSymbolLineWidth);
            this.grpSymbolDisplayOptions.Controls.Add(this.cboPenWidth);
            this.grpSymbolDisplayOptions.Controls.Add(this.chkSymbolAsHatchure);
            this.grpSymbolDisplayOptions.Controls.Add(this.colSymbolFillColor);
            this.grpSymbolDisplayOptions.Controls.Add(this.lblSymbolFillColor);
            this.grpSymbolDisplayOptions.Controls.Add(this.colSymbolLineColor);
            resources.ApplyResources(this.grpSymbolDisplayOptions, "grpSymbolDisplayOptions");
            this.grpSymbolDisplayOptions.Name = "grpSymbolDisplayOptions";
            this.grpSymbolDisplayOptions.TabStop = false;

            // 
            // chkCustomLineColor
            // 
            resources.ApplyResources(this.chkCustomLineColor, "chkCustomLineColor");
            this.chkCustomLineColor.Name = "chkCustomLineColor";
            this.chkCustomLineColor.UseVisualStyleBackColor = true;

            // 
            // chkUseSymbolLineWidth
            // 
            resources.ApplyResources(this.chkUseSymbolLineWidth, "chkUseSymbolLineWidth");
            this.chkUseSymbolLineWidth.Name = "chkUseSymbolLineWidth";
            this.chkUseSymbolLineWidth.UseVisualStyleBackColor = true;
            // 
            // cboPenWidth
            // 
            this.cboPenWidth.FormattingEnabled = true;
            resources.ApplyResources(this.cboPenWidth, "cboPenWidth");
            this.cboPenWidth.Name = "cboPenWidth";
            this.cboPenWidth.PenWidth = 0.01F;
            // 
            // chkSymbolAsHatchure
            // 
            resources.ApplyResources(this.chkSymbolAsHatchure, "chkSymbolAsHatchure");
            this.chkSymbolAsHatchure.Name = "chkSymbolAsHatchure";
            this.chkSymbolAsHatchure.UseVisualStyleBackColor = true;
            // 
            // colSymbolFillColor
            // 
            this.colSymbolFillColor.Color = System.Drawing.Color.White;
            resources.ApplyResources(this.colSymbolFillColor, "colSymbolFillColor");
            this.colSymbolFillColor.Name = "colSymbolFillColor";
            // 
            // lblSymbolFillColor
            // 
            resources.ApplyResources(this.lblSymbolFillColor, "lblSymbolFillColor");
            this.lblSymbolFillColor.Name = "lblSymbolFillColor";
            // 
            // colSymbolLineColor
            // 
            this.colSymbolLineColor.Color = System.Drawing.Color.White;
            resources.ApplyResources(this.colSymbolLineColor, "colSymbolLineColor");
            this.colSymbolLineColor.Name = "colSymbolLineColor";
            // 
            // grpSymbolDimensions
            // 
            this.grpSymbolDimensions.Controls.Add(this.numSymbolAngle);
            this.grpSymbolDimensions.Controls.Add(this.label3);
            this.grpSymbolDimensions.Controls.Add(this.chkKeepSymbolAspectRatio);
            this.grpSymbolDimensions.Controls.Add(this.label1);
            this.grpSymbolDimensions.Controls.Add(this.numSymbolHeight);
            this.grpSymbolDimensions.Controls.Add(this.numSymbolWidth);
            this.grpSymbolDimensions.Controls.Add(this.label2);
            resources.ApplyResources(this.grpSymbolDimensions, "grpSymbolDimensions");
            this.grpSymbolDimensions.Name = "grpSymbolDimensions";
            this.grpSymbolDimensions.TabStop = false;
            // 
            // numSymbolAngle
            // 
            this.numSymbolAngle.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.numSymbolAngle, "numSymbolAngle");
            this.numSymbolAngle.MaxValue = 6.2831853071795862D;
            this.numSymbolAngle.MinValue = -6.2831853071795862D;
            this.numSymbolAngle.Name = "numSymbolAngle";
            this.numSymbolAngle.Value = 0.001;
            this.numSymbolAngle.ValueType = CyGUI.Controls.NumericValueType.Angle;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // chkKeepSymbolAspectRatio
            // 
            resources.ApplyResources(this.chkKeepSymbolAspectRatio, "chkKeepSymbolAspectRatio");
            this.chkKeepSymbolAspectRatio.Name = "chkKeepSymbolAspectRatio";
            this.chkKeepSymbolAspectRatio.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // numSymbolHeight
            // 
            this.numSymbolHeight.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.numSymbolHeight, "numSymbolHeight");
            this.numSymbolHeight.MaxValue = 10000D;
            this.numSymbolHeight.MinValue = 0.001D;
            this.numSymbolHeight.Name = "numSymbolHeight";
            this.numSymbolHeight.ValueType = CyGUI.Controls.NumericValueType.Distance;
            this.numSymbolHeight.ValueChanging += OnDimensionsChangeEvent;
            this.numSymbolHeight.ValueChanged += OnDimensionsChangeEvent;
            // 
            // numSymbolWidth
            // 
            this.numSymbolWidth.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.numSymbolWidth, "numSymbolWidth");
            this.numSymbolWidth.MaxValue = 10000D;
            this.numSymbolWidth.MinValue = 0.001D;
            this.numSymbolWidth.Name = "numSymbolWidth";
            this.numSymbolWidth.ValueType = CyGUI.Controls.NumericValueType.Distance;
            this.numSymbolWidth.ValueChanging += OnDimensionsChangeEvent;
            this.numSymbolWidth.ValueChanged += OnDimensionsChangeEvent;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // pickSymbol
            // 
            this.pickSymbol.FileType = CyUtil.IO.CyFileType.Symbol;
            resources.ApplyResources(this.pickSymbol, "pickSymbol");
            this.pickSymbol.Name = "pickSymbol";
            this.pickSymbol.Path = "*\\*\\*\\*\\*\\*\\*\\*";
            this.pickSymbol.PathChanged += new System.EventHandler(this.pickSymbol_PathChanged);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";

            // 
            // pathLabel1
            // 
            resources.ApplyResources(this.pathLabel1, "pathLabel1");
            this.pathLabel1.Name = "pathLabel1";
            // 
            // HatchFillPropertiesPage
            // 
            this.Controls.Add(this.grpSymbol);
            this.Controls.Add(this.grpImage);
            this.Controls.Add(this.grpOptions);
            this.Controls.Add(this.grpFillStyle);
            resources.ApplyResources(this, "$this");
            this.Name = "HatchFillPropertiesPage";
            this.grpFillStyle.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.optFillStyle)).EndInit();
            this.grpOptions.ResumeLayout(false);
            this.grpOptions.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numTransparency)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboLinearGradientMode)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboHatchStyle)).EndInit();
            this.grpImage.ResumeLayout(false);
            this.grpImage.PerformLayout();
            this.grpDimensions.ResumeLayout(false);
            this.grpDimensions.PerformLayout();
            this.pnlEditDimesions.ResumeLayout(false);
            this.pnlEditDimesions.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numTextureWidth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numTextureAngle)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numTextureHeight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picPreview)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.view2DControl)).EndInit();
            this.grpSymbol.ResumeLayout(false);
            this.grpSymbol.PerformLayout();
            this.grpSymbolDisplayOptions.ResumeLayout(false);
            this.grpSymbolDisplayOptions.PerformLayout();
            this.grpSymbolDimensions.ResumeLayout(false);
            this.grpSymbolDimensions.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numSymbolAngle)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numSymbolHeight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numSymbolWidth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

            this.ResumeLayout(false);

        }


        #endregion Designer

        /// <summary>
        /// Sets the partner editor from the edited one using a width-to-height ratio taken from the
        /// data. A height sets width = height × ratio, and a width sets height = width ÷ ratio. For
        /// example, with a ratio of 2, a width of 4 gives a height of 2, and a height of 3 gives a
        /// width of 6.
        /// </summary>
        private void CalculatePropotionalDimensions(NumericEditor sender, NumericEditor nedToChange)
        {
            HatchFillProperties hfp = Data as HatchFillProperties;
            if (hfp != null)
            {
                // Index 2 of the option set selects the image's ratio; any other selection uses
                // the symbol's.
                double aspectRatio = optFillStyle.CheckedIndex == 2 ? hfp.GetImageAspectRatio() : hfp.GetSymbolAspectRatio();

                // The flag is saved and restored rather than cleared, so the partner's change
                // event returns early without recursing, and an enclosing update keeps its flag.
                bool wasUpdating = updatingDialogData;
                updatingDialogData = true;
                nedToChange.Value = (sender == numTextureHeight || sender == numSymbolHeight) ? (sender.Value * aspectRatio) : (sender.Value / aspectRatio);
                updatingDialogData = wasUpdating;
            }
        }

    }
}
