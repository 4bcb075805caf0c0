using Cad.CyUtil;
using Cad.CyUtil.Attributes;
using Cad.CyUtil.Serialization;
using Cad.CyGUI.Base;
using Cad.CyGUI.Drawing;

namespace Cad.CyCore.Hatchures
{
    /// <summary>
    /// Specifies a HatchFillPropertiesDialog.<BR/>
	/// (Spezifiziert einen HatchFillPropertiesDialog.)
    /// </summary>
    public class HatchFillPropertiesDialog : CyDialog
    {
        /// <summary>
        /// Initializes a new instance of the HatchFillPropertiesDialog class.<BR/>
        /// (Initialisiert eine Instanz der HatchFillPropertiesDialog-Klasse)
        /// </summary>
        public HatchFillPropertiesDialog()
         {
         }
    }

    /// <summary>
    /// HatchFillPropertiesPage, based upon CyUserDialogPage.<BR/>
    /// (HatchFillPropertiesPage, basierend auf CyUserDialogPage)
    /// </summary>
    public class HatchFillPropertiesPage : CyUserDialogPage
    {
        /// <summary>
        /// Initializes a new instance of the HatchFillPropertiesPage class.<BR/>
        /// (Initialisiert eine Instanz der HatchFillPropertiesPage-Klasse)
        /// </summary>
        public HatchFillPropertiesPage()
        {
        }
    }
}
