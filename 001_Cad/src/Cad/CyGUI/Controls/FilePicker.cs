using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Cad.CyUtil.IO;

namespace Cad.CyGUI.Controls
{
	/// <summary>
	/// A path box with a button that lets the user choose a file of the given type; the path is
	/// kept relative to the type's default folders when it lies in one of them.
	/// </summary>
	[DefaultEvent("PathChanged")]
	public class FilePicker : UserControl
	{
		private readonly TextBox txtPath = new TextBox { Dock = DockStyle.Fill };
		private readonly Button btnBrowse = new Button { Dock = DockStyle.Right, Width = 26, Text = "..." };

		/// <summary>Raised when the path changes.</summary>
		public event EventHandler PathChanged;

		public FilePicker()
		{
			Controls.Add(txtPath);
			Controls.Add(btnBrowse);
			Height = txtPath.PreferredHeight;
			UseRelativePath = true;
			txtPath.TextChanged += delegate { PathChanged?.Invoke(this, EventArgs.Empty); };
			btnBrowse.Click += OnBrowse;
		}

		/// <summary>The file type offered in the file dialog.</summary>
		[DefaultValue(CyFileType.Undefined)]
		public CyFileType FileType { get; set; }

		/// <summary>Whether a chosen path in a default folder of the type is stored relative to it.</summary>
		[DefaultValue(true)]
		public bool UseRelativePath { get; set; }

		/// <summary>Whether the file dialog asks for a file to save instead of one to open.</summary>
		[DefaultValue(false)]
		public bool UseSaveFileDialog { get; set; }

		/// <summary>The chosen path.</summary>
		[DefaultValue("")]
		public string Path
		{
			get { return txtPath.Text; }
			set { txtPath.Text = value ?? string.Empty; }
		}

		private void OnBrowse(object sender, EventArgs e)
		{
			PathList defaults = IOManager.IORegistry[FileType].DefaultPaths;
			CyFileDialog dialog = UseSaveFileDialog ? (CyFileDialog)new CySaveFileDialog(FileType) : new CyOpenFileDialog(FileType);
			dialog.InitialFile = Path.Length > 0 ? defaults.GetAbsolutePath(Path) : null;
			if (dialog.ShowDialog(FindForm()) == DialogResult.OK)
			{
				string relative = UseRelativePath ? defaults.GetRelativePath(dialog.ChosenFile) : null;
				Path = relative ?? dialog.ChosenFile;
			}
		}
	}
}
