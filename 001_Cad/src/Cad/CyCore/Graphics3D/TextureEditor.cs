/*
 * Edits a texture's 2D transform through editors for width, height, rotation and a U/V offset.
 * Assigning TextureTransform decomposes the matrix into the editors while a guard flag holds off
 * the edit handler. Every later edit, check-box change or reset click goes through OnGeneralEdit,
 * which rebuilds the same transform object in place from the editor values and raises
 * TextureTransformed. The first non-null transform assigned is copied as the default that the
 * reset button restores.
 */
using System;
using Cad.CyCore.Collections;

using Cad.CyGUI;
using Cad.CyGUI.Base;
using Cad.CyGUI.Controls;


using Cad.CyMath;
using Cad.CyUtil;

using WinNum = System.Windows.Forms.NumericUpDown;
using Win     = System.Windows.Forms;
using Inf     = Infragistics.Win;

namespace Cad.CyCore.Graphics3D
{
	/// <summary>
	/// Description for class TextureEditor.
	/// </summary>
	[System.ComponentModel.ToolboxItem(true)]
	public class TextureEditor : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.GroupBox grpTextureRotationPosition;
		private   NumericEditor              numTextureVPosition;
		private   NumericEditor              numTextureUPosition;
		private System.Windows.Forms.Label lblTextureVPosition;
		private System.Windows.Forms.Label lblTextureUPosition;
		private System.Windows.Forms.Label lblTextureRotation;
		private   NumericEditor              numTextureRotation;
		private   Infragistics.Win.Misc.UltraGroupBox grpTextureSize;
		private System.Windows.Forms.CheckBox chkProportion;
		private System.Windows.Forms.CheckBox chkOriginalSize;
		private System.Windows.Forms.Label lblTextureHeight;
		private System.Windows.Forms.Label lblTextureWidth;
		private   NumericEditor              numTextureHeight;
		private   NumericEditor              numTextureWidth;
		private System.Windows.Forms.Button btnReset;

		private System.ComponentModel.Container components = null;
		private Cad.CyMath.Transform3D      textureTransform;
		/// <summary>
		/// Copy of the first non-null transform assigned to TextureTransform; later assignments
		/// leave it unchanged, so reset always returns to that first state.
		/// </summary>
		private Cad.CyMath.Transform3D      _defaultTextureTransform;
		/// <summary>
		/// True while the TextureTransform setter fills the editors, so their change events don't
		/// rebuild the transform from half-filled values.
		/// </summary>
		private bool _updatingDialogData;
		
		#region Events
		public event EventHandler TextureTransformed;
		#endregion
		#region Konstruktor und Destruktor
		public TextureEditor () : base()
		{
			InitializeComponent();
		}
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion

		/// <summary>
		/// Rebuilds the transform as a scale of 1/width and 1/height, then the rotation, then a
		/// move of each offset divided by its size. For example, width 2 and U offset 1 give a
		/// scale of 0.5 and a move of 0.5. The shared object is changed in place, so its owner sees
		/// the result at once.
		/// </summary>
		private void OnGeneralEdit( object Sender, System.EventArgs E)
		{
			if ( (object) textureTransform == null  ||  _updatingDialogData)
				return;
			
			// While proportion is checked, the edited side is copied to the other so both stay
			// equal.
			if ( Sender == numTextureWidth  &&  chkProportion.Checked)
				numTextureHeight.Value = numTextureWidth.Value;

			if ( Sender == numTextureHeight  &&  chkProportion.Checked)
				numTextureWidth.Value = numTextureHeight.Value;

			// Reset copies the default into the object and passes it through the setter so the
			// editors show it; the steps below then rebuild the object from those values.
			if ( Sender == btnReset)
			{
				textureTransform.CopyValuesFrom( _defaultTextureTransform);
				TextureTransform = textureTransform;
			}

			// Offsets are limited to plus or minus one texture size, so the limits follow each
			// size change.
			numTextureUPosition.MaxValue = numTextureWidth.Value;
			numTextureVPosition.MaxValue = numTextureHeight.Value;
			numTextureUPosition.MinValue = -numTextureWidth.Value;
			numTextureVPosition.MinValue = -numTextureHeight.Value;

			textureTransform.Reset();
			textureTransform.Scale( 1 / numTextureWidth.Value, 1 / numTextureHeight.Value);
			textureTransform.Rotate( numTextureRotation.Value);
			textureTransform.Move( numTextureUPosition.Value / numTextureWidth.Value, numTextureVPosition.Value / numTextureHeight.Value);
			btnReset.Enabled = textureTransform.Matrix != _defaultTextureTransform.Matrix;

			if ( TextureTransformed != null)
				TextureTransformed( this, null);
		}
		private readonly Win.Border3DStyle _borderStyle = Win.Border3DStyle.Etched;

