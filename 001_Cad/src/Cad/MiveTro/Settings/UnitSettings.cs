/*
 * Holds the unit presentation choices, unit format flags and fractional precision for the settings
 * dialog, and moves them between this object, a configuration category and a UnitSettingsPage. The
 * default constructor starts from GlobalConfig.Units and the static Unit.Flags and Unit.Precision.
 * ReadDefaults overrides these from stored options and pushes flags and precision back into the
 * static Unit members, while WriteDefaults stores and persists them. Clone and CopyValuesTo share
 * CopyTo, and equality compares flags, precision and each unit in order.
 */
using Cad.CyGUI.Base;
using Cad.CyUtil;
using Cad.CyCore.Resources;

namespace Cad.MiveTro.Settings
{
	public class UnitSettings : CyDialogData, ICyDialogPageProvider, ICyDialogDefaultsProvider
	{
		/// <summary>
		/// This starts from the units held by GlobalConfig and sets presentation description 1 on
		/// units 2, 3, 13 and 15 of that array. Flags and precision come from the current static
		/// Unit values.
		/// </summary>
		public UnitSettings()
		{
			m_Units = GlobalConfig.Units;
			m_Units[2].SetPresentationDescription((byte)1);
			m_Units[3].SetPresentationDescription((byte)1);
			m_Units[15].SetPresentationDescription((byte)1);
			m_Units[13].SetPresentationDescription((byte)1);
			m_Flags = Unit.Flags;
			m_Precision = Unit.Precision;
		}

		/// <summary>
		/// m_Units is still null here, so CopyTo builds a new array of copies made with the Unit
		/// copy constructor.
		/// </summary>
		public UnitSettings(UnitSettings source) : base(source)
		{
			source.CopyTo(this);
		}

		public Unit[] Units
		{
			get
			{
				return m_Units;
			}
		}

		public UnitFlags Flags
		{
			get
			{
				return m_Flags;
			}
			set
			{
				m_Flags = value;
			}
		}

		public FractionalPrecision Precision
		{
			get
			{
				return m_Precision;
			}
			set
			{
				m_Precision = value;
			}
		}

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
			// A destination that is not a UnitSettings is ignored without error.
			UnitSettings unitSettings = destination as UnitSettings;
			if (unitSettings != null)
			{
				CopyTo(unitSettings);
			}
			return;
		}

		/// <summary>
		/// A null args returns false. Otherwise the page is bound to this instance and added under
		/// the parent node when one is given, or else at the top level.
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
				UnitSettingsPage unitSettingsPage = new UnitSettingsPage();
				unitSettingsPage.SetDataReference(this);
				unitSettingsPage.ListImage = ResourceHelper.LoadBitmap("imgUnitSettings32");
				unitSettingsPage.TreeImage = ResourceHelper.LoadBitmap("imgUnitSettings16");
				if (args.ParentPageNode != null)
				{
					args.ParentPageNode.PageNodes.Add(unitSettingsPage);
				}
				else
				{
					args.PageContainer.PageNodes.Add(unitSettingsPage);
				}
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Each unit's option key is its Type rendered as a string. A missing or null option keeps
		/// the unit's current presentation, and any stored value is cast to byte before being
		/// applied.
		/// </summary>
		public bool ReadDefaults(CyDialogDefaultsEventArgs eventArgs)
		{
			Cad.CyUtil.Configuration.CyConfigCategory configCategory = eventArgs.ConfigCategory;
			bool result;
			if (configCategory == null)
			{
				result = false;
			}
			else
			{
				for (int i = 0; i < m_Units.Length; i++)
				{
					Cad.CyUtil.Configuration.CyConfigOption cyConfigOption = configCategory.Options[m_Units[i].Type.ToString()];
					if (cyConfigOption != null && cyConfigOption.Value != null)
					{
						m_Units[i].SetPresentationDescription((byte)cyConfigOption.Value);
					}
				}
				// Absent keys fall back to UnitFlags.Default and FractionalPrecision.Max.
				m_Flags = configCategory.GetValue<UnitFlags>("Flags", UnitFlags.Default);
				m_Precision = configCategory.GetValue<FractionalPrecision>("Precision", FractionalPrecision.Max);
				// Loaded flags and precision are also written into the static Unit members, so
				// they take effect beyond this object.
				Unit.Flags = m_Flags;
				Unit.Precision = m_Precision;
				result = true;
			}
			return result;
		}

