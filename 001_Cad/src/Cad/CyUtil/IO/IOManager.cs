using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace Cad.CyUtil.IO
{
	/// <summary>The kinds of the file type categories the program looks up.</summary>
	public enum FileTypeCategoryType
	{
		Unspecified = 0, Image = 1, NormalTexture = 2, DirBackgrounds = 3
	}

	/// <summary>The specialized 3D object categories; the values are category IDs.</summary>
	public enum CyFileTypeSpecification
	{
		Physical3DObject = 106, LaminaObject = 107, ObstacleObject = 108, ProfileObject = 109
	}

	/// <summary>The loaders, writers and search paths of one file type.</summary>
	public class IORegister
	{
		public IORegister(CyFileType fileType)
		{
			FileType = fileType;
		}

		public CyFileType FileType { get; }
		public List<ILoader> Loaders { get; } = new List<ILoader>();
		public List<IWriter> Writers { get; } = new List<IWriter>();
		public PathList DefaultPaths { get; } = new PathList();

		/// <summary>The first loader that supports the file's extension, or null.</summary>
		public ILoader FindLoaderByExtension(string fileName)
		{
			return Loaders.Find(l => l.SupportedFileTypes.Exists(t => t.Matches(fileName)));
		}

		/// <summary>The first writer that supports the file's extension, or null.</summary>
		public IWriter FindWriterByExtension(string fileName)
		{
			return Writers.Find(w => w.SupportedFileTypes.Exists(t => t.Matches(fileName)));
		}

		/// <summary>True if a loader of this type reads the file.</summary>
		public bool IsSupportedFileType(string fileName)
		{
			return FindLoaderByExtension(fileName) != null;
		}
	}

	/// <summary>The registers of all file types, created on first use and kept in that order.</summary>
	public class IORegistry : IEnumerable<IORegister>
	{
		private readonly Dictionary<CyFileType, IORegister> registers = new Dictionary<CyFileType, IORegister>();
		private readonly List<IORegister> order = new List<IORegister>();

		public IORegister this[CyFileType fileType]
		{
			get
			{
				lock (registers)
				{
					IORegister r;
					if (!registers.TryGetValue(fileType, out r))
					{
						registers[fileType] = r = new IORegister(fileType);
						order.Add(r);
						IOManager.AddDefaultPaths(r);
					}
					return r;
				}
			}
		}

		public IEnumerator<IORegister> GetEnumerator()
		{
			List<IORegister> l;
			lock (registers)
				l = new List<IORegister>(order);
			return l.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	/// <summary>A category of files of one type, with its own search paths.</summary>
	public interface IFileTypeCategory
	{
		int ID { get; }
		string Name { get; }
		CyFileType FileType { get; }
		CyFileType CustomFileTypeID { get; }
		IORegister IORegister { get; }
		PathList DefaultPaths { get; }
	}

	/// <summary>A file type category.</summary>
	public class FileTypeCategory : IFileTypeCategory
	{
		/// <summary>The category of files of no special kind.</summary>
		public static readonly FileTypeCategory Unspecified = new FileTypeCategory(0, "Unspecified", CyFileType.Undefined);

		public FileTypeCategory(int id, string name, CyFileType fileType)
		{
			ID = id;
			Name = name;
			FileType = fileType;
			CustomFileTypeID = fileType;
		}

		public int ID { get; }
		public string Name { get; }
		public CyFileType FileType { get; }
		public CyFileType CustomFileTypeID { get; set; }

		public IORegister IORegister
		{
			get { return IOManager.IORegistry[FileType]; }
		}

		public PathList DefaultPaths { get; } = new PathList();
	}

	/// <summary>The registered file type categories, found by ID.</summary>
	public class FileTypeCategoryList : IEnumerable<IFileTypeCategory>
	{
		private readonly List<IFileTypeCategory> items = new List<IFileTypeCategory>();

		/// <summary>The category of the ID, or null.</summary>
		public IFileTypeCategory this[int id]
		{
			get { return items.Find(c => c.ID == id); }
		}

		public IFileTypeCategory this[FileTypeCategoryType type]
		{
			get { return this[(int)type]; }
		}

		public IFileTypeCategory this[CyFileTypeSpecification specification]
		{
			get { return this[(int)specification]; }
		}

		public void Add(IFileTypeCategory category)
		{
			items.Add(category);
		}

		public IEnumerator<IFileTypeCategory> GetEnumerator()
		{
			return items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return items.GetEnumerator();
		}
	}

	/// <summary>The application's file types: their registers and categories.</summary>
	public static class IOManager
	{
		public static IORegistry IORegistry { get; } = new IORegistry();
		public static FileTypeCategoryList IOCategories { get; } = new FileTypeCategoryList();

		/// <summary>True once <see cref="Initialize"/> ran.</summary>
		public static bool IsInitialized { get; private set; }

		private static string userPath, catalogPath;

		/// <summary>Gives every file type the user's folder and the catalog folder as search paths.</summary>
		public static void Initialize(string userPath, string catalogPath)
		{
			IOManager.userPath = userPath;
			IOManager.catalogPath = catalogPath;
			IsInitialized = true;
			foreach (IORegister r in IORegistry)
				AddDefaultPaths(r);
		}

		/// <summary>Once initialized, gives the register the user's folder and the catalog folder as search paths.</summary>
		internal static void AddDefaultPaths(IORegister register)
		{
			if (!IsInitialized)
				return;
			PathList paths = register.DefaultPaths;
			paths.UserPath = userPath;
			if (paths.Count == 0)
			{
				paths.Add(new PathListItem(userPath, PathFlags.None, "User", PathLocation.UserDefined));
				paths.Add(new PathListItem(catalogPath, PathFlags.ReadOnly, "Catalog", PathLocation.System));
			}
		}

		/// <summary>The first file type, in the order their registers were first used, whose loaders read the file, else Undefined.</summary>
		public static CyFileType GetTypeOfFile(string fileName)
		{
			foreach (IORegister r in IORegistry)
			{
				if (r.IsSupportedFileType(fileName))
					return r.FileType;
			}
			return CyFileType.Undefined;
		}

		/// <summary>True if a file can be created in the folder; with create the folder is created if missing.</summary>
		public static bool IsDirWriteable(string directory, bool create)
		{
			try
			{
				if (create)
					Directory.CreateDirectory(directory);
				string probe = Path.Combine(directory, Guid.NewGuid().ToString("N") + ".tmp");
				File.WriteAllText(probe, string.Empty);
				File.Delete(probe);
				return true;
			}
			catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException)
			{
				return false;
			}
		}
	}
}
