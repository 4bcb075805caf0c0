using System;
using System.Collections.Generic;
using Cad.CyUtil;

namespace Cad.DalraVel
{
	/// <summary>
	/// A loaded plug-in as the host keeps it.
	/// </summary>
	public class PlugInData
	{
		public PlugInData(IPlugIn plugIn)
		{
			PlugIn = plugIn;
		}

		/// <summary>The plug-in instance.</summary>
		public IPlugIn PlugIn { get; }
	}

	/// <summary>
	/// The list of loaded plug-ins, in load order.
	/// </summary>
	[Serializable]
	public class PlugInDataList : List<PlugInData>
	{
	}

	/// <summary>
	/// Finds, loads and creates plug-ins.
	/// </summary>
	public interface IPlugInProvider
	{
		/// <summary>The plug-ins that LoadPlugIns created.</summary>
		PlugInDataList LoadedPlugIns { get; }

		/// <summary>Loads the plug-in assemblies and creates each class in them that implements IPlugIn.</summary>
		void LoadPlugIns();
	}

	/// <summary>
	/// A plug-in assembly or class that could not be loaded.
	/// </summary>
	[Serializable]
	public class PlugInLoadException : BaseException
	{
		public PlugInLoadException(string plugInName, Exception inner) : base(plugInName, inner)
		{
			if (plugInName != null)
				PlugInName = plugInName;
		}

		/// <summary>The name of the assembly or class that failed; never null.</summary>
		public string PlugInName { get; } = "";
	}
}
