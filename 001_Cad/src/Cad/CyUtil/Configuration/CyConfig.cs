using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml;

namespace Cad.CyUtil.Configuration
{
	/// <summary>What a configuration category configures.</summary>
	public enum CyConfigCategoryType
	{
		Tool, PluginClass, ObjectList, Object, Document, Dialog, Defaults
	}

	/// <summary>Where configuration files are stored.</summary>
	public enum CyConfigStorageType
	{
		None
	}

	/// <summary>Kind of an option's value.</summary>
	public enum CyConfigValueType
	{
		Undefined, Boolean
	}

	/// <summary>A configuration category: named options and sub-categories.</summary>
	public interface ICyConfigCategory
	{
		string ItemName { get; }
		CyConfigCategoryList Categories { get; }
		CyConfigOptionList Options { get; }
	}

	/// <summary>An item of a configuration tree.</summary>
	public abstract class CyConfigBase
	{
		private CyConfig configuration;

		/// <summary>Name of the item.</summary>
		public string ItemName { get; set; }

		/// <summary>The category that holds the item.</summary>
		public CyConfigCategory Parent { get; internal set; }

		/// <summary>The configuration the item belongs to.</summary>
		public CyConfig Configuration
		{
			get { return Parent != null ? Parent.Configuration : configuration; }
			internal set { configuration = value; }
		}

		/// <summary>Tells the configuration that the item changed.</summary>
		protected void Changed()
		{
			Configuration?.OnChanged();
		}
	}

	/// <summary>A named value of a configuration category.</summary>
	public class CyConfigOption : CyConfigBase
	{
		private object value;

		/// <summary>Kind of the value.</summary>
		public CyConfigValueType ValueType { get; set; }

		/// <summary>The value; setting it marks the configuration changed.</summary>
		public object Value
		{
			get { return value; }
			set
			{
				if (!Equals(this.value, value))
				{
					this.value = value;
					Changed();
				}
			}
		}
	}

	/// <summary>A configuration category.</summary>
	public class CyConfigCategory : CyConfigBase, ICyConfigCategory
	{
		public CyConfigCategory()
		{
			Categories = new CyConfigCategoryList(this, null);
			Options = new CyConfigOptionList(this);
		}

		/// <summary>Name of the category.</summary>
		public string Name
		{
			get { return ItemName; }
		}

		public CyConfigCategoryList Categories { get; }
		public CyConfigOptionList Options { get; }

		/// <summary>Value of the named option, or the default if there is none.</summary>
		public T GetValue<T>(string key, T defaultValue)
		{
			CyConfigOption o = Options[key];
			return o != null && o.Value is T ? (T)o.Value : defaultValue;
		}

		/// <summary>Sets the named option, creating it if missing.</summary>
		public void SetValue(string key, object value)
		{
			Options[key, true].Value = value;
		}
	}

	/// <summary>The sub-categories of a category or of a configuration.</summary>
	public class CyConfigCategoryList : IEnumerable<CyConfigCategory>
	{
		private readonly List<CyConfigCategory> items = new List<CyConfigCategory>();
		private readonly CyConfigCategory owner;
		private readonly CyConfig config;

		internal CyConfigCategoryList(CyConfigCategory owner, CyConfig config)
		{
			this.owner = owner;
			this.config = config;
		}

		public int Count
		{
			get { return items.Count; }
		}

		/// <summary>The named category, or null.</summary>
		public CyConfigCategory this[string name]
		{
			get { return this[name, false]; }
		}

		/// <summary>The named category; if missing it is created when create is true, else null.</summary>
		public CyConfigCategory this[string name, bool create]
		{
			get
			{
				CyConfigCategory c = FindCategory(name);
				return c == null && create ? Add(name) : c;
			}
		}

		/// <summary>The category of the given name, or null.</summary>
		public CyConfigCategory FindCategory(string name)
		{
			return items.Find(c => c.ItemName == name);
		}

		public bool Contains(string name)
		{
			return FindCategory(name) != null;
		}

		/// <summary>Adds a new category of the given name.</summary>
		public CyConfigCategory Add(string name)
		{
			CyConfigCategory c = new CyConfigCategory { ItemName = name, Parent = owner };
			if (owner == null)
				c.Configuration = config;
			items.Add(c);
			c.Configuration?.OnChanged();
			return c;
		}

		public void Remove(CyConfigCategory category)
		{
			if (items.Remove(category))
				(config ?? owner.Configuration)?.OnChanged();
		}

		public void Clear()
		{
			items.Clear();
			(config ?? owner.Configuration)?.OnChanged();
		}

		public IEnumerator<CyConfigCategory> GetEnumerator()
		{
			return items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return items.GetEnumerator();
		}
	}

	/// <summary>The options of a category.</summary>
	public class CyConfigOptionList : IEnumerable<CyConfigOption>
	{
		private readonly List<CyConfigOption> items = new List<CyConfigOption>();
		private readonly CyConfigCategory owner;

		internal CyConfigOptionList(CyConfigCategory owner)
		{
			this.owner = owner;
		}

		public int Count
		{
			get { return items.Count; }
		}

		public CyConfigOption this[int index]
		{
			get { return items[index]; }
		}

		/// <summary>The named option, or null.</summary>
		public CyConfigOption this[string name]
		{
			get { return this[name, false]; }
		}

		/// <summary>The named option; if missing it is created when create is true, else null.</summary>
		public CyConfigOption this[string name, bool create]
		{
			get
			{
				CyConfigOption o = items.Find(i => i.ItemName == name);
				if (o == null && create)
				{
					o = new CyConfigOption { ItemName = name };
					Add(o);
				}
				return o;
			}
		}

