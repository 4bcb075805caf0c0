using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Cad.CyGUI.Base
{
	/// <summary>
	/// A dialog that shows the pages an object's data bring, each on a copy of the data, and
	/// applies the copies to the object when the user accepts.
	/// </summary>
	public class CyPageDialog : Form
	{
		private readonly Panel pagePanel = new Panel();
		private readonly CyDialogPageContainer pageContainer = new CyDialogPageContainer();
		private readonly List<CyDialogPage> pages = new List<CyDialogPage>();
		private CyDialogPage currentPage;
		private CyInitDialogEventArgs initArgs;
		private readonly ArrayList allData = new ArrayList();
		private readonly Control presetButton;

		public event CyFinishDialogEventHandler FinishingDialog;
		public event CyFinishDialogEventHandler FinishedDialog;

		public CyPageDialog(DialogCreateFlags createFlags)
		{
			Text = string.Empty;
			ShowInTaskbar = false;
			MinimizeBox = false;
			MaximizeBox = (createFlags & DialogCreateFlags.MaximizeButton) != 0;
			FormBorderStyle = (createFlags & DialogCreateFlags.Resizable) != 0 ? FormBorderStyle.Sizable : FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(600, 420);
			pagePanel.Dock = DockStyle.Fill;
			pagePanel.AutoScroll = true;
			Controls.Add(pagePanel);
			Controls.Add(CreateNavigation());
			Control bar = CyDialog.CreateButtonBar(this, createFlags | DialogCreateFlags.OKCancel, SaveDefaults);
			Button presets = new Button { Text = ResourceHelper.GetString("strPresets"), AutoSize = true, Visible = false };
			presets.Click += delegate { ShowPresetMenu(presets); };
			bar.Controls.Add(presets);
			presetButton = presets;
			Controls.Add(bar);
		}

		/// <summary>Offers reset, load and save for the data of the page on display.</summary>
		private void ShowPresetMenu(Control button)
		{
			ICyDialogPresetProvider provider = currentPage?.Data as ICyDialogPresetProvider;
			if (provider == null)
			{
				return;
			}
			ContextMenuStrip menu = new ContextMenuStrip();
			menu.Items.Add(ResourceHelper.GetString("strPresetReset"), null, delegate { provider.InitPresetData(); });
			menu.Items.Add(ResourceHelper.GetString("strPresetLoad"), null, delegate { provider.LoadPresetData(); });
			menu.Items.Add(ResourceHelper.GetString("strPresetSave"), null, delegate
			{
				currentPage.DoUpdateDialogData(true);
				provider.SavePresetData();
			});
			menu.Show(button, new Point(0, button.Height));
		}

		/// <summary>Writes the pages back and stores each data's values as its defaults.</summary>
		private void SaveDefaults()
		{
			foreach (CyDialogPage page in pages)
			{
				if (!page.IsPreInitialized)
				{
					page.DoUpdateDialogData(true);
				}
			}
			foreach (object item in allData)
			{
				if (item is CyDialogData data && item is ICyDialogDefaultsProvider provider)
				{
					CyDialogDefaultsEventArgs args = new CyDialogDefaultsEventArgs(data);
					if (provider.WriteDefaults(args))
					{
						data.RaiseWrittenDefaults(args);
					}
				}
			}
		}

		/// <summary>A title that replaces the one the objects set.</summary>
		public string CustomizedDialogTitle { get; set; }

		/// <summary>Index of the page shown first.</summary>
		public int StartPageIndex { get; set; }

		/// <summary>How the data events reach the pages: but for None, a page that reports a change is written back to its data at once, so its dependent controls follow. A dialog that wants none sets None.</summary>
		public PageEventHandlingType DataEventHandling { get; set; } = PageEventHandlingType.All;

		/// <summary>How the defaults events reach the pages.</summary>
		public PageEventHandlingType DefaultsEventHandling { get; set; }

		/// <summary>How the preview events reach the pages.</summary>
		public PageEventHandlingType PreviewEventHandling { get; set; }

		/// <summary>The pages of the dialog.</summary>
		public CyDialogPageContainer PageContainer
		{
			get { return pageContainer; }
		}

		/// <summary>The pages in the order they are shown.</summary>
		public IList<CyDialogPage> Pages
		{
			get { return pages; }
		}

		/// <summary>The page on display.</summary>
		public CyDialogPage CurrentPage
		{
			get { return currentPage; }
		}

		/// <summary>Builds the control that lets the user pick a page.</summary>
		protected virtual Control CreateNavigation()
		{
			return new Panel { Dock = DockStyle.Left, Width = 0 };
		}

		/// <summary>Fills the navigation with the pages once they are known.</summary>
		protected virtual void FillNavigation(CyDialogPageContainer container)
		{
		}

		/// <summary>Shows the page of the node.</summary>
		protected void SelectPage(CyDialogPage page)
		{
			if (page == null || page == currentPage)
			{
				return;
			}
			if (page.IsPreInitialized)
			{
				page.PostInitialize();
				page.RaiseInit(this, initArgs);
				page.DoUpdateDialogData(false);
			}
			pagePanel.Controls.Clear();
			page.Dock = DockStyle.Fill;
			pagePanel.Controls.Add(page);
			currentPage = page;
			presetButton.Visible = page.Data is ICyDialogPresetProvider;
		}

		public DialogResult ShowDialog(IWin32Window owner, ICyDialogObject dialogObject)
		{
			return ShowDialog(owner, dialogObject, null);
		}

		/// <summary>
		/// Shows the pages of the data of dialogObject and of each dialog object in fellowObjects;
		/// on OK writes every page back and applies the data to their objects, on cancel leaves
		/// the objects as they were.
		/// </summary>
		public DialogResult ShowDialog(IWin32Window owner, ICyDialogObject dialogObject, IList fellowObjects)
		{
			List<ICyDialogObject> objects = new List<ICyDialogObject>();
			if (dialogObject != null)
			{
				objects.Add(dialogObject);
			}
			if (fellowObjects != null)
			{
				foreach (object o in fellowObjects)
				{
					if (o is ICyDialogObject d && !objects.Contains(d))
					{
						objects.Add(d);
					}
				}
			}
			List<IList> dataLists = new List<IList>();
			foreach (ICyDialogObject o in objects)
			{
				IList data = o.PreparePageDialog(new CyDialogPageArgs(this, pageContainer)) ?? new ArrayList();
				dataLists.Add(data);
				allData.AddRange(data);
			}
			foreach (object item in allData)
			{
				if (item is CyDialogData d)
				{
					d.DialogDataObjects = allData;
				}
			}
			if (CustomizedDialogTitle != null)
			{
				Text = CustomizedDialogTitle;
			}
			foreach (CyPageNode node in pageContainer.PageNodes.AllNodes())
			{
				if (node.Page != null)
				{
					pages.Add(node.Page);
				}
			}
			initArgs = new CyInitDialogEventArgs(allData);
			foreach (CyDialogPage page in pages)
			{
				page.DialogPageChanged += OnDialogPageChanged;
				if (!page.IsPreInitialized)
				{
					page.RaiseInit(this, initArgs);
					page.DoUpdateDialogData(false);
				}
			}
			FillNavigation(pageContainer);
			if (pages.Count > 0)
			{
				SelectPage(pages[StartPageIndex >= 0 && StartPageIndex < pages.Count ? StartPageIndex : 0]);
			}
			DialogResult result = owner != null ? ShowDialog(owner) : ShowDialog();
			if (result == DialogResult.OK)
			{
				CyDialogChangeEventArgs change = new CyDialogChangeEventArgs(DialogChangeReason.PropData, EventArgs.Empty);
				for (int i = 0; i < objects.Count; i++)
				{
					ICyDialogService service = objects[i] as ICyDialogService;
					bool initialized = service != null && service.InitializeUpdate();
					bool applied = objects[i].ApplyDataToObject(dataLists[i], change);
					service?.FinalizeUpdate(initialized);
					if (applied)
					{
						// The object's own data, which the program listens on, not the dialog's copies.
						foreach (object item in objects[i].GetDataFromObject(false))
						{
							(item as CyDialogData)?.OnAppliedToObject(new CyUpdateDialogEventArgs((CyDialogData)item));
						}
					}
				}
			}
			CyFinishDialogEventArgs finished = new CyFinishDialogEventArgs(result);
			foreach (CyDialogPage page in pages)
			{
				page.RaiseFinished(this, finished);
			}
			FinishedDialog?.Invoke(this, finished);
			return result;
		}

		private void OnDialogPageChanged(object sender, EventArgs e)
		{
			CyDialogPage page = (CyDialogPage)sender;
			if (DataEventHandling != PageEventHandlingType.None && DataEventHandling != PageEventHandlingType.none && !page.IsPreInitialized)
			{
				page.DoUpdateDialogData(true);
			}
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			base.OnFormClosing(e);
			if (e.Cancel)
			{
				return;
			}
			CyFinishDialogEventArgs finishing = new CyFinishDialogEventArgs(DialogResult);
			foreach (CyDialogPage page in pages)
			{
				if (page.Data != null)
				{
					page.Data.Validated = true;
				}
			}
			if (DialogResult == DialogResult.OK)
			{
				foreach (CyDialogPage page in pages)
				{
					if (!page.IsPreInitialized)
					{
						page.DoUpdateDialogData(true);
					}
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

	/// <summary>
	/// A page dialog that lists its pages on the left.
	/// </summary>
	public class CyListDialog : CyPageDialog
	{
		private Panel navigation;

		public CyListDialog()
			: this(DialogCreateFlags.Default)
		{
		}

		public CyListDialog(DialogCreateFlags createFlags)
			: base(createFlags)
		{
		}

		protected override Control CreateNavigation()
		{
			navigation = new Panel { Dock = DockStyle.Left, Width = 150 };
			return navigation;
		}

		/// <summary>Lists the pages; once a page has set IsChecked, each page has a check box, which sets IsChecked of a page that set it.</summary>
		protected override void FillNavigation(CyDialogPageContainer container)
		{
			CheckedListBox checkList = Pages.Any(p => p.IsCheckable) ? new CheckedListBox() : null;
			ListBox list = checkList ?? new ListBox();
			list.Dock = DockStyle.Fill;
			list.IntegralHeight = false;
			list.FormattingEnabled = true;
			list.SelectedIndexChanged += delegate { SelectPage(list.SelectedItem as CyDialogPage); };
			list.Format += delegate(object s, ListControlConvertEventArgs e) { e.Value = ((CyDialogPage)e.ListItem).Text; };
			foreach (CyDialogPage page in Pages)
			{
				int index = list.Items.Add(page);
				checkList?.SetItemChecked(index, page.IsChecked);
			}
			if (checkList != null)
			{
				checkList.ItemCheck += delegate(object s, ItemCheckEventArgs e)
				{
					CyDialogPage page = (CyDialogPage)checkList.Items[e.Index];
					if (page.IsCheckable)
					{
						page.IsChecked = e.NewValue == CheckState.Checked;
					}
					else
					{
						e.NewValue = e.CurrentValue;
					}
				};
			}
			navigation.Controls.Add(list);
			navigation.Visible = Pages.Count > 1;
		}
	}

	/// <summary>
	/// A page dialog that shows its pages as a tree on the left.
	/// </summary>
	public class CyTreeDialog : CyPageDialog
	{
		private TreeView tree;

		public CyTreeDialog()
			: this(DialogCreateFlags.Default)
		{
		}

		public CyTreeDialog(DialogCreateFlags createFlags)
			: base(createFlags)
		{
		}

		protected override Control CreateNavigation()
		{
			tree = new TreeView { Dock = DockStyle.Left, Width = 180, HideSelection = false };
			tree.AfterSelect += delegate(object s, TreeViewEventArgs e) { SelectPage(e.Node.Tag as CyDialogPage); };
			return tree;
		}

		protected override void FillNavigation(CyDialogPageContainer container)
		{
			Fill(tree.Nodes, container.PageNodes);
			tree.ExpandAll();
		}

		private static void Fill(TreeNodeCollection nodes, CyPageNodeCollection pageNodes)
		{
			foreach (CyPageNode node in pageNodes)
			{
				TreeNode treeNode = nodes.Add(node.Text);
				treeNode.Tag = node.Page;
				Fill(treeNode.Nodes, node.PageNodes);
			}
		}
	}
}
