/*
 * Drives a CyListDialog over TwoNumbers, whose two NumberData entries each add one text-box page,
 * without user input: each test's Shown handler edits the pages, then sets DialogResult so
 * ShowDialog returns at once. The tests check that Cancel leaves the data as it was, OK writes
 * every page back, Dynamic event handling writes a change back while the dialog is open, and the
 * second page's check box turns it on. The last test checks NumericEditor's handling of text that
 * is not a number.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Cad.CyGUI.Base;
using Cad.CyGUI.Controls;
using Xunit;

namespace Cad.CyGUI.Tests
{
	public class DialogTests
	{
		/// <summary>
		/// Carries one int; Clone copies both Number and DataIndex, and AddDialogPages binds a new
		/// NumberPage to this very instance.
		/// </summary>
		private class NumberData : CyDialogData, ICyDialogPageProvider
		{
			public int Number;

			public NumberData(int number)
			{
				Number = number;
			}

			/// <summary>
			/// The cast throws InvalidCastException if the destination is any other CyDialogData
			/// type.
			/// </summary>
			public override void CopyValuesTo(CyDialogData destination)
			{
				((NumberData)destination).Number = Number;
			}

			public override object Clone()
			{
				NumberData copy = new NumberData(Number);
				copy.DataIndex = DataIndex;
				return copy;
			}

			public bool AddDialogPages(CyDialogPageArgs args)
			{
				NumberPage page = new NumberPage();
				page.SetDataReference(this);
				args.AddDialogPage(page);
				return true;
			}
		}

		private class NumberPage : CyUserDialogPage
		{
			public readonly TextBox Box = new TextBox();

			public NumberPage()
			{
				Controls.Add(Box);
				// Every edit of the box is reported as a page change, which is how the Dynamic
				// case in TypeFive sees "5" in the data before OK.
				Box.TextChanged += OnDialogPageChanged;
			}

			/// <summary>As the picture pages: the second number's page has a check box, unticked, and is off while unticked.</summary>
			protected override void OnInitDialogPage(object sender, CyInitDialogEventArgs e)
			{
				if (((NumberData)Data).Number == 2)
				{
					IsChecked = false;
				}
			}

			public override void OnPageCheckedChanged(CyDialogPageContainer sender, CyPageSelectionEventArgs psea)
			{
				// The page stays disabled while unticked, which is the state the check box test
				// reads before ticking.
				Enabled = IsChecked;
			}

			/// <summary>
			/// With true, the box text is parsed into the data, and int.Parse throws
			/// FormatException on text that is not an integer; with false, the box is filled from
			/// the data. Both directions report Ok.
			/// </summary>
			protected override UpdateDialogDataResult UpdateDialogData(bool updateDialogData)
			{
				NumberData data = (NumberData)Data;
				if (updateDialogData)
				{
					data.Number = int.Parse(Box.Text);
				}
				else
				{
					Box.Text = data.Number.ToString();
				}
				return UpdateDialogDataResult.Ok;
			}
		}

		private class TwoNumbers : CyDialogObject
		{
			public TwoNumbers()
			{
				dataObjects.Add(new NumberData(1));
				dataObjects.Add(new NumberData(2));
			}

			/// <summary>
			/// Index 0 holds the number 1 and index 1 holds 2, as set by the constructor.
			/// </summary>
			public NumberData this[int i] => (NumberData)dataObjects[i];
		}

		/// <summary>Shows the object's pages, adds 10 to every page's number and closes with result.</summary>
		private static TwoNumbers Edit(DialogResult result)
		{
			TwoNumbers numbers = new TwoNumbers();
			using (CyListDialog dialog = new CyListDialog())
			{
				// When the dialog is shown, the boxes already hold 1 and 2, so they become 11 and
				// 12. The NumberPage cast in the foreach throws if any page is of another type.
				dialog.Shown += delegate
				{
					foreach (NumberPage page in dialog.Pages)
					{
						page.Box.Text = (int.Parse(page.Box.Text) + 10).ToString();
					}
					dialog.DialogResult = result;
				};
				// ShowDialog must return the very result set in the Shown handler.
				Assert.Equal(result, dialog.ShowDialog(null, numbers));
			}
			return numbers;
		}

		[Fact]
		public void CancelledDialogLeavesDataAsItWas()
		{
			// The boxes held 11 and 12 at Cancel, yet the data keeps 1 and 2.
			TwoNumbers numbers = Edit(DialogResult.Cancel);
			Assert.Equal(1, numbers[0].Number);
			Assert.Equal(2, numbers[1].Number);
		}

		[Fact]
		public void AcceptedDialogWritesEveryPageBack()
		{
			// Both pages are written back, 1+10=11 and 2+10=12, even though the second page was
			// left unticked.
			TwoNumbers numbers = Edit(DialogResult.OK);
			Assert.Equal(11, numbers[0].Number);
			Assert.Equal(12, numbers[1].Number);
		}

		/// <summary>Types 5 on the first page of a dialog of the given event handling, then OK: the number its data held meanwhile; the object's own data is told of OK.</summary>
		private static int TypeFive(PageEventHandlingType handling)
		{
			TwoNumbers numbers = new TwoNumbers();
			object told = null;
			// Records the sender, and the later Assert.Same requires it to be numbers[0] itself
			// rather than some other instance.
			numbers[0].AppliedToObject += delegate(object sender, CyUpdateDialogEventArgs e) { told = sender; };
			int whileOpen = 0;
			using (CyListDialog dialog = new CyListDialog { DataEventHandling = handling })
			{
				dialog.Shown += delegate
				{
					((NumberPage)dialog.Pages[0]).Box.Text = "5";
					// Reads the number held by the page's data right after typing, before OK: 5 if
					// the change was already written back, otherwise still 1.
					whileOpen = ((NumberData)dialog.Pages[0].Data).Number;
					dialog.DialogResult = DialogResult.OK;
				};
				dialog.ShowDialog(null, numbers);
			}
			Assert.Same(numbers[0], told);
			return whileOpen;
		}

		[Fact]
		public void AChangedPageIsWrittenBackAtOnceButForNoneAndTheObjectsOwnDataAreToldOfOK()
		{
			Assert.Equal(5, TypeFive(PageEventHandlingType.Dynamic));
			Assert.Equal(1, TypeFive(PageEventHandlingType.None));
		}

		[Fact]
		public void APageThatSetsIsCheckedHasACheckBoxThatSetsIt()
		{
			bool before = true, after = false, enabled = false;
			using (CyListDialog dialog = new CyListDialog())
			{
				dialog.Shown += delegate
				{
					// Single throws unless exactly one CheckedListBox sits in the dialog's panels;
					// its item 1 belongs to the second page.
					CheckedListBox list = dialog.Controls.OfType<Panel>().SelectMany(p => p.Controls.OfType<CheckedListBox>()).Single();
					// before ends up false only if item 1 is unticked and the second page is
					// disabled.
					before = list.GetItemChecked(1) || dialog.Pages[1].Enabled;
					// Ticking must set the page's IsChecked and, through OnPageCheckedChanged, its
					// Enabled.
					list.SetItemChecked(1, true);
					after = dialog.Pages[1].IsChecked;
					enabled = dialog.Pages[1].Enabled;
					dialog.DialogResult = DialogResult.Cancel;
				};
				dialog.ShowDialog(null, new TwoNumbers());
			}
			Assert.False(before);
			Assert.True(after && enabled);
		}

		[Fact]
		public void NumericEditorRefusesTextThatIsNoNumber()
		{
			// "abc" is refused, so Value stays 5 and TryParse reports false; "12.5" is accepted.
			// Both numbers lie below MaxValue 200.
			using (NumericEditor editor = new NumericEditor { MaxValue = 200 })
			{
				editor.Value = 5;
				editor.Text = "abc";
				Assert.Equal(5, editor.Value);
				double parsed;
				Assert.False(editor.TryParse("abc", out parsed));
				editor.Text = "12.5";
				Assert.Equal(12.5, editor.Value);
			}
		}
	}
}
