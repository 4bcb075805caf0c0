/*
 * Holds the snapping options edited in a settings dialog and moves them between this object, a
 * configuration category and a SnapSettingsPage. AddDialogPages creates the page and binds it to
 * this instance. ReadDefaults loads values from the category, and WriteDefaults replaces the
 * category's options and persists them. Clone and CopyValuesTo both go through the private CopyTo,
 * which copies every field and rebuilds the destination's type list from this one's entries. The
 * snapable types are kept in a unique TypeList and stored as numbered options, which must stay
 * contiguous from 0 for reading to find them all.
 */
using System;
using Cad.MiveTro.Collections;
using Cad.CyGUI.Base;
using Cad.CyUtil;
using Cad.CyCore;
using Cad.CyCore.Collections;
using Cad.CyCore.Resources;

namespace Cad.MiveTro.Settings
{
	public class SnapSettings : CyDialogData, ICyDialogPageProvider, ICyDialogDefaultsProvider
	{
		public enum SnapableObjectType
		{
			Object,
			Column,
			Door,
			Label,
			Roof,
			Wall,
			Window
		}

		/// <summary>
		/// These defaults apply until ReadDefaults runs. The snapable type list starts empty and is
		/// filled through Application.Categories only when ReadDefaults gets no config category.
		/// </summary>
		public SnapSettings()
		{
			m_Enabled = true;
			m_SnapRadius = 10;
			m_SnapHelperObjects = true;
			m_SnapLines = true;
			m_SnapLineEndpoints = true;
			m_ShowHelpLines = true;
			m_SnapableObjects = new TypeList();
			m_SnapableObjects.IsUnique = true;
		}

		/// <summary>
		/// The list is created and marked unique before CopyTo runs, so CopyTo clears this empty
		/// list and refills it from source instead of allocating one itself.
		/// </summary>
		public SnapSettings(SnapSettings source) : base(source)
		{
			m_SnapableObjects = new TypeList();
			m_SnapableObjects.IsUnique = true;
			source.CopyTo(this);
		}

		public bool Enabled
		{
			get
			{
				return m_Enabled;
			}
			set
			{
				m_Enabled = value;
			}
		}

		/// <summary>
		/// The setter clamps values into SnapRadiusMin..SnapRadiusMax. For example, setting 0
		/// stores 1 and setting 250 stores 100.
		/// </summary>
		public int SnapRadius
		{
			get
			{
				return m_SnapRadius;
			}
			set
			{
				m_SnapRadius = value;
				if (m_SnapRadius < SnapRadiusMin)
				{
					m_SnapRadius = SnapRadiusMin;
				}
				if (m_SnapRadius > SnapRadiusMax)
				{
					m_SnapRadius = SnapRadiusMax;
				}
			}
		}

		public bool SnapHelperObjects
		{
			get
			{
				return m_SnapHelperObjects;
			}
			set
			{
				m_SnapHelperObjects = value;
			}
		}

		public bool SnapLineEndpoints
		{
			get
			{
				return m_SnapLineEndpoints;
			}
			set
			{
				m_SnapLineEndpoints = value;
			}
		}

		public bool SnapLines
		{
			get
			{
				return m_SnapLines;
			}
			set
			{
				m_SnapLines = value;
			}
		}

		public bool SnapHelpLines
		{
			get
			{
				return m_ShowHelpLines;
			}
			set
			{
				m_ShowHelpLines = value;
			}
		}

		/// <summary>
		/// There is only a getter, so callers change the set of types by editing the returned list
		/// in place.
		/// </summary>
		public TypeList SnapableObjects
		{
			get
			{
				return m_SnapableObjects;
			}
		}

		/// <summary>
		/// A null destination throws and copying onto itself does nothing. A destination of another
		/// CyDialogData type is left unchanged without error.
		/// </summary>
		public override void CopyValuesTo(CyDialogData destination)
		{
			if (destination == null)
			{
				throw new BaseArgumentNullException("destination");
			}
			if (destination == this)
			{
				return;
			}
			SnapSettings snapSettings = destination as SnapSettings;
			if (snapSettings == null)
			{
				return;
			}
			CopyTo(snapSettings);
			return;
		}

		/// <summary>
		/// With no category this returns false, after seeding an empty type list through
		/// Application.Categories.FillTypeList. Otherwise it loads each value with its fallback and
		/// returns true.
		/// </summary>
		public bool ReadDefaults(CyDialogDefaultsEventArgs eventArgs)
		{
			Cad.CyUtil.Configuration.CyConfigCategory configCategory = eventArgs.ConfigCategory;
			bool result;
			if (configCategory == null)
			{
				if (m_SnapableObjects.Count == 0)
				{
					Application.Categories.FillTypeList(m_SnapableObjects);
				}
				result = false;
			}
			else
			{
				m_Enabled = configCategory.GetValue<bool>("Enabled", true);
				m_SnapHelperObjects = configCategory.GetValue<bool>("SnapHelperObjects", true);
				m_SnapLineEndpoints = configCategory.GetValue<bool>("SnapLineEndpoints", true);
				m_SnapLines = configCategory.GetValue<bool>("SnapLines", true);
				m_ShowHelpLines = configCategory.GetValue<bool>("SnapHelpLines", true);
				// A missing radius falls back to 5, unlike the constructor's 10.
				m_SnapRadius = configCategory.GetValue<int>("SnapRadius", 5);
				// Types are read from keys SnapableObjects<separator>0, 1, 2 and so on, until the
				// first missing or null option. The current list is cleared only if key 0 exists,
				// so a category with no stored types keeps the list as it was.
				int valueCount = 0;
				Cad.CyUtil.Configuration.CyConfigOption cyConfigOption = configCategory.Options[string.Format("SnapableObjects{0}{1}", Cad.CyUtil.Configuration.CyConfig.DefaultTypeSubTypeSeparator, valueCount)];
				if (cyConfigOption != null && cyConfigOption.Value != null)
				{
					m_SnapableObjects.Clear();
				}
				while (cyConfigOption != null && cyConfigOption.Value != null)
				{
					// A name that Type.GetType cannot resolve is skipped, but the index still
					// advances. For example, stored keys 0, 1 and 2 with key 1 unresolvable yield
					// two types.
					Type type = Type.GetType((string)cyConfigOption.Value);
					if (type != null)
					{
						m_SnapableObjects.Add(type);
					}
					valueCount++;
					cyConfigOption = configCategory.Options[string.Format("SnapableObjects{0}{1}", Cad.CyUtil.Configuration.CyConfig.DefaultTypeSubTypeSeparator, valueCount)];
				}
				result = true;
			}
			return result;
		}

