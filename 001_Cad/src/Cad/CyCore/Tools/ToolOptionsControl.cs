/*
 * A base user control for a tool's options panel. It holds the owning tool and an optional flag,
 * both fixed at construction; the parameterless constructor leaves the tool null. Modal, FocusMe
 * and the empty virtual SetFocus and ParentClosing are left for subclasses and hosts to use.
 */
namespace Cad.CyCore.Tools {
	using System;
	using System.Windows.Forms;
	using Cad.CyUtil;

	public class ToolOptionsControl : UserControl {
		private readonly Tool parentTool;
		private readonly bool optionalControl;

		public ToolOptionsControl() : this(null, false) {
		}
		public ToolOptionsControl(Tool parentTool) : this(parentTool, false) { }
		public ToolOptionsControl(Tool parentTool, bool optionalControl) {
			this.parentTool = parentTool;
			this.optionalControl = optionalControl;
		}

		public Tool ParentTool { get { return this.parentTool; } }
		public bool OptionalControl { get { return this.optionalControl; } }

		#region Component Designer generated code
		private void InitializeComponent() {
			this.SuspendLayout();
			// 
			// ToolOptionsControl
			// 
			this.Name = "ToolOptionsControl";
			this.ResumeLayout(false);
		}
		#endregion
		public bool Modal { get; set; }
		/// <summary>
		/// Defaults to true until a host or subclass clears it.
		/// </summary>
		protected bool focusMe = true;
		public bool FocusMe { get { return this.focusMe; } set { this.focusMe = value; } }
		public virtual void SetFocus() { }
		public virtual void ParentClosing(FormClosingEventArgs e) {
		}

		protected override void OnGotFocus(EventArgs e) {
			base.OnGotFocus(e);
		}
	}
}
