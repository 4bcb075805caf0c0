/*
 * Tests plug-in loading from a temporary Addons folder that holds a copy of this test assembly and
 * a text file named Broken.dll. A folder scan must create the one TestPlugIn and report both
 * Broken.dll and FailingPlugIn on PlugInProvider's LoadExceptionStack. An XML list loads only the
 * assemblies it names and reports a listed one that is missing.
 */
using System;
using System.IO;
using System.Linq;
using Cad.CyCore.PlugIn;
using Cad.DalraVel;
using Xunit;

namespace Cad.DalraVel.Tests
{
	public class TestPlugIn : IPlugIn
	{
		public string Name => "Test";
		public string Description => "";
		public string Version => "1";
		public void Initialize(IPlugInHost host) { }
		public void Dispose() { }
	}

	public class FailingPlugIn : TestPlugIn
	{
		/// <summary>
		/// The throwing constructor means this type cannot be created; its full type name is
		/// expected among the failures.
		/// </summary>
		public FailingPlugIn() { throw new InvalidOperationException("fails"); }
	}

	public class PlugInProviderTests : IDisposable
	{
		private readonly string _folder = Path.Combine(Path.GetTempPath(), "dalravel-" + Guid.NewGuid().ToString("N"));

		public PlugInProviderTests()
		{
			// xUnit builds a new instance for each test, so the shared stack is cleared before
			// every test.
			PlugInProvider.LoadExceptionStack.Reset();
			Directory.CreateDirectory(Path.Combine(_folder, "Addons"));
			File.Copy(typeof(TestPlugIn).Assembly.Location, Path.Combine(_folder, "Addons", "Good.dll"));
			File.WriteAllText(Path.Combine(_folder, "Addons", "Broken.dll"), "no assembly");
		}

		public void Dispose()
		{
			// Cleanup ignores IO and access errors, so a folder that cannot be deleted does not
			// fail the test.
			try { Directory.Delete(_folder, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
		}

		private static string[] Failed()
		{
			return PlugInProvider.LoadExceptionStack.Exceptions.OfType<PlugInLoadException>().Select(e => e.PlugInName).ToArray();
		}

		[Fact]
		public void FolderScanCreatesPlugInsAndReportsWhatFails()
		{
			IPlugInProvider provider = new DynamicFindPlugInProvider(Path.Combine(_folder, "Addons"));
			provider.LoadPlugIns();
			// The copied assembly holds TestPlugIn and FailingPlugIn, but only TestPlugIn can be
			// created.
			Assert.Equal(1, provider.LoadedPlugIns.Count);
			Assert.Equal("Test", provider.LoadedPlugIns[0].PlugIn.Name);
			Assert.Contains("Broken.dll", Failed());
			Assert.Contains(typeof(FailingPlugIn).FullName, Failed());
		}

		[Fact]
		public void ListFileLoadsOnlyListedAssemblies()
		{
			File.WriteAllText(Path.Combine(_folder, "Addons", "PlugIn.xml"), "<PlugIns><PlugIn>Good.dll</PlugIn><PlugIn>Missing.dll</PlugIn></PlugIns>");
			IPlugInProvider provider = new XmlFilePlugInProvider(Path.Combine(_folder, "Addons\\PlugIn.xml"));
			provider.LoadPlugIns();
			Assert.Single(provider.LoadedPlugIns);
			Assert.Contains("Missing.dll", Failed());
			// Broken.dll is not in the list, so it is never tried and never reported.
			Assert.DoesNotContain("Broken.dll", Failed());
		}
	}
}