		/// <summary>
		/// With no category this returns false without writing anything. Otherwise it returns
		/// whatever PersistChanges reports.
		/// </summary>
		public bool WriteDefaults(CyDialogDefaultsEventArgs eventArgs)
		{
			Cad.CyUtil.Configuration.CyConfigCategory configCategory = eventArgs.ConfigCategory;
			bool result;
			if (configCategory == null)
			{
				result = false;
			}
			else
			{
				// Clearing first drops numbered type keys left over from a longer earlier list.
				// Without this, ReadDefaults would read those stale keys after the new ones.
				configCategory.Options.Clear();
				configCategory.SetValue("Enabled", m_Enabled);
				configCategory.SetValue("SnapHelperObjects", m_SnapHelperObjects);
				configCategory.SetValue("SnapLineEndpoints", m_SnapLineEndpoints);
				configCategory.SetValue("SnapLines", m_SnapLines);
				configCategory.SetValue("SnapHelpLines", m_ShowHelpLines);
				configCategory.SetValue("SnapRadius", m_SnapRadius);
				int keyIndex = 0;
				foreach (Type type in m_SnapableObjects)
				{
					// keyIndex advances only when an option is obtained, which keeps the written
					// keys contiguous from 0 as ReadDefaults requires.
					Cad.CyUtil.Configuration.CyConfigOption cyConfigOption = configCategory.Options[string.Format("SnapableObjects{0}{1}", Cad.CyUtil.Configuration.CyConfig.DefaultTypeSubTypeSeparator, keyIndex), true];
					if (cyConfigOption != null)
					{
						cyConfigOption.Value = Cad.CyUtil.Serialization.Util.GetSmartTypeDescription(type);
						keyIndex++;
					}
				}
				result = configCategory.Configuration.PersistChanges();
			}
			return result;
		}

		/// <summary>
		/// The page is built with preInitialize true, so its controls are not created here. It is
		/// bound to this instance and placed under the parent node when one is given, or else at
		/// the top level of the page container. A null args returns false.
		/// </summary>
		public bool AddDialogPages(CyDialogPageArgs args)
		{
			bool result;
			if (args == null)
			{
				result = false;
			}
			else
			{
				SnapSettingsPage snapSettingsPage = new SnapSettingsPage(true);
				snapSettingsPage.SetDataReference(this);
				snapSettingsPage.ListImage = ResourceHelper.LoadBitmap("imgSnapSettingsPage");
				snapSettingsPage.TreeImage = null;
				if (args.ParentPageNode != null)
				{
					args.ParentPageNode.PageNodes.Add(snapSettingsPage);
				}
				else
				{
					args.PageContainer.PageNodes.Add(snapSettingsPage);
				}
				result = true;
			}
			return result;
		}

		public override object Clone()
		{
			return new SnapSettings(this);
		}

		/// <summary>
		/// SnapHelpLines is copied here too, so clones and copied values carry the help-line
		/// setting.
		/// </summary>
		private void CopyTo(SnapSettings destination)
		{
			destination.m_Enabled = m_Enabled;
			destination.m_SnapRadius = m_SnapRadius;
			destination.m_SnapHelperObjects = m_SnapHelperObjects;
			destination.m_SnapLineEndpoints = m_SnapLineEndpoints;
			destination.m_SnapLines = m_SnapLines;
			destination.m_ShowHelpLines = m_ShowHelpLines;
			// A destination built by either constructor already has a list, so the usual path
			// clears it. Entries are then added one by one, so the two objects do not share a
			// list.
			if (destination.m_SnapableObjects == null)
			{
				destination.m_SnapableObjects = new TypeList();
			}
			else
			{
				destination.m_SnapableObjects.Clear();
			}
			foreach (Type type in m_SnapableObjects)
			{
				destination.m_SnapableObjects.Add(type);
			}
			return;
		}

		private bool m_Enabled;

		private int m_SnapRadius;

		private bool m_SnapHelperObjects;

		private bool m_SnapLines;

		private bool m_SnapLineEndpoints;

		/// <summary>
		/// This is the unique set of types that snapping applies to, written to config as numbered
		/// keys.
		/// </summary>
		private TypeList m_SnapableObjects;

		/// <summary>
		/// This field is exposed and stored under the name SnapHelpLines.
		/// </summary>
		private bool m_ShowHelpLines;

		/// <summary>
		/// These are the bounds enforced by the SnapRadius setter.
		/// </summary>
		private const int SnapRadiusMin = 1;

		private const int SnapRadiusMax = 100;
	}
}
