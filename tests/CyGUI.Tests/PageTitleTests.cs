using Cad.CyGUI.Base;
using Xunit;

namespace Cad.CyGUI.Tests
{
	public class PageTitleTests
	{
		/// <summary>A page as the program's settings pages build it when listed: size and title only.</summary>
		private class ListedPage : CyUserDialogPage
		{
			public ListedPage()
			{
				preInitialized = true;
				preInitText = "Selection settings";
			}
		}

		[Fact]
		public void PreInitializedPageHasItsTitleBeforeAndAfterItsControlsAreBuilt()
		{
			ListedPage page = new ListedPage();
			Assert.Equal("Selection settings", page.Text);
			page.PostInitialize();
			Assert.Equal("Selection settings", page.Text);
		}
	}
}
