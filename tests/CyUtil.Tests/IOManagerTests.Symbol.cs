/*
 * Registers one loader for the .tst extension under two file types and checks which type
 * GetTypeOfFile reports for "a.tst". It also checks that an extension with no loader gives
 * Undefined, and that the folder passed to Initialize becomes a type's first default path.
 */
using System.IO;
using Cad.CyUtil.IO;
using Xunit;

namespace Cad.CyUtil.Tests
{
	public class IOManagerTests
	{
		private class Loader : ILoader
		{
			public string Name => "test";
			public FileTypeDescriptionList SupportedFileTypes { get; } = new FileTypeDescriptionList { new FileTypeDescription("test", ".tst") };
		}

		[Fact]
		public void FileIsTypedByTheFirstRegisteredTypeThatReadsIt()
		{
			string dir = Path.GetTempPath();
			IOManager.Initialize(dir, dir);
			Loader loader = new Loader();
			// GroupObject stands before ObjectGroup in the enum; the order of registering decides.
			IOManager.IORegistry[CyFileType.ObjectGroup].Loaders.Add(loader);
			IOManager.IORegistry[CyFileType.GroupObject].Loaders.Add(loader);
			Assert.Equal(CyFileType.ObjectGroup, IOManager.GetTypeOfFile("a.tst"));
			// No registered loader names .txt.
			Assert.Equal(CyFileType.Undefined, IOManager.GetTypeOfFile("a.txt"));
			Assert.Equal(dir, IOManager.IORegistry[CyFileType.GroupObject].DefaultPaths[0].Path);
		}
	}
}
