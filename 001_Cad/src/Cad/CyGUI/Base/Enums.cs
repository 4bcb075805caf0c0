using System;

namespace Cad.CyGUI.Base
{
	/// <summary>
	/// Result of CyDialogPage.UpdateDialogData; the pages name it in many ways.
	/// </summary>
	public enum UpdateDialogDataResult
	{
		None, All, AllEditView, AllUnchanged, Both, Cancel, Canceled, Changed, ControlChanged, ControlsChanged,
		ControlsUpdated, DataChanged, DataInitialized, DataIsNull, DataNowValid, DataObjectBad, DataObjectInvalid,
		DataSourceNull, DataSuccessfullyUpdated, DataTraslatedFromDialog, DataTraslatedToDialog, DataUpdated, Dialog,
		DialogChanged, DialogControlsChanged, DialogDataChanged, DialogDataSuccessfullyUpdated, DialogUpdated, ERROR,
		Error, Executing, FailInvalidCastOfData, FailUnspecified, Failed, FatalError, FromUI, Ignored, InValid,
		IncorrectDataObject, Info, InitDlgObject, InternalError, InvalidData, Modified, NODATA, Neither, NoAction,
		NoChange, NoChanges, NoData, NoEffect, NoReferencedData, NoUpdate, NotChanged, NotInitialized,
		NotPossible, NotSupported, NotUpdated, Nothing, OK, Ok, Okay, OperationPending, OtherView, PageAdded, READ,
		Read, ReadSuccess, Refreshed, SourceIsNull, StackedCall, Succeeded, Success, Successful, Successful_WithData,
		ToUI, TypeMissmatch, Unchanged, UnsupportedDataType, Update, UpdateData, UpdateDialog, UpdateDlgObject,
		UpdateFailed, UpdateNotNeeded, UpdatePending, UpdateSuccessful, UpdateUI, Updated, UpdatedGUI, UpdatedValue,
		UpdatingData, UpdatingDialogData, Valid, ValueUpdated, ValuesRead, ValuesWritten, View, WRITE, WithoutData,
		WriteSuccess, WrongData, WrongDataType
	}

	/// <summary>
	/// The grammatical case in which a type name is asked for; the callers name the singular, plural
	/// and genitive cases in several ways, each the same value.
	/// </summary>
	public enum TypeNameCase
	{
		Singular, Plural, Genitive, Default, Generic, GuardRTNameForwaredTree,
		NameSingular = Singular, Nominative = Singular, nominativeSingular = Singular, singularCase = Singular,
		NamePlural = Plural, nominativePlural = Plural, pluralCase = Plural,
		NameGenitive = Genitive, Genetive = Genitive, Genitiv = Genitive, genetiveCase = Genitive
	}

	/// <summary>
	/// The kind of page dialog an object prefers: pages in a list or in a tree.
	/// </summary>
	public enum PageDialogType
	{
		List, Tree, Dynamic
	}

	/// <summary>
	/// How a page dialog hands its data and defaults events to the pages.
	/// </summary>
	public enum PageEventHandlingType
	{
		None, Shared, All, AfterChildPages, BeforePageClose, DisableAll, Dynamic, NoHandlingDialog, OneShot,
		OwnerOnly, RaiseDateChanged, RaiseModeChanged, SuspendSet, none
	}

	/// <summary>
	/// The buttons and behaviour a page dialog is created with.
	/// </summary>
	[Flags]
	public enum DialogCreateFlags
	{
		Default = 0,
		HelpButton = 1,
		Defaults = 2,
		IncludeApply = 4,
		IncludePreview = 8,
		Resizable = 16,
		LoadPosition = 32,
		Tree = 64,
		MaximizeButton = 128,
		PreventValidation = 256,
		OkButton = 512,
		CancelButton = 1024,
		EnableUpdate = 2048,
		Dialog = 4096,
		Ok = OkButton,
		Cancel = CancelButton,
		OKCancel = OkButton | CancelButton,
		ApplyCancel = IncludeApply | CancelButton,
		ShowHelpButton = HelpButton,
		CYDIALOG_HELPBUTTON = HelpButton,
		CYDIALOG_LOADPOS = LoadPosition,
		CYDIALOG_SHOWBUTTONSDEFAULTS = Defaults,
		CYDIALOG_TREE = Tree
	}
}
