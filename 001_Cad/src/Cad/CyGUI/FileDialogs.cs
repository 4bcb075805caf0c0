using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Cad.CyUtil.IO;

namespace Cad.CyGUI
{
	/// <summary>
	/// Base of the open and save dialogs for the program's file types: the filter lists the file
	/// types of the given loaders or writers, and the chosen filter picks the one that handles
	/// the chosen file.
	/// </summary>
	public abstract class CyFileDialog
	{
		private readonly List<KeyValuePair<FileTypeDescription, object>> types = new List<KeyValuePair<FileTypeDescription, object>>();

		protected CyFileDialog(CyFileType fileType, IEnumerable<object> handlers)
		{
			FileType = fileType;
			foreach (object handler in handlers)
			{
				FileTypeDescriptionList list = (handler as ILoader)?.SupportedFileTypes ?? (handler as IWriter)?.SupportedFileTypes;
				if (list != null)
				{
					foreach (FileTypeDescription d in list)
					{
						types.Add(new KeyValuePair<FileTypeDescription, object>(d, handler));
					}
				}
			}
		}

		/// <summary>The file type the dialog is for.</summary>
		public CyFileType FileType { get; }

		/// <summary>The file shown first.</summary>
		public string InitialFile { get; set; }

		/// <summary>The folder shown first when there is no initial file.</summary>
		public FileSystemFolder InitialFolder { get; set; }

		/// <summary>The category whose default folder is used when there is neither initial file nor folder.</summary>
		public IFileTypeCategory FileTypeCategory { get; set; }

		/// <summary>Index of the file type selected in the filter.</summary>
		public int SelectedFileTypeIndex { get; set; }

		/// <summary>The file the user chose.</summary>
		public string ChosenFile { get; private set; }

		/// <summary>The loader or writer of the chosen (before showing: the selected) file type.</summary>
		protected object ChosenHandler
		{
			get { return SelectedFileTypeIndex >= 0 && SelectedFileTypeIndex < types.Count ? types[SelectedFileTypeIndex].Value : null; }
		}

		/// <summary>The loader of the chosen file.</summary>
		public ILoader ChosenLoader
		{
			get { return ChosenHandler as ILoader; }
		}

		/// <summary>The writer of the chosen file.</summary>
		public IWriter ChosenWriter
		{
			get { return ChosenHandler as IWriter; }
		}

		protected abstract FileDialog CreateDialog();

		public DialogResult ShowDialog()
		{
			return ShowDialog(null);
		}

		public DialogResult ShowDialog(IWin32Window owner)
		{
			using (FileDialog dialog = CreateDialog())
			{
				dialog.Filter = string.Join("|", types.Select(t => t.Key.Description + "|" + string.Join(";", t.Key.Extensions.Select(e => "*" + e)))
					.Concat(new[] { ResourceHelper.GetString("strAllFiles") + "|*.*" }));
				dialog.FilterIndex = SelectedFileTypeIndex + 1;
				if (!string.IsNullOrEmpty(InitialFile))
				{
					dialog.FileName = Path.GetFileName(InitialFile);
					string folder = Path.GetDirectoryName(InitialFile);
					if (!string.IsNullOrEmpty(folder))
					{
						dialog.InitialDirectory = folder;
					}
				}
				else if (InitialFolder != null && InitialFolder.Exists)
				{
					dialog.InitialDirectory = InitialFolder.Path;
				}
				else if (FileTypeCategory != null && FileTypeCategory.DefaultPaths.Count > 0)
				{
					dialog.InitialDirectory = FileTypeCategory.DefaultPaths[0].Path;
				}
				DialogResult result = owner != null ? dialog.ShowDialog(owner) : dialog.ShowDialog();
				if (result == DialogResult.OK)
				{
					ChosenFile = dialog.FileName;
					int index = dialog.FilterIndex - 1;
					if (index >= types.Count || !types[index].Key.Matches(ChosenFile))
					{
						index = types.FindIndex(t => t.Key.Matches(ChosenFile));
					}
					SelectedFileTypeIndex = index;
				}
				return result;
			}
		}
	}

	/// <summary>Lets the user choose a file to open.</summary>
	public class CyOpenFileDialog : CyFileDialog
	{
		public CyOpenFileDialog(CyFileType fileType)
			: this(fileType, IOManager.IORegistry[fileType].Loaders)
		{
		}

		public CyOpenFileDialog(CyFileType fileType, IEnumerable<ILoader> loaders)
			: base(fileType, loaders.Cast<object>())
		{
		}

		protected override FileDialog CreateDialog()
		{
			return new OpenFileDialog { CheckFileExists = true };
		}
	}

	/// <summary>Lets the user choose a file to save to.</summary>
	public class CySaveFileDialog : CyFileDialog
	{
		public CySaveFileDialog(CyFileType fileType)
			: this(fileType, IOManager.IORegistry[fileType].Writers)
		{
		}

		public CySaveFileDialog(CyFileType fileType, IEnumerable<IWriter> writers)
			: base(fileType, writers.Cast<object>())
		{
		}

		protected override FileDialog CreateDialog()
		{
			return new SaveFileDialog { OverwritePrompt = true, AddExtension = true };
		}
	}
}
