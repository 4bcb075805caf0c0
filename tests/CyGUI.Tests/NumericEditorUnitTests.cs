/*
 * Checks that a NumericEditor holding a length in base units shows it and reads it back in the
 * unit chosen as the length presentation: 0.02 shows as "2 cm", and a typed "3" becomes 0.03.
 */
using Cad.CyGUI.Controls;
using Cad.CyUtil;
using Xunit;

namespace Cad.CyGUI.Tests
{
	/// <summary>Runs alone: Windows Forms controls made on two test threads at once bring mono down.</summary>
	[CollectionDefinition("NumericEditorUnits", DisableParallelization = true)]
	[Collection("NumericEditorUnits")]
	public class NumericEditorUnitTests
	{
		[Fact]
		public void AValueOfABaseUnitIsShownAndReadInTheUsersUnit()
		{
			Unit length = GlobalConfig.Units[(int)PhysicalMagnitude.Length];
			length.SetPresentationDescription(1);
			try
			{
				using (NumericEditor editor = new NumericEditor { Value = 0.02 })
				{
					editor.SetPreferredUnitDescription((byte)BaseUnits.Length);
					Assert.Equal("2 cm", editor.Text);
					editor.Text = "3";
					Assert.Equal(0.03, editor.Value, 9);
				}
			}
			finally
			{
				// GlobalConfig.Units is shared by every test, so the length presentation is put
				// back even when an assertion fails.
				length.SetPresentationDescription(0);
			}
		}
	}
}
