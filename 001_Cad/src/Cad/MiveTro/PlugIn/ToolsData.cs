using System;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinToolbars;
using Cad.MiveTro.Collections;
using Cad.MiveTro.Tools;
using Cad.CyUtil;
using Cad.CyUtil.Windows.Forms;
using Infragistics.Win.UltraWinListView;
using Cad.CyCore;
using Cad.CyCore.Collections;
using Application = Cad.CyCore.Application;
using Cad.CyCore.PlugIn;
using Cad.CyCore.Resources;
using Cad.CyCore.Tools;

namespace Cad.MiveTro.PlugIn
{
    /// <summary>
    /// Data model for a tool-object
    /// </summary>
    public class ToolsData
    {
        /// <summary>
        /// Set only in the constructor, so a tool's ID cannot change after creation; an empty Guid
        /// is rejected there.
        /// </summary>
        private readonly Guid _toolID;
        /// <summary>
        /// PushButton is the default, so a tool built without setting a type becomes a plain
        /// button.
        /// </summary>
        private TypeOfTool _toolType = TypeOfTool.PushButton;
        /// <summary>
        /// No initializer, so the ribbon type starts as the enum's first member, PopupButton, not
        /// PushButton like the toolbar type.
        /// </summary>
        private TypeOfTool _ribbonToolType;
        private string _toolName = string.Empty;
        private string _toolTipText = string.Empty;
        /// <summary>
        /// -1 means no image; other values index into the image list supplied with the category.
        /// </summary>
        private int _toolImageIndex = -1;
        /// <summary>
        /// Starts as null, so callers must assign a list before adding sub tools to it.
        /// </summary>
        private ToolsDataList _subOrHowTools;
        private ToolClickEventHandler _toolClickHandler;
        private ToolRightClickEventHandler _toolRightClickHandler;
        /// <summary>
        /// No initializer, so the style starts as Image (0) unless a caller sets it.
        /// </summary>
        private ToolStyle _displayStyle;
        /// <summary>
        /// Holds FirstInGroup, HiddenByDefault and View2DOnly as bits, so setting one flag leaves
        /// the others unchanged.
        /// </summary>
        private ToolsDataFlags _dataflags;
        /// <summary>
        /// Typed as Enum so that any enum of ribbon group names can be stored here.
        /// </summary>
        private Enum _ribbonGroup;
        private Type _associatedBaseObjectType;
        /// <summary>
        /// -1 marks "not attached"; DefaultRightClickHandler does nothing while the sub type is
        /// negative.
        /// </summary>
        private int _associatedBaseObjectSubType = -1;



        /// <summary>
        /// Initializes a new instance of the ToolsData class.
        /// </summary>
        /// <param name="newToolID">The ID used to identifiy the tool.</param>
        /// <exception cref = "BaseArgumentException">Thrown when <b>newGuid</b> is Guid.Empty.</exception>
        public ToolsData(Guid newToolID)
        {
            // The ID is stored before the check, but the object is unusable anyway because the
            // constructor throws on Guid.Empty.
            _toolID = newToolID;
            if (_toolID == Guid.Empty)
                throw new BaseArgumentException(ResourceHelper.GetString("strExcGuidArgumentEmpty"));
        }

        /// <summary>
        /// Gets the tool ID. The ID is used to identify tools.
        /// </summary>
        public Guid ToolID
        {
            get { return _toolID; }
        }

        /// <summary>
        /// Gets or sets the tool's display style.
        /// </summary>
        /// <remarks>
        /// The property value influences the way the tool is displayed 
        /// within a document's toolbar.
        /// </remarks>
        /// <seealso cref = "ToolStyle"/>
        /// <seealso cref = "ApplicationToolbars"/>
        public ToolStyle DisplayStyle
        {
            get { return _displayStyle; }
            set { _displayStyle = value; }
        }

