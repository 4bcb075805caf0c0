/*
 * Drives the real main window and its dialogs through the shared Application state and checks what
 * they show and change. WithMainForm shows a MainForm, runs a job on it and then closes its views;
 * Answering runs an action while a Windows Forms timer hands each modal dialog the action opens to
 * a callback. The timer's Tick runs on the UI message loop, which includes the nested loop of
 * ShowDialog, so it fires while the action is blocked inside a dialog. Several tests change static
 * state (settings, the update source, the plug-in lists, DocList) and put it back in a finally
 * block.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Cad.CyCore;
using Cad.CyCore.Serialization;
using Cad.CyCore.Settings;
using Cad.CyCore.Update;
using Cad.CyGUI.Base;
using Cad.CyUtil;
using Cad.CyUtil.IO;
using Cad.CyUtil.Update;
using Cad.MiveTro;
using Cad.DalraVel;
using Cad.MiveTro.Collections;
using Xunit;
using Application = Cad.CyCore.Application;

namespace Cad.Tests
{
	/// <summary>The main window's common jobs: views, settings, updates, the title and the close.</summary>
	public partial class CadJobTests
	{
		/// <summary>Runs job with a real main window beside the fake one; its views are closed after, their documents with them.</summary>
		private static void WithMainForm(Action<MainForm> job)
		{
			// The using disposes the form after the job and the view cleanup have run.
			using (MainForm form = new MainForm())
			{
				form.Show();
				try
				{
					job(form);
				}
				finally
				{
					// Each view's document is marked unmodified before the view closes, and any
					// dialog the close still opens is answered Yes, so the cleanup does not stop
					// on a question.
					foreach (Form view in form.MdiChildren)
					{
						((IView)view).Document.IsModified = false;
						Answering(view.Close, question => question.DialogResult = DialogResult.Yes);
					}
				}
			}
		}

		/// <summary>Runs action and hands each modal dialog it opens to answer.</summary>
		private static void Answering(Action action, Action<Form> answer)
		{
			// This is the Windows Forms timer, so its Tick runs on the UI thread, including inside
			// a modal dialog's message loop; the using stops it once action returns.
			using (Timer timer = new Timer { Interval = 100 })
			{
				// Remembers the dialog last handed on, so a dialog still open at the next tick,
				// 100 ms later, is not answered twice, while a new dialog opened after it still
				// gets its own answer.
				Form answered = null;
				timer.Tick += delegate
				{
					// The last listed visible modal form is taken, which makes the innermost
					// dialog the one answered when one dialog opens another.
					Form dialog = System.Windows.Forms.Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
					if (dialog != null && dialog != answered)
						answer(answered = dialog);
				};
				timer.Start();
				// If action opens no dialog, answer is never called and action simply runs to its
				// end.
				action();
			}
		}

		/// <summary>The texts that a message box shows.</summary>
		private static string MessageText(Form message)
		{
			// Joins every non-public instance string field of the form's type with "|", e.g.
			// fields holding "Title" and "Text" give "Title|Text"; a null field adds an empty
			// piece. Tests then look for a phrase with Contains.
			return string.Join("|", message.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
				.Where(f => f.FieldType == typeof(string)).Select(f => f.GetValue(message)));
		}

		/// <summary>Clicks the main window's menu item of text, answering the dialog it opens.</summary>
		private static void ClickAndAnswer(MainForm form, string text, Action<Form> answer)
		{
			// Only the second menu level is searched, the drop-down items of each top menu; First
			// throws when no item has the text.
			ToolStripMenuItem item = form.MainMenuStrip.Items.Cast<ToolStripMenuItem>().SelectMany(m => m.DropDownItems.OfType<ToolStripMenuItem>()).First(i => i.Text == text);
			// The click runs inside Answering so the dialog it opens is answered while the click
			// is still in progress.
			Answering(item.PerformClick, answer);
		}

		[Fact]
		public void NewTwoDViewShowsTheDocumentsObjects()
		{
			WithMainForm(form =>
			{
				(Document doc, BFoil foil) = Doc();
				doc.Insert(Line(doc, 0, 0, 1, 1), foil, Document.UndoMode.None);
				ViewMan2D viewMan = new ViewManTopView(doc, Cad.CyMath.Matrix4.identityMatrix);
				form.CreateView(doc, viewMan, foil, false);
				bool shown = false;
				// The object counts as shown when any key of the view manager's dictionary is a
				// BaseLine.
				foreach (BaseObjectV2DObjectListPair pair in viewMan.ObjectV2DDictionary)
					shown |= pair.Key is Cad.MiveTro.Graphics2D.BaseLine;
				Assert.True(shown);
			});
		}

		[Fact]
		public void NewDocumentsGridTakesTheStepOfTheSettings()
		{
			Application.DocManager.NewDocument();
			// The new document is taken as the last entry of DocList.
			Document doc = (Document)Application.DocList[Application.DocList.Count - 1];
			BGridRectangular grid = doc.FindBaseObjectsByType<BGridRectangular>(true, null, false).Single();
			SerializationInfo info = new SerializationInfo(typeof(BGridRectangular), new FormatterConverter());
			// The grid's step is read from its serialization data under "distX", which must be
			// 0.5.
			grid.GetObjectData(info, new StreamingContext());
			Assert.Equal(0.5, info.GetDouble("distX"));
		}

		[Fact]
		public void CommonSettingsShowTheOtherHalfTitledAndKeepTheWheelSetToZoomAndTheRadialDivisionInDegrees()
		{
			WithMainForm(form =>
			{
				string[] titles = null;
				double division = 0;
				// The menu item's text is the dialog title resource followed by "...".
				ClickAndAnswer(form, Cad.CyCore.Resources.ResourceHelper.GetString("strCommonSettingsDialogTitle") + "...", dialog =>
				{
					CyPageDialog pages = (CyPageDialog)dialog;
					titles = pages.Pages.Select(p => p.Text).ToArray();
					// Controls are found by name, searching all nested controls; Single throws
					// when the name is missing or found twice.
					division = ((Cad.CyGUI.Controls.NumericEditor)pages.Pages.OfType<GridSettingsPage>().Single().Controls.Find("numGridDivision", true).Single()).Value;
					Control zoom = pages.Pages.OfType<InputSettingsPage>().Single().Controls.Find("optZoomInput", true).Single();
					((Infragistics.Win.UltraWinEditors.UltraOptionSet)zoom).CheckedIndex = 1;
					// Picking option 1 of the zoom option set and confirming with OK must leave
					// Input.OldZoom false.
					dialog.DialogResult = DialogResult.OK;
				});
				try
				{
					Assert.Equal(7, titles.Length);
					Assert.DoesNotContain(titles, string.IsNullOrEmpty);
					Assert.False(Application.Settings.Input.OldZoom);
					Assert.False(Application.Settings.ShowCommon);
					Assert.Equal(15, division);
					// The dialog shows the division as 15 while the settings hold 15 degrees in
					// radians, compared to 12 decimals.
					Assert.Equal(Cad.CyMath.Util.DegreesToRadians(15), Application.Settings.Grid.RadialDivision, 12);
				}
				finally
				{
					// Settings are shared static state, so OldZoom is set back to true for the
					// tests that follow.
					Application.Settings.Input.OldZoom = true;
				}
			});
		}

		[Fact]
		public void UpdatesAndAddOnsDialogsListTheirEntriesAndNoPlugInsIsSaidWhole()
		{
			string list = Path.Combine(Dir, "Updates.xml");
			// One NewComponents entry is marked installed, one is not, and one AddOns entry
			// exists; the updates dialog must list only "Cad 2" and the add-ons dialog only
			// "Symbols".
			File.WriteAllText(list, "<Updates><Category Type='NewComponents'>"
				+ "<Info Id='Cad' Name='Cad 2' Version='2' Installed='true' /><Info Id='Viewer' Name='Viewer' Version='1' Installed='false' />"
				+ "</Category><Category Type='AddOns'><Info Id='Symbols' Name='Symbols' Version='1' /></Category></Updates>");
			UpdateManager.Options.UpdateSource = list;
			try
			{
				UpdateManager.CheckForUpdates(true);
				WithMainForm(form =>
				{
					// Opens the dialog behind a menu resource, reads the ItemName of each entry in
					// "infoListBox" and cancels.
					string[] Listed(string menu)
					{
						string[] listed = null;
						ClickAndAnswer(form, Cad.CyCore.Resources.ResourceHelper.GetString(menu), dialog =>
						{
							listed = ((ListBox)dialog.Controls.Find("infoListBox", true).Single()).Items.Cast<CommonInfoListBoxItem>().Select(i => i.ItemName).ToArray();
							dialog.DialogResult = DialogResult.Cancel;
						});
						return listed;
					}
					Assert.Equal(new[] { "Cad 2" }, Listed("menuSearchUpdates"));
					Assert.Equal(new[] { "Symbols" }, Listed("menuSearchAddOns"));
					string none = null;
					// With no plug-in entries the menu opens a message instead of a list; the
					// message must hold its German wording with its "{0}" placeholder filled in.
					ClickAndAnswer(form, Cad.CyCore.Resources.ResourceHelper.GetString("menuSearchPlugIns"), message => { none = MessageText(message); message.Close(); });
					Assert.Contains("Für ", none);
					Assert.DoesNotContain("{0}", none);
				});
			}
			finally
			{
				UpdateManager.Options.UpdateSource = null;
			}
		}

		[Fact]
		public void InstallableDownloadsHintNamesTheProgram()
		{
			using (CommonInfoDialog dialog = new CommonInfoDialog(CommonInfoDialog.DialogScenario.NewDownloadsInstallable))
			{
				Assert.DoesNotContain("{0}", dialog.Controls.Find("lblHint", true).Single().Text);
			}
		}

		[Fact]
		public void TitlesStarFollowsTheModifiedState()
		{
			WithMainForm(form =>
			{
				(Document doc, BFoil foil) = Doc();
				doc.DocumentFileName = Path.Combine(Dir, "title.cvp");
				File.WriteAllText(doc.DocumentFileName, "");
				RegisterDocumentWriter();
				// Activating the new view makes the main window follow this document.
				Application.OnMdiChildActivate(form.CreateView(doc, new ViewManTopView(doc, Cad.CyMath.Matrix4.identityMatrix), foil, false));
				doc.Insert(Line(doc, 0, 0, 1, 0), foil);
				// Idle is raised by hand; the title is checked only after it, with " *" while
				// modified and without once saved.
				System.Windows.Forms.Application.RaiseIdle(EventArgs.Empty);
				Assert.EndsWith(" *", form.Text);
				Application.DocManager.SaveDocument(form, doc, false);
				System.Windows.Forms.Application.RaiseIdle(EventArgs.Empty);
				Assert.False(doc.IsModified);
				Assert.False(form.Text.EndsWith("*"), form.Text);
			});
		}

		private static void RegisterDocumentWriter()
		{
			// A writer is added only when none is registered, so repeated calls across tests do
			// not add a second one.
			if (IOManager.IORegistry[CyFileType.CyFileTypeDocument].Writers.Count == 0)
				IOManager.IORegistry[CyFileType.CyFileTypeDocument].Writers.Add(new DocumentWriter());
		}

		[Fact]
		public void CloseWhoseSaveFailsSaysSoAndKeepsTheDocument()
		{
			RegisterDocumentWriter();
			InView(false, (main, doc, map) =>
			{
				doc.Insert(Line(doc, 0, 0, 1, 0), map.ActiveFoil);
				string told = "";
				bool closed = true;
				// The first dialog with a Save button is the file dialog: its plain name box, the
				// one whose text holds no "*." pattern, gets a path in a directory "missing" under
				// Dir and Save is clicked. Every other dialog's text is collected and answered
				// Yes.
				Answering(() => closed = Application.DocManager.CloseDocument(main, doc), dialog =>
				{
					Button save = dialog.Controls.OfType<Button>().FirstOrDefault(b => b.Text == "Save");
					if (save != null)
					{
						dialog.Controls.OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && !c.Text.Contains("*.")).Text = Path.Combine(Dir, "missing", "plan.cvp");
						save.PerformClick();
						return;
					}
					told += MessageText(dialog);
					dialog.DialogResult = DialogResult.Yes;
				});
				Assert.Contains(Cad.CyCore.Resources.ResourceHelper.GetString("msgWritingAborted"), told);
				// The failed write must make CloseDocument return false and leave the document
				// modified and still in DocList.
				Assert.False(closed);
				Assert.True(doc.IsModified && Application.DocList.Contains(doc));
				// Clearing the flag lets the view close later without a save question.
				doc.IsModified = false;
			});
		}

		[Fact]
		public void CtrlZAndCtrlYInAViewUndoAndRedo()
		{
			InView(false, (main, doc, map) =>
			{
				var line = Line(doc, 0, 0, 1, 0);
				doc.Insert(line, map.ActiveFoil);
				Form view = (Form)map.View;
				// A key pressed in the view: the message loop hands it to the view's ProcessCmdKey first.
				bool Press(Keys keys)
				{
					// A key-down message carries only the key code, while the keys argument keeps
					// the Control modifier.
					object[] args = { Message.Create(view.Handle, 0x100, (IntPtr)(keys & Keys.KeyCode), IntPtr.Zero), keys };
					// ProcessCmdKey is protected, so it is called through reflection; true means
					// the view handled the key.
					return (bool)typeof(Control).GetMethod("ProcessCmdKey", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(view, args);
				}
				Assert.True(Press(Keys.Control | Keys.Z));
				Assert.DoesNotContain(line, doc.FindBaseObjectsByType<BaseObject>(true, null, false));
				Assert.True(Press(Keys.Control | Keys.Y));
				Assert.Contains(line, doc.FindBaseObjectsByType<BaseObject>(true, null, false));
			});
		}

		[Fact]
		public void SavePictureIsOnInThreeDViewsOnly()
		{
			foreach (bool view3D in new[] { false, true })
				InView(view3D, (main, doc, map) =>
				{
					// The private InitializeTools is called before the view is activated, so the
					// toolbar's tools exist when UpdateDocumentUI sets their state.
					typeof(MainForm).GetMethod("InitializeTools", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(main, null);
					Application.OnMdiChildActivate(map.View);
					main.UpdateDocumentUI();
					// The tool is looked up by the resource Guid as a string; it must be enabled
					// for the 3D view and disabled for the 2D one.
					Assert.Equal(view3D, main.FindMainToolbarToolById(Cad.CyCore.Resources.ResourceHelper.GetGuid("ViewSavePicture").ToString()).Enabled);
				});
		}

		[Fact]
		public void ExitCancelledAsksOnce()
		{
			WithMainForm(form =>
			{
				(Document doc, BFoil foil) = Doc();
				Application.DocList.Add(doc);
				form.CreateView(doc, new ViewManTopView(doc, Cad.CyMath.Matrix4.identityMatrix), foil, false);
				form.CreateView(doc, new ViewManTopView(doc, Cad.CyMath.Matrix4.identityMatrix), foil, false);
				// Two views share one document, which the insert marks as modified.
				doc.Insert(Line(doc, 0, 0, 1, 0), foil);
				int asked = 0;
				try
				{
					Answering(form.Close, question =>
					{
						asked++;
						question.DialogResult = DialogResult.Cancel;
					});
					// Cancelling must stop the whole close after one question, leaving both views
					// open.
					Assert.Equal(1, asked);
					Assert.Equal(2, form.MdiChildren.Length);
				}
				finally
				{
					doc.IsModified = false;
					Application.DocList.Remove(doc);
				}
			});
		}

		/// <summary>A plug-in whose trial has run out.</summary>
		private class ExpiredPlugIn : IPlugIn, Cad.CyCore.Licensing.ILicenseComponent
		{
			public string Name => "Expired";
			public string Description => "";
			public string Version => "1";
			/// <summary>
			/// Initialize always throws LicenseExpiredException, and the license members report an
			/// expired trial with no days left.
			/// </summary>
			public void Initialize(IPlugInHost host) { throw new Cad.CyCore.Licensing.LicenseExpiredException(); }
			public void Dispose() { }
			public string ApplicationID => "Expired";
			public bool IsLicensed => false;
			public bool TrialExpired => true;
			public int TrialDaysLeft => 0;
			public int ReadLicenseFile(string path) => 0;
		}

		[Fact]
		public void PlugInsWhoseTrialExpiredAreReported()
		{
			PlugInData expired = new PlugInData(new ExpiredPlugIn());
			Cad.MiveTro.PlugIn.DalraVelHost.PlugIns.Add(expired);
			try
			{
				string[] listed = null;
				Answering(Cad.CyCore.Licensing.LicenseExpiredDialog.ReportPlugInsExpired, dialog =>
				{
					listed = dialog.Controls.OfType<ListBox>().Single().Items.Cast<Cad.CyCore.Licensing.LicenseComponentListBoxItem>().Select(i => ((IPlugIn)i.LicenseComponent).Name).ToArray();
					dialog.Close();
				});
				Assert.Equal(new[] { "Expired" }, listed);
			}
			finally
			{
				Cad.MiveTro.PlugIn.DalraVelHost.PlugIns.Remove(expired);
			}
		}

		[Fact]
		public void PlugInThatFailsToLoadIsNamedInTheMessage()
		{
			// A load failure for "Name.dll" is pushed onto the shared stack and popped again in
			// finally.
			Cad.MiveTro.PlugIn.DalraVelHost.LoadExceptionStack.Exceptions.Push(new Cad.CyCore.PlugIn.PlugInLoadException("Name.dll", null));
			try
			{
				string text = null;
				Answering(Application.ReportPlugInsLoadErrors, message =>
				{
					text = MessageText(message);
					message.Close();
				});
				// The message must name the file in quotes, with its placeholder filled.
				Assert.Contains("'Name.dll' fehlgeschlagen.", text);
				Assert.DoesNotContain("{0}", text);
			}
			finally
			{
				Cad.MiveTro.PlugIn.DalraVelHost.LoadExceptionStack.Exceptions.Pop();
			}
		}

		[Fact]
		public void UniqueListsRefuseARangeHoldingAnItemTwiceAndSkipTheSourcesSpareSlots()
		{
			(Document doc, BFoil foil) = Doc();
			var line = Line(doc, 0, 0, 1, 0);
			// Each unique list: a range holding one item twice is refused whole; after a null is added, a source list with spare slots adds its one item.
			void Check(System.Collections.IList unique, Action addTwice, Action addFromSpare)
			{
				// A range holding one item twice must throw and add nothing, leaving the count at
				// 0.
				Assert.Throws<NotSupportedException>(addTwice);
				Assert.Equal(0, unique.Count);
				unique.Add(null);
				addFromSpare();
				// The count of 2 is the null added first plus the one item taken from the source
				// list.
				Assert.Equal(2, unique.Count);
			}
			var objects = new Cad.CyCore.Collections.BaseObjectCollList { IsUnique = true };
			Check(objects, () => objects.AddRange(new IBaseObject[] { line, line }), () => { var source = new Cad.CyCore.Collections.BaseObjectCollList(); source.Add(line); objects.AddRange(source); });
			var plugIns = new Cad.CyCore.Collections.PlugInDataList { IsUnique = true };
			var plugIn = new PlugInData(new ExpiredPlugIn());
			Check(plugIns, () => plugIns.AddRange(new[] { plugIn, plugIn }), () => { var source = new Cad.CyCore.Collections.PlugInDataList(); source.Add(plugIn); plugIns.AddRange(source); });
			var tools = new Cad.CyCore.PlugIn.ToolsDataList { IsUnique = true };
			var tool = new Cad.MiveTro.PlugIn.ToolsData(Guid.NewGuid());
			Check(tools, () => tools.AddRange(new[] { tool, tool }), () => { var source = new Cad.CyCore.PlugIn.ToolsDataList(); source.Add(tool); tools.AddRange(source); });
			var modifications = new Cad.MiveTro.Tools.MultiSelection.MultiSelectionModificationList { IsUnique = true };
			var modification = new Cad.MiveTro.Tools.MultiSelection.MultiSelectionModification(line);
			Check(modifications, () => modifications.AddRange(new[] { modification, modification }), () => { var source = new Cad.MiveTro.Tools.MultiSelection.MultiSelectionModificationList(); source.Add(modification); modifications.AddRange(source); });
		}

		[Fact]
		public void ReadOnlyDrawingDictionaryRefusesInsertAndLeavesTheViewsDictionaryAlone()
		{
			(Document doc, BFoil foil) = Doc();
			var viewMan = new ViewManTopView(doc, Cad.CyMath.Matrix4.identityMatrix);
			int count = viewMan.ObjectV2DDictionary.Count;
			// The read-only wrapper must refuse Insert and leave the view's own dictionary at its
			// old count.
			var readOnly = Cad.CyCore.Collections.BaseObjectV2DObjectListDictionary.ReadOnly(viewMan.ObjectV2DDictionary);
			Assert.Throws<NotSupportedException>(() => readOnly.Insert(count, Line(doc, 0, 0, 1, 0), null));
			Assert.Equal(count, viewMan.ObjectV2DDictionary.Count);
		}

		[Fact]
		public void RemoveByTypeTakesOutAnObjectTheListHoldsTwice()
		{
			(Document doc, BFoil foil) = Doc();
			var line = Line(doc, 0, 0, 1, 0);
			var box = Box(doc);
			var list = new Cad.CyCore.Collections.BaseObjectCollList { line, box, line };
			// The list holds the line twice; both copies go, leaving only the box.
			list.RemoveByType(typeof(Cad.MiveTro.Graphics2D.BaseLine), false);
			Assert.Equal(new object[] { box }, list.Cast<object>());
		}
	}
}
