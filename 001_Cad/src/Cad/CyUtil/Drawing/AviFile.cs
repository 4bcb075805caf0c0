/*
 * Writes an uncompressed 24 bit AVI in one pass. Space for the headers is reserved as zeros, and
 * each frame is appended as a "00db" chunk with its offset recorded. Close then appends the idx1
 * index, seeks back and fills the reserved space with the RIFF, hdrl and movi headers. AviManager
 * owns the writer and the one stream, and the headers are complete only after Close.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;

namespace Cad.CyUtil.Drawing.AviFile
{
	/// <summary>Writes an AVI file of uncompressed 24 bit frames.</summary>
	public class AviManager
	{
		private readonly BinaryWriter writer;
		private VideoStream stream;

		/// <summary>Creates the file; appending to an existing one is not supported.</summary>
		public AviManager(string fileName, bool open)
		{
			if (open)
				throw new BaseNotSupportedException("Only new AVI files can be written.");
			writer = new BinaryWriter(File.Create(fileName));
		}

		/// <summary>Adds the video stream of the size of the first frame, which it holds.</summary>
		public VideoStream AddVideoStream(bool compress, double frameRate, Bitmap firstFrame)
		{
			if (compress)
				throw new BaseNotSupportedException("Only uncompressed AVI streams can be written.");
			stream = new VideoStream(writer, frameRate, firstFrame.Width, firstFrame.Height);
			stream.AddFrame(firstFrame);
			return stream;
		}

		/// <summary>Writes the headers and the index, and closes the file.</summary>
		public void Close()
		{
			// Finish has to run before the writer closes, because it seeks back to write the
			// headers; if no stream was added, nothing is written and the file stays empty.
			stream?.Finish();
			writer.Close();
		}
	}

	/// <summary>The video stream of an AVI file.</summary>
	public class VideoStream
	{
		/// <summary>
		/// Bytes that Finish writes over the reserved space: RIFF 12, hdrl list head 12, avih 64,
		/// strl list head 12, strh 64, strf 48 and movi list head 12, which sum to 224.
		/// </summary>
		private const int HeaderSize = 224;
		private readonly BinaryWriter w;
		private readonly double frameRate;
		private readonly int width, height, frameSize;
		private readonly List<int> offsets = new List<int>();

		internal VideoStream(BinaryWriter writer, double frameRate, int width, int height)
		{
			w = writer;
			this.frameRate = frameRate;
			this.width = width;
			this.height = height;
			// Each row of 3 bytes per pixel is padded to a multiple of 4: width 3 gives 9 bytes,
			// rounded up to 12, so a 3 by 2 frame has 24.
			frameSize = (width * 3 + 3) / 4 * 4 * height;
			w.Write(new byte[HeaderSize]);
		}

		private void Tag(string s)
		{
			w.Write(Encoding.ASCII.GetBytes(s));
		}

		/// <summary>Appends a frame; it is scaled to the stream's size.</summary>
		public void AddFrame(Bitmap bitmap)
		{
			using (Bitmap b = new Bitmap(bitmap, width, height))
			{
				// DIB rows are stored bottom-up, so the copy is flipped before its rows are read
				// from the top.
				b.RotateFlip(RotateFlipType.RotateNoneFlipY);
				BitmapData d = b.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
				byte[] row = new byte[(width * 3 + 3) / 4 * 4];
				// Index offsets count from the "movi" tag, which sits 4 bytes before the end of
				// the reserved space, so the first frame, at 224, gets 4.
				offsets.Add((int)w.BaseStream.Position - HeaderSize + 4);
				Tag("00db");
				w.Write(frameSize);
				for (int y = 0; y < height; y++)
				{
					System.Runtime.InteropServices.Marshal.Copy(d.Scan0 + y * d.Stride, row, 0, width * 3);
					w.Write(row);
				}
				b.UnlockBits(d);
			}
		}

		internal void Finish()
		{
			int moviSize = (int)w.BaseStream.Position - HeaderSize + 4;
			Tag("idx1");
			// Each index entry is 16 bytes: chunk ID, key frame flag 0x10, offset and size.
			w.Write(offsets.Count * 16);
			foreach (int o in offsets)
			{
				Tag("00db");
				w.Write(0x10);
				w.Write(o);
				w.Write(frameSize);
			}
			int fileSize = (int)w.BaseStream.Position;
			// 25 frames per second gives 40000 here; the stream header later states the rate as
			// 1000000 over this value.
			int usec = (int)Math.Round(1e6 / frameRate);
			w.Seek(0, SeekOrigin.Begin);
			// The RIFF size leaves out its own tag and size field; 192 and 116 are the hdrl and
			// strl sizes, each counting its list type and the chunks inside it.
			Tag("RIFF"); w.Write(fileSize - 8); Tag("AVI ");
			Tag("LIST"); w.Write(192); Tag("hdrl");
			Tag("avih"); w.Write(56);
			w.Write(usec); w.Write((int)(frameSize * frameRate)); w.Write(0); w.Write(0x10);
			w.Write(offsets.Count); w.Write(0); w.Write(1); w.Write(frameSize);
			w.Write(width); w.Write(height); w.Write(new byte[16]);
			Tag("LIST"); w.Write(116); Tag("strl");
			Tag("strh"); w.Write(56);
			Tag("vids"); Tag("DIB "); w.Write(0); w.Write(0); w.Write(0);
			w.Write(usec); w.Write(1000000); w.Write(0); w.Write(offsets.Count); w.Write(frameSize); w.Write(-1); w.Write(0);
			w.Write((short)0); w.Write((short)0); w.Write((short)width); w.Write((short)height);
			Tag("strf"); w.Write(40);
			w.Write(40); w.Write(width); w.Write(height); w.Write((short)1); w.Write((short)24); w.Write(0); w.Write(frameSize);
			w.Write(0); w.Write(0); w.Write(0); w.Write(0);
			Tag("LIST"); w.Write(moviSize); Tag("movi");
			w.Flush();
		}
	}
}