        /// <summary>
        /// Gets or sets the flag indicating whether the tool is the first tool of a proceeding toolgroup.
        /// </summary>
        /// <value>
        /// The tool can check this flag to find out if it must be the first tool within a group 
        /// of tools. If the flag is set to <b>true</b> the tool will be the first tool of a toolbar-
        /// toolgroup or the first tool that will be assigned to a new ribbon-group.
        /// </value>
        public bool FirstInGroup
        {
            // Compares the masked bits with the flag itself, so the result is true only if that
            // bit is set, whatever other bits are set.
            get { return (_dataflags & ToolsDataFlags.FirstInGroup) == ToolsDataFlags.FirstInGroup;}
            set
            {
                // Setting ORs the bit in and clearing ANDs in its complement. For example, flags
                // 0x3 with FirstInGroup cleared give 0x2.
                if (value)
                    _dataflags |= ToolsDataFlags.FirstInGroup;
                else
                    _dataflags &= ~ToolsDataFlags.FirstInGroup;
            }
        }


        /// <summary>
        /// Gets or sets the tool's type. 
        /// </summary>
        /// <remarks>The type of a tool determines the way a tool will
        /// be displyed in the menu or toolbar.
        /// </remarks>
        /// <value>
        /// The tool's type. Default is <b>TypeOfTool.PushButton</b>.
        /// </value>
        /// <seealso cref = "TypeOfTool"/>
        public TypeOfTool ToolType
        {
            get { return _toolType; }
            set { _toolType = value; }
        }


        /// <summary>
        /// Gets or sets the tool type.
        /// </summary>
        /// <remarks>
        /// According to the tool's type the ribbon tool will be set up and differently 
        /// displayed. If <b>TypePopup</b> is used the tool that will be added to the ribbon
        /// is a popup button. If additional popup-items (subitems) were attached
        /// to the root-tool these items will be added to the popup button also. 
        /// If the ribbon tool cannot or should not be added to the ribbon the type <b>NoneRibbon</b>
        /// will exclude the tool.
        /// </remarks>
        /// <value>The tool type.</value>
        public TypeOfTool RibbonToolType
        {
            get { return _ribbonToolType; }
            set { _ribbonToolType = value; }
        }


        /// <summary>
        /// Gets or sets the tool's name. 
        /// </summary>
        /// <value>
        /// The tool's name. Default is <b>String.Empty</b>.
        /// </value>
        public string ToolName
        {
            get { return _toolName; }
            set { _toolName = value; }
        }

        /// <summary>
        /// Gets or sets the tool's tooltip-text.
        /// </summary>
        /// <value>
        /// The tool's tooltip-text. Default is <b>String.Empty</b>.
        /// </value>
        public string ToolTipText
        {
            get { return _toolTipText; }
            set { _toolTipText = value; }
        }

        /// <summary>
        /// Gets or sets the tool's image-index. 
        /// </summary>
        /// <remarks>
        /// The index is used to determine which bitmap from the plugin-interface's <see cref = "ImageList"/> is associated with the tool. 
        /// </remarks>
        /// <value>
        /// The tool's image-index. Default is <b>-1</b>.
        /// </value>
        public int ToolImageIndex
        {
            get { return _toolImageIndex; }
            set { _toolImageIndex = value; }
        }

       

        /// <summary>
        /// Gets or sets the collection of subtools (or the 'how' tools).
        /// </summary>
        /// <remarks>
        /// The tools of this collection will appear within the popupmenu that is attached to the toolbar.
        /// Each subtool will appear at a position according to its category. If the ToolType is set to
        /// TypeOfTool.TypePopup several popup-submenus will be created.
        /// </remarks>
        /// <value>
        /// The sub or how tools. Default is <b>null</b>.
        /// </value>
        /// <seealso cref = "TypeOfTool"/>
        public ToolsDataList SubOrHowTools
        {
            get { return _subOrHowTools; }
            set { _subOrHowTools = value; }
        }

        /// <summary>
        /// Gets or sets the 'left' click event-handler.
        /// </summary>
        /// <remarks>
        /// The event-handler will be called with a mouse's left-click.
        /// </remarks>
        /// <value>
        /// The tool click event handler. Default is <b>null</b>.
        /// </value>
        /// <seealso cref = "ToolRightClickHandler"/>
        /// <seealso cref = "ToolClickEventHandler"/>
        public ToolClickEventHandler ToolClickHandler
        {
            get { return _toolClickHandler; }
            set { _toolClickHandler = value; }
        }

        /// <summary>
        /// Gets or sets the right-click event-handler.
        /// </summary>
        /// <remarks>
        /// The event-handler will be called with a mouse's right-click.
        /// </remarks>
        /// <value>
        /// The tool right click handler. Default is <b>null</b>.
        /// </value>
        /// <seealso cref = "ToolClickHandler"/>
        /// <seealso cref = "ToolRightClickEventHandler"/>
        public ToolRightClickEventHandler ToolRightClickHandler
        {
            get { return _toolRightClickHandler; }
            set { _toolRightClickHandler = value; }
        }

