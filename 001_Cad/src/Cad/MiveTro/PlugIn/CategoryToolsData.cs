using System;
using System.Windows.Forms;
using Cad.DalraVel;
using Cad.CyUtil;
using Cad.CyCore.PlugIn;
using Cad.CyCore.Resources;

namespace Cad.MiveTro.PlugIn
{
    /// <summary>
    /// Data model describing a category and its related tools.
    /// </summary>
    public class CategoryToolsData
    {
        /// <summary>
        /// Set only in the constructor, which rejects Guid.Empty, so every instance has a non-empty
        /// category ID.
        /// </summary>
        private readonly Guid _categoryID;
        private IPlugIn _categoryPlugIn;
        private string _categoryName = string.Empty;
        private string _categoryToolTipText = string.Empty;
        /// <summary>
        /// -1 means no category image; other values index into CategoryAndToolsImageList.
        /// </summary>
        private int _categoryImageIndex = -1;
        /// <summary>
        /// Tool and category image indices both refer to this one list, so adding or reordering
        /// images shifts both.
        /// </summary>
        private ImageList _categoryAndToolsImageList;
        /// <summary>
        /// Starts as null; callers must assign a list before tools can be listed.
        /// </summary>
        private ToolsDataList _categoryTools;
        /// <summary>
        /// Used for tools in the category that have no click handler of their own.
        /// </summary>
        private ToolClickEventHandler _categoryToolClickHandler;
        private ToolRightClickEventHandler _categoryToolRightClickHandler;
        /// <summary>
        /// True by default, so the category's tools are disabled while no document is open.
        /// </summary>
        private bool _documentRelated = true;



        /// <summary>
        /// Initializes a new instance of the CategoryToolsData class.
        /// </summary>
        /// <param name="categoryID">The category ID.</param>
        /// <exception cref = "BaseArgumentException">Thrown when <b>newGuid</b> is Guid.Empty.</exception>
        public CategoryToolsData(Guid categoryID)
        {
            // The ID is stored before the empty check; the constructor then throws, so no instance
            // keeps an empty ID.
            _categoryID = categoryID;
            if (_categoryID == Guid.Empty)
                throw new BaseArgumentException(ResourceHelper.GetString("strExcGuidArgumentEmpty"));
        }

        /// <summary>
        /// Gets or sets the category plugin.
        /// </summary>
        /// <value>
        /// The category plug in.
        /// </value>
        public IPlugIn CategoryPlugIn
        {
            get { return _categoryPlugIn; }
            set { _categoryPlugIn = value; }
        }

        /// <summary>
        /// Gets the category ID used to identifiy the tool's category.
        /// </summary>
        public Guid CategoryID
        {
            get { return _categoryID; }
        }

        /// <summary>
        /// Gets or sets the name of the category.
        /// </summary>
        /// <value>The name of the category.</value>
        public string CategoryName
        {
            get { return _categoryName; }
            set { _categoryName = value; }
        }




        /// <summary>
        /// Gets or sets the tool category's tooltip-text.
        /// </summary>
        /// <value>
        /// The category's tooltip-text. Default is <b>String.Empty</b>.
        /// </value>
        public string CategoryToolTipText
        {
            get { return _categoryToolTipText; }
            set { _categoryToolTipText = value; }
        }


        /// <summary>
        /// Gets or sets the category's image-index. 
        /// </summary>
        /// <remarks>
        /// The index is used to determine which bitmap from the plugin-interface's <see cref = "ImageList"/> is associated with the category. 
        /// The index is used within the tool's dropdown-menu.
        /// </remarks>
        /// <value>
        /// The category's image-index. Default is <b>-1</b>.
        /// </value>
        public int CategoryImageIndex
        {
            get { return _categoryImageIndex; }
            set { _categoryImageIndex = value; }
        }


        /// <summary>
        /// Gets or sets the image-list containing all images for the category and its tools.
        /// </summary>
        /// <remarks> By supplying an image-list tool-images can be used with several kind of
        /// tools. Note that the tool's image-index and categorie's image-index is an index related to 
        /// this image-list.
        /// </remarks>
        /// <value>The category and tools image list.</value>
        /// <seealso cref = "CategoryImageIndex"/>
        /// <seealso cref = "ToolsData.ToolImageIndex"/>
        public ImageList CategoryAndToolsImageList
        {
            get { return _categoryAndToolsImageList; }
            set { _categoryAndToolsImageList = value; }
        }


        /// <summary>
        /// Gets or sets the collection of category tools
        /// </summary>
        public ToolsDataList CategoryTools
        {
            get { return _categoryTools; }
            set { _categoryTools = value; }
        }

        /// <summary>
        /// Gets or sets the category tool click event-handler.
        /// </summary>
        /// <remarks>
        /// The event-handler will be called with a mouse's click. 
        /// Tools that are related to the category and do not have their own event-handler
        /// will use this event-handler. 
        /// </remarks>
        /// <seealso cref = "ToolClickEventHandler"/>
        public ToolClickEventHandler CategoryToolClickHandler
        {
            get { return _categoryToolClickHandler; }
            set { _categoryToolClickHandler = value; }
        }

        /// <summary>
        /// Gets or sets the category tool right-click event-handler.
        /// </summary>
        /// <remarks>
        /// The event-handler will be called with a mouse's right-click. 
        /// </remarks>
        /// <seealso cref = "ToolClickEventHandler"/>
        public ToolRightClickEventHandler CategoryToolRightClickHandler
        {
            get { return _categoryToolRightClickHandler; }
            set { _categoryToolRightClickHandler = value; }
        }


        /// <summary>
        /// Gets or sets whether the category's related tools are document-related (<b>DocumentRelated = true</b>, default)
        /// or not (<b>DocumentRelated = false</b>).
        /// </summary>
        /// <remarks>If a tool is document-relateed and several documents are opened, the documents
        /// have a DocumentID that can be used to differentiate between the documents and those tools
        /// can be processed in another way. For the user this specification has the effect that the tool 
        /// is disabled if no document is opened.
        /// </remarks>
        /// <value>Tool should be restricted to document-relation.</value>
        /// <seealso cref = "Document.DocumentID"/>
        public bool DocumentRelated
        {
            get { return _documentRelated; }
            set { _documentRelated = value; }
        }
    }
}
