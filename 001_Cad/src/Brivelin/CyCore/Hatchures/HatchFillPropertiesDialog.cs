/*
 * Edits a HatchFillProperties object held in the dialog's Data, covering solid, hatch, gradient,
 * texture-image and symbol fills. UpdateDialogData copies values in both directions: with true it
 * writes the controls into the properties, and with false it loads the properties into the
 * controls. Either way it then enables the controls that suit the chosen fill style. Most control
 * events go to OnDialogChanged, while dimension edits go through numDimensions_Changed, which
 * keeps width and height in ratio and writes back at once. The shared updatingDialogData flag
 * stops handlers from writing back while code is setting controls. Symbol changes are applied to
 * each object of the symbol list and redrawn in view2DControl, and image changes refresh
 * picPreview.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Brivelin.CyUtil.IO;
using Brivelin.CyGUI;
using Brivelin.CyGUI.Base;
using Brivelin.CyGUI.Controls;
using Brivelin.CyGUI.Drawing;
using Brivelin.CyCore.Collections;
using Brivelin.CyCore.V2D;

namespace Brivelin.CyCore.Hatchures
{
	public class HatchFillPropertiesDialog : CyDialog
	{
		private System.Windows.Forms.GroupBox grpOptions;
		private System.Windows.Forms.Label lblFillColor;
		private System.Windows.Forms.Label lblBackColor;
		private System.Windows.Forms.Label lblLinearGradientMode;
		private System.Windows.Forms.Label lblHatchStyle;
		private Brivelin.CyGUI.Controls.HatchStyleComboBox cboHatchStyle;
		private Brivelin.CyGUI.Controls.LinearGradientModeComboBox cboLinearGradientMode;
		private Brivelin.CyGUI.Controls.ColorSelection.ColorSelector colFillColor;
		private Brivelin.CyGUI.Controls.ColorSelection.ColorSelector colBackColor;
		private System.Windows.Forms.GroupBox grpFillStyle;
		/// <summary>
		/// Its six items carry the data values 0 to 5, which are cast straight to FillStyle
		/// wherever the selection is read or written.
		/// </summary>
		private Infragistics.Win.UltraWinEditors.UltraOptionSet optFillStyle;
		private System.Windows.Forms.GroupBox grpSymbol;
		private System.Windows.Forms.GroupBox grpSymbolDisplayOptions;
		private System.Windows.Forms.CheckBox chkSymbolAsHatchure;
		private Brivelin.CyGUI.Controls.ColorSelection.ColorSelector colSymbolFillColor;
		private System.Windows.Forms.Label lblSymbolFillColor;
		private Brivelin.CyGUI.Controls.ColorSelection.ColorSelector colSymbolLineColor;
		private System.Windows.Forms.GroupBox grpSymbolDimensions;
		private Brivelin.CyGUI.Controls.NumericEditor numSymbolAngle;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.CheckBox chkKeepSymbolAspectRatio;
		private System.Windows.Forms.Label label1;
		private Brivelin.CyGUI.Controls.NumericEditor numSymbolHeight;
		private Brivelin.CyGUI.Controls.NumericEditor numSymbolWidth;
		private System.Windows.Forms.Label label2;
		/// <summary>
		/// Draws the symbol list; when enabled, its background follows DrawSymbolFillColor after
		/// each UpdateDialogData.
		/// </summary>
		private Brivelin.CyCore.V2D.View2DControl view2DControl;
		private Brivelin.CyGUI.Controls.FilePicker pickSymbol;
		private System.Windows.Forms.Label label4;
		private Brivelin.CyGUI.Controls.PathLabel pathLabel1;
		private System.Windows.Forms.GroupBox grpImage;
		private System.Windows.Forms.CheckBox chkImageAsHatchure;
		private System.Windows.Forms.GroupBox grpDimensions;
		private System.Windows.Forms.CheckBox chkKeepAspectRatio;
		private Brivelin.CyGUI.Controls.NumericEditor numTextureWidth;
		private Brivelin.CyGUI.Controls.NumericEditor numTextureAngle;
		private System.Windows.Forms.Label lblWidth;
		private System.Windows.Forms.Label lblTextureAngle;
		private System.Windows.Forms.Label lblHeight;
		private Brivelin.CyGUI.Controls.NumericEditor numTextureHeight;
		private Brivelin.CyGUI.Controls.FilePicker pickImage;
		private System.Windows.Forms.Label lblPath;
		private System.Windows.Forms.CheckBox chkStoreImagePath;
		/// <summary>
		/// Clicking this preview opens the image file dialog through fileImage_Click.
		/// </summary>
		private System.Windows.Forms.PictureBox picPreview;
		private Brivelin.CyGUI.Controls.PathLabel lblImagePath;
        /// <summary>
        /// Enabled only while chkUseSymbolLineWidth is checked.
        /// </summary>
        private Brivelin.CyGUI.Controls.PenWidthComboBox cboPenWidth;
        private System.Windows.Forms.CheckBox chkUseSymbolLineWidth;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
        private System.Windows.Forms.CheckBox chkZoomImage;
        /// <summary>
        /// Disabled while chkZoomImage is checked, so the texture size and angle cannot be edited
        /// in zoom mode.
        /// </summary>
        private System.Windows.Forms.Panel pnlEditDimesions;
        private System.Windows.Forms.CheckBox chkCustomLineColor;
        private System.Windows.Forms.Label lblTransparency;
        /// <summary>
        /// The designer caps this value at 0.9.
        /// </summary>
        private CyGUI.Controls.NumericEditor numTransparency;
		/// <summary>
		/// Set on the first activation and never cleared, so OnActivated adds the symbol and loads
		/// the preview only once.
		/// </summary>
		private bool activating;

		public HatchFillPropertiesDialog() : base( DialogCreateFlags.CreateFlagNoWorkingData )
		{
			InitializeComponent();

			// Each option edit marks the dialog as changed. Texture width, texture height and
			// transparency also report edits still in progress through OnDialogChanging.
			optFillStyle.ValueChanged += new EventHandler(OnDialogChanged);
			colFillColor.ColorChanged += new EventHandler(OnDialogChanged);
			colBackColor.ColorChanged += new EventHandler(OnDialogChanged);
			colSymbolFillColor.ColorChanged += new EventHandler(OnDialogChanged);
			colSymbolLineColor.ColorChanged += new EventHandler(OnDialogChanged);
			cboHatchStyle.SelectedValueChanged += new EventHandler(OnDialogChanged);
			cboLinearGradientMode.SelectedValueChanged += new EventHandler(OnDialogChanged);
			numTextureWidth.ValueChanging +=new EventHandler(OnDialogChanging);
			numTextureWidth.ValueChanged+=new EventHandler(OnDialogChanged);
			numTextureHeight.ValueChanging +=new EventHandler(OnDialogChanging);
			numTransparency.ValueChanging += new EventHandler(OnDialogChanging);
			numTransparency.ValueChanged += new EventHandler(OnDialogChanged);
			numTextureAngle.ValueChanged += new EventHandler(OnDialogChanged);
			numSymbolAngle.ValueChanged += new EventHandler(OnDialogChanged);
			chkKeepAspectRatio.CheckedChanged += new EventHandler(OnDialogChanged);
			chkSymbolAsHatchure.CheckedChanged += new EventHandler(OnDialogChanged);
			chkImageAsHatchure.CheckedChanged += new EventHandler(OnDialogChanged);
            chkUseSymbolLineWidth.CheckedChanged += new EventHandler(OnDialogChanged);
            chkCustomLineColor.CheckedChanged += new EventHandler(OnDialogChanged);
			chkZoomImage.CheckedChanged += new EventHandler(OnDialogChanged);
            cboPenWidth.PenWidthChanged += new PenWidthChangedEventHandler(OnDialogChanged);
			// Zoom scales the preview image to fit the box while keeping its proportions.
			picPreview.SizeMode = PictureBoxSizeMode.Zoom;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		/// <summary>
		/// Wired to picPreview.Click. The open dialog starts at the current image only if that path
		/// names an existing file.
		/// </summary>
		private void fileImage_Click(object sender, EventArgs e)
		{
			CyOpenFileDialog dlg = new CyOpenFileDialog( CyFileType.NonPersistentImageFiles );
			if(!string.IsNullOrEmpty(pickImage.Path) && System.IO.File.Exists(pickImage.Path))
					dlg.InitialFile = pickImage.Path;

			if( dlg.ShowDialog( this ) == DialogResult.OK )
			{
				// GetRelativePath yields null when the chosen file cannot be expressed against the
				// default image paths, and then the full chosen path is stored instead.
				string s  = IOManager.IORegistry[CyFileType.NonPersistentImageFiles].DefaultPaths.GetRelativePath(dlg.ChosenFile);
				pickImage.Path = s ?? dlg.ChosenFile;
			}
		}

		protected override void OnActivated(EventArgs e)
		{
			if( !activating )
			{
				// Runs only on the first activation. Data that is not a HatchFillProperties is
				// ignored, and the flag is still set.
				HatchFillProperties hatchProps = Data as HatchFillProperties;
				if( hatchProps != null )
				{
					if( hatchProps.Symbol != null )
						view2DControl.Add( hatchProps.Symbol, true );
					UpdatePreview(hatchProps);
				}
				activating = true;
			}

			base.OnActivated (e);
		}

		/// <summary>
		/// Runs after the base handling. It guarantees that a CustomHatch fill never finishes with
		/// a null symbol list by giving it a new V2DObjectList(1).
		/// </summary>
		protected override void OnFinishingDialog(object sender, CyFinishDialogEventArgs e)
		{
			base.OnFinishingDialog(sender, e);

			HatchFillProperties d = Data as HatchFillProperties;
			if( d != null && d.FillStyle == FillStyle.CustomHatch )
			{
				if( d.Symbol == null )
					d.Symbol = new V2DObjectList(1);
			}
		}

		protected override UpdateDialogDataResult UpdateDialogData( bool updateDialogData )
		{
			// Re-entry while a copy is under way returns Undefinable without touching anything.
			// Data of the wrong type returns IllegalDataType.
			if( updatingDialogData )
				return UpdateDialogDataResult.Undefinable;

			HatchFillProperties prop = Data as HatchFillProperties;
			if( prop == null )
				return UpdateDialogDataResult.IllegalDataType;

			updatingDialogData = true;

			UpdateDialogDataResult result;
			if( updateDialogData )
			{
				prop.FillStyle = (FillStyle)optFillStyle.Value;
				prop.FillColor = colFillColor.Color;
				prop.BackColor = colBackColor.Color;
				prop.SymbolLineColor = colSymbolLineColor.Color;
				prop.SymbolFillColor = colSymbolFillColor.Color;
				prop.HatchStyle = cboHatchStyle.SelectedHatchStyle;
				prop.LinearGradientMode = cboLinearGradientMode.SelectedLinearGradientMode;
				prop.TextureDimensions.x = numTextureWidth.Value;
				prop.TextureDimensions.y = numTextureHeight.Value;
				prop.SymbolDimensions.x = numSymbolWidth.Value;
				prop.SymbolDimensions.y = numSymbolHeight.Value;
				prop.KeepImageAspectRatio = chkKeepAspectRatio.Checked;
				prop.KeepSymbolAspectRatio = chkKeepSymbolAspectRatio.Checked;
				prop.ImageAsHatchure = chkImageAsHatchure.Checked;
				prop.SymbolAsHatchure = chkSymbolAsHatchure.Checked;
				prop.UserTextureRotation = numTextureAngle.Value;
                // The old width is kept so that the symbol is redrawn only on a real change. The
                // 1e-8 tolerance absorbs float rounding: 0.01 and 0.01F differ by about 2e-10, so
                // that pair does not redraw.
                double symbolLineWidth = prop.SymbolLineWidth;
                prop.SymbolLineWidth = cboPenWidth.PenWidth;
				prop.UserSymbolRotation = numSymbolAngle.Value;
                prop.ZoomImage = chkZoomImage.Checked;
                if ( (Math.Abs(symbolLineWidth-prop.SymbolLineWidth) > 1.0E-8))
                    ApplyPropsToSymbol(prop);

                // Both flags are read before they are overwritten, so the code can tell when a
                // checkbox has flipped. Turning a flag on pushes the current value onto every
                // symbol object. Turning it off calls the bool overload, which reassigns
                // SymbolPath from the picker and redraws the symbol without raising a dialog
                // change.
                bool customLineWidth = prop.CustomSymbolLineWidth;
                bool customLineColor = prop.CustomSymbolLineColor;
                prop.CustomSymbolLineWidth = chkUseSymbolLineWidth.Checked;
                prop.CustomSymbolLineColor = chkCustomLineColor.Checked;
                prop.Transparency = numTransparency.Value;

                if (customLineWidth != prop.CustomSymbolLineWidth)
                {
                    if (!prop.CustomSymbolLineWidth) // => reset
                        ApplyPropsToSymbol(false);
                    else
                        ApplyPropsToSymbol(prop);
                }
                if (customLineColor != prop.CustomSymbolLineColor)
                {
                    if (!prop.CustomSymbolLineColor)
                        ApplyPropsToSymbol(false);
                    else
                        ApplyPropsToSymbol(prop);
                }

				result = UpdateDialogDataResult.DataWritttenToDialog;
			}
			else
			{
				// Load direction. Every control is set while updatingDialogData is true, so the
				// value and path handlers return early instead of writing half-loaded values back
				// into the properties.
				optFillStyle.Value = (int)prop.FillStyle;
				colFillColor.Color = prop.FillColor;
				colBackColor.Color = prop.BackColor;
				colSymbolLineColor.Color = prop.SymbolLineColor;
				colSymbolFillColor.Color = prop.SymbolFillColor;
				cboHatchStyle.SelectedHatchStyle = prop.HatchStyle;
				cboLinearGradientMode.SelectedLinearGradientMode = prop.LinearGradientMode;
				numTextureWidth.Value = prop.TextureDimensions.x;
				numTextureHeight.Value = prop.TextureDimensions.y;
				numSymbolWidth.Value = prop.SymbolDimensions.x;
				numSymbolHeight.Value = prop.SymbolDimensions.y;
				chkKeepAspectRatio.Checked = prop.KeepImageAspectRatio;
				chkKeepSymbolAspectRatio.Checked = prop.KeepSymbolAspectRatio;
				pickImage.Path = prop.ImagePath;
	            numTransparency.Value = prop.Transparency;

				pickSymbol.Path = prop.SymbolPath;
				chkImageAsHatchure.Checked = prop.ImageAsHatchure;
				chkSymbolAsHatchure.Checked = prop.SymbolAsHatchure;
				numTextureAngle.Value = prop.UserTextureRotation;
				numSymbolAngle.Value = prop.UserSymbolRotation;
	            cboPenWidth.PenWidth = prop.SymbolLineWidth;
	            chkUseSymbolLineWidth.Checked = prop.CustomSymbolLineWidth;
	            chkCustomLineColor.Checked = prop.CustomSymbolLineColor;
	            chkZoomImage.Checked = prop.ZoomImage;

				UpdatePreview(prop );
				result = UpdateDialogDataResult.UpdatedDialog;
			}

			// Runs for both directions, so control enabling always matches the selected fill style
			// and checkboxes after any copy.
			OptionValueChanged();
			cboPenWidth.Enabled = chkUseSymbolLineWidth.Checked;
			pnlEditDimesions.Enabled = !chkZoomImage.Checked;
			if( view2DControl.Enabled )
				view2DControl.BackColor = prop.DrawSymbolFillColor;
			updatingDialogData = false;
			return result;
		}

		/// <summary>
		/// Wired to both ValueChanging and ValueChanged of all four width and height editors. Any
		/// sender other than the first three is treated as numSymbolWidth, whose partner is
		/// numSymbolHeight. After the partner is adjusted, the whole dialog is written back into
		/// the properties.
		/// </summary>
		private void numDimensions_Changed(object sender, EventArgs e)
		{
			NumericEditor d;

			if( sender == numTextureWidth )
				d = numTextureHeight;
			else if( sender == numTextureHeight )
				d = numTextureWidth;
			else if( sender == numSymbolHeight )
				d = numSymbolWidth;
			else
				d = numSymbolHeight;

			UpdateDimension( sender as NumericEditor, d );
			UpdateDialogData(true);
		}

		/// <summary>
		/// The restore step runs before the flag check, so it applies even while loading: if the
		/// picker is emptied while the properties still hold a symbol path, that path is put back.
		/// </summary>
		private void pickSymbol_PathChanged(object sender, EventArgs e)
		{
			HatchFillProperties data = Data as HatchFillProperties;
			if( data != null && data.SymbolPath != string.Empty && pickSymbol.Path == string.Empty )
				pickSymbol.Path = data.SymbolPath;

			if( updatingDialogData )
				return;

			ApplyPropsToSymbol(true);
		}

		/// <summary>
		/// Choosing an image also switches StoreImagePath on. The texture size is then reset so
		/// that the shorter side is 1 and the longer side keeps the image's proportion.
		/// </summary>
		private void pickImage_PathChanged(object sender, EventArgs e)
		{
			if( updatingDialogData )
				return;
			HatchFillProperties data = Data as HatchFillProperties;
			if( data == null )
				return;

			updatingDialogData = true;
			data.StoreImagePath = true;
			data.ImagePath = pickImage.Path;

			// If the width > height then scale calculation so that the image is
			// drawn oriented horizontally (for instance arrow image)
			if( data.Image.Width > data.Image.Height )
			{
				data.TextureDimensions.y = 1.0;
				data.TextureDimensions.x = data.Image.Width / (double) data.Image.Height;
			}
			else
			{
				data.TextureDimensions.x = 1.0;
				data.TextureDimensions.y = data.Image.Height / (double) data.Image.Width;
			}

			// The editors are set while the flag is still true. numDimensions_Changed therefore
			// neither rescales the partner nor writes back, because UpdateDialogData returns
			// Undefinable.
			numTextureWidth.Value = data.TextureDimensions.x;
			numTextureHeight.Value = data.TextureDimensions.y;
			UpdatePreview(data);
			updatingDialogData = false;
		}
		
		/// <summary>
		/// Reassigns SymbolPath from the picker and reloads the symbol width and height editors
		/// from the properties. It then clears the view and applies the custom line width, custom
		/// line color and DrawSymbolFillColor to each symbol object before redrawing. Only a true
		/// argument reports the change through OnDialogChanged.
		/// </summary>
		private void ApplyPropsToSymbol(bool dialogChanged)
		{
			HatchFillProperties data = Data as HatchFillProperties;
			if( data == null )
				return;

			updatingDialogData = true;
			data.SymbolPath = pickSymbol.Path;

			numSymbolHeight.Value = data.SymbolDimensions.y;
			numSymbolWidth.Value = data.SymbolDimensions.x;

			view2DControl.ClearView();
			if( data.Symbol != null )
			{
				foreach( V2DObject obj in data.Symbol )
				{
					if( data.CustomSymbolLineWidth )
						obj.LineProps.Width = data.SymbolLineWidth;
                    if (data.CustomSymbolLineColor)
                        obj.LineProps.LineColor = data.SymbolLineColor;
                    if (obj.FillProps != null)
                        obj.FillProps.FillColor = data.DrawSymbolFillColor;
				}

				view2DControl.Add( data.Symbol, true );
			}
			updatingDialogData = false;

			if( dialogChanged )
				OnDialogChanged(null, null);
		}

        /// <summary>
        /// Lighter overload used while writing back. It touches only the line width and color of
        /// each object, leaves the path, dimensions, fill color and the flag alone, and raises no
        /// change. With a null symbol list it returns before clearing the view.
        /// </summary>
        private void ApplyPropsToSymbol(HatchFillProperties prop)
        {
            if (prop.Symbol == null)
                return;

            foreach (V2DObject obj in prop.Symbol)
            {
                if (prop.CustomSymbolLineWidth)
                    obj.LineProps.Width = prop.SymbolLineWidth;

                if (prop.CustomSymbolLineColor)
                    obj.LineProps.LineColor = prop.SymbolLineColor;
            }

            view2DControl.ClearView();
            view2DControl.Add(prop.Symbol, true);

        }

		/// <summary>
		/// A null argument is ignored. Refresh forces the new image to be drawn at once instead of
		/// on the next paint.
		/// </summary>
		private void UpdatePreview( FillProperties prop )
		{
			if( prop == null )
				return;
			picPreview.Image = prop.Image;
			picPreview.Refresh();
		}

		private void OptionValueChanged()
		{
			// Every color, hatch-style and gradient control is disabled first, and the switch
			// below re-enables only those the selected style uses. Any style without a case leaves
			// them all disabled.
			lblFillColor.Enabled = false;
			colFillColor.Enabled = false;
			lblBackColor.Enabled = false;
			colBackColor.Enabled = false;
			lblHatchStyle.Enabled = false;
			cboHatchStyle.Enabled = false;
			lblLinearGradientMode.Enabled = false;
			cboLinearGradientMode.Enabled = false;
			// The symbol group is usable only for CustomHatch and the image group only for
			// Texture.
			grpSymbol.Enabled = (FillStyle)optFillStyle.Value == FillStyle.CustomHatch;
			grpImage.Enabled = (FillStyle)optFillStyle.Value == FillStyle.Texture;

			switch( (FillStyle) optFillStyle.Value )
			{
				case FillStyle.Solid:
					lblFillColor.Text = CyGUI.ResourceHelper.GetString( "strFillColor" );
					lblFillColor.Enabled = true;
					colFillColor.Enabled = true;
					break;

				case FillStyle.Texture:
					grpImage.Text = ResourceHelper.GetString( "strImageSingular" );
					picPreview.Visible = true;
					lblPath.Enabled = true;
					break;


				case FillStyle.Hatch:
					// For Hatch and Gradient, the same two color selectors are relabelled:
					// fill/back for Hatch and start/end for Gradient.
					lblFillColor.Text = CyGUI.ResourceHelper.GetString( "strHatchColor" );
					lblFillColor.Enabled = true;
					colFillColor.Enabled = true;
					lblBackColor.Text = CyGUI.ResourceHelper.GetString( "strBackColor" );
					lblBackColor.Enabled = true;
					colBackColor.Enabled = true;
					lblHatchStyle.Enabled = true;
					cboHatchStyle.Enabled = true;
					break;

				case FillStyle.Gradient:
					lblFillColor.Text = CyGUI.ResourceHelper.GetString( "strStartColor" );
					lblFillColor.Enabled = true;
					colFillColor.Enabled = true;
					lblBackColor.Text = CyGUI.ResourceHelper.GetString( "strEndColor" );
					lblBackColor.Enabled = true;
					colBackColor.Enabled = true;
					lblLinearGradientMode.Enabled = true;
					cboLinearGradientMode.Enabled = true;
					break;

				case FillStyle.CustomHatch:
					grpImage.Text = ResourceHelper.GetString( "strSymbolFileDescription" );
					lblFillColor.Enabled = true;
					colFillColor.Enabled = true;
					lblBackColor.Enabled = true;
					colBackColor.Enabled = true;
					break;
			}
		}

		/// <summary>
		/// Sets the value of the opposite dimension control from the changed one,
		/// keeping the aspect ratio of the image or symbol.
		/// </summary>
		/// <param name="changedNumControl"></param>
		/// <param name="oppositeNumControl"></param>
		private void UpdateDimension( NumericEditor changedNumControl, NumericEditor oppositeNumControl)
		{
			// Does nothing while code is setting controls, when the matching keep-ratio box
			// (symbol or image) is unchecked, or when Data has the wrong type.
			if( updatingDialogData )
				return;
			bool symbolControl = changedNumControl == numSymbolWidth || changedNumControl == numSymbolHeight;
			if( !( symbolControl ? chkKeepSymbolAspectRatio.Checked : chkKeepAspectRatio.Checked ) )
				return;

			HatchFillProperties data = Data as HatchFillProperties;
			if( data == null )
				return;

			// When option index 2 is checked, the image ratio is used; any other index uses the
			// symbol ratio.
			double aspectRatio = optFillStyle.CheckedIndex == 2 ? data.GetImageAspectRatio() : data.GetSymbolAspectRatio();

			updatingDialogData = true;
			// The ratio is applied as width over height. With a ratio of 2, setting the height to
			// 3 gives a width of 6, and setting the width to 6 gives a height of 3. The flag keeps
			// the partner's own change event from rescaling back.
			if( changedNumControl == numTextureHeight || changedNumControl == numSymbolHeight )
				oppositeNumControl.Value = changedNumControl.Value * aspectRatio;
			else
				oppositeNumControl.Value = changedNumControl.Value / aspectRatio;
			updatingDialogData = false;
		}

        #region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HatchFillPropertiesDialog));
            Infragistics.Win.ValueListItem valueListItem1 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem2 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem3 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem4 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem5 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem6 = new Infragistics.Win.ValueListItem();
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
            this.grpFillStyle = new System.Windows.Forms.GroupBox();
            this.optFillStyle = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
            this.grpSymbol = new System.Windows.Forms.GroupBox();
            this.grpSymbolDisplayOptions = new System.Windows.Forms.GroupBox();
            this.chkCustomLineColor = new System.Windows.Forms.CheckBox();
            this.chkUseSymbolLineWidth = new System.Windows.Forms.CheckBox();
            this.cboPenWidth = new Brivelin.CyGUI.Controls.PenWidthComboBox();
            this.chkSymbolAsHatchure = new System.Windows.Forms.CheckBox();
            this.colSymbolFillColor = new Brivelin.CyGUI.Controls.ColorSelection.ColorSelector();
            this.colSymbolLineColor = new Brivelin.CyGUI.Controls.ColorSelection.ColorSelector();
            this.lblSymbolFillColor = new System.Windows.Forms.Label();
            this.grpSymbolDimensions = new System.Windows.Forms.GroupBox();
            this.numSymbolAngle = new Brivelin.CyGUI.Controls.NumericEditor();
            this.label3 = new System.Windows.Forms.Label();
            this.chkKeepSymbolAspectRatio = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.numSymbolHeight = new Brivelin.CyGUI.Controls.NumericEditor();
            this.numSymbolWidth = new Brivelin.CyGUI.Controls.NumericEditor();
            this.label2 = new System.Windows.Forms.Label();
            this.view2DControl = new Brivelin.CyCore.V2D.View2DControl();
            this.pickSymbol = new Brivelin.CyGUI.Controls.FilePicker();
            this.label4 = new System.Windows.Forms.Label();
            this.pathLabel1 = new Brivelin.CyGUI.Controls.PathLabel();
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
            this.grpOptions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numTransparency)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboLinearGradientMode)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboHatchStyle)).BeginInit();
            this.grpFillStyle.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.optFillStyle)).BeginInit();
            this.grpSymbol.SuspendLayout();
            this.grpSymbolDisplayOptions.SuspendLayout();
            this.grpSymbolDimensions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numSymbolAngle)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numSymbolHeight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numSymbolWidth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.view2DControl)).BeginInit();
            this.grpImage.SuspendLayout();
            this.grpDimensions.SuspendLayout();
            this.pnlEditDimesions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numTextureAngle)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numTextureWidth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numTextureHeight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picPreview)).BeginInit();
            this.SuspendLayout();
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
            // 
            // lblTransparency
            // 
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
            this.numTransparency.MaxValue = 0.9;
            this.numTransparency.Name = "numTransparency";
            this.numTransparency.Value = 0;
            this.numTransparency.ValueType = Brivelin.CyGUI.Controls.NumericValueType._Double;
            // 
            // colFillColor
            // 
            this.colFillColor.Color = System.Drawing.Color.White;
            resources.ApplyResources(this.colFillColor, "colFillColor");
            this.colFillColor.Name = "colFillColor";
            // 
            // cboLinearGradientMode
            // 
            this.cboLinearGradientMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cboLinearGradientMode, "cboLinearGradientMode");
            this.cboLinearGradientMode.Name = "cboLinearGradientMode";
            // 
            // cboHatchStyle
            // 
            this.cboHatchStyle.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.cboHatchStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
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
            valueListItem1.DataValue = ((object)(0));
            resources.ApplyResources(valueListItem1, "valueListItem1");
            valueListItem1.ForceApplyResources = "";
            valueListItem2.DataValue = ((object)(1));
            resources.ApplyResources(valueListItem2, "valueListItem2");
            valueListItem2.ForceApplyResources = "";
            valueListItem3.DataValue = ((object)(2));
            resources.ApplyResources(valueListItem3, "valueListItem3");
            valueListItem3.ForceApplyResources = "";
            valueListItem4.DataValue = ((object)(3));
            resources.ApplyResources(valueListItem4, "valueListItem4");
            valueListItem4.ForceApplyResources = "";
            valueListItem5.DataValue = ((object)(4));
            resources.ApplyResources(valueListItem5, "valueListItem5");
            valueListItem5.ForceApplyResources = "";
            valueListItem6.DataValue = ((object)(5));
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
            this.grpSymbolDisplayOptions.Controls.Add(this.colSymbolLineColor);
            this.grpSymbolDisplayOptions.Controls.Add(this.lblSymbolFillColor);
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
            // colSymbolLineColor
            // 
            this.colSymbolLineColor.Color = System.Drawing.Color.White;
            resources.ApplyResources(this.colSymbolLineColor, "colSymbolLineColor");
            this.colSymbolLineColor.Name = "colSymbolLineColor";
            // 
            // lblSymbolFillColor
            // 
            resources.ApplyResources(this.lblSymbolFillColor, "lblSymbolFillColor");
            this.lblSymbolFillColor.Name = "lblSymbolFillColor";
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
            this.numSymbolAngle.MaxValue = 6.283185307179586;
            this.numSymbolAngle.MinValue = -6.283185307179586;
            this.numSymbolAngle.Name = "numSymbolAngle";
            this.numSymbolAngle.Value = 0.001;
            this.numSymbolAngle.ValueType = Brivelin.CyGUI.Controls.NumericValueType._Angle;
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
            this.numSymbolHeight.MaxValue = 10000;
            this.numSymbolHeight.MinValue = 0.001;
            this.numSymbolHeight.Name = "numSymbolHeight";
            this.numSymbolHeight.ValueType = Brivelin.CyGUI.Controls.NumericValueType._Measurement;
            this.numSymbolHeight.ValueChanging += new System.EventHandler(this.numDimensions_Changed);
            this.numSymbolHeight.ValueChanged += new System.EventHandler(this.numDimensions_Changed);
            // 
            // numSymbolWidth
            // 
            this.numSymbolWidth.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.numSymbolWidth, "numSymbolWidth");
            this.numSymbolWidth.MaxValue = 10000;
            this.numSymbolWidth.MinValue = 0.001;
            this.numSymbolWidth.Name = "numSymbolWidth";
            this.numSymbolWidth.ValueType = Brivelin.CyGUI.Controls.NumericValueType._Measurement;
            this.numSymbolWidth.ValueChanging += new System.EventHandler(this.numDimensions_Changed);
            this.numSymbolWidth.ValueChanged += new System.EventHandler(this.numDimensions_Changed);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // view2DControl
            // 
            this.view2DControl.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.view2DControl, "view2DControl");
            this.view2DControl.Name = "view2DControl";
            // 
            // pickSymbol
            // 
            this.pickSymbol.FileType = Brivelin.CyUtil.IO.CyFileType.SymbolFiles;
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
            this.numTextureWidth.MaxValue = 10000;
            this.numTextureWidth.MinValue = 0.001;
            this.numTextureWidth.Name = "numTextureWidth";
            this.numTextureWidth.ValueType = Brivelin.CyGUI.Controls.NumericValueType._Measurement;
            this.numTextureWidth.ValueChanging += new System.EventHandler(this.numDimensions_Changed);
            this.numTextureWidth.ValueChanged += new System.EventHandler(this.numDimensions_Changed);
            // 
            // numTextureAngle
            // 
            this.numTextureAngle.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.numTextureAngle, "numTextureAngle");
            this.numTextureAngle.MaxValue = 6.283185307179586;
            this.numTextureAngle.MinValue = -6.283185307179586;
            this.numTextureAngle.Name = "numTextureAngle";
            this.numTextureAngle.Value = 0.001;
            this.numTextureAngle.ValueType = Brivelin.CyGUI.Controls.NumericValueType._Angle;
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
            this.numTextureHeight.MaxValue = 10000;
            this.numTextureHeight.MinValue = 0.001;
            this.numTextureHeight.Name = "numTextureHeight";
            this.numTextureHeight.ValueType = Brivelin.CyGUI.Controls.NumericValueType._Measurement;
            this.numTextureHeight.ValueChanging += new System.EventHandler(this.numDimensions_Changed);
            this.numTextureHeight.ValueChanged += new System.EventHandler(this.numDimensions_Changed);
            // 
            // pickImage
            // 
            this.pickImage.FileType = Brivelin.CyUtil.IO.CyFileType.NonPersistentImageFiles;
            resources.ApplyResources(this.pickImage, "pickImage");
            this.pickImage.Name = "pickImage";
            this.pickImage.Path = "*\\*\\*\\*\\*\\*\\*\\*";
            this.pickImage.PathChanged += new System.EventHandler(this.pickImage_PathChanged);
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
            this.picPreview.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.picPreview.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.picPreview, "picPreview");
            this.picPreview.Name = "picPreview";
            this.picPreview.TabStop = false;
            this.picPreview.Click += new System.EventHandler(this.fileImage_Click);
            // 
            // lblImagePath
            // 
            resources.ApplyResources(this.lblImagePath, "lblImagePath");
            this.lblImagePath.Name = "lblImagePath";
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.grpSymbol);
            this.Controls.Add(this.grpImage);
            this.Controls.Add(this.grpFillStyle);
            this.Controls.Add(this.grpOptions);
            this.Cursor = System.Windows.Forms.Cursors.Default;
            this.Name = "HatchFillPropertiesDialog";
            this.Controls.SetChildIndex(this.grpOptions, 0);
            this.Controls.SetChildIndex(this.grpFillStyle, 0);
            this.Controls.SetChildIndex(this.grpImage, 0);
            this.Controls.SetChildIndex(this.grpSymbol, 0);
            this.grpOptions.ResumeLayout(false);
            this.grpOptions.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numTransparency)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboLinearGradientMode)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboHatchStyle)).EndInit();
            this.grpFillStyle.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.optFillStyle)).EndInit();
            this.grpSymbol.ResumeLayout(false);
            this.grpSymbol.PerformLayout();
            this.grpSymbolDisplayOptions.ResumeLayout(false);
            this.grpSymbolDisplayOptions.PerformLayout();
            this.grpSymbolDimensions.ResumeLayout(false);
            this.grpSymbolDimensions.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numSymbolAngle)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numSymbolHeight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numSymbolWidth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.view2DControl)).EndInit();
            this.grpImage.ResumeLayout(false);
            this.grpImage.PerformLayout();
            this.grpDimensions.ResumeLayout(false);
            this.grpDimensions.PerformLayout();
            this.pnlEditDimesions.ResumeLayout(false);
            this.pnlEditDimesions.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numTextureAngle)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numTextureWidth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numTextureHeight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picPreview)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion
	}
}
