using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Cad.CyUtil;
using Cad.CyUtil.IO;

namespace Cad.CyGUI.Controls
{
	/// <summary>The parts of the catalog: its folders and the file type each holds.</summary>
	public enum CatalogCategoryType
	{
		Material, Object
	}

	/// <summary>A file of the catalog in a CatalogCategoryListView.</summary>
	public class CatalogListViewItem : ListViewItem
	{
		public CatalogListViewItem(string fileName)
			: base(Path.GetFileNameWithoutExtension(fileName))
		{
			FileName = fileName;
		}

		/// <summary>The full path of the file.</summary>
		public string FileName { get; }
	}

	/// <summary>
	/// Lists the files of a catalog folder that the loaders of its category can read.
	/// </summary>
	public class CatalogCategoryListView : ListView
	{
		private CatalogCategoryType category;
		private string folder;

		public CatalogCategoryListView()
		{
			View = View.List;
			MultiSelect = false;
		}

		/// <summary>The category; its folder in the catalog is listed unless SetDir chose another.</summary>
		public CatalogCategoryType Category
		{
			get { return category; }
			set
			{
				category = value;
				Fill();
			}
		}

		/// <summary>A file name pattern (e.g. "*.cyo") the files must match as well, or null.</summary>
		public string DisplayFilter { get; set; }

		/// <summary>Lists the given folder instead of the category's catalog folder.</summary>
		public void SetDir(string folder)
		{
			this.folder = folder;
			Fill();
		}

		private void Fill()
		{
			Items.Clear();
			string dir = folder ?? Path.Combine(GlobalConfig.CatalogPath, category.ToString());
			if (!Directory.Exists(dir))
			{
				return;
			}
			IORegister register = IOManager.IORegistry[category == CatalogCategoryType.Material ? CyFileType.Material : CyFileType.Object3d];
			foreach (string file in Directory.GetFiles(dir, string.IsNullOrEmpty(DisplayFilter) ? "*" : DisplayFilter).OrderBy(f => f))
			{
				if (register.Loaders.Count == 0 || register.IsSupportedFileType(file))
				{
					Items.Add(new CatalogListViewItem(file));
				}
			}
		}
	}

	/// <summary>Raised when the user chose another file.</summary>
	public class FileChangedEventArgs : EventArgs
	{
		public FileChangedEventArgs(string file, bool useObjectSize)
		{
			File = file;
			UseObjectSize = useObjectSize;
		}

		public string File { get; }

		/// <summary>Whether the user asked to take the size of the chosen object.</summary>
		public bool UseObjectSize { get; }
	}

	/// <summary>
	/// A button that shows the chosen catalog file and drops down the catalog list to choose another.
	/// </summary>
	public class CatalogFileSelector : DropDownSplitButton
	{
		private readonly CatalogCategoryListView list = new CatalogCategoryListView { Dock = DockStyle.Fill };
		private readonly CheckBox chkUseObjectSize = new CheckBox { Dock = DockStyle.Bottom, Visible = false, Text = ResourceHelper.GetString("strUseObjectSize") };
		private string file;

		/// <summary>Raised when the user chose another file.</summary>
		public event EventHandler<FileChangedEventArgs> FileChanged;

		public CatalogFileSelector()
		{
			Panel panel = new Panel { Size = new System.Drawing.Size(240, 220) };
			panel.Controls.Add(list);
			panel.Controls.Add(chkUseObjectSize);
			controlContainer = new DropDownControlContainer(panel);
			list.DoubleClick += delegate { Choose(); };
			list.KeyDown += (s, e) =>
			{
				if (e.KeyCode == Keys.Enter)
				{
					Choose();
				}
			};
		}

		public CatalogCategoryType Category
		{
			get { return list.Category; }
			set { list.Category = value; }
		}

		/// <summary>A file name pattern the listed files must match, or null for all.</summary>
		public string DisplayFilter
		{
			get { return list.DisplayFilter; }
			set { list.DisplayFilter = value; }
		}

		/// <summary>Whether the drop-down offers to take the size of the chosen object.</summary>
		[DefaultValue(false)]
		public bool AllowUseObjectSize
		{
			get { return chkUseObjectSize.Visible; }
			set { chkUseObjectSize.Visible = value; }
		}

		/// <summary>The chosen file.</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string File
		{
			get { return file; }
			set
			{
				file = value;
				Text = value != null ? Path.GetFileNameWithoutExtension(value) : string.Empty;
			}
		}

		/// <summary>Lists the files of folder in the drop-down.</summary>
		public void SetDir(string folder)
		{
			list.SetDir(folder);
		}

		private void Choose()
		{
			if (list.SelectedItems.Count > 0 && list.SelectedItems[0] is CatalogListViewItem item)
			{
				controlContainer.Close();
				File = item.FileName;
				FileChanged?.Invoke(this, new FileChangedEventArgs(item.FileName, AllowUseObjectSize && chkUseObjectSize.Checked));
			}
		}
	}
}
