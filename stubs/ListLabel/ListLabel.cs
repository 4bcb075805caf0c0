// Stands in for the combit.ListLabel21 report engine: binds data, keeps a field template and exports it as a report file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace combit.ListLabel21
{
	public enum LlLanguage
	{
		Default,
		German,
		English,
		Français
	}

	/// <summary>The kind of project; FileAlsoNew lets a missing project file start a new one.</summary>
	[Flags]
	public enum LlProject
	{
		List = 1,
		FileAlsoNew = 2
	}

	public enum LlPrintMode
	{
		Export
	}

	/// <summary>The box shown while printing; EmptyWait shows the wait cursor.</summary>
	public enum LlBoxType
	{
		None,
		EmptyWait
	}

	public enum LlExtensionType
	{
		Export
	}

	public enum LlPrintOptionString
	{
		Export,
		LlPrintOptionOutputFileName
	}

	/// <summary>AsVariables turns the fields of a bound master object into variables, its list into the rows.</summary>
	public enum LlAutoMasterMode
	{
		None,
		AsVariables
	}

	/// <summary>Tells of a template field that the data does not hold.</summary>
	public class ExpressionErrorEventArgs : EventArgs
	{
		public ExpressionErrorEventArgs(string errorText)
		{
			ErrorText = errorText;
		}

		public string ErrorText { get; }
	}

	/// <summary>Raised before each page, so variables can be set for it.</summary>
	public class AutoDefineNewPageEventArgs : EventArgs
	{
	}

	/// <summary>The output file could not be written.</summary>
	public class LL_CannotCreateTempFile_Exception : Exception
	{
		public LL_CannotCreateTempFile_Exception(string message, Exception inner) : base(message, inner)
		{
		}
	}

	/// <summary>The user cancelled the designer.</summary>
	public class LL_User_Aborted_Exception : Exception
	{
	}

	/// <summary>The engine's option strings and export parameters, by name.</summary>
	public class LlCore
	{
		internal readonly Dictionary<string, string> Options = new Dictionary<string, string>();

		public void LlXSetParameter(LlExtensionType type, string extension, string name, string value)
		{
			Options[name] = value;
		}

		public void LlPrintSetOptionString(LlPrintOptionString option, string value)
		{
			Options[option.ToString()] = value;
		}

		internal string Get(string name)
		{
			return Options.TryGetValue(name, out string value) ? value : null;
		}
	}

	/// <summary>Variables shown at the top of each page, by name.</summary>
	public class VariablesCollection : IEnumerable<KeyValuePair<string, object>>
	{
		private readonly Dictionary<string, object> values = new Dictionary<string, object>();
		private readonly List<string> order = new List<string>();

		/// <summary>Sets the variable; a name given again keeps its place and takes the new value.</summary>
		public void Add(string name, object value)
		{
			if (!values.ContainsKey(name))
				order.Add(name);
			values[name] = value;
		}

		public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
		{
			return order.Select(n => new KeyValuePair<string, object>(n, values[n])).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	/// <summary>
	/// The report engine: SetDataBinding gives the rows, a project file lists the fields to print
	/// (one name a line, all fields for a new project), Print exports them in the chosen format and
	/// Design lets the user choose the fields.
	/// </summary>
	public class ListLabel
	{
		private List<string> fields = new List<string>();
		private List<object[]> rows = new List<object[]>();

		public event EventHandler DefinePrintOptions;
		public event EventHandler<ExpressionErrorEventArgs> ExpressionError;
		public event EventHandler<AutoDefineNewPageEventArgs> AutoDefineNewPage;

		public LlCore Core { get; } = new LlCore();
		public VariablesCollection Variables { get; } = new VariablesCollection();
		public LlLanguage Language { get; set; }
		public string LicensingInfo { get; set; }
		public bool AdvancedDataBinding { get; set; }
		public bool LegacyEnumBinding { get; set; }
		public LlAutoMasterMode AutoMasterMode { get; set; }

		/// <summary>The project file the designer saves to when it is given none.</summary>
		public string AutoProjectFile { get; set; }

		/// <summary>
		/// Takes the rows from a DataTable, from the items of a list (their properties are the fields),
		/// or from one object; with AsVariables an object's plain properties become variables and its
		/// first list gives the rows.
		/// </summary>
		public void SetDataBinding(object dataSource, string dataMember)
		{
			fields = new List<string>();
			rows = new List<object[]>();
			if (dataSource is DataTable table)
			{
				fields.AddRange(table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
				rows.AddRange(table.Rows.Cast<DataRow>().Select(r => r.ItemArray));
			}
			else if (dataSource is IEnumerable list && !(dataSource is string))
				BindList(list);
			else if (AutoMasterMode == LlAutoMasterMode.AsVariables)
			{
				IEnumerable child = null;
				foreach (PropertyDescriptor p in TypeDescriptor.GetProperties(dataSource))
				{
					object value = p.GetValue(dataSource);
					if (value is IEnumerable e && !(value is string))
						child = child ?? e;
					else
						Variables.Add(p.Name, value);
				}
				if (child != null)
					BindList(child);
			}
			else
			{
				PropertyDescriptorCollection props = TypeDescriptor.GetProperties(dataSource);
				fields.AddRange(props.Cast<PropertyDescriptor>().Select(p => p.Name));
				rows.Add(props.Cast<PropertyDescriptor>().Select(p => p.GetValue(dataSource)).ToArray());
			}
		}

		private void BindList(IEnumerable list)
		{
			foreach (object item in list)
			{
				PropertyDescriptorCollection props = TypeDescriptor.GetProperties(item);
				if (fields.Count == 0)
					fields.AddRange(props.Cast<PropertyDescriptor>().Select(p => p.Name));
				rows.Add(fields.Select(f => props[f]?.GetValue(item)).ToArray());
			}
		}

		/// <summary>
		/// Exports the rows with the project's fields into the file and format set in Core during
		/// DefinePrintOptions. A file that cannot be written gives LL_CannotCreateTempFile_Exception.
		/// </summary>
		public void Print(int userData, LlProject projectType, string projectFile, bool newProject, LlPrintMode printMode, LlBoxType boxType, IntPtr windowHandle, string title, bool showPrintOptions, string tempPath)
		{
			DefinePrintOptions?.Invoke(this, EventArgs.Empty);
			List<int> columns = ProjectFields(projectFile, IsNew(projectType, projectFile, newProject))
				.Select(f => fields.IndexOf(f)).ToList();
			string format = Core.Get(nameof(LlPrintOptionString.Export)) ?? "PDF";
			string file = Core.Get(nameof(LlPrintOptionString.LlPrintOptionOutputFileName));
			if (string.IsNullOrEmpty(file))
				file = Path.Combine(Core.Get("Export.Path") ?? Path.GetTempPath(), Core.Get("Export.File") is string name && name.Length > 0 ? name : "report." + format.ToLowerInvariant());
			ReportOutput report = new ReportOutput(Path.GetFileNameWithoutExtension(projectFile), columns.Select(i => fields[i]).ToArray(),
				rows.Select(r => columns.Select(i => r[i]).ToArray()).ToList(), () =>
				{
					AutoDefineNewPage?.Invoke(this, new AutoDefineNewPageEventArgs());
					return Variables.ToList();
				});
			try
			{
				if (boxType == LlBoxType.EmptyWait)
					Cursor.Current = Cursors.WaitCursor;
				using (FileStream stream = File.Create(file))
					report.Write(format, stream);
			}
			catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
			{
				throw new LL_CannotCreateTempFile_Exception(e.Message, e);
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
		}

		/// <summary>
		/// Lets the user tick the fields to print and saves them as the project file; cancelling
		/// gives LL_User_Aborted_Exception.
		/// </summary>
		public void Design(int userData, IntPtr parentHandle, string title, LlProject projectType, string projectFile, bool newProject)
		{
			string file = string.IsNullOrEmpty(projectFile) ? AutoProjectFile : projectFile;
			List<string> chosen = ProjectFields(file, IsNew(projectType, file, newProject));
			using (Form form = new Form { Text = title.Length > 0 ? title : Path.GetFileName(file), Width = 320, Height = 400, StartPosition = FormStartPosition.CenterParent })
			{
				CheckedListBox list = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
				foreach (string f in fields)
					list.Items.Add(f, chosen.Contains(f));
				Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
				form.Controls.Add(list);
				form.Controls.Add(ok);
				form.AcceptButton = ok;
				if (form.ShowDialog() != DialogResult.OK)
					throw new LL_User_Aborted_Exception();
				Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
				File.WriteAllLines(file, list.CheckedItems.Cast<string>());
			}
		}

		/// <summary>A project is new when so asked, or when its file is missing and FileAlsoNew allows that.</summary>
		private static bool IsNew(LlProject projectType, string projectFile, bool newProject)
		{
			return newProject || (projectType & LlProject.FileAlsoNew) != 0 && !File.Exists(projectFile);
		}

		/// <summary>
		/// The fields a project prints: all bound fields for a new project, else the file's lines; a
		/// line naming no bound field is reported through ExpressionError and left out.
		/// </summary>
		private List<string> ProjectFields(string projectFile, bool newProject)
		{
			if (newProject)
				return new List<string>(fields);
			List<string> result = new List<string>();
			foreach (string line in File.ReadAllLines(projectFile).Select(l => l.Trim()).Where(l => l.Length > 0))
			{
				if (fields.Contains(line))
					result.Add(line);
				else
					ExpressionError?.Invoke(this, new ExpressionErrorEventArgs("Unknown field: " + line));
			}
			return result;
		}
	}
}
