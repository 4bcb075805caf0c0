using System.Collections;

namespace Cad.CyGUI.Base
{
	/// <summary>
	/// Data that brings its own dialog pages.
	/// </summary>
	public interface ICyDialogPageProvider
	{
		bool AddDialogPages(CyDialogPageArgs args);
	}

	/// <summary>
	/// Data that brings its own wizard pages.
	/// </summary>
	public interface ICyWizardPageProvider
	{
		bool AddWizardPages(CyWizardPageArgs args);
	}

	/// <summary>
	/// Data that reads and writes its defaults in the configuration.
	/// </summary>
	public interface ICyDialogDefaultsProvider
	{
		bool ReadDefaults(CyDialogDefaultsEventArgs eventArgs);
		bool WriteDefaults(CyDialogDefaultsEventArgs eventArgs);
	}

	/// <summary>
	/// An object whose data a page dialog edits.
	/// </summary>
	public interface ICyDialogObject
	{
		IList PreparePageDialog(CyDialogPageArgs args);
		IList GetDataFromObject(bool deepCopyDataObjects);
		bool ApplyDataToObject(IList dataObjects, CyDialogChangeEventArgs eventArgs);
		bool ApplyDataToObject(CyDialogData data, CyDialogChangeEventArgs eventArgs);
	}

	/// <summary>
	/// An object that is told before and after a dialog applies data to it.
	/// </summary>
	public interface ICyDialogService
	{
		bool InitializeUpdate();
		void FinalizeUpdate(bool initializeResult);
	}

	/// <summary>
	/// An object that names its type in a given case.
	/// </summary>
	public interface ICyDialogTypeNameProvider
	{
		string GetTypeName(TypeNameCase nameCase);
	}
}

namespace Cad.CyGUI.Base
{
	/// <summary>
	/// Data whose pages' titles and images can be changed before they are added.
	/// </summary>
	public interface ICyDialogPageCustomizer
	{
		/// <summary>Number of pages the data adds.</summary>
		int PageCount { get; }
		void CustomizeText(int pageIndex, string text);
		void CustomizeImage(int pageIndex, System.Drawing.Image listImage, System.Drawing.Image treeImage);
	}

	/// <summary>
	/// Data that can be reset to its defaults, loaded from a file and saved to one from its dialog.
	/// </summary>
	public interface ICyDialogPresetProvider
	{
		void InitPresetData();
		bool LoadPresetData();
		bool SavePresetData();
	}
}

namespace Cad.CyGUI.Base
{
	/// <summary>
	/// Marks dialog data that has help pages, so its dialog shows a help button.
	/// </summary>
	public interface ICyDialogHtmlHelpProvider
	{
	}
}
