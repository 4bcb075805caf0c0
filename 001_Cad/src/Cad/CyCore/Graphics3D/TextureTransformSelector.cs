/*
 * Shows a drop-down button whose popup holds a TextureEditor for the assigned texture transform.
 * The editor is created on the first opening and reused afterwards. Each opening hands it the
 * current transform object, which it edits in place. The editor's TextureTransformed and the
 * popup's opening and closing are raised again as this control's own events, with the selector as
 * sender.
 */
using System;

using Cad.CyUtil;
using Cad.CyMath;

using Infragistics.Win.Misc;
using WinNum = System.Windows.Forms.NumericUpDown;
using Win = System.Windows.Forms;
using Inf = Infragistics.Win;
using System.ComponentModel;

namespace Cad.CyCore.Graphics3D
{
    /// <summary>
    /// Summary description for TextureTransformSelector.
    /// </summary>
    [System.ComponentModel.ToolboxItem(true)]
    public class TextureTransformSelector : System.Windows.Forms.UserControl
    {

        /// <summary>
        /// The same object is handed to the editor on each opening, so edits change it directly
        /// rather than a copy.
        /// </summary>
        private Cad.CyMath.Transform3D textureTransform;
        /// <summary>
        /// Null until the popup opens for the first time.
        /// </summary>
        private TextureEditor textureEditor;
        private Infragistics.Win.Misc.UltraDropDownButton dropDownButtonTexEdit;
        private Infragistics.Win.Misc.UltraPopupControlContainer popupControlContainerTexEdit;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.ComponentModel.IContainer components;

        #region Konstruktor und Destruktor

        public TextureTransformSelector() : base()
        {
            InitializeComponent();

            // Links the button to the popup; Opening is wired in InitializeComponent, Closed here.
            dropDownButtonTexEdit.PopupItem = popupControlContainerTexEdit;
            popupControlContainerTexEdit.Closed += new EventHandler(this.OnPopupControlClosed);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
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

        #region Events
        /// <summary>
        /// Occurs when the user changed the transformation of the property 'TextureTransform.
        /// </summary>
        [Description("Occurs when the user changed the transformation of the property 'TextureTransform.")]
        public event EventHandler TextureTransformed;

        /// <summary>
        /// Occurs after the popup control has been closed.
        /// </summary>
        [Description("Occurs after the popup control has been closed.")]
        public event EventHandler PopupClosed;

        /// <summary>
        /// Occurs while the popup control is opening.
        /// </summary>
        [Description("Occurs while the popup control is opening.")]
        public event EventHandler PopupOpening;
        #endregion

        #region Texture-Transformation setzen
        public Cad.CyMath.Transform3D TextureTransform
        {
            get { return textureTransform; }
            set
            {
                textureTransform = value;
                // The button can only open the editor while a transform is set.
                dropDownButtonTexEdit.Enabled = (object)textureTransform != null;
            }
        }
        #endregion

        #region TextureTransformed weiterleiten
        /// <summary>
        /// Raised again with this control as sender, so subscribers don't see the inner editor.
        /// </summary>
        private void OnTextureTransformed(object Sender, EventArgs E)
        {
            if (TextureTransformed != null)
                TextureTransformed(this, null);
        }
        #endregion

        #region OnTextureEditKeyDown
        /// <summary>
        /// Escape in the editor closes the popup.
        /// </summary>
        private void OnTextureEditKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Escape)
                popupControlContainerTexEdit.Close();
        }

