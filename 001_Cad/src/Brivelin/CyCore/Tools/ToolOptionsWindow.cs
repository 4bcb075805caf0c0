/*
 * Borderless tool window that hosts ToolOptionsControl instances and keeps its position through
 * CyPersistFormProps under the key "ToolOptionsWindow". It is shown without taking activation and
 * returns focus to the MDI form whenever the mouse leaves it. Closing it, by Escape or otherwise,
 * walks the hosted controls. A required control aborts its parent tool and pops it from the tool
 * stack unless the tool answers GoOn. An optional control is detached from its tool, and its
 * settings check is cleared when the user closed it.
 */
using System;
using System.Windows.Forms;
using Brivelin.CyGUI.Base;
using Brivelin.CyUtil;
using System.ComponentModel;

namespace Brivelin.CyCore.Tools
{
    /// <summary>
    /// Class to host a ToolOptionsControl
    /// </summary>
    public class ToolOptionsWindow : Form
    {
        #region Members
        /// <summary>
        /// Member for UserClosed property
        /// </summary>
        private bool userClosed = true;

        /// <summary>
        /// Member for BeingClosed property
        /// </summary>
        private bool beingClosed = false;

        /// <summary>
        /// Handles the persitence of a brivelin form
        /// </summary>
        private ICyPersistFormProps persistProps; 
        #endregion

        #region Constructors & Destructor

        /// <doc />
        public ToolOptionsWindow()
        {
            this.InitializeComponent();
            // Persisted bounds are taken relative to the MDI form's client rectangle.
            this.persistProps = new CyPersistFormProps(this, CyPersistFormProps.PersistType.FormProperties, null, 
                Application.MDIForm.ClientRectangle, true, "ToolOptionsWindow");
        }
        #endregion

        #region Events
        /// <summary>
        /// Set/get UserClosed used to make a difference between user closing and closing by setting optionControl to null
        /// </summary>
        public bool UserClosed
        {
            get
            {
                return this.userClosed;
            }
            set
            {
                // Set to false before closing the window from code, so the Closed handler neither
                // aborts the tool nor changes settings.
                this.userClosed = value;
            }
        }

        /// <summary>
        /// Indicated that the internal state of a nested ToolOptionsControl is finalized when the window is being closed
        /// </summary>
        public bool BeingClosed
        {
            get
            {
                return this.beingClosed;
            }
        }
        #endregion

        #region Overwrites
        /// <doc />
        /// Only overwrites the virtual os the overrided Win32 Form.ShowWithoutActivation property
        protected override bool ShowWithoutActivation
        {
            get
            {
                return true;
            }
        }
        #endregion

        #region Private methods
        private void ToolOptionsWindow_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                // Marks the close as a user close before Close raises the Closed handler.
                this.userClosed = true;
                this.Close();
            }
        }

        private void ToolOptionsWindow_Closed(object sender, EventArgs e)
        {
            // A nested close raised while the loop below runs returns at once.
            if (this.beingClosed)
                return;

            this.beingClosed = true;

            foreach (object obj in this.Controls)
            {
                ToolOptionsControl toolOptionsControl = obj as ToolOptionsControl;
                if (toolOptionsControl != null && toolOptionsControl.ParentTool != null)
                {
                    ToolStack toolStack = toolOptionsControl.ParentTool.Document.ToolStack;
                    if (toolStack != null)
                    {
                        if (!toolOptionsControl.OptionalControl)
                        {
                            if (this.userClosed)
                            {
                                // Finish(true) asks the tool to abort. GoOn means the tool keeps
                                // running, as when it only reset its points, so it stays on the
                                // stack.
                                Tool.Result result = toolOptionsControl.ParentTool.Finish(true);
                                if (result != Tool.Result.GoOn)
                                    toolStack.Pop(result);
                            }
                        }
                        else
                        {
                            // The preference is cleared only for a user close, so a close made by
                            // code keeps it.
                            if (this.userClosed)
                                Application.Settings.Tool.ToolsWithOptionsControl.SetCheckedState(toolOptionsControl.ParentTool.GetType(), false);
                            toolOptionsControl.ParentTool.optionsWindow = null;
                        }
                    }
                }
            }

            this.beingClosed = false;
        }

        private void ToolOptionsWindow_MouseLeave(object sender, EventArgs e)
        {
            MdiForm mdiForm = Application.MDIForm;
            // Keyboard focus goes back to the main form each time the mouse leaves this window.
            mdiForm.Focus();
        }
        #endregion

        #region Component Designer generated code
                          
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ToolOptionsWindow));
            this.SuspendLayout();
            resources.ApplyResources(this, "$this");
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.KeyPreview = true;
            this.Name = "ToolOptionsWindow";
            this.ShowInTaskbar = false;
            this.Closed += new System.EventHandler(this.ToolOptionsWindow_Closed);
            this.MouseLeave += new System.EventHandler(this.ToolOptionsWindow_MouseLeave);
            this.KeyDown += new KeyEventHandler(this.ToolOptionsWindow_KeyDown);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