		#region DrawBorder
		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e) 
		{
			base.OnPaint(e);
			System.Drawing.Rectangle r = new System.Drawing.Rectangle( 0, 0, Size.Width, Size.Height);
			Win.ControlPaint.DrawBorder3D( e.Graphics, r, _borderStyle);
		}
		#endregion

		#region TextureTransformEdit
		[System.ComponentModel.Browsable(false)]
		public Cad.CyMath.Transform3D TextureTransform
		{
			get { return textureTransform; }
			// Keeps the reference even when null; a null value leaves the editors as they are.
			// Width is 1 / scale x, so a scale of 0.25 shows as 4, and a zero scale shows as 1.
			set
			{
				textureTransform = value;

				if ( (object) value == null)
					return;

				_updatingDialogData = true;

				Vector3          s  = new Vector3(), t = new Vector3(), r = new Vector3(), shear = new Vector3();
				Cad.CyMath.Matrix4.Decompose( textureTransform.Matrix, s, t, r, shear);

				numTextureWidth.Value    = s.x == 0 ? 1f    : 1f / s.x;
				numTextureHeight.Value   = s.y == 0 ? 1f    : 1f / s.y;
				// An angle at or above 2π loses one turn, so 2π + 0.5 shows as 0.5, within the
				// rotation editor's limit of 2π.
				numTextureRotation.Value = r.z < Util.DegreesToRadians(360) ? r.z : r.z - Util.DegreesToRadians(360);
				// Limits are set before the offsets so the new offsets fall inside them.
				numTextureUPosition.MaxValue  = numTextureWidth.Value;
				numTextureVPosition.MaxValue  = numTextureHeight.Value;
				numTextureUPosition.MinValue  = -numTextureWidth.Value;
				numTextureVPosition.MinValue  = -numTextureHeight.Value;
				// The stored move is in scaled units, so multiplying by the size reverses the
				// division in OnGeneralEdit.
				numTextureUPosition.Value     = t.x * numTextureWidth.Value;
				numTextureVPosition.Value     = t.y * numTextureHeight.Value;
				chkProportion.Checked    = s.x == s.y;
				if ( (object) _defaultTextureTransform == null)
					_defaultTextureTransform = new Transform3D( textureTransform);
				_updatingDialogData = false;
			}
		}
		#endregion

		#region InitializeComponent
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TextureEditor));
			this.grpTextureRotationPosition = new System.Windows.Forms.GroupBox();
			this.numTextureVPosition = new Cad.CyGUI.Controls.NumericEditor();
			this.numTextureUPosition = new Cad.CyGUI.Controls.NumericEditor();
			this.lblTextureVPosition = new System.Windows.Forms.Label();
			this.lblTextureUPosition = new System.Windows.Forms.Label();
			this.lblTextureRotation = new System.Windows.Forms.Label();
			this.numTextureRotation = new Cad.CyGUI.Controls.NumericEditor();
			this.grpTextureSize = new Infragistics.Win.Misc.UltraGroupBox();
			this.btnReset = new System.Windows.Forms.Button();
			this.chkProportion = new System.Windows.Forms.CheckBox();
			this.chkOriginalSize = new System.Windows.Forms.CheckBox();
			this.lblTextureHeight = new System.Windows.Forms.Label();
			this.lblTextureWidth = new System.Windows.Forms.Label();
			this.numTextureHeight = new Cad.CyGUI.Controls.NumericEditor();
			this.numTextureWidth = new Cad.CyGUI.Controls.NumericEditor();
			this.grpTextureRotationPosition.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numTextureVPosition)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numTextureUPosition)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numTextureRotation)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.grpTextureSize)).BeginInit();
			this.grpTextureSize.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numTextureHeight)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numTextureWidth)).BeginInit();
			this.SuspendLayout();
			// 
			// grpTextureRotationPosition
			// 
			this.grpTextureRotationPosition.Controls.Add(this.numTextureVPosition);
			this.grpTextureRotationPosition.Controls.Add(this.numTextureUPosition);
			this.grpTextureRotationPosition.Controls.Add(this.lblTextureVPosition);
			this.grpTextureRotationPosition.Controls.Add(this.lblTextureUPosition);
			this.grpTextureRotationPosition.Controls.Add(this.lblTextureRotation);
			this.grpTextureRotationPosition.Controls.Add(this.numTextureRotation);
			resources.ApplyResources(this.grpTextureRotationPosition, "grpTextureRotationPosition");
			this.grpTextureRotationPosition.Name = "grpTextureRotationPosition";
			// 
			// numTextureVPosition
			// 
			this.numTextureVPosition.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.numTextureVPosition, "numTextureVPosition");
			this.numTextureVPosition.Name = "numTextureVPosition";
			this.numTextureVPosition.ValueType = Cad.CyGUI.Controls.NumericValueType.Length;
			this.numTextureVPosition.Value = 1;
			this.numTextureVPosition.ValueChanging += new System.EventHandler(this.OnGeneralEdit);
			// 
			// numTextureUPosition
			// 
			this.numTextureUPosition.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.numTextureUPosition, "numTextureUPosition");
			this.numTextureUPosition.Name = "numTextureUPosition";
			this.numTextureUPosition.ValueType = Cad.CyGUI.Controls.NumericValueType.Length;
			this.numTextureUPosition.Value = 1;
			this.numTextureUPosition.ValueChanging += new System.EventHandler(this.OnGeneralEdit);
			// 
			// lblTextureVPosition
			// 
			resources.ApplyResources(this.lblTextureVPosition, "lblTextureVPosition");
			this.lblTextureVPosition.Name = "lblTextureVPosition";
			// 
			// lblTextureUPosition
			// 
			resources.ApplyResources(this.lblTextureUPosition, "lblTextureUPosition");
			this.lblTextureUPosition.Name = "lblTextureUPosition";
			// 
			// lblTextureRotation
			// 
			resources.ApplyResources(this.lblTextureRotation, "lblTextureRotation");
			this.lblTextureRotation.Name = "lblTextureRotation";
			// 
			// numTextureRotation
			// 
			this.numTextureRotation.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.numTextureRotation, "numTextureRotation");
			this.numTextureRotation.MaxValue = 6.2831853071795862D;
			this.numTextureRotation.Name = "numTextureRotation";
			this.numTextureRotation.ValueType = Cad.CyGUI.Controls.NumericValueType.Angle;
			this.numTextureRotation.Value = 1;
			this.numTextureRotation.ValueChanging += new System.EventHandler(this.OnGeneralEdit);
			// 
			// grpTextureSize
			// 
			this.grpTextureSize.Controls.Add(this.btnReset);
			this.grpTextureSize.Controls.Add(this.chkProportion);
			this.grpTextureSize.Controls.Add(this.chkOriginalSize);
			this.grpTextureSize.Controls.Add(this.lblTextureHeight);
			this.grpTextureSize.Controls.Add(this.lblTextureWidth);
			this.grpTextureSize.Controls.Add(this.numTextureHeight);
			this.grpTextureSize.Controls.Add(this.numTextureWidth);
			resources.ApplyResources(this.grpTextureSize, "grpTextureSize");
			this.grpTextureSize.Name = "grpTextureSize";
			// 
			// btnReset
			// 
			this.btnReset.Cursor = System.Windows.Forms.Cursors.Default;
			resources.ApplyResources(this.btnReset, "btnReset");
			this.btnReset.Name = "btnReset";
			this.btnReset.Click += new System.EventHandler(this.OnGeneralEdit);
			// 
			// chkProportion
			// 
			resources.ApplyResources(this.chkProportion, "chkProportion");
			this.chkProportion.Name = "chkProportion";
			this.chkProportion.CheckedChanged += new System.EventHandler(this.OnGeneralEdit);
			// 
			// chkOriginalSize
			// 
			resources.ApplyResources(this.chkOriginalSize, "chkOriginalSize");
			this.chkOriginalSize.Name = "chkOriginalSize";
			this.chkOriginalSize.CheckedChanged += new System.EventHandler(this.OnGeneralEdit);
			// 
			// lblTextureHeight
			// 
			resources.ApplyResources(this.lblTextureHeight, "lblTextureHeight");
			this.lblTextureHeight.Name = "lblTextureHeight";
			// 
			// lblTextureWidth
			// 
			resources.ApplyResources(this.lblTextureWidth, "lblTextureWidth");
			this.lblTextureWidth.Name = "lblTextureWidth";
			// 
			// numTextureHeight
			// 
			this.numTextureHeight.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.numTextureHeight, "numTextureHeight");
			this.numTextureHeight.MaxValue = 10000D;
			this.numTextureHeight.Name = "numTextureHeight";
			this.numTextureHeight.ValueType = Cad.CyGUI.Controls.NumericValueType.Length;
			this.numTextureHeight.Value = 1;
			this.numTextureHeight.ValueChanging += new System.EventHandler(this.OnGeneralEdit);
			// 
			// numTextureWidth
			// 
			this.numTextureWidth.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.numTextureWidth, "numTextureWidth");
			this.numTextureWidth.MaxValue = 10000D;
			this.numTextureWidth.Name = "numTextureWidth";
			this.numTextureWidth.ValueType = Cad.CyGUI.Controls.NumericValueType.Length;
			this.numTextureWidth.Value = 1;
			this.numTextureWidth.ValueChanging += new System.EventHandler(this.OnGeneralEdit);
			// 
			// TextureEditor
			// 
			this.Controls.Add(this.grpTextureRotationPosition);
			this.Controls.Add(this.grpTextureSize);
			this.Name = "TextureEditor";
			resources.ApplyResources(this, "$this");
			this.grpTextureRotationPosition.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numTextureVPosition)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numTextureUPosition)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numTextureRotation)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.grpTextureSize)).EndInit();
			this.grpTextureSize.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numTextureHeight)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numTextureWidth)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion
	}
}
