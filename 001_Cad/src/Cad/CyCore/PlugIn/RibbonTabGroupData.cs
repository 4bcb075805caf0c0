using System.Collections.Generic;
using System.Linq;
using Windows = System.Windows.Forms;
using Cad.MiveTro.PlugIn;


namespace Cad.CyCore.PlugIn
{
   /// <summary>
   /// Holds one ribbon tab with its id, caption, groups and the image list its tools use.
   /// </summary>
   public class RibbonTabData
   {
      #region Fields (4)

      private string ribbonId;
      private string ribbonText = string.Empty;
      private List<RibbonGroupData> ribbonGroups;
      /// <summary>
      /// Fixed at construction; there is no setter.
      /// </summary>
      private readonly Windows.ImageList toolsImageList;

      #endregion Fields

      #region Constructors (1)

      /// <summary>
      /// The guid string becomes RibbonId. Groups starts as an empty list.
      /// </summary>
      public RibbonTabData(string guid, Windows.ImageList toolsImageList)
      {
         ribbonId = guid;
         this.toolsImageList = toolsImageList;
         ribbonGroups = new List<RibbonGroupData>();
      }

      #endregion Constructors

      #region Properties (4)

      /// <summary>
      /// Gets or sets the ribbon id.
      /// </summary>
      public string RibbonId
      {
         get { return ribbonId; }
         set { ribbonId = value; }
      }

      /// <summary>
      /// Gets or sets the ribbon text.
      /// </summary>
      public string RibbonText
      {
         get { return ribbonText; }
         set { ribbonText = value; }
      }

      /// <summary>
      /// Gets or sets the ribbon groups.
      /// </summary>
      public List<RibbonGroupData> Groups
      {
         get { return ribbonGroups; }
         set { ribbonGroups = value; }
      }

      /// <summary>
      /// Returns the images list.
      /// </summary>
      public Windows.ImageList ToolsImageList
      {
         get { return toolsImageList; }
      }

      #endregion Properties
   }

   /// <summary>
   /// Holds one ribbon group. Its three entry lists start empty and DocumentRelated starts true.
   /// </summary>
   public class RibbonGroupData
   {
      #region Fields (6)

      private string groupId;
      private string groupText = string.Empty;
      private List<MenuEntry> menuEntries;
      private List<PlugInMenuEntry> pluginMenuEntries;
      private List<ToolsData> toolsDataList;
      private bool documentRelated;

      #endregion Fields

      #region Constructors (1)

      public RibbonGroupData(string id)
      {
         groupId = id;
         menuEntries = new List<MenuEntry>();
         pluginMenuEntries = new List<PlugInMenuEntry>();
         toolsDataList = new List<ToolsData>();
         documentRelated = true;
      }

      #endregion Constructors

      #region Properties (6)

      /// <summary>
      /// Gets or sets the group id.
      /// </summary>
      public string GroupId
      {
         get { return groupId; }
         set { groupId = value; }
      }

      /// <summary>
      /// Gets or sets the group text.
      /// </summary>
      public string GroupText
      {
         get { return groupText; }
         set { groupText = value; }
      }

      /// <summary>
      /// Gets or sets the menu entries.
      /// </summary>
      public List<MenuEntry> MenuEntries
      {
         get { return menuEntries; }
         set { menuEntries = value; }
      }

      /// <summary>
      /// Gets or sets the plugin menu entries.
      /// </summary>
      public List<PlugInMenuEntry> PluginMenuEntries
      {
         get { return pluginMenuEntries; }
         set { pluginMenuEntries = value; }
      }

      /// <summary>
      /// Gets or sets the tools data list.
      /// </summary>
      public List<ToolsData> ToolsDataList
      {
         get { return toolsDataList; }
         set { toolsDataList = value; }
      }

      /// <summary>
      /// Gets or sets a value indicating whether [document related].
      /// </summary>
      /// <value><c>true</c> if [document related]; otherwise, <c>false</c>.</value>
      public bool DocumentRelated
      {
         get { return documentRelated; }
         set { documentRelated = value; }
      }

      #endregion Properties
      #region Methods (2)

      /// <summary>
      /// Compares id with EntryID.ToString() by exact string equality. The first match wins among
      /// duplicates, and null is returned when none matches. This throws if MenuEntries was set to
      /// null.
      /// </summary>
      public MenuEntry FindMenuEntry(string id)
      {
         return menuEntries.FirstOrDefault(a => id == a.EntryID.ToString());
      }

      public PlugInMenuEntry FindPlugInMenuEntry(string id)
      {
         // Matches on Key by exact string equality. The first match wins, and null is returned
         // when none matches.
         return pluginMenuEntries.FirstOrDefault(a => id == a.Key);
      }

      #endregion Methods
   }
}
