using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using System.Reflection;
using Cad.CyGUI.Base;
using Cad.CyGUI;
using ResourceHelper = Cad.CyCore.Resources.ResourceHelper;
using Cad.CyCore.Collections;
using Cad.CyCore.Tools;
using Cad.CyCore.Cursors;
using Cad.CyUtil.Attributes;
using Cad.CyUtil;

namespace Cad.CyCore.Editing.AssignProperties
{
	/// <summary>
	/// Summary description for ToolAssignProperties.
	/// </summary>
	public class ToolAssignProperties : Tool
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ToolAssignProperties" /> class.
		/// </summary>
		/// <param name="doc">A document.</param>
		/// <param name="sourceObject">The source object.</param>
		public ToolAssignProperties(Document doc, IBaseObject sourceObject) :
			base(doc, Application.ActiveFoil, null, null, Tool.ExclusiveMode.Exclusive)
		{
			// A non-BaseObject source has nothing to assign: HasNoProperties keeps the tool off the
			// stack.
			BaseObject bObj = sourceObject as BaseObject;

			if (bObj == null)
			{
				this.HasNoProperties = true;
				return;
			}

			IBaseObject sourceParent = sourceObject;

			ICyDialogFellowObject fellow = sourceObject as ICyDialogFellowObject;
			CyDialogFellowObjectList fellows = null;

			// If the source owns fellow objects they are offered directly; if it is itself a
			// fellow, its parent dialog object becomes the source, so the property tree always
			// starts from the owner.
			if (bObj.HasFellowObjects)
			{
				fellows = bObj.FellowObjects;
			}
			else if (fellow != null)
			{
				BaseObject parent = fellow.ParentDialogObject as BaseObject;

				if (parent != null)
				{
					sourceParent = parent;
					fellows = parent.FellowObjects;
				}
			}

			this.sourcePropsData = new ChooseSourcePropsData(sourceParent, fellows);

			// With nothing to assign, HasNoProperties tells AssignObjectProperties not to push the
			// tool.
			if ((this.sourcePropsData.PropertyInfo == null) || (this.sourcePropsData.PropertyInfo.Children.Count == 0))
			{
				MessageBox.Show(ResourceHelper.GetString("msgNoAssignableProperties"),
					ResourceHelper.GetString("strAssignPropertiesTitle"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
				this.HasNoProperties = true;

				return;
			}

			this.targetData = new ChooseTargetData(sourceObject);

			CursorStandard pCursor = this.cursor as CursorStandard;

			if (pCursor != null)
			{
				pCursor.TypeOfCursor = CursorStandard.CursorType.None;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Raises the Activate event.
		/// </summary>
		public override void OnActivate()
		{
			base.OnActivate();
			// DestroyAfterActivate is set when the user left through "Select objects"; it decides
			// which page opens and what happens on dispose.
			this.ShowWizard(this.targetData.DestroyAfterActivate);
		}

		/// <summary>
		/// Is called when tool data has been received.
		/// </summary>
		/// <param name="result">Tool result.</param>
		public override void OnDataReceived(Tool.Result result)
		{
			base.OnDataReceived(result);
			// After the targets are picked, the wizard is shown again and jumps to its last page.
			this.ShowWizard(true);
		}

		/// <summary>
		/// Shows the tool's wizard.
		/// </summary>
		private void ShowWizard(bool firstCall)
		{
			if ((this.sourcePropsData == null) || (this.targetData == null))
			{
				return;
			}

			// This is reset before the dialog opens; only "Select objects" sets it again in this run.
			this.targetData.DestroyAfterActivate = false;

			CyDialogDataList dataList = new CyDialogDataList(null, 2);

			dataList.Add(this.sourcePropsData);
			dataList.Add(this.targetData);

			CyWizard wizard = new CyWizard();

			wizard.Text = ResourceHelper.GetString("strAssignPropertiesTitle");

			wizard.FinishedDialog += this.OnWizard_FinishedDialogAssign;
			// FinishedDialogDispose disposes the wizard, so it must be added after FinishedDialogAssign to
			// run after the properties are assigned.
			wizard.FinishedDialog += ToolAssignProperties.OnWizard_FinishedDialogDispose;
			wizard.Disposed += this.OnWizard_Disposed;

			// The wizard opens on its target page (1) when firstCall is set, else on its first page (-1).
			wizard.ShowDialog(Application.MDIWindow, dataList, firstCall ? 1 : -1);
		}

		/// <summary>
		/// Shows a wizard for selecting the target objects.
		/// </summary>
		private void ChooseTargetObjects()
		{
			Type type = typeof(BaseObject);

			if (this.sourcePropsData != null)
			{
				// Target picking is limited to the type the source object reports as selectable.
				type = this.sourcePropsData.SourceObject.GetSelectableType();
			}

			ToolSelectTarget newTool = new ToolSelectTarget(this.Document, type, this.targetData.TargetObjects);
			this.Document.ToolStack.Push(newTool, false);
		}

		/// <summary>
		/// Called when the wizard is disposed.
		/// </summary>
		/// <param name="sender">Event sender.</param>
		/// <param name="e">Event data.</param>
		private void OnWizard_Disposed(object sender, EventArgs e)
		{
			CyWizard wizard = sender as CyWizard;

			if (wizard != null)
			{
				wizard.FinishedDialog -= this.OnWizard_FinishedDialogAssign;
				wizard.FinishedDialog -= ToolAssignProperties.OnWizard_FinishedDialogDispose;
				wizard.Disposed -= this.OnWizard_Disposed;
			}

			if (this.targetData == null)
			{
				return;
			}

			// After "Select objects", closing the wizard starts target picking; otherwise all
			// tools are aborted, which ends this tool as well.
			if (this.targetData.DestroyAfterActivate)
			{
				this.ChooseTargetObjects();
			}
			else
			{
				this.Document.ToolStack.AbortAllTools();
			}
		}

		/// <summary>
		/// Called when the wizard is finished; assigns the chosen properties.
		/// </summary>
		/// <param name="sender">Event sender.</param>
		/// <param name="e">Event data.</param>
		private void OnWizard_FinishedDialogAssign(object sender, CyFinishDialogEventArgs e)
		{
			if (e.Result != DialogResult.OK)
			{
				return;
			}

			if ((this.sourcePropsData == null) || (this.targetData == null))
			{
				return;
			}

			// After "Select objects", OK only leads to target picking; properties are assigned after the
			// targets are chosen.
			if (this.targetData.DestroyAfterActivate)
			{
				return;
			}

			CyProgressDialog progDlg = new CyProgressDialog();
			progDlg.Text = ResourceHelper.GetString("strAssignPropertiesTitle");
			progDlg.OverallText = ResourceHelper.GetString("strAssignPropertiesInitializing");
			progDlg.ShowBothBars = false;
			progDlg.Show(sender as System.Windows.Forms.IWin32Window);

			try
			{
				BaseObjectCollList allObjects;
				BaseObject pSourceObject = this.sourcePropsData.SourceObject as BaseObject;

				if ((pSourceObject != null) && pSourceObject.HasFellowObjects)
				{
					// Capacity assumes each target owns as many fellows as the source, e.g. 3
					// targets and 2 fellows give room for 3 * (2 + 1) = 9 objects.
					allObjects = new BaseObjectCollList(this.targetData.TargetObjects.Count * (pSourceObject.FellowObjects.Count + 1));
					allObjects.AddRange(this.targetData.TargetObjects);

					foreach (IBaseObject obj in this.targetData.TargetObjects)
					{
						BaseObject pObj = obj as BaseObject;

						if ((pObj != null) && pObj.HasFellowObjects)
						{
							foreach (ICyDialogFellowObject fellow in pObj.FellowObjects)
							{
								BaseObject pFellow = fellow as BaseObject;

								if (pFellow != null)
								{
									allObjects.Add(pFellow);
								}
							}
						}
					}
				}
				else
				{
					allObjects = this.targetData.TargetObjects;
				}

				// The update is opened on every target and fellow so all changes share one undo
				// step with the given text.
				BaseObjectCollList cachedProperties = this.sourcePropsData.SourceObject.Document.InitializeUpdate(allObjects, ResourceHelper.GetString("strAssignPropertiesUndo"), false);

				// Targets are copied into an ArrayList because the recursive assignment replaces
				// this list with sub-objects at each level.
				ArrayList targetObjects = new ArrayList(this.targetData.TargetObjects.Count);

				foreach (IBaseObject obj in this.targetData.TargetObjects)
				{
					targetObjects.Add(obj);
				}

				int progMax = 0;
				// The maximum counts every chosen node of the tree, so it matches the step made
				// per node in AssignChosenProperties.
				ToolAssignProperties.GetProgressInfoMaximum(this.sourcePropsData.PropertyInfo, this.sourcePropsData.SourceObject, ref progMax);

				progDlg.OverallText = ResourceHelper.GetString("strAssignPropertiesAssigning");
				progDlg.OverallMaximum = progMax;
				progDlg.OverallValue = 0;

				ToolAssignProperties.AssignChosenProperties(this.sourcePropsData.PropertyInfo, this.sourcePropsData.SourceObject, targetObjects, progDlg);

				progDlg.OverallText = ResourceHelper.GetString("strAssignPropertiesEvaluating");
				progDlg.OverallMaximum = targetObjects.Count;
				progDlg.OverallValue = 0;

				// This loop runs over allObjects, which may also hold fellows, while the maximum
				// above counts only the targets.
				foreach (IBaseObject obj in allObjects)
				{
					BaseObject pObj = (BaseObject)obj;
					pObj.FireAppliedData(new AppliedDataEventArgs(pObj.Properties, null));
					progDlg.OverallValue++;
				}

				progDlg.OverallText = ResourceHelper.GetString("strAssignPropertiesFinalizing");
				// The update is closed with the same object list and cached properties that
				// InitializeUpdate returned.
				this.sourcePropsData.SourceObject.Document.FinalizeUpdate(allObjects, cachedProperties);

				if (pSourceObject != null)
				{
					// To refresh the CyEditor.

					if (pSourceObject.Document != null)
					{
						ChangeObjectsEventArgs changeArgs = new ChangeObjectsEventArgs(pSourceObject.Document, allObjects);
						pSourceObject.Document.FireObjectsChangedEvent(changeArgs);
					}
				}
			}
			finally
			{
				progDlg.Close();
			}
		}

		/// <summary>
		/// Called when the wizard is finished, after OnWizard_FinishedDialogAssign; disposes the wizard.
		/// </summary>
		/// <param name="sender">Event sender.</param>
		/// <param name="e">Event data.</param>
		private static void OnWizard_FinishedDialogDispose(object sender, CyFinishDialogEventArgs e)
		{
			CyWizard wizard = sender as CyWizard;

			if (wizard != null)
			{
				wizard.Dispose();
			}
		}

		/// <summary>
		/// Gets the progress info maximum.
		/// </summary>
		private static void GetProgressInfoMaximum(AssignablePropertyInfo info, object sourceObject, ref int progMax)
		{
			// An unchecked node skips its whole subtree, and a null sub-source ends the descent;
			// this must match AssignChosenProperties so the progress count stays in step.
			if (!info.Chosen || (sourceObject == null))
			{
				return;
			}

			progMax++;

			if (info.PropertyType == AssignablePropertyType.NormalProperty)
			{
				if (info.Children.Count > 0)
				{
					object subSourceObject;

					if (info.PropertyInfo != null)
					{
						subSourceObject = info.PropertyInfo.GetValue(sourceObject, null);
					}
					else if (info.FellowObject != null)
					{
						subSourceObject = info.FellowObject;
					}
					else
					{
						subSourceObject = sourceObject;
					}

					foreach (AssignablePropertyInfo subInfo in info.Children)
					{
						ToolAssignProperties.GetProgressInfoMaximum(subInfo, subSourceObject, ref progMax);
					}
				}
			}
		}

		/// <summary>
		/// Assigns the properties.
		/// </summary>
		private static void AssignChosenProperties(AssignablePropertyInfo info, object sourceObject, ArrayList targetObjects, CyProgressDialog progDlg)
		{
			if (!info.Chosen || (sourceObject == null))
			{
				return;
			}

			progDlg.OverallValue++;

			if (info.PropertyType == AssignablePropertyType.SimpleProperty)
			{
				// The source value is read once and the same value is set on every target.
				object pPropertyValue = info.PropertyInfo.GetValue(sourceObject, null);

				foreach (object obj in targetObjects)
				{
					if (obj != null)
					{
						// Options objects get SettingValue before the value is set and SetValue
						// after it.
						IAssignableObjectWithOptions pOptionsSetter = obj as IAssignableObjectWithOptions;

						if (pOptionsSetter != null)
						{
							pOptionsSetter.SettingValue(info.PropertyInfo, info.OptionsControl);
						}

						info.PropertyInfo.SetValue(obj, pPropertyValue, null);

						IAutoAssignable pAutoAssignable = obj as IAutoAssignable;

						if (pAutoAssignable != null)
						{
							// TransferProperty is called on auto-assignable targets after the
							// property has been set.
							pAutoAssignable.TransferProperty(info.PropertyInfo.Name, sourceObject);
						}

						if (pOptionsSetter != null)
						{
							pOptionsSetter.SetValue(info.PropertyInfo, info.OptionsControl);
						}
					}
				}
			}
			else if (info.PropertyType == AssignablePropertyType.DialogType)
			{
				// Dialog data is copied into each target's existing data object; targets whose
				// property is not dialog data are skipped.
				CyDialogData pPropertyData = info.PropertyInfo.GetValue(sourceObject, null) as CyDialogData;

				if (pPropertyData != null)
				{
					foreach (object obj in targetObjects)
					{
						if (obj != null)
						{
							object pTargetPropertyValue = info.PropertyInfo.GetValue(obj, null);
							CyDialogData pTargetPropertyData = pTargetPropertyValue as CyDialogData;

							if (pTargetPropertyData != null)
							{
								IAssignableObjectWithOptions pOptionsSetter = pTargetPropertyData as IAssignableObjectWithOptions;

								if (pOptionsSetter != null)
								{
									pOptionsSetter.SettingValue(info.PropertyInfo, info.OptionsControl);
								}

								pPropertyData.CopyValuesTo(pTargetPropertyData);

								if (pOptionsSetter != null)
								{
									pOptionsSetter.SetValue(info.PropertyInfo, info.OptionsControl);
								}

								IAssignableObject pAssignableObject = pTargetPropertyValue as IAssignableObject;

								if (pAssignableObject != null)
								{
									pAssignableObject.OnAssignedProperties();
								}
							}
						}
					}
				}
			}
			else if (info.PropertyType == AssignablePropertyType.DataType)
			{
				object propertyData = info.PropertyInfo.GetValue(sourceObject, null);
				// For data-type properties, CopyValuesTo is looked up by reflection on the runtime
				// type of the source value; if the value is null or has none, nothing is copied.
				MethodInfo copyValues = propertyData?.GetType().GetMethod("CopyValuesTo");

				if (copyValues != null)
				{
					foreach (object obj in targetObjects)
					{
						if (obj != null)
						{
							IAssignableObjectWithOptions pOptionsSetter = obj as IAssignableObjectWithOptions;

							if (pOptionsSetter != null)
							{
								pOptionsSetter.SettingValue(info.PropertyInfo, info.OptionsControl);
							}

							object pTargetPropertyData = info.PropertyInfo.GetValue(obj, null);

							if (pTargetPropertyData != null)
							{
								copyValues.Invoke(propertyData, new object[] { pTargetPropertyData });

								if (pOptionsSetter != null)
								{
									pOptionsSetter.SetValue(info.PropertyInfo, info.OptionsControl);
								}

								IAssignableObject pAssignableObject = pTargetPropertyData as IAssignableObject;

								if (pAssignableObject != null)
								{
									pAssignableObject.OnAssignedProperties();
								}
							}
						}
					}
				}
			}
			else if (info.PropertyType == AssignablePropertyType.NormalProperty)
			{
				if (info.Children.Count > 0)
				{

					object subSourceObject;
					ArrayList subTargetObjects;

					if (info.PropertyInfo != null)
					{
						subSourceObject = info.PropertyInfo.GetValue(sourceObject, null);

						subTargetObjects = new ArrayList(targetObjects.Count);

						for (int i = 0; i < targetObjects.Count; i++)
						{
							// The sub-target list holds one value per target, including nulls,
							// which are skipped when the properties are set.
							subTargetObjects.Add(info.PropertyInfo.GetValue(targetObjects[i], null));
						}
					}
					else if (info.FellowObject != null)
					{
						subSourceObject = info.FellowObject;

						subTargetObjects = new ArrayList(targetObjects.Count);

						// Each target's fellow is found by the same index as in the source;
						// targets without such a fellow are left out.
						for (int i = 0; i < targetObjects.Count; i++)
						{
							BaseObject pObject = targetObjects[i] as BaseObject;

							if ((pObject != null) && (pObject.FellowObjects != null)
								&& (info.FellowObjectIndex >= 0) && (info.FellowObjectIndex < pObject.FellowObjects.Count))
							{
								subTargetObjects.Add(pObject.FellowObjects[info.FellowObjectIndex]);
							}
						}
					}
					else
					{
						// A node without a property or fellow only groups its children, which use
						// the same source and targets.
						subSourceObject = sourceObject;
						subTargetObjects = targetObjects;
					}

					foreach (AssignablePropertyInfo subInfo in info.Children)
					{
						ToolAssignProperties.AssignChosenProperties(subInfo, subSourceObject, subTargetObjects, progDlg);
					}
				}
			}
		}

		#endregion

		#region Protected and private properties

		internal bool HasNoProperties { get; set; } = false;

		#endregion

		#region Private fields

		private ChooseSourcePropsData sourcePropsData;
		private ChooseTargetData targetData;

		#endregion
	}



	/// <summary>
	/// Summary description for AssignableProperty.
	/// </summary>
	public class AssignablePropertyInfo : ICloneable
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="AssignablePropertyInfo" /> class.
		/// </summary>
		private AssignablePropertyInfo()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AssignablePropertyInfo" /> class for a property.
		/// </summary>
		/// <param name="parent">Parent property info object.</param>
		/// <param name="propertyInfo">Property info (name + value).</param>
		/// <param name="localizedDescription">Localized description.</param>
		/// <param name="propertyType">Property type.</param>
		public AssignablePropertyInfo(AssignablePropertyInfo parent, PropertyInfo propertyInfo, string localizedDescription, AssignablePropertyType propertyType)
		{
			this.parent = parent;
			this.children = new List<AssignablePropertyInfo>();

			// General things:

			this.chosen = true;
			this.propertyInfo = propertyInfo;
			this.description = localizedDescription;
			this.propertyType = propertyType;
			this.fellowObject = null;
			this.fellowObjectIndex = -1;
			this.optionsControl = null;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AssignablePropertyInfo" /> class for a fellow object.
		/// </summary>
		/// <param name="parent">Parent property info object.</param>
		/// <param name="fellowObject">The fellow object.</param>
		/// <param name="fellowObjectIndex">The index of the fellow object.</param>
		/// <param name="propertyType">Property type (must be DataType).</param>
		public AssignablePropertyInfo(AssignablePropertyInfo parent, ICyDialogFellowObject fellowObject, int fellowObjectIndex, AssignablePropertyType propertyType)
		{
			this.parent = parent;
			this.children = new List<AssignablePropertyInfo>();

			// General things:

			this.chosen = true;
			this.propertyInfo = null;
			this.propertyType = propertyType;
			// The fellow is stored only as a BaseObject; with any other object the description
			// stays null.
			this.fellowObject = fellowObject as BaseObject;
			this.fellowObjectIndex = fellowObjectIndex;

			if (this.fellowObject != null)
			{
				this.description = this.fellowObject.DialogTitle;
			}

			this.optionsControl = null;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AssignablePropertyInfo" /> class according to the specified source.
		/// </summary>
		/// <param name="source">The source.</param>
		public AssignablePropertyInfo(AssignablePropertyInfo source)
		{
			// General things:

			this.parent = source.parent;
			// DeepCopyFrom copies the child nodes and sets their parent to the copy, while this
			// copy keeps the source's parent.
			this.DeepCopyFrom(source);
		}

		#endregion

		#region Methods

		/// <summary>
		/// Clones an AssignablePropertyInfo object.
		/// </summary>
		/// <returns>The new object.</returns>
		public object Clone()
		{
			return new AssignablePropertyInfo(this);
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Gets the parent.
		/// </summary>
		public AssignablePropertyInfo Parent
		{
			get
			{
				return this.parent;
			}
		}

		/// <summary>
		/// Gets the children.
		/// </summary>
		public List<AssignablePropertyInfo> Children
		{
			get
			{
				return this.children;
			}
		}

		/// <summary>
		/// Gets or sets whether the property is chosen to assign.
		/// </summary>
		public bool Chosen
		{
			get
			{
				return this.chosen;
			}
			set
			{
				this.chosen = value;
			}
		}

		/// <summary>
		/// Gets the property info.
		/// </summary>
		public PropertyInfo PropertyInfo
		{
			get
			{
				return this.propertyInfo;
			}
		}

		/// <summary>
		/// Gets the description.
		/// </summary>
		public string Description
		{
			get
			{
				return this.description;
			}
		}

		/// <summary>
		/// Gets the type of the property.
		/// </summary>
		public AssignablePropertyType PropertyType
		{
			get
			{
				return this.propertyType;
			}
		}

		/// <summary>
		/// Gets the fellow object or <see langword="null" /> if none is defined.
		/// </summary>
		public BaseObject FellowObject
		{
			get
			{
				return this.fellowObject;
			}
		}

		/// <summary>
		/// Gets the index of the fellow object.
		/// </summary>
		public int FellowObjectIndex
		{
			get
			{
				return this.fellowObjectIndex;
			}
		}

		/// <summary>
		/// Gets or sets the options control.
		/// </summary>
		/// <value>The options control.</value>
		public UserControl OptionsControl
		{
			get
			{
				return this.optionsControl;
			}
			set
			{
				this.optionsControl = value;
			}
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Copies deeply the specified data.
		/// </summary>
		/// <param name="data">The data.</param>
		private void DeepCopyFrom(AssignablePropertyInfo data)
		{
			// General things:

			this.chosen = data.chosen;
			// The PropertyInfo, fellow and options control are shared with the source, not cloned.
			this.propertyInfo = data.propertyInfo;
			this.description = data.description;
			this.propertyType = data.propertyType;

			// Children:

			this.children = new List<AssignablePropertyInfo>(data.children.Count);

			foreach (AssignablePropertyInfo info in data.children)
			{
				AssignablePropertyInfo subInfo = new AssignablePropertyInfo();
				subInfo.parent = this;
				subInfo.DeepCopyFrom(info);

				this.children.Add(subInfo);
			}

			this.fellowObject = data.fellowObject;
			this.fellowObjectIndex = data.fellowObjectIndex;
			this.optionsControl = data.optionsControl;
		}

		#endregion

		#region Private fields

		private AssignablePropertyInfo parent;
		private List<AssignablePropertyInfo> children;

		private bool chosen;
		private PropertyInfo propertyInfo;
		private string description;
		private AssignablePropertyType propertyType;
		private BaseObject fellowObject;
		private int fellowObjectIndex;
		private UserControl optionsControl;

		#endregion
	}



	/// <summary>
	/// Summary description for AssignablePropertyInfoTree.
	/// </summary>
	[ToolboxItem(true)]
	public class AssignablePropertyInfoTree : TreeView
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="AssignablePropertyInfoTree" /> class.
		/// </summary>
		public AssignablePropertyInfoTree()
		{
			CheckBoxes = true;
		}

		#endregion

		#region Public events

		/// <summary>
		/// Occurs when the checked-state of an item changed.
		/// </summary>
		[Category("AssignablePropertyInfoTree"), Description("Occurs when the checked-state of an item changed.")]
		public event System.EventHandler PropertyInfoChanged;

		#endregion

		#region Public properties

		/// <summary>
		/// Gets or sets the property-info data.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public AssignablePropertyInfo PropertyInfo
		{
			get
			{
				return this.propertyInfo;
			}
			set
			{
				// Null clears the nodes but keeps the last info object.
				if (value == null)
				{
					this.Nodes.Clear();
				}
				else
				{
					this.propertyInfo = value;

					this.CreateNodes();
					this.DisplayInfo();
				}
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Called after the node has been checked or unchecked.
		/// </summary>
		/// <param name="e">Event data.</param>
		protected override void OnAfterCheck(TreeViewEventArgs e)
		{
			base.OnAfterCheck(e);

			// canCheck is true while the tree sets checks itself, so those changes do not cascade
			// again or report a change.
			if (this.canCheck)
			{
				return;
			}

			this.canCheck = true;

			// Checking a node checks all its children; each parent is then checked if any node
			// below it is checked.
			AssignablePropertyInfoTree.CheckSubNodes(e.Node.Nodes, e.Node.Checked);
			AssignablePropertyInfoTree.CheckParentNodes(e.Node.Parent);

			this.canCheck = false;

			// The tree state is written back to Chosen only for user changes, and the event is
			// raised after that.
			this.HandleInfoChanged(e);
		}

		protected virtual void FirePropertyInfoChanged(System.EventArgs e)
		{
			if (PropertyInfoChanged != null)
			{
				PropertyInfoChanged(this, e);
			}
		}

		/// <summary>
		/// Creates the nodes.
		/// </summary>
		private void CreateNodes()
		{
			this.Nodes.Clear();

			AssignablePropertyInfoTree.CreateNode(this.propertyInfo, this.Nodes);

			if (this.Nodes.Count > 0)
			{
				// Only the root and its first child are expanded.
				this.Nodes[0].Expand();

				if (this.Nodes[0].FirstNode != null)
				{
					this.Nodes[0].FirstNode.Expand();
				}
			}
		}

		/// <summary>
		/// Displays the info.
		/// </summary>
		private void DisplayInfo()
		{
			// The recursion guard stops the initial check states from being copied back or
			// reported as user changes.
			this.canCheck = true;
			AssignablePropertyInfoTree.DisplayInfoNode(this.Nodes);
			this.canCheck = false;
		}

		/// <summary>
		/// Handles the info changed.
		/// </summary>
		private void HandleInfoChanged(TreeViewEventArgs e)
		{
			AssignablePropertyInfoTree.CopyInfoFromTree(this.Nodes);
			this.FirePropertyInfoChanged(e);
		}

		/// <summary>
		/// Creates the node.
		/// </summary>
		private static void CreateNode(AssignablePropertyInfo info, TreeNodeCollection nodes)
		{
			if (info == null)
			{
				return;
			}

			TreeNode node = new TreeNode(info.Description);
			node.Name = info.Description;
			node.Tag = info;

			nodes.Add(node);

			foreach (AssignablePropertyInfo subInfo in info.Children)
			{
				AssignablePropertyInfoTree.CreateNode(subInfo, node.Nodes);
			}
		}

		/// <summary>
		/// Indicates whether the specified node collection contains checked nodes.
		/// </summary>
		/// <param name="nodes">Node collection.</param>
		/// <returns>Is <see langword="true" /> if there are any checked nodes.</returns>
		private static bool NodesContainCheckedNodes(TreeNodeCollection nodes)
		{
			foreach (TreeNode node in nodes)
			{
				if (node.Checked)
				{
					return true;
				}

				if (AssignablePropertyInfoTree.NodesContainCheckedNodes(node.Nodes))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Checks or unchecks all sub nodes of the specified node collection.
		/// </summary>
		/// <param name="nodes">Node collection.</param>
		/// <param name="check">Indicates whether to check or to uncheck.</param>
		private static void CheckSubNodes(TreeNodeCollection nodes, bool check)
		{
			foreach (TreeNode node in nodes)
			{
				node.Checked = check;
				AssignablePropertyInfoTree.CheckSubNodes(node.Nodes, check);
			}
		}

		/// <summary>
		/// Checks parent nodes.
		/// </summary>
		private static void CheckParentNodes(TreeNode node)
		{
			if (node == null)
			{
				return;
			}

			// A parent is checked if any node below it is checked and unchecked when none are.
			node.Checked = AssignablePropertyInfoTree.NodesContainCheckedNodes(node.Nodes);

			if (node.Parent != null)
			{
				AssignablePropertyInfoTree.CheckParentNodes(node.Parent);
			}
		}

		/// <summary>
		/// Displays the property info in the specified node collection.
		/// </summary>
		/// <param name="nodes">Node collection.</param>
		private static void DisplayInfoNode(TreeNodeCollection nodes)
		{
			foreach (TreeNode node in nodes)
			{
				AssignablePropertyInfo info = node.Tag as AssignablePropertyInfo;

				if (info != null)
				{
					node.Checked = info.Chosen;
				}
				else
				{
					node.Checked = AssignablePropertyInfoTree.NodesContainCheckedNodes(node.Nodes);
				}

				AssignablePropertyInfoTree.DisplayInfoNode(node.Nodes);
			}
		}

		/// <summary>
		/// Copies the property info from the specified node collection.
		/// </summary>
		/// <param name="nodes">Node collection.</param>
		private static void CopyInfoFromTree(TreeNodeCollection nodes)
		{
			foreach (TreeNode node in nodes)
			{
				AssignablePropertyInfo info = node.Tag as AssignablePropertyInfo;

				if (info != null)
				{
					info.Chosen = node.Checked;
				}

				AssignablePropertyInfoTree.CopyInfoFromTree(node.Nodes);
			}
		}

		#endregion

		#region Private fields

		private AssignablePropertyInfo propertyInfo;
		private bool canCheck = false;

		#endregion
	}



	/// <summary>
	/// Provides the entry point for assigning object properties.
	/// </summary>
	public static class AssignProperties
	{
		/// <summary>
		/// Assigns the properties of a source object to selected target objects.
		/// </summary>
		/// <param name="sourceObject">The source object.</param>
		public static void AssignObjectProperties(IBaseObject sourceObject)
		{
			Document pDocument = Application.ActiveDocument;

			if (pDocument == null)
			{
				return;
			}

			ToolAssignProperties pTool = new ToolAssignProperties(pDocument, sourceObject);

			if (!pTool.HasNoProperties)
			{
				// The tool is pushed only if the source offers assignable properties.
				pDocument.ToolStack.Push(pTool, true);
			}
		}
	}
}
