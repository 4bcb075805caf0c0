/*
 * Control that shows the current material's name on a drop-down button. It lets the user pick a
 * replacement from a material catalog popup, or edit the current material in a list dialog.
 * Setting the Material property and confirming an edit both raise MaterialChanged. The Material
 * setter also keeps SceneManager in step by disposing the outgoing material and adding the
 * incoming one.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

using Infragistics.Win;
using Infragistics.Win.Misc;

using Cad.CyCore;
using Cad.CyCore.Graphics3D;
using Cad.CyGUI;
using ResourceHelper = Cad.CyCore.Resources.ResourceHelper;
using Cad.CyGUI.Controls;
using Cad.CyGUI.Base;
using Cad.CyVisu.Public;

namespace Cad.CyCore.Graphics3D;

[DefaultEvent("MaterialChanged")]
[ToolboxItem(true)]
public class VisuMaterialSelector : UserControl, ISupportInitialize
{
    // Fields...

    private IMaterial _material;
    private UltraDropDownButton dropDownButton;
    private CatalogCategoryListView _catalogView;
    private UltraPopupControlContainer _popupContainer;
    private IContainer components;

    #region Lifecycle...

    public VisuMaterialSelector()
    {
        this.InitializeComponent();
        // The popup is attached after InitializeComponent, because that is where both controls are
        // created.
        this.dropDownButton.PopupItem = this._popupContainer;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (this.components != null))
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }
    #endregion

    #region ISupportInitialize
    public void BeginInit()
    {
    }

    public void EndInit()
    {
    }
    #endregion

    #region Events...

    [Description("Occurs when the user selected another material and the property 'Material' has changed.")]
    public event EventHandler MaterialChanged;

    #endregion

    #region Properties...


    public IMaterial Material
    {
        get { return this._material; }
        set
        {
            // Assigning the same reference does nothing and raises no event.
            if (this._material != value)
            {
                // The previous material is disposed through SceneManager, so callers must not keep
                // using it after replacing it.
                if (this._material != null)
                    SceneManager.DisposeMaterial(this._material);

                this._material = value;

                // A null material shows the strNoMat resource text instead of a name.
                if (this._material != null)
                {
                    this.dropDownButton.Text = this._material.Name;
                    SceneManager.AddMaterial(this._material);
                }
                else
                    this.dropDownButton.Text = ResourceHelper.GetString("strNoMat");

                // MaterialChanged is raised with null event arguments.
                this.FireMaterialChanged(null);
            }
        }
    }
    #endregion

    #region Eventhandler...

    private void dropDownButton_Click(Object sender, EventArgs e)
    {
        // Editing is offered only when a material is set. After OK, the button text is refreshed
        // from the possibly renamed material and the event is raised; Cancel changes nothing here.
        if (this._material != null)
        {
            MaterialHandler handler = new MaterialHandler(this._material);
            CyListDialog dialog = new CyListDialog();
            if (dialog.ShowDialog(this.Parent, handler) == DialogResult.OK)
            {
                this.dropDownButton.Text = this._material.Name;
                this.FireMaterialChanged(null);
            }
        }
    }

    private void _popupContainer_Opening(object sender, CancelEventArgs e)
    {
        // The catalog list is created on the first opening and reused afterwards; its width
        // follows the control on every opening, with a fixed height of 200.
        if (this._catalogView == null)
        {
            this._catalogView = new CatalogCategoryListView
            {
                Category = CatalogCategoryType.Material
            };
            this._catalogView.KeyDown += new KeyEventHandler(this._catalogView_KeyDown);
            this._catalogView.DoubleClick += new EventHandler(this._catalogView_DoubleClick);
            this._popupContainer.PopupControl = this._catalogView;
        }
        this._catalogView.ClientSize = new System.Drawing.Size(this.Bounds.Width, 200);
    }


    private void _catalogView_DoubleClick(object sender, EventArgs e)
    {
        if (this._catalogView.SelectedItems.Count > 0)
        {
            if (this._catalogView.SelectedItems[0] is CatalogListViewItem item)
            {
                // Loading goes through the Material setter, so the old material is disposed and
                // the event is raised before the popup closes.
                this.Material = SceneManager.LoadMaterial(item.FileName);
                this._popupContainer.Close();
            }
        }
    }

    private void _catalogView_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Escape)
            this._popupContainer.Close();
    }
    #endregion

    #region protected Methods...

    protected virtual void FireMaterialChanged(EventArgs e)
    {
        if (this.MaterialChanged != null)
            this.MaterialChanged(this, e);
    }
    #endregion

    #region Layout...

    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(VisuMaterialSelector));
        this.dropDownButton = new UltraDropDownButton();
        this._popupContainer = new UltraPopupControlContainer(this.components);
        this.SuspendLayout();

        // dropDownButton
        this.dropDownButton.AccessibleDescription = resources.GetString("dropDownButton.AccessibleDescription");
        this.dropDownButton.AccessibleName = resources.GetString("dropDownButton.AccessibleName");
        this.dropDownButton.Anchor = (AnchorStyles)resources.GetObject("dropDownButton.Anchor");
        this.dropDownButton.AutoSize = (bool)resources.GetObject("dropDownButton.AutoSize");
        this.dropDownButton.BackgroundImage = (Image)resources.GetObject("dropDownButton.BackgroundImage");
        this.dropDownButton.Dock = (DockStyle)resources.GetObject("dropDownButton.Dock");
        this.dropDownButton.Enabled = (bool)resources.GetObject("dropDownButton.Enabled");
        this.dropDownButton.Font = (Font)resources.GetObject("dropDownButton.Font");
        this.dropDownButton.ImeMode = (ImeMode)resources.GetObject("dropDownButton.ImeMode");
        this.dropDownButton.Location = (Point)resources.GetObject("dropDownButton.Location");
        this.dropDownButton.Name = "dropDownButton";
        this.dropDownButton.RightToLeft = (RightToLeft)resources.GetObject("dropDownButton.RightToLeft");
        this.dropDownButton.Size = (Size)resources.GetObject("dropDownButton.Size");
        this.dropDownButton.TabIndex = (int)resources.GetObject("dropDownButton.TabIndex");
        this.dropDownButton.Text = resources.GetString("dropDownButton.Text");
        this.dropDownButton.Visible = (bool)resources.GetObject("dropDownButton.Visible");
        this.dropDownButton.WrapText = false;
        this.dropDownButton.Click += new EventHandler(this.dropDownButton_Click);

        // _popupContainer
        this._popupContainer.Opening += new CancelEventHandler(this._popupContainer_Opening);

        // VisuMaterialSelector
        this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
        this.AccessibleName = resources.GetString("$this.AccessibleName");
        this.AutoScroll = (bool)resources.GetObject("$this.AutoScroll");
        this.AutoScrollMargin = (Size)resources.GetObject("$this.AutoScrollMargin");
        this.AutoScrollMinSize = (Size)resources.GetObject("$this.AutoScrollMinSize");
        this.BackgroundImage = (Image)resources.GetObject("$this.BackgroundImage");
        this.Controls.Add(this.dropDownButton);
        this.Enabled = (bool)resources.GetObject("$this.Enabled");
        this.Font = (Font)resources.GetObject("$this.Font");
        this.ImeMode = (ImeMode)resources.GetObject("$this.ImeMode");
        this.Location = (Point)resources.GetObject("$this.Location");
        this.Name = "VisuMaterialSelector";
        this.RightToLeft = (RightToLeft)resources.GetObject("$this.RightToLeft");
        this.Size = (Size)resources.GetObject("$this.Size");
        this.ResumeLayout(false);
    }
    #endregion
}
