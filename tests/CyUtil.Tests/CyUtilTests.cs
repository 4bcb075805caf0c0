/*
 * Tests three utilities: BaseList's unique mode, a CadFile of chunks written to a memory stream
 * and read back, and a CyConfig that saves nested categories to an XML file and loads them again.
 */
using System;
using System.IO;
using Cad.CyUtil.Collections;
using Cad.CyUtil.Configuration;
using Cad.CyUtil.IO;
using Xunit;

namespace Cad.CyUtil.Tests
{
	public class CyUtilTests
	{
		[Fact]
		public void UniqueListRefusesDuplicate()
		{
			BaseList<string> list = new BaseList<string> { "a" };
			list.IsUnique = true;
			// Both Add and Insert throw NotSupportedException for a duplicate, and the list keeps
			// its single "a".
			Assert.Throws<NotSupportedException>(() => list.Add("a"));
			Assert.Throws<NotSupportedException>(() => list.Insert(0, "a"));
			Assert.Single(list);
		}

		[Fact]
		public void ChunkedFileRoundTrips()
		{
			FourCC id = new FourCC("TEST");
			MemoryStream stream = new MemoryStream();
			using (CadFile file = new CadFile())
			{
				file.Header.Signature = CadChunkIDs.CYG_CHUNK_ID_CVP_FILEHEAD;
				file.Header.VersionHigh = 1;
				file.Header.VersionLow = 6;
				FileChunk chunk = new FileChunk(id);
				// The chunk's writer is filled and the chunk closed before it is added to the
				// file.
				BinaryWriter w = chunk.OpenWrite();
				w.Write("text");
				w.Write(42);
				chunk.Close();
				file.Chunks.Add(chunk);
				// An empty chunk, which must come back with Length 0.
				file.Chunks.Add(new FileChunk(CadChunkIDs.CYG_CHUNK_ID_DOC));
				Assert.True(file.Write(stream));
			}
			// Rewinds the stream, since Write leaves its position at the end.
			stream.Position = 0;
			using (CadFile file = new CadFile())
			{
				Assert.True(file.Read(stream));
				Assert.Equal(CadChunkIDs.CYG_CHUNK_ID_CVP_FILEHEAD, file.Header.Signature);
				Assert.Equal(6, file.Header.VersionLow);
				Assert.Equal(2, file.Chunks.Count);
				Assert.Equal(id, file.Chunks[0].ChunkID);
				BinaryReader r = file.Chunks[0].OpenRead();
				Assert.Equal("text", r.ReadString());
				Assert.Equal(42, r.ReadInt32());
				Assert.Equal(0, file.Chunks[1].Length);
			}
		}

		[Fact]
		public void ConfigurationSavedAndLoaded()
		{
			// A unique name for each run; the settings land in this name plus ".xml", as the
			// loading and the cleanup show.
			string file = Path.Combine(Path.GetTempPath(), "cyutil-" + Guid.NewGuid().ToString("N"));
			try
			{
				// With SuppressPersistence set, changes stay pending (HasUnpersistedChanges) until
				// PersistChanges writes them.
				CyConfig config = new CyConfig(file, true) { SuppressPersistence = true };
				CyConfigCategory cat = config.Categories["Tool", true].Categories["Sub", true];
				cat.SetValue("Angle", 1.5);
				cat.Options["Color", true].Value = System.Drawing.Color.Red;
				cat.Options["Name", true].Value = "x";
				Assert.True(config.HasUnpersistedChanges);
				Assert.True(config.PersistChanges());

				CyConfig loaded = new CyConfig(file + ".xml");
				CyConfigCategory sub = loaded.Categories["Tool"].Categories["Sub"];
				Assert.Equal(1.5, sub.GetValue("Angle", 0.0));
				Assert.Equal(System.Drawing.Color.Red, sub.Options["Color"].Value);
				Assert.Equal("x", sub.Options["Name"].Value);
				// Without the true flag, a missing category gives null instead of being created.
				Assert.Null(loaded.Categories["Missing"]);
			}
			finally
			{
				File.Delete(file + ".xml");
			}
		}
	}
}