		/// <summary>
		/// This writes each unit's presentation ID under the same key ReadDefaults reads, then
		/// flags and precision, and returns the PersistChanges result. Unlike ReadDefaults, it
		/// leaves the static Unit settings alone. A null category returns false.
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
				for (int i = 0; i < m_Units.Length; i++)
				{
					Cad.CyUtil.Configuration.CyConfigOption cyConfigOption = configCategory.Options[m_Units[i].Type.ToString(), true];
					if (cyConfigOption != null)
					{
						cyConfigOption.Value = m_Units[i].PresentationDescription.ID;
					}
				}
				configCategory.SetValue("Flags", m_Flags);
				configCategory.SetValue("Precision", m_Precision);
				result = configCategory.Configuration.PersistChanges();
			}
			return result;
		}

		public override object Clone()
		{
			return new UnitSettings(this);
		}

		/// <summary>
		/// When the destination has no array or a different length, fresh Unit copies are made.
		/// Otherwise values are copied into the destination's existing Unit objects, updating them
		/// in place rather than replacing them.
		/// </summary>
		private void CopyTo(UnitSettings destination)
		{
			if (destination.m_Units == null || destination.m_Units.Length != m_Units.Length)
			{
				destination.m_Units = new Unit[m_Units.Length];
				for (int i = 0; i < m_Units.Length; i++)
				{
					destination.m_Units[i] = new Unit(m_Units[i]);
				}
			}
			else
			{
				for (int j = 0; j < m_Units.Length; j++)
				{
					m_Units[j].CopyValuesTo(destination.m_Units[j]);
				}
			}
			destination.m_Flags = m_Flags;
			destination.m_Precision = m_Precision;
			return;
		}

		/// <summary>
		/// Reference-equal operands, including two nulls, are equal, and a single null is not. In
		/// all other cases Equals decides.
		/// </summary>
		public static bool operator ==(UnitSettings unit1, UnitSettings unit2)
		{
			return ReferenceEquals(unit1, unit2) || (!ReferenceEquals(unit1, null) && !ReferenceEquals(unit2, null) && unit1.Equals(unit2));
		}

		public static bool operator !=(UnitSettings unit1, UnitSettings unit2)
		{
			return !(unit1 == unit2);
		}

		/// <summary>
		/// This compares flags and precision first, then unit count, then each unit pair by index
		/// with Unit's inequality operator. The first differing unit returns false.
		/// </summary>
		public override bool Equals(object obj)
		{
			bool result;
			if (obj == null)
			{
				result = false;
			}
			else
			{
				UnitSettings unitSettings = obj as UnitSettings;
				if (unitSettings == null)
				{
					result = false;
				}
				else
				{
					bool sameFlagsAndPrecision = unitSettings.m_Flags == m_Flags && unitSettings.m_Precision == m_Precision;
					if (!sameFlagsAndPrecision)
					{
						result = false;
					}
					else
					{
						if (unitSettings.m_Units.Length != m_Units.Length)
						{
							result = false;
						}
						else
						{
							for (int i = 0; i < m_Units.Length; i++)
							{
								if (unitSettings.m_Units[i] != m_Units[i])
								{
									return false;
								}
							}
							result = true;
						}
					}
				}
			}
			return result;
		}

		public override int GetHashCode()
		{
			return m_Units.GetHashCode() ^ m_Flags.GetHashCode() ^ m_Precision.GetHashCode();
		}

		private Unit[] m_Units;

		private UnitFlags m_Flags;

		private FractionalPrecision m_Precision;
	}
}
