using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Cad.CyUtil.IO
{
	/// <summary>A four character code that names a chunk or a file type.</summary>
	[Serializable]
	public struct FourCC : IEquatable<FourCC>
	{
		public FourCC(string code)
		{
			if (code == null || code.Length != 4)
				throw new BaseArgumentException("A FourCC has four characters.", nameof(code));
			Value = BitConverter.ToUInt32(Encoding.ASCII.GetBytes(code), 0);
		}

		public FourCC(uint value)
		{
			Value = value;
		}

		/// <summary>The four bytes as a number.</summary>
		public uint Value { get; }

		public bool Equals(FourCC other)
		{
			return Value == other.Value;
		}

		public override bool Equals(object obj)
		{
			return obj is FourCC && Equals((FourCC)obj);
		}

		public override int GetHashCode()
		{
			return (int)Value;
		}

		public override string ToString()
		{
			return Encoding.ASCII.GetString(BitConverter.GetBytes(Value));
		}

		public static bool operator ==(FourCC a, FourCC b)
		{
			return a.Value == b.Value;
		}

		public static bool operator !=(FourCC a, FourCC b)
		{
			return a.Value != b.Value;
		}
	}

	/// <summary>A chunk of a chunked file: an ID and its data, written and read through binary streams.</summary>
	public class FileChunk : ICloneable, IDisposable
	{
		private byte[] data = new byte[0];
		private MemoryStream open;

		public FileChunk(FourCC chunkID)
		{
			ChunkID = chunkID;
		}

		public FourCC ChunkID { get; }

		/// <summary>Length of the data in bytes.</summary>
		public int Length
		{
			get { return data.Length; }
		}

		/// <summary>A writer onto the empty data; <see cref="Close"/> keeps what was written.</summary>
		public BinaryWriter OpenWrite()
		{
			Close();
			open = new MemoryStream();
			return new BinaryWriter(open, Encoding.UTF8);
		}

		/// <summary>A reader over the data.</summary>
		public BinaryReader OpenRead()
		{
			Close();
			return new BinaryReader(new MemoryStream(data, false), Encoding.UTF8);
		}

		/// <summary>Ends writing: the written bytes become the chunk's data.</summary>
		public void Close()
		{
			if (open != null)
			{
				data = open.ToArray();
				open = null;
			}
		}

		/// <summary>A copy with its own data.</summary>
		public object Clone()
		{
			Close();
			FileChunk c = new FileChunk(ChunkID);
			c.data = (byte[])data.Clone();
			return c;
		}

		public void Dispose()
		{
			open = null;
			data = new byte[0];
		}

		internal void WriteTo(BinaryWriter w)
		{
			Close();
			w.Write(ChunkID.Value);
			w.Write(data.Length);
			w.Write(data);
		}

		internal static FileChunk ReadFrom(BinaryReader r)
		{
			FileChunk c = new FileChunk(new FourCC(r.ReadUInt32()));
			int length = r.ReadInt32();
			c.data = r.ReadBytes(length);
			if (c.data.Length != length)
				throw new EndOfStreamException("Chunk " + c.ChunkID + " is truncated.");
			return c;
		}
	}

	/// <summary>Enumerates file chunks.</summary>
	public interface IFileChunkEnumerator : IEnumerator<FileChunk>
	{
	}

	/// <summary>A collection of file chunks.</summary>
	public interface IFileChunkCollection : IEnumerable<FileChunk>
	{
		int Count { get; }
		new IFileChunkEnumerator GetEnumerator();
	}

	/// <summary>An ordered list of file chunks.</summary>
	public interface IFileChunkList : IFileChunkCollection
	{
		FileChunk this[int index] { get; }
		void Add(FileChunk chunk);
		void Insert(int index, FileChunk chunk);
		void Remove(FileChunk chunk);
		void RemoveAt(int index);
		void Clear();
		bool ContainsChunk(FourCC chunkID);
	}

	/// <summary>A list of file chunks.</summary>
	public class FileChunkList : IFileChunkList, ICloneable
	{
		private readonly List<FileChunk> items = new List<FileChunk>();

		private class Enumerator : IFileChunkEnumerator
		{
			private readonly IEnumerator<FileChunk> inner;

			public Enumerator(IEnumerator<FileChunk> inner)
			{
				this.inner = inner;
			}

			public FileChunk Current
			{
				get { return inner.Current; }
			}

			object System.Collections.IEnumerator.Current
			{
				get { return inner.Current; }
			}

			public bool MoveNext()
			{
				return inner.MoveNext();
			}

			public void Reset()
			{
				inner.Reset();
			}

			public void Dispose()
			{
				inner.Dispose();
			}
		}

		public int Count
		{
			get { return items.Count; }
		}

		public FileChunk this[int index]
		{
			get { return items[index]; }
		}

		public void Add(FileChunk chunk)
		{
			items.Add(chunk);
		}

		public void Insert(int index, FileChunk chunk)
		{
			items.Insert(index, chunk);
		}

		public void Remove(FileChunk chunk)
		{
			items.Remove(chunk);
		}

		public void RemoveAt(int index)
		{
			items.RemoveAt(index);
		}

		public void Clear()
		{
			items.Clear();
		}

		/// <summary>True if the chunk itself is in the list.</summary>
		public bool Contains(FileChunk chunk)
		{
			return items.Contains(chunk);
		}

		/// <summary>True if a chunk of the ID is in the list.</summary>
		public bool ContainsChunk(FourCC chunkID)
		{
			return items.Exists(c => c.ChunkID == chunkID);
		}

		public IFileChunkEnumerator GetEnumerator()
		{
			return new Enumerator(items.GetEnumerator());
		}

		IEnumerator<FileChunk> IEnumerable<FileChunk>.GetEnumerator()
		{
			return GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>A list of clones of the chunks.</summary>
		public FileChunkList Copy()
		{
			FileChunkList l = new FileChunkList();
			foreach (FileChunk c in items)
				l.Add((FileChunk)c.Clone());
			return l;
		}

		public object Clone()
		{
			return Copy();
		}
	}
}
