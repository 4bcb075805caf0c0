using System;
using System.Windows.Forms;
using Cad.CyGUI.Base;
using Cad.CyGUI.Controls;
using Xunit;

namespace Cad.CyGUI.Tests
{
	public class DialogTests
	{
		private class NumberData : CyDialogData, ICyDialogPageProvider
		{
			public int Number;

			public NumberData(int number)
			{
				Number = number;
			}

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
			}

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

			public int this[int i] => ((NumberData)dataObjects[i]).Number;
		}

		/// <summary>Shows the object's pages, adds 10 to every page's number and closes with result.</summary>
		private static TwoNumbers Edit(DialogResult result)
		{
			TwoNumbers numbers = new TwoNumbers();
			using (CyListDialog dialog = new CyListDialog())
			{
				dialog.Shown += delegate
				{
					foreach (NumberPage page in dialog.Pages)
					{
						page.Box.Text = (int.Parse(page.Box.Text) + 10).ToString();
					}
					dialog.DialogResult = result;
				};
				Assert.Equal(result, dialog.ShowDialog(null, numbers));
			}
			return numbers;
		}

		[Fact]
		public void CancelledDialogLeavesDataAsItWas()
		{
			TwoNumbers numbers = Edit(DialogResult.Cancel);
			Assert.Equal(1, numbers[0]);
			Assert.Equal(2, numbers[1]);
		}

		[Fact]
		public void AcceptedDialogWritesEveryPageBack()
		{
			TwoNumbers numbers = Edit(DialogResult.OK);
			Assert.Equal(11, numbers[0]);
			Assert.Equal(12, numbers[1]);
		}

		[Fact]
		public void NumericEditorRefusesTextThatIsNoNumber()
		{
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
