using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Cad.CyGUI.Base
{
	/// <summary>
	/// A dialog form that edits one CyDialogData: it works on a copy and writes the copy back
	/// only when the user accepts.
	/// </summary>
	public class CyDialog : Form
	{
		/// <summary>Set while UpdateDialogData runs, so control events do not write back.</summary>
		protected bool updatingDialogData;
		private readonly DialogCreateFlags createFlags;
		private CyDialogData data;
		private bool initialized;
		private ToolTip toolTips;
		/// <summary>The control that gets the focus when the dialog shows.</summary>
		protected Control initiallyFocusedControl;

		public event CyInitDialogEventHandler InitDialog;
		public event CyFinishDialogEventHandler FinishingDialog;
		public event CyFinishDialogEventHandler FinishedDialog;
		/// <summary>Raised when the user changes a value in the dialog.</summary>
		public event EventHandler DialogChanged;

		public CyDialog()
			: this(DialogCreateFlags.OKCancel)
		{
		}

		public CyDialog(DialogCreateFlags createFlags)
		{
			this.createFlags = createFlags;
			ShowInTaskbar = false;
			MinimizeBox = false;
			MaximizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
		}

		/// <summary>The data the dialog edits (a copy while it is shown).</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CyDialogData Data
		{
			get { return data; }
		}

		/// <summary>The tool tips of the dialog's controls.</summary>
		public ToolTip ToolTips
		{
			get { return toolTips ?? (toolTips = new ToolTip()); }
		}

		/// <summary>Sets the data the dialog edits in place.</summary>
		public void SetDataReference(CyDialogData data)
		{
			this.data = data;
		}

		/// <summary>Shows the dialog on a copy of data; on OK the copy's values go back into data.</summary>
		public DialogResult ShowDialog(IWin32Window owner, CyDialogData data)
		{
			this.data = data != null ? (CyDialogData)data.Clone() : null;
			DialogResult result = owner != null ? ShowDialog(owner) : ShowDialog();
			if (result == DialogResult.OK && data != null)
			{
				data.CopyValuesFrom(this.data);
			}
			this.data = data;
			return result;
		}

		/// <summary>As ShowDialog(null, data).</summary>
		public DialogResult ShowDialog(CyDialogData data)
		{
			return ShowDialog(null, data);
		}

		/// <summary>Fills the controls from the data (false) or writes them to the data (true).</summary>
		protected virtual UpdateDialogDataResult UpdateDialogData(bool updateDialogData)
		{
			return UpdateDialogDataResult.None;
		}

		protected virtual void OnInitDialog(object sender, CyInitDialogEventArgs e)
		{
			InitDialog?.Invoke(sender, e);
		}

		protected virtual void OnFinishingDialog(object sender, CyFinishDialogEventArgs e)
		{
			FinishingDialog?.Invoke(sender, e);
		}

		protected virtual void OnFinishedDialog(object sender, CyFinishDialogEventArgs e)
		{
			FinishedDialog?.Invoke(sender, e);
		}

		/// <summary>Called by the dialog's controls when the user changes a value.</summary>
		protected virtual void OnDialogChanged(object sender, EventArgs e)
		{
			if (!updatingDialogData)
			{
				DialogChanged?.Invoke(this, e ?? EventArgs.Empty);
			}
		}

		/// <summary>Called by the dialog's controls while the user is changing a value.</summary>
		protected virtual void OnDialogChanging(object sender, EventArgs e)
		{
			OnDialogChanged(sender, e);
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			initiallyFocusedControl?.Focus();
		}

		protected override void OnLoad(EventArgs e)
		{
			if (!initialized)
			{
				initialized = true;
				if (AcceptButton == null && CancelButton == null && (createFlags & DialogCreateFlags.PreventValidation) == 0)
				{
					Control bar = CreateButtonBar(this, createFlags, SaveDefaults);
					ClientSize = new System.Drawing.Size(ClientSize.Width, ClientSize.Height + bar.Height);
					Controls.Add(bar);
				}
			}
			OnInitDialog(this, new CyInitDialogEventArgs(data));
			UpdateDialogData(false);
			base.OnLoad(e);
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			base.OnFormClosing(e);
			if (e.Cancel)
			{
				return;
			}
			if (DialogResult == DialogResult.OK)
			{
				UpdateDialogData(true);
			}
			CyFinishDialogEventArgs finishing = new CyFinishDialogEventArgs(DialogResult);
			if (data != null)
			{
				data.Validated = true;
			}
			OnFinishingDialog(this, finishing);
			e.Cancel = finishing.Cancel || (DialogResult == DialogResult.OK && data != null && !data.Validated);
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			base.OnFormClosed(e);
			toolTips?.Dispose();
			toolTips = null;
			OnFinishedDialog(this, new CyFinishDialogEventArgs(DialogResult));
		}

		/// <summary>Builds the bottom bar with the buttons the flags ask for.</summary>
		internal static Control CreateButtonBar(Form form, DialogCreateFlags flags, Action saveDefaults)
		{
			FlowLayoutPanel bar = new FlowLayoutPanel
			{
				Dock = DockStyle.Bottom,
				FlowDirection = FlowDirection.RightToLeft,
				Height = 36,
				Padding = new Padding(4)
			};
			bool ok = (flags & DialogCreateFlags.OkButton) != 0 || (flags & (DialogCreateFlags.CancelButton | DialogCreateFlags.IncludeApply)) == 0;
			if ((flags & DialogCreateFlags.HelpButton) != 0)
			{
				form.HelpButton = true;
			}
			if ((flags & (DialogCreateFlags.CancelButton | DialogCreateFlags.IncludeApply)) != 0 || ok)
			{
				Button cancel = new Button { Text = ResourceHelper.GetString("strCancel"), DialogResult = DialogResult.Cancel };
				bar.Controls.Add(cancel);
				form.CancelButton = cancel;
			}
			if (ok || (flags & DialogCreateFlags.IncludeApply) != 0)
			{
				Button accept = new Button { Text = ResourceHelper.GetString("strOK"), DialogResult = DialogResult.OK };
				bar.Controls.Add(accept);
				form.AcceptButton = accept;
			}
			if ((flags & DialogCreateFlags.Defaults) != 0)
			{
				Button defaults = new Button { Text = ResourceHelper.GetString("strSaveAsDefaults"), AutoSize = true };
				defaults.Click += delegate { saveDefaults(); };
				bar.Controls.Add(defaults);
			}
			return bar;
		}

		/// <summary>Writes the controls to the data and stores its values as its defaults.</summary>
		private void SaveDefaults()
		{
			UpdateDialogData(true);
			if (data is ICyDialogDefaultsProvider provider)
			{
				CyDialogDefaultsEventArgs args = new CyDialogDefaultsEventArgs(data);
				if (provider.WriteDefaults(args))
				{
					data.RaiseWrittenDefaults(args);
				}
			}
		}
	}
}
