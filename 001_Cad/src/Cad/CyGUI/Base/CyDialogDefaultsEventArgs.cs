using System;
using Cad.CyUtil;
using Cad.CyUtil.Configuration;

namespace Cad.CyGUI.Base
{
	/// <summary>
	/// Names the configuration category in which dialog data reads and writes its defaults.
	/// </summary>
	public class CyDialogDefaultsEventArgs : EventArgs
	{
		public CyDialogDefaultsEventArgs()
		{
		}

		public CyDialogDefaultsEventArgs(CyConfigCategory configCategory)
		{
			ConfigCategory = configCategory;
		}

		/// <summary>The defaults category of data, created if missing.</summary>
		public CyDialogDefaultsEventArgs(CyDialogData data)
			: this(data, true)
		{
		}

		/// <summary>The defaults category of data; with create false it stays null when it does not exist yet.</summary>
		public CyDialogDefaultsEventArgs(CyDialogData data, bool create)
		{
			Data = data;
			ConfigCategory = GlobalConfig.Categories[data.GetCategoryName(CyConfigCategoryType.Defaults), create];
		}

		/// <summary>The data whose defaults are read or written.</summary>
		public CyDialogData Data { get; private set; }

		/// <summary>The category to read from or write to.</summary>
		public CyConfigCategory ConfigCategory { get; set; }

		/// <summary>Index of an embedded data among several of its kind, for its sub-category.</summary>
		public int PrefixIndex { get; set; }
	}
}
