using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Cad.CyGUI.Base
{
	/// <summary>
	/// A page of a wizard.
	/// </summary>
	public class CyWizardPage : CyUserDialogPage
	{
		/// <summary>Called by the page's controls when the user changes a value.</summary>
		protected virtual void OnWizardPageChanged(object sender, EventArgs e)
		{
			OnDialogPageChanged(sender, e);
		}
	}

	/// <summary>
	/// A dialog that leads through the pages of its data one after the other; it edits the data
	/// in place, writing each page back when the user leaves it forwards or finishes.
	/// </summary>
	public class CyWizard : Form
	{
		private readonly List<CyDialogPage> pages = new List<CyDialogPage>();
		private readonly Panel pagePanel = new Panel { Dock = DockStyle.Fill };
		private readonly Button back = new Button();
		private readonly Button next = new Button();
		private readonly Button finish = new Button();
		private int current = -1;

		public event CyFinishDialogEventHandler FinishingDialog;
		public event CyFinishDialogEventHandler FinishedDialog;

		public CyWizard()
		{
			ShowInTaskbar = false;
			MinimizeBox = false;
			MaximizeBox = false;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(500, 380);
			FlowLayoutPanel bar = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36, Padding = new Padding(4) };
			Button cancel = new Button { Text = ResourceHelper.GetString("strCancel"), DialogResult = DialogResult.Cancel };
			finish.Text = ResourceHelper.GetString("strFinish");
			next.Text = ResourceHelper.GetString("strNext");
			back.Text = ResourceHelper.GetString("strBack");
			finish.Click += delegate { DialogResult = DialogResult.OK; };
			next.Click += delegate { ShowPage(current + 1, true); };
			back.Click += delegate { ShowPage(current - 1, false); };
			bar.Controls.AddRange(new Control[] { cancel, finish, next, back });
			CancelButton = cancel;
			Controls.Add(pagePanel);
			Controls.Add(bar);
		}

		/// <summary>The pages in their order.</summary>
		public IList<CyDialogPage> Pages
		{
			get { return pages; }
		}

		/// <summary>The index of the page on display.</summary>
		public int CurrentPageIndex
		{
			get { return current; }
		}

		/// <summary>Adds a page at the end.</summary>
		public void AddWizardPage(CyDialogPage page)
		{
			pages.Add(page);
		}

		public DialogResult ShowDialog(IWin32Window owner, IList dataList)
		{
			return ShowDialog(owner, dataList, -1);
		}

		/// <summary>Shows the pages of the data, starting at startPage (-1 for the first).</summary>
		public DialogResult ShowDialog(IWin32Window owner, IList dataList, int startPage)
		{
			CyWizardPageArgs args = new CyWizardPageArgs(this);
			foreach (object data in dataList)
			{
				if (data is CyDialogData d)
				{
					d.DialogDataObjects = dataList;
				}
				(data as ICyWizardPageProvider)?.AddWizardPages(args);
			}
			CyInitDialogEventArgs init = new CyInitDialogEventArgs(dataList);
			foreach (CyDialogPage page in pages)
			{
				if (page.IsPreInitialized)
				{
					page.PostInitialize();
				}
				page.RaiseInit(this, init);
				page.DoUpdateDialogData(false);
			}
			ShowPage(startPage >= 0 && startPage < pages.Count ? startPage : 0, false);
			DialogResult result = owner != null ? ShowDialog(owner) : ShowDialog();
			CyFinishDialogEventArgs finished = new CyFinishDialogEventArgs(result);
			foreach (CyDialogPage page in pages)
			{
				page.RaiseFinished(this, finished);
			}
			FinishedDialog?.Invoke(this, finished);
			return result;
		}

		private void ShowPage(int index, bool forward)
		{
			if (index < 0 || index >= pages.Count)
			{
				return;
			}
			if (forward && current >= 0)
			{
				pages[current].DoUpdateDialogData(true);
				pages[index].DoUpdateDialogData(false);
			}
			current = index;
			// Every page stays on the wizard (its ParentForm is the wizard), only the current one shows.
			foreach (CyDialogPage page in pages)
			{
				page.Dock = DockStyle.Fill;
				page.Visible = page == pages[index];
				if (page.Parent != pagePanel)
				{
					pagePanel.Controls.Add(page);
				}
			}
			back.Enabled = index > 0;
			next.Enabled = index < pages.Count - 1;
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			base.OnFormClosing(e);
			if (e.Cancel)
			{
				return;
			}
			if (DialogResult == DialogResult.OK && current >= 0)
			{
				pages[current].DoUpdateDialogData(true);
			}
			CyFinishDialogEventArgs finishing = new CyFinishDialogEventArgs(DialogResult);
			foreach (CyDialogPage page in pages)
			{
				if (page.Data != null)
				{
					page.Data.Validated = true;
				}
			}
			foreach (CyDialogPage page in pages)
			{
				page.RaiseFinishing(this, finishing);
			}
			FinishingDialog?.Invoke(this, finishing);
			e.Cancel = finishing.Cancel || (DialogResult == DialogResult.OK && pages.Exists(p => p.Data != null && !p.Data.Validated));
		}
	}
}
