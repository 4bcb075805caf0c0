using Cad.CyGUI;
using System;
using System.Windows.Forms;

namespace Cad.CyCore
{
    /// <summary>
    /// Custom <see cref="ToolbarCreationData.customTasks"/>
    /// </summary>
    public class CustomTask
    {

        //++ struct definition
        private string text;
        /// <summary>
        /// A custom toolbar command made of display text, a click handler and a keyboard shortcut.
        /// </summary>
        private EventHandler onClick;
        private Shortcut shortcut;
        /// <summary>
        /// The button descriptor starts as null and is the only part that can be set after
        /// construction.
        /// </summary>
        private ButtonDescriptor buttonDescription;
        //-- struct deflinition

        //++ properties
        /// <summary>
        /// Gets text of the command
        /// </summary>
        public string Text
        {
            get { return this.text; }
        }
        /// <summary>
        /// Gets onClick-eventhandler (command)
        /// </summary>
        public EventHandler OnClick
        {
            get { return this.onClick; }
        }
        /// <summary>
        /// Gets assigned keyboard shortcut
        /// </summary>
        public Shortcut Shortcut
        {
            get { return this.shortcut; }
        }
        /// <summary>
        /// Gets and sets Button-Descriptor
        /// </summary>
        public ButtonDescriptor ButtonDescription
        {
            get { return this.buttonDescription; }
            set { this.buttonDescription = value; }
        }
        //-- properties

        #region constructor
        /// <summary>
        /// Creates a new CustomTask
        /// </summary>
        /// <param name="text">Text of the command (menu entry and display)</param>
        /// <param name="onClick">Event delegate</param>
        /// <param name="shortcut">Keyboard shortcut</param>
        public CustomTask(string text, EventHandler onClick, Shortcut shortcut)
        {
            // The text, handler and shortcut are stored exactly as passed and cannot be changed
            // afterwards; none is checked for null.
            this.text = text;
            this.onClick = onClick;
            this.shortcut = shortcut;
            this.buttonDescription = null;
        }
        #endregion
    }
}
