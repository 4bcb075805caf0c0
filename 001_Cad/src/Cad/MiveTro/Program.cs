using System;
using Cad.CyCore;
using Cad.CyCore.Export;
using Cad.CyCore.Serialization;
using Cad.CyUtil;
using Cad.CyUtil.IO;
using Application = Cad.CyCore.Application;

namespace Cad.MiveTro
{
	/// <summary>
	/// The start: registers the file types, creates the main window and runs the application's
	/// initialisation in its order, then opens a new document.
	/// </summary>
	internal static class Program
	{
		[STAThread]
		private static void Main()
		{
			System.Windows.Forms.Application.EnableVisualStyles();
			System.Windows.Forms.Application.ThreadException += (s, e) =>
			{
				Logging.Log(null, "Main", e.Exception, LoggingType.Error);
				Application.StatusbarText = e.Exception.Message;
			};

			IOManager.Initialize(GlobalConfig.AppDataPath, GlobalConfig.CatalogPath);
			RegisterFileTypes();

			MainForm mainForm = new MainForm();
			Application.MDIParent = mainForm;
			// Initialize needs a valid window handle.
			IntPtr handle = mainForm.Handle;
			Application.Initialize();
			Application.RegisterCoreBaseObjectTypes();
			Application.RegisterCoreBaseProperties();
			Application.Settings.AppendUpdateSettings();
			// The main window's tool strips stand; now the core tools go on them.
			Application.InitializeCoreTools();
			mainForm.InitializeTools();
			Application.CollectPlugIns();
			Application.InitializePlugIns();
			// After the plug-ins: with no configuration the selection settings take every type registered by then.
			Application.ReadGlobalDefaults();
			Application.OnAppInitialized();
			mainForm.Shown += (s, e) =>
			{
				Application.ReportPlugInsLoadErrors();
				Cad.CyCore.Licensing.LicenseExpiredDialog.ReportPlugInsExpired();
				Application.DocManager.NewDocument();
				Application.Reanimate();
				Application.ShowStartupPlugIns();
				Cad.CyCore.Update.Updater.ShowUpdatesOnStartup();
				Cad.CyCore.Update.Updater.ShowNews(true);
			};
			System.Windows.Forms.Application.Run(mainForm);
			Application.FinalizePlugIns();
		}

		/// <summary>The program's loaders and writers, each under the file types its callers look it up by.</summary>
		private static void RegisterFileTypes()
		{
			IORegistry io = IOManager.IORegistry;
			io[CyFileType.CyFileTypeDocument].Loaders.Add(new DocumentLoader());
			io[CyFileType.CyFileTypeDocument].Writers.Add(new DocumentWriter());
			SymbolLoader symbolLoader = new SymbolLoader();
			io[CyFileType.Symbol].Loaders.Add(symbolLoader);
			io[CyFileType.CyGraphicsFile].Loaders.Add(symbolLoader);
			io[CyFileType.Symbol].Writers.Add(new SymbolWriter());
			// Symbols are dropped as files of their category; one in a symbol folder is placed by its category's tool.
			FileTypeCategory symbols = new FileTypeCategory(CyCore.Serialization.CyGCommands.CyGCommandID.BSymbol, CyCore.Resources.Strings.strSymbolPlural, CyFileType.Symbol);
			IOManager.IOCategories.Add(symbols);
			CyCore.Tools.ToolPlaceObject.SpecializedToolTypes[symbols] = typeof(CyCore.Tools.ToolPlaceSymbol);
			ObjectGroupLoader groupLoader = new ObjectGroupLoader();
			ObjectGroupWriter groupWriter = new ObjectGroupWriter();
			foreach (CyFileType type in new[] { CyFileType.ObjectGroup, CyFileType.Group, CyFileType.GroupObject, CyFileType.GrpFile })
			{
				io[type].Loaders.Add(groupLoader);
				io[type].Writers.Add(groupWriter);
			}
			io[CyFileType.ReportTemplates].Loaders.Add(new ReportTemplateLoader());
			// The 3D stand-in's scene files: a dropped one is typed by the first register, a 3D object to place.
			CyVisu.Files.SceneFileLoader sceneLoader = new CyVisu.Files.SceneFileLoader();
			CyVisu.Files.SceneFileWriter sceneWriter = new CyVisu.Files.SceneFileWriter();
			foreach (CyFileType type in new[] { CyFileType.CgfList, CyFileType.Geometry, CyFileType.Scene, CyFileType.EntireScene })
			{
				io[type].Loaders.Add(sceneLoader);
				io[type].Writers.Add(sceneWriter);
			}
		}
	}
}
