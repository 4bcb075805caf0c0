// Stands in for the scene file chunks of the 3D scene graph (Cad.CyVisu.Files): info, material and texture chunks.
using System;
using System.Drawing;
using System.IO;
using Cad.CyMath;
using Cad.CyUtil.IO;
using Cad.CyVisu.Public;

namespace Cad.CyVisu.Files
{
	/// <summary>What a scene file holds.</summary>
	public enum CygObjectType { _3dVisObject, LaminaObject, ObstacleObject, ProfileObject }

	/// <summary>The product and maker data of a scene file.</summary>
	public class CygFileInfo : IDisposable
	{
		public CygObjectType ObjectType;
		public string Product, ProductLink, ProductLinkText, Company, CompanyLink, CompanyLinkText, ToolTipTitle, ToolTipText;
		public Image ToolTipImage;

		public void Dispose() { ToolTipImage?.Dispose(); }
	}

	/// <summary>Reads and writes the chunks of scene files.</summary>
	public static class CygFile
	{
		public static CygFileInfo DecodeInfoChunk(FileChunk chunk)
		{
			using (BinaryReader r = chunk.OpenRead())
			{
				CygFileInfo i = new CygFileInfo
				{
					Product = r.ReadString(), ProductLink = r.ReadString(), ProductLinkText = r.ReadString(), Company = r.ReadString(),
					CompanyLink = r.ReadString(), CompanyLinkText = r.ReadString(), ToolTipTitle = r.ReadString(), ToolTipText = r.ReadString(),
					ObjectType = (CygObjectType)r.ReadInt32()
				};
				int n = r.ReadInt32();
				if (n > 0)
					using (MemoryStream s = new MemoryStream(r.ReadBytes(n)))
					using (Image img = Image.FromStream(s))
						i.ToolTipImage = new Bitmap(img);
				return i;
			}
		}

		/// <summary>A chunk of the material's values and the guids of its textures.</summary>
		public static FileChunk CreateMaterialChunk(IMaterial m)
		{
			FileChunk c = new FileChunk(CadChunkIDs.CYG_CHUNK_ID_MATERIAL);
			using (BinaryWriter w = c.OpenWrite())
			{
				w.Write(m.GUID.ToByteArray());
				w.Write(m.Name ?? "");
				foreach (Color4 col in new[] { m.BaseColor, m.EmissiveColor })
					foreach (double v in new[] { col.r, col.g, col.b, col.a })
						w.Write(v);
				w.Write(m.Transparency);
				w.Write(m.TwoSided);
				w.Write((m.BaseTexture?.GUID ?? Guid.Empty).ToByteArray());
				w.Write((m.NormalMap?.GUID ?? Guid.Empty).ToByteArray());
			}
			return c;
		}

		/// <summary>Reads a material chunk; a material of a guid known already is returned as it stands.</summary>
		public static IMaterial DecodeMaterialChunk(FileChunk chunk, out Guid materialGuid, out Guid textureGuid, out Guid normalGuid, out Guid nameGuid, bool register, out bool alreadyLoaded)
		{
			using (BinaryReader r = chunk.OpenRead())
			{
				materialGuid = new Guid(r.ReadBytes(16));
				IMaterial m = SceneManager.FindMaterial(materialGuid);
				alreadyLoaded = m != null;
				IMaterial read = SceneManager.CreateBaseMaterial();
				read.GUID = materialGuid;
				read.Name = r.ReadString();
				read.BaseColor = new Color4(r.ReadDouble(), r.ReadDouble(), r.ReadDouble(), r.ReadDouble());
				read.EmissiveColor = new Color4(r.ReadDouble(), r.ReadDouble(), r.ReadDouble(), r.ReadDouble());
				read.Transparency = r.ReadDouble();
				read.TwoSided = r.ReadBoolean();
				textureGuid = new Guid(r.ReadBytes(16));
				normalGuid = new Guid(r.ReadBytes(16));
				nameGuid = read.NameGUID;
				if (m == null && register)
					SceneManager.AddMaterial(read);
				return m ?? read;
			}
		}

		/// <summary>A chunk of the texture's guid and file; embedding puts the file's bytes in too.</summary>
		public static FileChunk CreateTextureChunk(ITexture t, FileEmbeddingType embedding)
		{
			FileChunk c = new FileChunk(CadChunkIDs.CYG_CHUNK_ID_TEXTURE);
			using (BinaryWriter w = c.OpenWrite())
			{
				w.Write(t.GUID.ToByteArray());
				w.Write(t.FileName ?? "");
				byte[] data = embedding >= FileEmbeddingType.Embedded && File.Exists(t.FileName) ? File.ReadAllBytes(t.FileName) : new byte[0];
				w.Write(data.Length);
				w.Write(data);
			}
			return c;
		}

		/// <summary>Reads a texture chunk; embedded bytes are written to a temporary file when the file is missing. Null when there is no image.</summary>
		public static ITexture DecodeTextureChunk(FileChunk chunk, out Guid guid, bool register, out string fileName)
		{
			using (BinaryReader r = chunk.OpenRead())
			{
				guid = new Guid(r.ReadBytes(16));
				fileName = r.ReadString();
				byte[] data = r.ReadBytes(r.ReadInt32());
				string path = fileName;
				if (!File.Exists(path) && data.Length > 0)
				{
					path = Path.Combine(Path.GetTempPath(), guid + Path.GetExtension(fileName));
					File.WriteAllBytes(path, data);
				}
				if (!File.Exists(path))
					return null;
				ITexture t = SceneManager.FindTexture(guid) ?? new Texture { GUID = guid, FileName = path, Name = Path.GetFileNameWithoutExtension(fileName) };
				if (register)
					SceneManager.AddTexture(t);
				return t;
			}
		}
	}
}
