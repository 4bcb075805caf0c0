/*
 * Holds the selection and hook display settings: colour, transparency, pick radius, frame
 * selection mode, the set of selectable types, and the hook colour, size, shape and fill. The copy
 * constructor, Clone and CopyValuesTo all go through CopyForSelection, which copies every field
 * into the target and refills its type list. ReadDefaults and WriteDefaults map the fields to
 * named options in a configuration category. The type list is stored as numbered options named
 * "SelectableObjectsList" plus a separator plus an index. AddDialogPages adds a
 * SelectionSettingsPage bound to this instance to the dialog tree.
 */
using System;
using System.Drawing;
using Cad.CyCore.Collections;
using Cad.CyUtil;
using Cad.CyUtil.Configuration;
using Cad.CyUtil.Serialization;
using Cad.CyGUI.Base;
using Cad.CyGUI.Controls;
using Infragistics.Win.Misc;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Settings
{
	/// <summary>
	/// Настройки выделения объектов
	/// </summary>
	public class SelectionSettings : CyDialogData, ICyDialogPageProvider, ICyDialogDefaultsProvider
	{
		#region Определения

		/// <summary>
		/// Upper limit applied by the SelectionTransparency setter; with it, the fill alpha does
		/// not drop below 25, since 255 − 0.9 × 255 = 25.5 truncates to 25.
		/// </summary>
		private const double maxTransparency = 0.9;

		/// <summary>
		/// Типы выделения
		/// </summary>
		public enum FrameSelectionType
		{
			CompleteInFrame = 0,//Только полность войдет во фрейм
			HitByFrame = 1
		}

		#endregion

		#region Приватные переменные

		private Color selectionColor;//Цвет выделения
		private int selectionRadius;//Радиус
		private FrameSelectionType frameSelection;//Тип выделения
		/// <summary>
		/// The list is readonly and unique-valued, so its contents are replaced in place and the
		/// instance itself never is.
		/// </summary>
		private readonly TypeList selectableObjectsList;//список типов выделяемых объектов
		private Color hookColor;//Цвет захвата
		private int hookSize;//Размер захвата
		private HookType hookType;//Тип захвата
		private bool fillHooks;//Заливка
		private double selectionTransparency;//Прозрачность выделения

		#endregion

		#region Конструкторы

		public SelectionSettings()
		{
			this.selectionColor = Color.Red;
			this.selectionRadius = 5;
			this.frameSelection = FrameSelectionType.CompleteInFrame;
			this.selectableObjectsList = new TypeList();
			this.selectableObjectsList.IsUnique = true;
			this.hookColor = Color.Purple;
			this.selectionTransparency = 0.5;
			this.hookSize = 10;
			this.HookType = HookType.Circle;
		}

		/// <summary>
		/// The list must exist before CopyForSelection runs, because that method clears it and
		/// fills it.
		/// </summary>
		public SelectionSettings(SelectionSettings source) : base(source)
		{
			this.selectableObjectsList = new TypeList();
			this.selectableObjectsList.IsUnique = true;
			source.CopyForSelection(this);
		}

		#endregion
		#region Свойства

		/// <summary>
		/// Выделение
		/// </summary>
		public Color SelectionColor
		{
			get { return this.selectionColor; }
			set { this.selectionColor = value; }
		}

		/// <summary> 
		/// Цвет заливки выделения
		/// </summary>
		public Color DrawSelectionColor
		{
			get
			{
				// Alpha = 255 − transparency × 255, truncated; for example, 0.5 gives 127.
				return Color.FromArgb((int)(255 - selectionTransparency * 255), this.selectionColor);
			}
		}

		/// <summary>
		/// Параметры выделения
		/// </summary>
		public FrameSelectionType FrameSelection
		{
			get { return this.frameSelection; }
			set { this.frameSelection = value; }
		}

		public TypeList SelectableObjectsList
		{
			get { return this.selectableObjectsList; }
		}// TypeList

		/// <summary>Радиус выделения
		/// </summary>
		public int SelectionRadius
		{
			get { return this.selectionRadius; }
			set { this.selectionRadius = value; }
		}

		public int HookSize
		{
			get { return this.hookSize; }
			set { this.hookSize = value; }
		}

		/// <summary>
		/// Цвет
		/// </summary>
		public Color HookColor
		{
			get { return this.hookColor; }
			set { this.hookColor = value; }
		}

		///<summary>
		///Тип захвата в виду
		///</summary>
		public HookType HookType
		{
			get { return this.hookType; }
			set { this.hookType = value; }
		}

		public bool FillHooks
		{
			get { return this.fillHooks; }
			set { this.fillHooks = value; }
		}

		///<summary>
		///Прозрачность
		///</summary>
		public double SelectionTransparency
		{
			get { return this.selectionTransparency; }
			// Values above 0.9 are clamped to 0.9; there is no lower bound.
			set { this.selectionTransparency = value > maxTransparency ? maxTransparency : value; }
		}

		#endregion

		#region Методы
		/// <summary>
		/// Копирует значения настроек выделения в destination
		/// @param destination Свойства настроек выделения
		/// </summary>
		public override void CopyValuesTo(CyDialogData destination)
		{
			// A null destination throws, copying onto itself does nothing, and a destination that
			// is not a SelectionSettings is ignored.
			if (destination == null)
			{
				throw new BaseArgumentNullException("destination");
			}
			if (destination == this)
			{
				return;
			}
			
			SelectionSettings selectionDestination = destination as SelectionSettings;
			if (selectionDestination == null)
			{
				return;
			}
			
			this.CopyForSelection(selectionDestination);
		}
		
		public bool AddDialogPages(CyDialogPageArgs args)
		{
            if (args == null)
            {
                return false;
            }

            var dlgPage = new SelectionSettingsPage(true);
            // The page is bound to this instance and goes under the parent node when one is given,
            // otherwise at the container root.
            dlgPage.SetDataReference(this);
            dlgPage.ListImage = ResourceHelper.LoadBitmap("imgSelectionSettingsPage");
            dlgPage.TreeImage = null;
            
            if (args.ParentPageNode != null)
            {
                args.ParentPageNode.PageNodes.Add(dlgPage);
            }
            else
            {
                args.PageContainer.PageNodes.Add(dlgPage);
            }
            
            return true;
		}
		
		public bool ReadDefaults(CyDialogDefaultsEventArgs eventArgs)
		{
			CyConfigCategory config = eventArgs.ConfigCategory;
			if (config == null)
			{
				// Without a category, the type list is filled from the application categories, but
				// only if it is still empty.
				if(selectableObjectsList.Count == 0)
				{
					Application.Categories.FillTypeList(selectableObjectsList);
				}
				return false;
			}
			
			selectionColor = config.GetValue<Color>("SelectionColor", Color.Red);
			// Missing options fall back to these defaults, which differ from the constructor's for
			// transparency (0 vs 0.5) and hook size (5 vs 10).
			selectionTransparency = config.GetValue<double>("SelectionTransparency", 0);
			selectionRadius = config.GetValue<int>("SelectionRadius", 5);
			frameSelection = config.GetValue<FrameSelectionType>("FrameSelection", FrameSelectionType.CompleteInFrame);
			hookColor = config.GetValue<Color>("HookColor", Color.Purple);
			hookSize = config.GetValue<int>("HookSize", 5);
			hookType = config.GetValue<HookType>("HookType", HookType.Circle);
			fillHooks = config.GetValue<bool>("FillHooks", false);
			
			// SelectableObjectsList
			int loopCounter = 0;
			// Indexes are read from 0 upward until the first missing or null option. The list is
			// cleared only when index 0 exists, so an existing list survives when none is stored.
			// Type names that do not resolve are skipped without ending the loop.
			CyConfigOption option = config.Options[String.Format("SelectableObjectsList{0}{1}", CyConfig.DefaultTypeSubTypeSeparator, loopCounter)];
			if (option != null && option.Value != null)
			{
				selectableObjectsList.Clear();
			}
			while (option != null && option.Value != null)
			{
				Type type = Type.GetType((string)option.Value, false, false);
				if (type != null)
				{
					selectableObjectsList.Add(type);
				}
				
				loopCounter++;
				option = config.Options[String.Format("SelectableObjectsList{0}{1}", CyConfig.DefaultTypeSubTypeSeparator, loopCounter)];
			}
			
			return true;
		}
		
		public bool WriteDefaults(CyDialogDefaultsEventArgs eventArgs)
		{
			CyConfigCategory config = eventArgs.ConfigCategory;
			if (config == null)
			{
				return false;
			}
			
			// The category is cleared first, so numbered entries left over from a longer earlier
			// list do not remain.
			config.Options.Clear();
			config.SetValue("SelectionColor", selectionColor);
			config.SetValue("SelectionTransparency", selectionTransparency);
			config.SetValue("SelectionRadius", selectionRadius);
			config.SetValue("FrameSelection", frameSelection);
			config.SetValue("HookColor", hookColor);
			config.SetValue("HookSize", hookSize);
			config.SetValue("HookType", hookType);
			config.SetValue("FillHooks", fillHooks);
			
			int loopCounter = 0;
			foreach (Type type in this.selectableObjectsList)
			{
				CyConfigOption option = config.Options[String.Format("SelectableObjectsList{0}{1}", CyConfig.DefaultTypeSubTypeSeparator, loopCounter), true];
				if (option != null)
				{
					option.Value = Util.GetSmartTypeDescription(type);
					// The counter advances only when an option was obtained, which keeps the
					// indexes contiguous for ReadDefaults.
					loopCounter++;
				}
			}
			return config.Configuration.PersistChanges();
		}
		
		public override object Clone()
		{
			return new SelectionSettings(this);
		}

		/// <summary>
		/// Every field is copied; the destination's list is cleared and refilled, so it keeps its
		/// own list instance.
		/// </summary>
		private void CopyForSelection(SelectionSettings selectionDestination)
		{
			selectionDestination.selectionColor = this.selectionColor;
			selectionDestination.selectionTransparency = this.selectionTransparency;
			selectionDestination.selectionRadius = this.selectionRadius;
			selectionDestination.frameSelection = this.frameSelection;
			
			selectionDestination.selectableObjectsList.Clear();
			foreach (Type type in this.selectableObjectsList)
			{
				selectionDestination.selectableObjectsList.Add(type);
			}
			
			selectionDestination.hookColor = this.hookColor;
			selectionDestination.hookSize = this.hookSize;
			selectionDestination.hookType = this.hookType;
			selectionDestination.fillHooks = this.fillHooks;
		}
		#endregion
	}
}