		public void Add(CyConfigOption option)
		{
			option.Parent = owner;
			items.Add(option);
			owner.Configuration?.OnChanged();
		}

		public void Clear()
		{
			items.Clear();
			owner.Configuration?.OnChanged();
		}

		public IEnumerator<CyConfigOption> GetEnumerator()
		{
			return items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return items.GetEnumerator();
		}
	}

	/// <summary>A configuration kept in an XML file: a tree of categories and options.</summary>
	public class CyConfig
	{
		/// <summary>Separates a type name from its sub-type or index in category and option names.</summary>
		public const string DefaultTypeSubTypeSeparator = ".";

		/// <summary>Extension of backup files.</summary>
		public const string DefaultBackupExtension = "bak";

		private readonly string fileName;
		private bool loading;

		/// <summary>Opens the configuration of the file (".xml" is added if missing) and reads it if it exists.</summary>
		public CyConfig(string fileName) : this(fileName, false)
		{
		}

		/// <summary>Opens the configuration of the file; when create is true, an existing file is not read.</summary>
		public CyConfig(string fileName, bool create)
		{
			Categories = new CyConfigCategoryList(null, this);
			this.fileName = string.Equals(Path.GetExtension(fileName), ".xml", StringComparison.OrdinalIgnoreCase) ? fileName : fileName + ".xml";
			if (!create && File.Exists(this.fileName))
				Load();
		}

		/// <summary>The file of the configuration.</summary>
		public string FileName
		{
			get { return fileName; }
		}

		/// <summary>The top categories.</summary>
		public CyConfigCategoryList Categories { get; }

		/// <summary>True while a change has not been written.</summary>
		public bool HasUnpersistedChanges { get; private set; }

		/// <summary>When true, changes are not written automatically.</summary>
		public bool SuppressPersistence { get; set; }

		internal void OnChanged()
		{
			if (loading)
				return;
			HasUnpersistedChanges = true;
			if (!SuppressPersistence)
				PersistChanges();
		}

		/// <summary>Writes the configuration to its file; true on success.</summary>
		public bool PersistChanges()
		{
			try
			{
				Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(fileName)));
				XmlWriterSettings settings = new XmlWriterSettings { Indent = true };
				using (XmlWriter w = XmlWriter.Create(fileName, settings))
				{
					w.WriteStartElement("Configuration");
					foreach (CyConfigCategory c in Categories)
						WriteCategory(w, c);
					w.WriteEndElement();
				}
				HasUnpersistedChanges = false;
				return true;
			}
			catch (Exception ex)
			{
				Logging.Log(this, nameof(PersistChanges), ex, LoggingType.Error);
				return false;
			}
		}

		private static void WriteCategory(XmlWriter w, CyConfigCategory c)
		{
			w.WriteStartElement("Category");
			w.WriteAttributeString("Name", c.ItemName);
			foreach (CyConfigOption o in c.Options)
			{
				w.WriteStartElement("Option");
				w.WriteAttributeString("Name", o.ItemName);
				w.WriteAttributeString("ValueType", o.ValueType.ToString());
				if (o.Value != null)
				{
					Type t = o.Value.GetType();
					w.WriteAttributeString("Type", t.AssemblyQualifiedName);
					TypeConverter tc = TypeDescriptor.GetConverter(t);
					if (tc.CanConvertTo(typeof(string)) && tc.CanConvertFrom(typeof(string)))
						w.WriteString(tc.ConvertToInvariantString(o.Value));
					else
					{
						w.WriteAttributeString("Binary", "true");
						using (MemoryStream ms = new MemoryStream())
						{
							new BinaryFormatter().Serialize(ms, o.Value);
							w.WriteString(Convert.ToBase64String(ms.ToArray()));
						}
					}
				}
				w.WriteEndElement();
			}
			foreach (CyConfigCategory sub in c.Categories)
				WriteCategory(w, sub);
			w.WriteEndElement();
		}

		private void Load()
		{
			loading = true;
			try
			{
				XmlDocument doc = new XmlDocument();
				doc.Load(fileName);
				foreach (XmlElement e in doc.DocumentElement.SelectNodes("Category"))
					ReadCategory(e, Categories.Add(e.GetAttribute("Name")));
			}
			catch (Exception ex)
			{
				Logging.Log(this, nameof(Load), ex, LoggingType.Error);
			}
			finally
			{
				loading = false;
			}
		}

		private static void ReadCategory(XmlElement e, CyConfigCategory c)
		{
			foreach (XmlElement oe in e.SelectNodes("Option"))
			{
				CyConfigOption o = c.Options[oe.GetAttribute("Name"), true];
				o.ValueType = (CyConfigValueType)Enum.Parse(typeof(CyConfigValueType), oe.GetAttribute("ValueType"));
				Type t = oe.HasAttribute("Type") ? Type.GetType(oe.GetAttribute("Type"), false) : null;
				if (t == null)
					continue;
				if (oe.GetAttribute("Binary") == "true")
				{
					using (MemoryStream ms = new MemoryStream(Convert.FromBase64String(oe.InnerText)))
						o.Value = new BinaryFormatter().Deserialize(ms);
				}
				else
					o.Value = TypeDescriptor.GetConverter(t).ConvertFromInvariantString(oe.InnerText);
			}
			foreach (XmlElement se in e.SelectNodes("Category"))
				ReadCategory(se, c.Categories.Add(se.GetAttribute("Name")));
		}
	}
}