        /// <summary>
        /// Gets or sets the flag that specifies whether the tool will be hidden by default.
        /// </summary>
        /// <remarks>Very rarely some tools should be hidden initially and have to be visualized
        /// by a special action of the user.
        /// This property should only be used to modify toolbars or the ribbon. If a tool should not be
        /// shown initially in the current settings (options) this setting is useful.
        /// </remarks>
        /// <value>
        /// <b>true</b> if tool will be hidden by default; otherwise, <b>false</b>.
        /// </value>
        public bool IsHiddenByDefault
        {
            // Same bit test as FirstInGroup, applied to the HiddenByDefault bit (0x2).
            get { return (_dataflags & ToolsDataFlags.HiddenByDefault) == ToolsDataFlags.HiddenByDefault;}
            set
            {
                if (value)
                    _dataflags |= ToolsDataFlags.HiddenByDefault;
                else
                    _dataflags &= ~ToolsDataFlags.HiddenByDefault;
            }
        }

        /// <summary>
        /// Gets or sets the flag that specifies indicating whether the tool is support by a 2d-view only.
        /// </summary>
        public bool SupportView2DOnly
        {
            // Same bit test, applied to the View2DOnly bit (0x4).
            get { return (_dataflags & ToolsDataFlags.View2DOnly) == ToolsDataFlags.View2DOnly; }
            set
            {
                if (value)
                    _dataflags |= ToolsDataFlags.View2DOnly;
                else
                    _dataflags &= ~ToolsDataFlags.View2DOnly;
            }
        }


        /// <summary>
        /// Gets or sets the ribbon's group.
        /// </summary>
        /// <value>
        /// The name of a ribbon's group <seealso cref="Application.BasicApplicationRibbonGroups"/> . Default is <b>null</b>.
        /// </value>
        public Enum RibbonGroup
        {
            get { return _ribbonGroup; }
            set { _ribbonGroup = value; }
        }


        /// <summary>
        /// Gets or sets a <see cref="Control"/> that contains the entry.
		/// The control can also be a <see cref="ToolbarsManager"/>.
        /// </summary>
        public Control ContainerControl
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets whether the ribbon enty should be ignored wwhile trying to add to ribbon.
        /// </summary>
        public bool IgnoreRibbonOnAddingTool { get; set; }

        /// <summary>
        /// Gets or sets whether setting the tool as root for the new sub tools.
        /// </summary>
        /// <remarks>Currently the only way for this is to use the <see cref="Tool.Id"/> as the id for this tool, otherwise we need many checks for this on several places.</remarks>
        public bool UseIdAsParentId { get; set; }

        /// <summary>
        /// Attaches the tool to a base object type.
        /// </summary>
        /// <remarks>
        /// When a tools is associated to a base object type other code can
        /// attach actions to this tool. 
        /// </remarks>
        /// <seealso cref = "BaseObjectCategories"/>
        /// <param name = "objectType">Type of the base object.</param>
        /// <param name = "objectSubType">Type of the sub-object.</param>
        public void AttachToBaseObjectType(Type objectType, int objectSubType)
        {
            // Both values must be set for DefaultRightClickHandler to act: a null type or a
            // negative sub type makes it return at once.
            _associatedBaseObjectType = objectType;
            _associatedBaseObjectSubType = objectSubType;
        }

