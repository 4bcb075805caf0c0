/*
 * Points the update manager at a temporary list holding one new component marked as not installed.
 * It checks that the entry is read but no new update is reported. The finally block clears the
 * source and deletes the file so the shared options don't keep the temporary path.
 */
using System.IO;
using Cad.CyUtil.Update;
using Xunit;

namespace Cad.CyUtil.Tests
{
	public class UpdateManagerTests
	{
		[Fact]
		public void NewUpdatesAreOnlyThoseOfInstalledComponents()
		{
			string list = Path.GetTempFileName();
			File.WriteAllText(list, "<Updates><Category Type='NewComponents'><Info Id='Viewer' Name='Viewer' Version='1' Installed='false' /></Category></Updates>");
			UpdateManager.Options.UpdateSource = list;
			try
			{
				UpdateManager.CheckForUpdates(true);
				Assert.Single(UpdateManager.UpdateInformation.AllInfos);
				Assert.False(UpdateManager.NewUpdatesAvailable);
			}
			finally
			{
				UpdateManager.Options.UpdateSource = null;
				File.Delete(list);
			}
		}
	}
}
