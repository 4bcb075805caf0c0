using System;
using System.Collections.Generic;
using System.IO;

namespace Cad.CyUtil.IO
{
	/// <summary>Options of a search path.</summary>
	[Flags]
	public enum PathFlags
	{
		None = 0, ReadOnly = 1
	}

	/// <summary>Who defined a search path.</summary>
	public enum PathLocation
	{
		System, UserDefined
	}

	/// <summary>A search path with the name shown to the user.</summary>
	[Serializable]
	public class PathListItem : ICloneable
	{
		public PathListItem(string path, PathFlags flags, string userName, PathLocation location)
		{
			Path = path;
			Flags = flags;
			UserName = userName;
			LocationType = location;
		}

		public string Path { get; set; }
		public PathFlags Flags { get; set; }
		public string UserName { get; set; }
		public PathLocation LocationType { get; set; }

		/// <summary>True if the path may not be changed by the user.</summary>
		public bool IsReadOnly
		{
			get { return (Flags & PathFlags.ReadOnly) != 0; }
		}

		/// <summary>True if the path is not rooted.</summary>
		public static bool IsRelativePath(string path)
		{
			return !string.IsNullOrEmpty(path) && !System.IO.Path.IsPathRooted(path);
		}

		public object Clone()
		{
			return MemberwiseClone();
		}
	}

	/// <summary>A folder of the file system, as a dialog's start folder.</summary>
	public class FileSystemFolder
	{
		public FileSystemFolder(string path)
		{
			Path = path;
		}

		public string Path { get; }

		public bool Exists
		{
			get { return Directory.Exists(Path); }
		}
	}

	/// <summary>The search paths of a file type: relative names are resolved against them in order.</summary>
	[Serializable]
	public class PathList : List<PathListItem>
	{
		/// <summary>Called with each folder a recursive search visits.</summary>
		public delegate void RecursiveSearchStatus(string currentPath);

		/// <summary>The user's own folder of the file type.</summary>
		public string UserPath { get; set; }

		/// <summary>The folder a file of the type was last opened from or saved to.</summary>
		public string LastUsedPath { get; set; }

		/// <summary>Adds a system path under its own name.</summary>
		public void AddPath(string path)
		{
			AddPath(path, PathFlags.None, null, PathLocation.System);
		}

		/// <summary>Adds a path.</summary>
		public void AddPath(string path, PathFlags flags, string userName, PathLocation location)
		{
			Add(new PathListItem(path, flags, userName, location));
		}

		/// <summary>The user's folder, else the first search path.</summary>
		public string GetDefaultPath()
		{
			return !string.IsNullOrEmpty(UserPath) ? UserPath : Count > 0 ? this[0].Path : null;
		}

		/// <summary>The last used folder, else the user's folder, else the first search path.</summary>
		public string GetLastUsedPath()
		{
			if (!string.IsNullOrEmpty(LastUsedPath))
				return LastUsedPath;
			if (!string.IsNullOrEmpty(UserPath))
				return UserPath;
			return Count > 0 ? this[0].Path : null;
		}

		/// <summary>The first existing file of the relative name under the search paths; the name itself if none exists or it is rooted.</summary>
		public string GetAbsolutePath(string fileName)
		{
			if (!PathListItem.IsRelativePath(fileName))
				return fileName;
			foreach (PathListItem p in this)
			{
				string full = Path.Combine(p.Path, fileName);
				if (File.Exists(full) || Directory.Exists(full))
					return Path.GetFullPath(full);
			}
			return fileName;
		}

		/// <summary>The file name relative to the first search path that holds it; null if none does.</summary>
		public string GetRelativePath(string fileName)
		{
			if (string.IsNullOrEmpty(fileName) || PathListItem.IsRelativePath(fileName))
				return fileName;
			string full = Path.GetFullPath(fileName);
			foreach (PathListItem p in this)
			{
				string root = Path.GetFullPath(p.Path).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
				if (full.StartsWith(root, StringComparison.OrdinalIgnoreCase))
					return full.Substring(root.Length);
			}
			return null;
		}

		private IEnumerable<string> Folders(RecursiveSearchStatus status)
		{
			foreach (PathListItem p in this)
			{
				if (!Directory.Exists(p.Path))
					continue;
				Stack<string> todo = new Stack<string>();
				todo.Push(p.Path);
				while (todo.Count > 0)
				{
					string dir = todo.Pop();
					status?.Invoke(dir);
					yield return dir;
					string[] subs;
					try
					{
						subs = Directory.GetDirectories(dir);
					}
					catch (UnauthorizedAccessException)
					{
						continue;
					}
					foreach (string s in subs)
						todo.Push(s);
				}
			}
		}

		/// <summary>The number of folders under the search paths, themselves included.</summary>
		public int RecursiveCountFolders(RecursiveSearchStatus status)
		{
			int n = 0;
			foreach (string d in Folders(status))
				n++;
			return n;
		}

		/// <summary>The full name of the first file of that name under the search paths, or null.</summary>
		public string RecursiveSearchFile(string fileName, RecursiveSearchStatus status)
		{
			foreach (string d in Folders(status))
			{
				string full = Path.Combine(d, fileName);
				if (File.Exists(full))
					return full;
			}
			return null;
		}
	}
}
