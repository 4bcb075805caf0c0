using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Cad.CyUtil.IO;

namespace Cad.CyUtil.Drawing
{
	/// <summary>Images shared by the objects of a file, keyed by GUID and written once in an image cache chunk.</summary>
	public class ImageCache
	{
		private readonly Dictionary<Guid, Image> images = new Dictionary<Guid, Image>();

		/// <summary>The cached image of the GUID, or null.</summary>
		public Image this[Guid guid]
		{
			get
			{
				Image i;
				lock (images)
					return images.TryGetValue(guid, out i) ? i : null;
			}
		}

		/// <summary>An image cache chunk holding the images as PNG.</summary>
		public static FileChunk CreateImageCacheChunk(Dictionary<Guid, Image> images)
		{
			FileChunk c = new FileChunk(CadChunkIDs.CYG_CHUNK_ID_IMAGECACHE);
			BinaryWriter w = c.OpenWrite();
			w.Write(images.Count);
			foreach (KeyValuePair<Guid, Image> p in images)
			{
				w.Write(p.Key.ToByteArray());
				using (MemoryStream ms = new MemoryStream())
				{
					p.Value.Save(ms, ImageFormat.Png);
					w.Write((int)ms.Length);
					w.Write(ms.ToArray());
				}
			}
			c.Close();
			return c;
		}

		/// <summary>Puts the images of an image cache chunk into the cache.</summary>
		public void DecodeImageCacheChunk(FileChunk chunk)
		{
			BinaryReader r = chunk.OpenRead();
			int n = r.ReadInt32();
			for (int i = 0; i < n; i++)
			{
				Guid g = new Guid(r.ReadBytes(16));
				Image image = Image.FromStream(new MemoryStream(r.ReadBytes(r.ReadInt32())));
				lock (images)
					images[g] = image;
			}
		}
	}
}