        /// <summary>
        /// Creates and wires the editor only once. Handing it the transform on every opening
        /// refreshes its fields even if TextureTransform was replaced. Because the editor keeps its
        /// reset default from the first transform it received, reset restores that one even after a
        /// replacement.
        /// </summary>
        private void OnPopupControlOpening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (textureEditor == null)
            {
                textureEditor = new TextureEditor();
                textureEditor.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnTextureEditKeyDown);
                textureEditor.TextureTransformed += new EventHandler(this.OnTextureTransformed);
                popupControlContainerTexEdit.PopupControl = textureEditor;
            }
            textureEditor.TextureTransform = textureTransform;
            
            if (PopupOpening != null)
                PopupOpening(this, null);
        }
        #endregion

        #region OnPopupControlClosed
        /// <summary>
        /// Passes the popup's close on as PopupClosed.
        /// </summary>
        private void OnPopupControlClosed(object Sender, EventArgs E)
        {
            if (PopupClosed != null)
                PopupClosed(this, null);
        }
        #endregion

        #region InitializeComponent
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(TextureTransformSelector));
            Inf::Appearance appearance2 = new Inf::Appearance();

            this.dropDownButtonTexEdit = new Infragistics.Win.Misc.UltraDropDownButton();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.popupControlContainerTexEdit = new Infragistics.Win.Misc.UltraPopupControlContainer(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // dropDownButtonTexEdit
            // 
            this.dropDownButtonTexEdit.AccessibleDescription = resources.GetString("dropDownButtonTexEdit.AccessibleDescription");
            this.dropDownButtonTexEdit.AccessibleName = resources.GetString("dropDownButtonTexEdit.AccessibleName");
            this.dropDownButtonTexEdit.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("dropDownButtonTexEdit.Anchor")));
            appearance2.Image = 0;
            this.dropDownButtonTexEdit.Appearance = appearance2;
            this.dropDownButtonTexEdit.AutoSize = ((bool)(resources.GetObject("dropDownButtonTexEdit.AutoSize")));
            this.dropDownButtonTexEdit.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("dropDownButtonTexEdit.BackgroundImage")));
            this.dropDownButtonTexEdit.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("dropDownButtonTexEdit.Dock")));
            this.dropDownButtonTexEdit.Enabled = ((bool)(resources.GetObject("dropDownButtonTexEdit.Enabled")));
            this.dropDownButtonTexEdit.Font = ((System.Drawing.Font)(resources.GetObject("dropDownButtonTexEdit.Font")));
            this.dropDownButtonTexEdit.ImageList = this.imageList1;
            this.dropDownButtonTexEdit.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("dropDownButtonTexEdit.ImeMode")));
            this.dropDownButtonTexEdit.Location = ((System.Drawing.Point)(resources.GetObject("dropDownButtonTexEdit.Location")));
            this.dropDownButtonTexEdit.Name = "dropDownButtonTexEdit";
            this.dropDownButtonTexEdit.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("dropDownButtonTexEdit.RightToLeft")));
            this.dropDownButtonTexEdit.Size = ((System.Drawing.Size)(resources.GetObject("dropDownButtonTexEdit.Size")));
			this.dropDownButtonTexEdit.Style = Infragistics.Win.Misc.SplitButtonDisplayStyle.DropDownButtonOnly;
            this.dropDownButtonTexEdit.TabIndex = ((int)(resources.GetObject("dropDownButtonTexEdit.TabIndex")));
            this.dropDownButtonTexEdit.Text = resources.GetString("dropDownButtonTexEdit.Text");
            this.toolTip1.SetToolTip(this.dropDownButtonTexEdit, resources.GetString("dropDownButtonTexEdit.ToolTip"));
            this.dropDownButtonTexEdit.Visible = ((bool)(resources.GetObject("dropDownButtonTexEdit.Visible")));
            // 
            // imageList1
            // 
            this.imageList1.ImageSize = ((System.Drawing.Size)(resources.GetObject("imageList1.ImageSize")));
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Magenta;
            // 
            // popupControlContainerTexEdit
            // 
            this.popupControlContainerTexEdit.Opening += new System.ComponentModel.CancelEventHandler(this.OnPopupControlOpening);
            // 
            // TextureTransformSelector
            // 
            this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
            this.AccessibleName = resources.GetString("$this.AccessibleName");
            this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
            this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
            this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.Controls.Add(this.dropDownButtonTexEdit);
            this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
            this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
            this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
            this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
            this.Name = "TextureTransformSelector";
            this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
            this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
            this.toolTip1.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.ResumeLayout(false);

        }
        #endregion
    }
}
