using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Cad.CyUtil.Attributes;
using Cad.CyUtil.Collections;
using Cad.CyUtil.IO;

namespace Cad.CyUtil.Serialization
{
	/// <summary>The state of the file being read or written, handed to the serialized objects.</summary>
	public class SerializationContext
	{
		/// <summary>The loader reading the file, or null.</summary>
		public object CurrentLoader { get; set; }

		/// <summary>The writer writing the file, or null.</summary>
		public object CurrentWriter { get; set; }

		/// <summary>Collects the errors of the process.</summary>
		public ExceptionStack CurrentBugStack { get; set; }

		public int FileVersionHigh { get; set; }
		public int FileVersionLow { get; set; }

		/// <summary>Images written once into the file's image cache.</summary>
		public Dictionary<Guid, Image> CachedImages { get; internal set; } = new Dictionary<Guid, Image>();

		/// <summary>Free data of the current process.</summary>
		public object Tag { get; set; }

		/// <summary>Saves the state of the default formatter's context, to be restored later.</summary>
		public static SerializationContextBackup BackupContext()
		{
			return new SerializationContextBackup(Util.DefaultFormatter.Context.Context as SerializationContext);
		}

		internal SerializationContext CloneState()
		{
			return (SerializationContext)MemberwiseClone();
		}

		internal void RestoreState(SerializationContext s)
		{
			CurrentLoader = s.CurrentLoader;
			CurrentWriter = s.CurrentWriter;
			CurrentBugStack = s.CurrentBugStack;
			FileVersionHigh = s.FileVersionHigh;
			FileVersionLow = s.FileVersionLow;
			CachedImages = s.CachedImages;
			Tag = s.Tag;
		}
	}

	/// <summary>A saved state of a serialization context.</summary>
	public class SerializationContextBackup
	{
		private readonly SerializationContext context;
		private readonly SerializationContext saved;

		internal SerializationContextBackup(SerializationContext context)
		{
			this.context = context;
			if (context != null)
			{
				saved = context.CloneState();
				context.CachedImages = new Dictionary<Guid, Image>();
			}
		}

		/// <summary>Puts the saved state back.</summary>
		public void Restore()
		{
			context?.RestoreState(saved);
		}
	}

	/// <summary>Serialization helpers and the formatter that documents are written with.</summary>
	public static class Util
	{
		private static BaseSortedDictionary<string, int> applicationClassVersions;

		/// <summary>The formatter of documents and objects; its context holds a <see cref="SerializationContext"/>.</summary>
		public static BinaryFormatter DefaultFormatter { get; } =
			new BinaryFormatter(null, new StreamingContext(StreamingContextStates.All, new SerializationContext()));

		/// <summary>The class versions of the file being read, or null.</summary>
		public static BaseSortedDictionary<string, int> CurrentClassVersions { get; set; }

		/// <summary>The class versions of the running application, by full type name.</summary>
		public static BaseSortedDictionary<string, int> ApplicationClassVersions
		{
			get
			{
				if (applicationClassVersions == null)
					InitializeApplicationClassVersions();
				return applicationClassVersions;
			}
		}

		/// <summary>The last exception raised while writing, or null.</summary>
		public static Exception LastException { get; private set; }

		/// <summary>Collects the <see cref="ClassVersionAttribute"/> of every type of the loaded assemblies.</summary>
		public static void InitializeApplicationClassVersions()
		{
			BaseSortedDictionary<string, int> d = new BaseSortedDictionary<string, int>();
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try
				{
					types = a.GetTypes();
				}
				catch (ReflectionTypeLoadException ex)
				{
					types = Array.FindAll(ex.Types, t => t != null);
				}
				foreach (Type t in types)
				{
					ClassVersionAttribute cv = (ClassVersionAttribute)Attribute.GetCustomAttribute(t, typeof(ClassVersionAttribute), false);
					if (cv != null && t.FullName != null)
						d[t.FullName] = cv.Version;
				}
			}
			applicationClassVersions = d;
		}

		/// <summary>The version of the type as stored in the file being read; -1 if unknown.</summary>
		public static int GetCurrentClassVersion(string typeFullName)
		{
			int v;
			return CurrentClassVersions != null && typeFullName != null && CurrentClassVersions.TryGetValue(typeFullName, out v) ? v : -1;
		}

		/// <summary>The named value, or the default if the stream does not hold it.</summary>
		public static T Deserialize<T>(this SerializationInfo info, string name, T defaultValue)
		{
			foreach (SerializationEntry e in info)
			{
				if (e.Name == name)
					return e.Value is T ? (T)e.Value : (T)Convert.ChangeType(e.Value, typeof(T));
			}
			return defaultValue;
		}

		/// <summary>The type's full name and its assembly's short name, as Type.GetType reads them.</summary>
		public static string GetSmartTypeDescription(Type type)
		{
			return type.FullName + ", " + type.Assembly.GetName().Name;
		}

		/// <summary>A type name of an older version with its namespace renamed to the current one.</summary>
		public static string UpdateNamespace(string typeName)
		{
			return typeName?.Replace("Brivelin", "Cad");
		}

		/// <summary>GUIDs that objects read from the current file were renamed to, by their old GUID; null when there are none.</summary>
		public static Dictionary<Guid, Guid> CurrentGuidFixUps { get; set; }

		/// <summary>Records that an object read with the old GUID now has the new one.</summary>
		public static void AddGuidFixUp(Guid oldGuid, Guid newGuid)
		{
			if (CurrentGuidFixUps == null)
				CurrentGuidFixUps = new Dictionary<Guid, Guid>();
			CurrentGuidFixUps[oldGuid] = newGuid;
		}

		/// <summary>The GUID the object of the given GUID now has.</summary>
		public static Guid GetFixedUpGuid(Guid guid)
		{
			Guid g;
			return CurrentGuidFixUps != null && CurrentGuidFixUps.TryGetValue(guid, out g) ? g : guid;
		}

		/// <summary>Forgets the last exception.</summary>
		public static void ResetErrorState()
		{
			LastException = null;
		}

		/// <summary>Remembers an exception raised while writing.</summary>
		public static void RememberException(Exception ex)
		{
			LastException = ex;
		}
	}
}
