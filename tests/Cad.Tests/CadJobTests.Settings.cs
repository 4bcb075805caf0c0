/*
 * Drives the common settings, text label, position label, dimension defaults and render settings
 * pages through their real controls, then checks what reached the document, the label or the
 * settings objects. Each dialog test changes controls, found by name, inside the handler that
 * answers the open dialog. It records whether a dependent control was enabled at that moment,
 * closes the dialog with OK or Cancel, and asserts only after it has returned. The render page
 * tests build a page without any dialog and call its non-public init, update and finish steps by
 * reflection, in that order. The grid size and the dimension defaults that tests change are put
 * back before each test ends.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Cad.CyCore;
using Cad.CyCore.Measurement;
using Cad.CyCore.Settings;
using Cad.CyCore.Text;
using Cad.CyGUI.Base;
using Cad.CyGUI.Controls;
using Cad.CyMath;
using Infragistics.Win.UltraWinEditors;
using Xunit;
using Application = Cad.CyCore.Application;

namespace Cad.Tests
{
	/// <summary>The settings and a text label's page, as the user changes them in their dialogs.</summary>
	public partial class CadJobTests
	{
		/// <summary>
		/// Choosing a default grid size in the common settings must enable the size editor and push
		/// the typed size into the document's rectangular grid.
		/// </summary>
		[Fact]
		public void CommonSettingsReachTheOpenDocumentAtOnce()
		{
			InView(false, (main, doc, map) =>
			{
				// Filled in inside the handler, because the editor can only be read while the
				// dialog is open, and asserted once the dialog has closed.
				bool sizeFollows = false;
				try
				{
					// The menu entry is looked up by its title from the resources plus "...", so
					// the test follows whatever language the resources hold.
					ClickAndAnswer(main, Cad.CyCore.Resources.ResourceHelper.GetString("strCommonSettingsDialogTitle") + "...", dialog =>
					{
						GridSettingsPage grid = ((CyPageDialog)dialog).Pages.OfType<GridSettingsPage>().Single();
						((UltraOptionSet)grid.Controls.Find("optDefaultGridSize", true).Single()).CheckedIndex = 4;
						// sizeFollows records whether the editor is enabled right after the option
						// at index 4 is checked, before any value is typed into it.
						NumericEditor size = (NumericEditor)grid.Controls.Find("numEdit", true).Single();
						sizeFollows = size.Enabled;
						size.Value = 0.2;
						dialog.DialogResult = DialogResult.OK;
					});
					// The grid's spacing is read back from what GetObjectData writes under
					// "distX", and it must equal 0.2 to six decimal places.
					SerializationInfo info = new SerializationInfo(typeof(BGridRectangular), new FormatterConverter());
					// Single also fails the test unless the document holds exactly one rectangular
					// grid.
					doc.FindBaseObjectsByType<BGridRectangular>(true, null, false).Single().GetObjectData(info, new StreamingContext());
					Assert.True(sizeFollows);
					Assert.Equal(0.2, info.GetDouble("distX"), 6);
				}
				finally
				{
					// Puts the shared grid setting back to 0.5, so later tests do not start from
					// the size this test set.
					Application.Settings.Grid.GridSize = 0.5f;
				}
			});
		}

		/// <summary>
		/// Unticking the automatic item text must enable the item text box, and after OK the label
		/// must keep the typed text.
		/// </summary>
		[Fact]
		public void TextLabelsAutomaticItemTextStaysOffOnceUnticked()
		{
			InView(false, (main, doc, map) =>
			{
				BaseObject line = Line(doc, 0, 0, 2, 0);
				doc.Insert(line, map.ActiveFoil);
				// The label hangs off the line at (1, 0, 0), the middle of the line from (0, 0) to
				// (2, 0).
				BChildTextLabel label = new BChildTextLabel(doc, line, map.View, false, new TextProperties(typeof(BChildTextLabel), 0), new ChildTextLabelProperties(), new Vector3(1, 0, 0));
				doc.Insert(label, map.ActiveFoil);
				bool boxFollows = false;
				Answering(() => label.ShowDialog(main), dialog =>
				{
					CyDialogPage page = ((CyPageDialog)dialog).Pages.OfType<ChildTextLabelPropertiesPage>().Single();
					((CheckBox)page.Controls.Find("chkAutoItemText", true).Single()).Checked = false;
					TextBox text = (TextBox)page.Controls.Find("txtItemText", true).Single();
					boxFollows = text.Enabled;
					text.Text = "Hallo";
					dialog.DialogResult = DialogResult.OK;
				});
				Assert.True(boxFollows);
				Assert.False(label.TextLabelProps.AutoItemText);
				// Only the start is compared, so any text the label adds after "Hallo" does not
				// fail the test.
				Assert.StartsWith("Hallo", label.TextProps.Text);
			});
		}

		/// <summary>
		/// A position label that shows the view scale, placed in a plan that is not the active
		/// view, must size its rectangle from that plan.
		/// </summary>
		[Fact]
		public void PositionLabelDrawnInAPlanBehindTheActiveViewIsSizedForThePlan()
		{
			InView(true, (main, doc, map) =>
			{
				// The plan lies behind the 3D view opened last, which shows the scale as "n/a".
				IView plan = main.MdiChildren.Cast<IView>().First(v => v.ViewMap.ViewMan is ViewMan2D);
				// Checks the premise, since the test cannot tell the two views apart if the plan
				// is the active one.
				Assert.NotSame(plan, Application.ActiveView);
				BaseObject line = Line(doc, 0, 0, 2, 0);
				doc.Insert(line, plan.ViewMap.ActiveFoil);
				TextProperties textProps = new TextProperties(typeof(BChildTextPosition), 0);
				ChildTextPositionProperties labelProps = new ChildTextPositionProperties(textProps) { DisplayType = PositionTextLabelFlags.ItemText, ItemText = "[$ViewScale]", LabelType = PositionTextLabelType.Rect };
				BChildTextPosition label = new BChildTextPosition(doc, line, null, false, textProps, labelProps, new Vector3(1, 0, 0));
				// The 2D representation is built for the plan's view manager directly, and not for
				// the active 3D view.
				label.Insert2DRep((ViewMan2D)plan.ViewMap.ViewMan);
				double height = 0, width = 0;
				// Both values start at 0 and are filled for the plan; the label's rectangle must
				// have the same width.
				label.TextProps.UpdateWorldDimensions(plan, ref height, ref width);
				Assert.Equal(width, label.RectWidth);
			});
		}

		/// <summary>
		/// With DIN ticked, the decimal places list is disabled, and unticking DIN enables it
		/// again; places holds both states in that order.
		/// </summary>
		[Fact]
		public void DimensionDefaultsEnableTheDecimalPlacesOnceDinIsUnticked()
		{
			InView(false, (main, doc, map) =>
			{
				bool[] places = new bool[2];
				MeasureProperties defaults = new MeasureProperties(MeasureType.Single);
				// The defaults are registered only while the right-click dialog runs and are
				// removed before the asserts, so a failing assert still leaves them removed.
				Application.RegisterBasePropertiesObject(defaults);
				Answering(() => Measures.OnMeasureRightClick(map.View, "SingleMeasurement"), dialog =>
				{
					CyDialogPage page = ((CyPageDialog)dialog).Pages.OfType<MeasurePropertyPage>().Single();
					CheckBox din = (CheckBox)page.Controls.Find("chkDIN1356", true).Single();
					Control decimals = page.Controls.Find("cboDecimalPlaces", true).Single();
					din.Checked = true;
					places[0] = decimals.Enabled;
					din.Checked = false;
					places[1] = decimals.Enabled;
					// Cancel is used because only the enabled states matter here, not the values.
					dialog.DialogResult = DialogResult.Cancel;
				});
				Application.BaseProps.Remove(defaults);
				Assert.Equal(new[] { false, true }, places);
			});
		}

		/// <summary>The render settings page of a picture to save to fileName, as the dialog of a 2D view's bitmap opens it.</summary>
		private static RenderSettingsPage RenderPage(string fileName)
		{
			RenderSettings settings = new RenderSettings { Create = true, FileName = fileName, DialogDataObjects = new object[0] };
			RenderSettingsPage page = new RenderSettingsPage();
			page.SetDataReference(settings);
			// Both steps are non-public, so they are called by reflection: first init with the
			// settings, then DoUpdateDialogData with false.
			typeof(CyDialogPage).GetMethod("RaiseInit", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(page, new object[] { null, new CyInitDialogEventArgs(settings) });
			typeof(CyDialogPage).GetMethod("DoUpdateDialogData", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(page, new object[] { false });
			return page;
		}

		[Fact]
		public void RenderPageRefusesAFileInAMissingFolderWithTheWarning()
		{
			// This test never creates the folder "missing" under Dir, so the picture's folder does
			// not exist.
			RenderSettingsPage page = RenderPage(Path.Combine(Dir, "missing", "plan.png"));
			CyFinishDialogEventArgs ok = new CyFinishDialogEventArgs(DialogResult.OK);
			// Starts empty, so Contains fails if no message box was shown.
			string told = "";
			Answering(() => typeof(CyDialogPage).GetMethod("RaiseFinishing", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(page, new object[] { null, ok }), message =>
			{
				told = MessageText(message);
				// Closing the message box lets RaiseFinishing return, after which ok can be
				// checked.
				message.Close();
			});
			Assert.Contains(Cad.CyCore.Resources.ResourceHelper.GetString("msgAccessViolation"), told);
			Assert.True(ok.Cancel);
		}

		/// <summary>
		/// A click on the file name box must open a file chooser, both for a stored name and for an
		/// empty one.
		/// </summary>
		[Fact]
		public void ClickingTheRenderFileNameOpensTheFileChooser()
		{
			// A stored name, and none yet.
			foreach (string file in new[] { Path.Combine(Dir, "plan.png"), "" })
			{
				// OnClick is protected on Control, so it is raised by reflection.
				Control name = RenderPage(file).Controls.Find("edtFileName", true).Single();
				// Stays null unless some dialog opened during the click; its title only serves as
				// proof that one did.
				string chooser = null;
				Answering(() => typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(name, new object[] { System.EventArgs.Empty }), dialog =>
				{
					chooser = dialog.Text;
					dialog.Close();
				});
				Assert.True(chooser != null, "no file chooser for '" + file + "'");
			}
		}
	}
}
