using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Cad.CyCore.Collections;

namespace Cad.CyCore.Controls
{
    /// <summary>
	/// Represents a control for the user to specify object types (<see cref="Type"/>).
    /// </summary>
    [ToolboxItem(true)]
    public class ObjectTypeEditor : UserControl
    {
		#region Form Fields

		private CategoriesTree categoriesTree;
		private Button btnSelectNothing;
		private Button btnInvertSelection;
		private Button btnSelectAll;

		#endregion
		#region private consts

		private const Border3DStyle border3DStyle = Border3DStyle.Etched;

		#endregion
		#region public methods

		/// <summary>
		/// Constructs a new instance of <see cref="ObjectTypeEditor"/>.
		/// </summary>
		public ObjectTypeEditor()
		{
			InitializeComponent();
		}
		#endregion

		#region protected methods

		/// <summary>
		/// The border is drawn after the base paint, across the full control size, so it lies on
		/// the outer edge.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
            Rectangle rc = new Rectangle(0, 0, Size.Width, Size.Height);
			ControlPaint.DrawBorder3D(e.Graphics, rc, border3DStyle);
		}
		#endregion

		#region public properties

		/// <summary>
		/// Gets or sets the selection.
		/// </summary>
		[Browsable(false)]
		public TypeList Selection
		{
			// Passes straight through to the tree. No copy is made here.
			get { return categoriesTree.CheckedTypes; }
			set	{ categoriesTree.CheckedTypes = value; }
		}

		/// <summary>
		/// Sets the allowed categories when selecting types.
		/// </summary>
		/// <remarks>
		/// Use this property is to customize the kind of selectable objects.
		/// </remarks>
		/// <example>When used in a dialog to select the types of objects which 
		/// should be deleted by a wizard, the wizard does not allow to delete items 
		/// of the category <see cref="Categories.Root"/>; only items of category 
		/// <see cref="Categories.Controls"/> ... <see cref="Categories.Marks"/> are allowed.
		/// Then this property could have been set to:
		/// <code>objectTypeEditor.SupportedCategories = Categories.Controls | 
		///                                              Categories.Analysis | Categories.Dessin | Categories.Image |
		///                                              Categories.Blocks | Categories.Marks;</code>
		/// </example>
		public Categories SupportedCategories
		{
			// Write-only, so it can only be set.
			set { categoriesTree.SupportedCategories = value; }
		}

		#endregion

		#region private methods

		/// <summary>
		/// Re-raises the tree's CheckedTypesChanged with the tree as sender, not this control.
		/// </summary>
		private void OnSelectionChanged(object sender, EventArgs e)
		{
			if (SelectionChanged != null)
				SelectionChanged(sender, e);
		}

		/// <summary>
		/// The select buttons only call the tree. SelectionChanged follows only if the tree raises
		/// CheckedTypesChanged.
		/// </summary>
		private void OnBtnSelectAllClick(object sender, EventArgs e)
		{
			categoriesTree.SelectAll();
		}

		private void OnBtnSelectNoneClick(object sender, EventArgs e)
		{
			categoriesTree.SelectNone();
		}

		private void OnBtnSelectInvertClick(object sender, EventArgs e)
		{
			categoriesTree.SelectionInvert();
		}
		#endregion

		#region public events

		/// <summary>
		/// Occurs when the selection has been changed.
		/// </summary>
		public event EventHandler SelectionChanged;

		#endregion
		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ObjectTypeEditor));
			this.btnSelectNothing = new System.Windows.Forms.Button();
			this.btnInvertSelection = new System.Windows.Forms.Button();
			this.btnSelectAll = new System.Windows.Forms.Button();
			this.categoriesTree = new CategoriesTree();
			this.SuspendLayout();
			// 
			// btnSelectNothing
			// 
			resources.ApplyResources(this.btnSelectNothing, "btnSelectNothing");
			this.btnSelectNothing.Name = "btnSelectNothing";
			this.btnSelectNothing.Click += new System.EventHandler(this.OnBtnSelectNoneClick);
			// 
			// btnInvertSelection
			// 
			resources.ApplyResources(this.btnInvertSelection, "btnInvertSelection");
			this.btnInvertSelection.Name = "btnInvertSelection";
			this.btnInvertSelection.Click += new System.EventHandler(this.OnBtnSelectInvertClick);
			// 
			// btnSelectAll
			// 
			resources.ApplyResources(this.btnSelectAll, "btnSelectAll");
			this.btnSelectAll.Name = "btnSelectAll";
			this.btnSelectAll.Click += new System.EventHandler(this.OnBtnSelectAllClick);
			// 
			// categoriesTree
			// 
			this.categoriesTree.ExtendedCheckBoxes = true;
			resources.ApplyResources(this.categoriesTree, "categoriesTree");
			this.categoriesTree.Name = "categoriesTree";
			this.categoriesTree.CheckedTypesChanged += new System.EventHandler(this.OnSelectionChanged);
			// 
			// ObjectTypeEditor
			// 
			this.Controls.Add(this.btnSelectNothing);
			this.Controls.Add(this.btnInvertSelection);
			this.Controls.Add(this.btnSelectAll);
			this.Controls.Add(this.categoriesTree);
			this.Name = "ObjectTypeEditor";
			resources.ApplyResources(this, "$this");
			this.ResumeLayout(false);

		}
		#endregion
	}
}
