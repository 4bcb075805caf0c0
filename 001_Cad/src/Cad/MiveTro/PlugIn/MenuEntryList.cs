using System.Collections.Generic;

namespace Cad.MiveTro.PlugIn
{
    /// <summary>
    /// Collection of MenuEntries
    /// </summary>
    public class MenuEntryList : List<MenuEntry>
    {
        /// <summary>
        /// Initializes a new instance of the MenuEntryList class.
        /// </summary>
        public MenuEntryList()
        {
        }
    }
}	
