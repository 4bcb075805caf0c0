/*
 * Hosts a tool's options control in a fixed dialog that appears without taking activation. When
 * the window closes, it walks its child controls and handles each options control that belongs to
 * a tool with a tool stack. For a required control, a user close finishes the tool as aborted and
 * pops it from the stack unless the tool answers GoOn. For an optional control, a user close
 * unchecks that tool type in the settings, and the tool's link to the control is cleared in either
 * case.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Cad.CyGUI.Base;

namespace Cad.CyCore.Tools
{
	/// <summary>
	/// Summary description for ToolOptionsWindow.
	/// </summary>
	public class ToolOptionsWindow : System.Windows.Forms.Form
	{
		/// <summary>
		/// Set only while the Closed handler walks its controls, so a nested close caused by Finish
		/// or Pop returns at once instead of handling the controls twice.
		/// </summary>
		private bool beingClosed;
		private ICyPersistFormProps formProps;	
		/// <summary>
		/// When false, the Closed handler neither finishes required tools nor changes settings;
		/// Escape sets it back to true.
		/// </summary>
		private bool userClosed = true;



		#region Constructor/Destructor

		public ToolOptionsWindow()
		{
			this.InitializeComponent();
			// Position persistence is set up with the MDI form's client rectangle passed along.
			this.formProps = new CyPersistFormProps(this, CyPersistFormProps.PersistType.PersistPos, null, Application.MDIForm.ClientRectangle, true, "ToolOptionsWindow");
		}

		#endregion

		public bool UserClosed { get { return userClosed; } set { userClosed = value; } }
		public bool BeingClosed { get { return beingClosed; } }

		private void ToolOptionsWindow_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape)
			{
				userClosed = true;
				Close();
			}
		}

		private void ToolOptionsWindow_Closed(object sender, System.EventArgs e)
		{
			if (beingClosed)
				return;
			beingClosed = true;
			foreach (object item in this.Controls)
			{
				ToolOptionsControl optionsControl = item as ToolOptionsControl;
				if (optionsControl != null && optionsControl.ParentTool != null)
				{
					ToolStack ts = optionsControl.ParentTool.Document.ToolStack;
					if (ts != null)
					{
						if (!optionsControl.OptionalControl)
						{
							if (userClosed)
							{
								// Finish(true) reports the tool as aborted; any result other than
								// GoOn ends the tool, so it is popped with that result.
								Tool.Result ret = optionsControl.ParentTool.Finish(true);
								if (ret != Tool.Result.GoOn)
									ts.Pop(ret);
							}
						}
						else
						{
							if (userClosed)
								Application.Settings.Tool.ToolsWithOptionsControl.SetCheckedState(optionsControl.ParentTool.GetType(), false);
							optionsControl.ParentTool.ToolOptionsControl = null;
						}
					}
				}
			}
			beingClosed = false;
		}

		private void ToolOptionsWindow_MouseLeave(object sender, System.EventArgs e)
		{
			// Hands focus back to the main MDI form as soon as the mouse leaves this window.
			Application.MDIForm.Focus();
		}

		protected override void OnShown(EventArgs e)
		{
			// Only the first hosted options control is looked at, and it is focused only when its
			// FocusMe asks for it.
			ToolOptionsControl control = Controls.OfType<ToolOptionsControl>().FirstOrDefault();
			if (control != null && control.FocusMe)
			{
				Focus();
				control.SetFocus();
			}
		}

		private void ToolOptionsWindow_FormClosing(Object sender, FormClosingEventArgs e)
		{
			// Lets the first hosted options control see the closing through e, including its
			// Cancel flag.
			ToolOptionsControl optionsControl = Controls.OfType<ToolOptionsControl>().FirstOrDefault();
			if (optionsControl != null)
				optionsControl.ParentClosing(e);
		}

		/// <summary>
		/// Opening the window does not activate it, so focus only moves here in OnShown when the
		/// control requests it.
		/// </summary>
		protected override bool ShowWithoutActivation
		{
			get
			{
				return true;
			}
		}

		#region Initialize Component
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ToolOptionsWindow));
			this.SuspendLayout();
			resources.ApplyResources(this, "$this");
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ToolOptionsWindow";
			this.ShowInTaskbar = false;
			this.Closed += new System.EventHandler(this.ToolOptionsWindow_Closed);
			this.FormClosing += ToolOptionsWindow_FormClosing;
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ToolOptionsWindow_KeyDown);
			this.MouseLeave += new System.EventHandler(this.ToolOptionsWindow_MouseLeave);
			this.ResumeLayout(false);
		}
		#endregion

	}
}
