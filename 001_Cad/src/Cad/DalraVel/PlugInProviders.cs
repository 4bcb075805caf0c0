using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Cad.CyUtil.IO;
using Cad.CyCore.Collections;
using Cad.CyCore.PlugIn;

namespace Cad.DalraVel
{
	/// <summary>
	/// Loads the assemblies a provider finds and creates each class in them that implements IPlugIn.
	/// </summary>
	public abstract class PlugInProvider : IPlugInProvider
	{
		/// <summary>What failed to load, as PlugInLoadException, for the host to report.</summary>
		public static ExceptionStack LoadExceptionStack { get; } = new ExceptionStack();

		public PlugInDataList LoadedPlugIns { get; } = new PlugInDataList();

		public void LoadPlugIns()
		{
			LoadedPlugIns.Clear();
			foreach (string file in FindAssemblies())
				LoadAssembly(file);
		}

		/// <summary>The paths of the plug-in assemblies.</summary>
		protected abstract IEnumerable<string> FindAssemblies();

		/// <summary>Notes a failure to load the named assembly, list or class.</summary>
		protected static void ReportError(string name, Exception ex)
		{
			LoadExceptionStack.Exceptions.Push(new PlugInLoadException(name, ex));
		}

		private void LoadAssembly(string file)
		{
			Type[] types;
			try
			{
				types = Assembly.LoadFrom(file).GetTypes();
			}
			catch (Exception ex)
			{
				ReportError(Path.GetFileName(file), ex);
				return;
			}
			foreach (Type type in types.Where(t => t.IsClass && !t.IsAbstract && typeof(IPlugIn).IsAssignableFrom(t)))
			{
				try
				{
					LoadedPlugIns.Add(new PlugInData((IPlugIn)Activator.CreateInstance(type)));
				}
				catch (Exception ex)
				{
					ReportError(type.FullName, ex.InnerException ?? ex);
				}
			}
		}
	}

	/// <summary>
	/// Loads the plug-ins named in a list file:
	/// &lt;PlugIns&gt;&lt;PlugIn&gt;Name.dll&lt;/PlugIn&gt;...&lt;/PlugIns&gt;, paths relative to the file's folder.
	/// A missing list file loads nothing.
	/// </summary>
	public class XmlFilePlugInProvider : PlugInProvider
	{
		private readonly string _fileName;

		public XmlFilePlugInProvider(string fileName)
		{
			_fileName = ToLocalPath(fileName);
		}

		protected override IEnumerable<string> FindAssemblies()
		{
			if (!File.Exists(_fileName))
				return new string[0];
			try
			{
				string folder = Path.GetDirectoryName(_fileName);
				return XDocument.Load(_fileName).Root.Elements("PlugIn").Select(e => Path.Combine(folder, ToLocalPath(e.Value.Trim()))).ToList();
			}
			catch (Exception ex)
			{
				ReportError(Path.GetFileName(_fileName), ex);
				return new string[0];
			}
		}

		/// <summary>Paths in the resources and list files use '\'.</summary>
		private static string ToLocalPath(string path)
		{
			return path.Replace('\\', Path.DirectorySeparatorChar);
		}
	}

	/// <summary>
	/// Loads the plug-ins of every assembly (*.dll) in a folder.
	/// </summary>
	public class DynamicFindPlugInProvider : PlugInProvider
	{
		private readonly string _folder;

		public DynamicFindPlugInProvider(string folder)
		{
			_folder = folder;
		}

		protected override IEnumerable<string> FindAssemblies()
		{
			return Directory.Exists(_folder) ? Directory.GetFiles(_folder, "*.dll") : new string[0];
		}
	}
}
