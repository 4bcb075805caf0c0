using Cad.DalraVel;
using Windows = System.Windows.Forms;

namespace Cad.CyCore.PlugIn
{
   /// <summary>
   /// Holds one plug-in toolbar: its tools, images and click handlers.
   /// </summary>
   public class ToolbarToolsData
   {
      #region Fields (7)

      /// <summary>
      /// Fixed at construction; every other member can be replaced later.
      /// </summary>
      private readonly ApplicationToolbars applicationToolbar;
      private IPlugIn parentPlugIn;
      private Windows.ImageList toolbarToolsImageList;
      /// <summary>
      /// Null until assigned; the constructor creates no list.
      /// </summary>
      private ToolsDataList toolbarTools;
      /// <summary>
      /// Both handlers stay null until a plug-in sets them.
      /// </summary>
      private ToolClickEventHandler toolbarToolClickHandler;
      private ToolRightClickEventHandler toolbarToolRightClickHandler;
      /// <summary>
      /// New instances count as document related unless this is set to false.
      /// </summary>
      private bool isDocumentRelated = true;

      #endregion Fields

      #region Constructors (1)

      public ToolbarToolsData(ApplicationToolbars applicationToolbar)
      {
         this.applicationToolbar = applicationToolbar;
      }

      #endregion Constructors

      #region Properties (7)

      public ApplicationToolbars ApplicationToolbar
      {
         get { return applicationToolbar; }
      }

      /// <summary>
      /// Gets or sets the parent plug in, which supplies these tools
      /// </summary>
      public IPlugIn ParentPlugIn
      {
         get { return parentPlugIn; }
         set { parentPlugIn = value; }
      }

      /// <summary>
      /// Gets or sets the toolbars tools image list.
      /// </summary>
      public Windows.ImageList ToolbarToolsImageList
      {
         get { return toolbarToolsImageList; }
         set { toolbarToolsImageList = value; }
      }

      /// <summary>
      /// Gets or sets the toolbar tools.
      /// </summary>
      public ToolsDataList ToolbarTools
      {
         get { return toolbarTools; }
         set { toolbarTools = value; }
      }

      /// <summary>
      /// Gets or sets the toolbar tool click handler.
      /// </summary>
      public ToolClickEventHandler ToolbarToolClickHandler
      {
         get { return toolbarToolClickHandler; }
         set { toolbarToolClickHandler = value; }
      }

      /// <summary>
      /// Gets or sets the toolbar tool right click handler.
      /// </summary>
      public ToolRightClickEventHandler ToolbarToolRightClickHandler
      {
         get { return toolbarToolRightClickHandler; }
         set { toolbarToolRightClickHandler = value; }
      }

      /// <summary>
      /// Gets or sets a value indicating whether is document realted.
      /// </summary>
      /// <value>
      ///   <c>true</c> if is document realted; otherwise, <c>false</c>.
      /// </value>
      public bool DocumentRelated
      {
         get { return isDocumentRelated; }
         set { isDocumentRelated = value; }
      }

      #endregion Properties
   }
}
