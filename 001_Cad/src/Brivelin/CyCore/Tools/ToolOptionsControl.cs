using System.Windows.Forms;

namespace Brivelin.CyCore.Tools
{
    /// <summary>
    /// Baseclass for dialogs to change tool parameters like move paramerers
    /// </summary>
    public class ToolOptionsControl : UserControl
    {
        #region Members
        /// <summary>
        /// The tool hosing the options control dialog
        /// </summary>
        private readonly Tool parentTool;

        /// <summary>
        /// Optional control
        /// </summary>
        private readonly bool optionalControl;        
        #endregion

        #region Constructors & Destructor
        /// <summary>
        /// Constructor
        /// </summary>
        public ToolOptionsControl() : this(null, false)
        {}
        
        /// <summary>
        /// Constructor to initialize the perivate parentTool member
        /// </summary>
        /// <param name="parentTool">The tool hosing the otpions control dialog</param>
        public ToolOptionsControl(Tool parentTool) : this(parentTool, false)
        {}
        
        /// <summary>
        /// Constructor to initialize both private members
        /// </summary>
        /// <param name="parentTool">The tool hosing the otpions control dialog</param>
        public ToolOptionsControl(Tool parentTool, bool optionalControl)
        {
            // parentTool may be null when the parameterless constructor is used. The close handler
            // then skips this control.
            this.parentTool = parentTool;
            this.optionalControl = optionalControl;
        }
        #endregion
        
        #region Properties
        /// <summary>
        /// Get the tool hosting this options control
        /// </summary>
        public Tool ParentTool
        {
            get
            {
                return this.parentTool;
            }
        }

        /// <summary>
        /// Indicated if the option control is optional
        /// </summary>
        public bool OptionalControl
        {
            get
            {
                return this.optionalControl;
            }
        }
        #endregion
    }
}