        /// <summary>
        /// Default event-handler that is connected with right-clicks performed onto
        /// the tool. 
        /// </summary>
        /// <remarks>
        /// By default, the right-click-event of the tool will be
        /// connected with this event-handler. If a custom event-handler should be
        /// called instead the <b>ToolRightClickHandler</b> has to be set to the
        /// event-handlers method. After setting the event-handler
        /// a right-click onto the tool will not call the handler-method initialized
        /// by this function. 
        /// </remarks>
        /// <seealso cref = "ToolRightClickHandler"/>
        public void DefaultRightClickHandler()
        {
            // With no attached type, or a sub type below zero, there is no property list to look
            // up, so nothing is shown.
            if(_associatedBaseObjectType == null || _associatedBaseObjectSubType < 0)
                return;
            
            BasePropertiesCollList baseProperties =
                Application.BaseProps.FindBasePropertiesList(_associatedBaseObjectType, _associatedBaseObjectSubType);
            // The dialog opens only when the lookup returns at least one entry; an empty list is
            // skipped silently.
            if (baseProperties != null && baseProperties.Count > 0)
            {
                // The dialog result is passed on so the active tool can tell a confirmed dialog
                // from a cancelled one.
                DialogEventArgs e = new DialogEventArgs {DialogResult = baseProperties.ShowDialog(Application.MDIWindow)};
                Document doc = Application.ActiveDocument;
                // With no active document, doc is null, tool stays null and no notification is
                // sent; the tool is the top of the stack, not removed from it.
                Tool tool = doc?.ToolStack.Peek();
                tool?.OnPropertiesChanged(EventState.PropertyChanged, e);
            }
        }

        /// <summary>
        /// Make sure that the objects associated to this tool are visible in the current view.
        /// </summary>
        /// <param name="view">The view.</param>
        public void EnsureObjectVisibility(IView view)
        {
            // Without an attached type there is nothing to make visible.
            if(_associatedBaseObjectType == null)
                return;
            Tool.EnsureVisibiliy(view, _associatedBaseObjectType);
        }

        /// <summary>
        /// Updates the tool's data with some values of another (new) tool's data.
        /// </summary>
        /// <remarks>
        /// For some properties there are exceptions that cause a update: 
        /// Tooltip-text and tool-caption will only be changed if the new properties 
        /// are not empty. 
        /// </remarks>
        /// <param name="newToolsData">The new tools data.</param>
        public void UpdateToolsData(ToolsData newToolsData)
        {
            // A null source leaves this instance unchanged instead of throwing.
            if (newToolsData == null)
                return;

            // ID, image index, handlers, sub tools, container control and the attached base object
            // type are never copied; only the fields assigned here change.
            _toolType = newToolsData._toolType;
            
            // An empty name or tooltip in the new data keeps the current text, so a partial update
            // does not blank the caption.
            if (!string.IsNullOrEmpty(newToolsData._toolName))
                _toolName = newToolsData._toolName;

            if (!string.IsNullOrEmpty(newToolsData._toolTipText))
                _toolTipText = newToolsData._toolTipText;


            _displayStyle = newToolsData._displayStyle;
            // All flags are replaced at once, so FirstInGroup, HiddenByDefault and View2DOnly all
            // take the new data's values.
            _dataflags = newToolsData._dataflags;
            _ribbonGroup = newToolsData._ribbonGroup;

            _ribbonToolType = newToolsData._ribbonToolType;
        }
        /// <summary>
        /// Style used to display toolbar tools.
        /// </summary>
        public enum ToolStyle
        {
            /// <summary>
            /// Tools will be shown with image only.
            /// </summary>
            Image = 0,

            /// <summary>
            /// Tools will be shown with both image and text.
            /// </summary>
            ImageAndText = 1,
        }

        /// <summary>
        /// <see cref="Flags"/> attribute describing properties of a tool type.
        /// </summary>
        [Flags]
        public enum ToolsDataFlags
        {
            /// <summary>
            /// No special flagging.
            /// </summary>
            None = 0,
            
            /// <summary>
            /// Indicates if tool is first tool in a tool group.
            /// </summary>
            FirstInGroup = 0x1,

            /// <summary>
            /// Indicated whether tool is by default visible in a toolbar.
            /// </summary>
            HiddenByDefault = 0x2,

            /// <summary>
            /// Indicates the tool is supported only by 2-d views.
            /// </summary>
            View2DOnly = 0x4,
        }

        /// <summary>
        /// Type of tool.
        /// </summary>
        public enum TypeOfTool
        {
            /// <summary>
            /// A toolbar tool that cannot be checked.
            /// </summary>
            PopupButton,

            /// <summary>
            /// A toolbar tool without any state-setting.
            /// </summary>
            PushButton,

            /// <summary>
            /// A toolbar tool that can be checked and unchecked.
            /// </summary>
            CheckButton,

            /// <summary>
            /// A type indicating the tool shouldn't be added to the ribbon.
            /// </summary>
            NoneRibbon,

            /// <summary>
            /// A type indicating the tool is a user control.
            /// </summary>
            UserControl,
        }
    }
}
