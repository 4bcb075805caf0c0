using System;
using Cad.CyUtil;
using Cad.CyUtil.Windows.Forms;
using Cad.CyCore.PlugIn;
using Cad.CyCore.Resources;

namespace Cad.MiveTro.PlugIn
{
    /// <summary>
    /// Data model for a menu entry.
    /// </summary>
    /// <remarks>
    /// Menu entries help to create and modify menus via PlugIns.
    /// </remarks>
    public class MenuEntry
    {
        /// <summary>
        /// Type of MenuEntry
        /// </summary>
        public enum EntryType
        {
            /// <summary>
            /// Entry without checkbox 
            /// </summary>
            Entry,
            /// <summary>
            /// Entry with checkbox - is checkable
            /// </summary>
            StateEntry,
            /// <summary>
            /// SubMenu - holds other MenuEntries
            /// </summary>
            SubMenu
        };

        /// <summary>
        /// Set once in the constructor; Guid.Empty is rejected there.
        /// </summary>
        private readonly Guid _entryID;
        /// <summary>
        /// No initializer, so the type starts as the first member, Entry, which has no checkbox.
        /// </summary>
        private EntryType _menuEntryType;
        private string _text = string.Empty;
        /// <summary>
        /// -1 means no image; other values index into the image list passed together with the
        /// entries.
        /// </summary>
        private int _imageIndex = -1;
        private bool _initiallyChecked;
        /// <summary>
        /// True by default, so an entry is disabled while no document is open unless this is
        /// cleared.
        /// </summary>
        private bool _documentRelated = true;
        private bool _firstInGroup;
        /// <summary>
        /// Created up front so sub entries can be added without a null check; the setter still
        /// accepts null.
        /// </summary>
        private MenuEntryList _subMenuEntries = new MenuEntryList();
        private MenuEntryClickEventHandler _clickHandler;



        /// <summary>
        /// Initializes a new instance of the MenuEntry class.
        /// </summary>
        /// <param name="newMenuEntryID">New menu entry guid</param>
        /// <exception cref = "BaseArgumentException">Thrown when <b>newGuid</b> is Guid.Empty.</exception>
        public MenuEntry(Guid newMenuEntryID)
        {
            // The value is stored before the check, but the constructor throws on Guid.Empty, so
            // no instance with an empty ID exists.
            _entryID = newMenuEntryID;
            if (_entryID == Guid.Empty)
                throw new BaseArgumentException(ResourceHelper.GetString("strExcGuidArgumentEmpty"));

        }
        /// <summary>
        /// Guid of entry
        /// </summary>
        public Guid EntryID
        {
            get { return _entryID; }
        }

        /// <summary>
        /// Specify the menu entry's type
        /// </summary>
        /// <value>
        /// The entry type. Default is <b>Entry (without check-box)</b>.
        /// </value>
        public EntryType MenuEntryType
        {
            get { return _menuEntryType; }
            set { _menuEntryType = value; }
        }

        /// <summary>
        /// Gets or sets the menu entry's text. 
        /// </summary>
        /// <value>
        /// The entry's text. Default is <b>String.Empty</b>.
        /// </value>
        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        /// <summary>
        /// Gets or sets the entry's image-index. 
        /// </summary>
        /// <remarks>
        /// The index is used to determine which bitmap from the plugin-interface's 
        /// <see cref = "ImageList"/> is associated with the menu entry. The image-index
        /// property will be ignored with entry-types that do not support images (e.g.
        /// check or radio buttons.)
        /// </remarks>
        /// <value>
        /// The tool's image-index. Default is <b>-1</b>.
        /// </value>
        public int ImageIndex
        {
            get { return _imageIndex; }
            set { _imageIndex = value; }
        }

        /// <summary>
        /// Entries related to EntryType.Submenu
        /// </summary>
        public MenuEntryList SubMenuEntries
        {
            get { return _subMenuEntries; }
            set { _subMenuEntries = value; }
        }

        /// <summary>
        /// Click-event-handler
        /// </summary>
        public MenuEntryClickEventHandler ClickHandler
        {
            get { return _clickHandler; }
            set { _clickHandler = value; }
        }

        /// <summary>
        /// Gets or sets the flag that specifies whether the menu-entry will be initially checked by default.
        /// </summary>
        /// <remarks>
        /// This property is only usable by using EntryType.StateEntry
        /// within the MenuEntry's entry-type.
        /// </remarks>
        /// <value>
        /// <b>true</b> if entry will be checked by default; otherwise, <b>false</b>.
        /// </value>
        public bool InitiallyChecked
        {
            get { return _initiallyChecked; }
            set { _initiallyChecked = value; }
        }

        /// <summary>
        /// Gets or sets whether the menuentry is related to the active <see cref="Document"/>.
        /// </summary>
        /// <remarks>
        /// Determines wether the menu-entry is enabled while no document is available 
        /// or is always usable in any state.
        /// </remarks>
        /// <value>
        /// <b>DocumentRelated = true</b> (default) indicates that the tool will be disabled while no document is active.
        /// </value>
        public bool DocumentRelated
        {
            get { return _documentRelated; }
            set { _documentRelated = value; }
        }

        /// <summary>
        /// Gets or sets the flag indicating whether the menu entry is the first menu entry of a proceeding menu-entry group that are seperated with a seperator.
        /// </summary>
        /// <value>
        /// The tool's type. Default is <b>false</b>.
        /// </value>
        /// <remarks>
        /// The tool can check this flag to find out if it must be the first tool within a group 
        /// of tools. If the flag is set to <b>true</b> the entry will be the first entry of a menu-entry-group
        /// and a seperator will be displayed at the entry's top.
        /// </remarks>
        public bool FirstInGroup
        {
            get { return _firstInGroup; }
            set { _firstInGroup = value; }
        }
    }
}
