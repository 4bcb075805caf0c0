/*
 * AutoPositionTextSettings is dialog data holding several things: all candidate types, the subset
 * marked as affected, the affected foils and a ChildTextPositionProperties object. It adds its own
 * settings page, reads and writes the affected types and the allFoils flag in a config category,
 * and builds copies for cloning. AutoPosTextSettingsPage fills a checked type list, an
 * AutoPositionTextControl and a foil selection list from that data when it is initialized. It
 * rebuilds the affected foils each time the scope options or foil list change, and copies the
 * checked types back in UpdateDialogData. The page's control edits the very properties object held
 * by the settings instance it was given.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Cad.CyGUI.Base;
using Cad.CyCore.Controls;
using Cad.CyCore.Collections;
using Cad.CyCore;
using Cad.CyUtil;
using Cad.CyGUI;
using ResourceHelper = Cad.CyCore.Resources.ResourceHelper;
using Cad.CyUtil.Serialization;
using Cad.CyUtil.Configuration;

namespace Cad.CyCore.Text
{
   public class AutoPositionTextSettings : CyDialogData, ICyDialogPageProvider, ICyDialogDefaultsProvider
   {
      private bool allFoils = false;
      private TypeList allTypes = new TypeList();
      private TypeList affectedTypes = new TypeList();
      private ChildTextPositionProperties autoPositionProps;
      private BaseObjectCollList affectedFoils;

      public AutoPositionTextSettings(TypeList allTypes, ChildTextPositionProperties autoPositionProps)
      {
         // A new instance starts with the active foil as its only affected foil. Its affected
         // types stay empty until ReadDefaults or the page fills them.
         affectedFoils = new BaseObjectCollList();
         affectedFoils.Add(Application.ActiveFoil);
         this.allTypes = allTypes;
         this.autoPositionProps = autoPositionProps;
      }

      public AutoPositionTextSettings(AutoPositionTextSettings source)
         : base(source)
      {
         // The copy receives newly constructed lists and a new properties object built from the
         // source's, rather than the source's own instances.
         source.Copy(this);
      }

      public TextProperties TextProps
      {
         get
         {
            return autoPositionProps.TextProps;
         }
      }

      public ChildTextPositionProperties AutoPositionProps
      {
         get
         {
            return autoPositionProps;
         }
      }

      public TypeList AllTypes
      {
         get
         {
            return allTypes;
         }
      }

      public TypeList AffectedTypes
      {
         get
         {
            return affectedTypes;
         }
      }

      public BaseObjectCollList AffectedFoils
      {
         get
         {
            return affectedFoils;
         }
         set
         {
            affectedFoils = value;
         }
      }

      public override void CopyValuesTo(CyDialogData destination)
      {
         if (destination == null)
            throw new BaseArgumentNullException("destination");
         // Copying onto itself does nothing, and a destination of another CyDialogData type is
         // ignored without error.
         if (destination == this)
            return;
         AutoPositionTextSettings dest = destination as AutoPositionTextSettings;
         if (dest == null)
            return;
         Copy(dest);
      }

      public bool AddDialogPages(CyDialogPageArgs args)
      {
         if (args == null)
            return false;
         AutoPosTextSettingsPage page = new AutoPosTextSettingsPage();
         // The page gets a reference to this instance, so its edits land in this object.
         page.SetDataReference(this);
         page.ListImage = ResourceHelper.LoadBitmap("imgAutoPosSettings32");
         page.TreeImage = null;
         // The page is nested under a parent node when one is supplied, otherwise it goes at the
         // top level of the container.
         if (args.ParentPageNode != null)
         {
            args.ParentPageNode.PageNodes.Add(page);
         }
         else
         {
            args.PageContainer.PageNodes.Add(page);
         }
         return true;
      }

      public bool ReadDefaults(CyDialogDefaultsEventArgs eventArgs)
      {
         CyConfigCategory category = eventArgs.ConfigCategory;
         // With no category, every known type is treated as affected, and false reports that no
         // stored defaults were read.
         if (category == null)
         {
            affectedTypes.Clear();
            foreach (Type t in allTypes)
            {
               affectedTypes.Add(t);
            }
            return false;
         }

         allFoils = category.GetValue("allFoils", false);

         int count = 0;
         // Keys are "AffectedTypes", the separator and a running index 0, 1, 2 and so on. The
         // existing list is cleared only when key 0 holds a value, so it is kept if nothing was
         // stored.
         CyConfigOption option = category.Options[string.Format("AffectedTypes{0}{1}", CyConfig.DefaultTypeSubTypeSeparator, count)];
         if (option != null && option.Value != null)
            affectedTypes.Clear();
         while (option != null && option.Value != null)
         {
            Type t = Type.GetType((string)option.Value);
            // A stored name that does not resolve to a type is skipped, but count still advances
            // so later entries are still read. Reading stops at the first missing key or null
            // value.
            if (t != null)
               affectedTypes.Add(t);
            count++;
            option = category.Options[string.Format("AffectedTypes{0}{1}", CyConfig.DefaultTypeSubTypeSeparator, count)];
         }


         CyDialogDefaultsEventArgs args = new CyDialogDefaultsEventArgs(autoPositionProps, false);
         // The nested properties read their own defaults only when a category exists for them.
         if (args.ConfigCategory != null)
            autoPositionProps.ReadDefaults(args);


         return true;
      }

      public bool WriteDefaults(CyDialogDefaultsEventArgs eventArgs)
      {
         CyConfigCategory category = eventArgs.ConfigCategory;
         if (category == null)
            return false;
         // Clearing first means entries left from a longer earlier list cannot survive a save with
         // fewer types.
         category.Options.Clear();
         category.SetValue("allFoils", allFoils);

         int count = 0;
         foreach (Type t in affectedTypes)
         {
            CyConfigOption option = category.Options[string.Format("AffectedTypes{0}{1}", CyConfig.DefaultTypeSubTypeSeparator, count), true];
            if (option != null)
            {
               option.Value = Util.GetSmartTypeDescription(t);
               // Count advances only when an option was obtained, keeping the keys contiguous.
               // ReadDefaults depends on this because it stops at the first gap.
               count++;
            }
         }

         autoPositionProps.WriteDefaults(new CyDialogDefaultsEventArgs(autoPositionProps, true));

         // The method's result is whatever persisting the configuration reports.
         return category.Configuration.PersistChanges();
      }

      public override object Clone()
      {
         return new AutoPositionTextSettings(this);
      }

      private void Copy(AutoPositionTextSettings destination)
      {
         destination.allFoils = allFoils;
         destination.affectedTypes = new TypeList(affectedTypes);
         destination.allTypes = new TypeList(allTypes);
         destination.autoPositionProps = new ChildTextPositionProperties(autoPositionProps);
         destination.affectedFoils = new BaseObjectCollList(affectedFoils);
      }
   }

   /// <summary>
   /// A settings page for the auto-position text properties
   /// </summary>
   public class AutoPosTextSettingsPage : CyUserDialogPage
   {
      public AutoPosTextSettingsPage()
      {
         InitializeComponent();
      }

      private System.Windows.Forms.GroupBox grpText;
      private System.Windows.Forms.Label label2;
      private System.Windows.Forms.Label ctElements;
      private System.ComponentModel.IContainer components;
      private System.Windows.Forms.ListView listViewTypes;
      private System.Windows.Forms.ColumnHeader chEntity;
      private AutoPositionTextSettings settings;
      private AutoPositionTextControl autoPosTextControl;
      private FoilSelectionListBox foilSelectionListBox;
      private Infragistics.Win.UltraWinEditors.UltraOptionSet optChooseTarget;
      private ChildTextPositionProperties autoPositionProps;
      private FoilSelectionList foilSelectionList;
      private ObjectScopeType scopeType;
      /// <summary>
      /// Set while OnChangeFoilSelectionList rebuilds the selection, so change events raised by its
      /// own updates return at once instead of re-entering.
      /// </summary>
      private bool changingSelection;

      protected override void Dispose(bool disposing)
      {
         if (disposing && components != null)
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      /// <summary>
      /// Called when the dlg page is initialized.
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      protected override void OnInitDialogPage(object sender, CyInitDialogEventArgs e)
      {
         // If Data is not AutoPositionTextSettings, the page stays empty and UpdateDialogData
         // later returns Failed.
         settings = Data as AutoPositionTextSettings;
         autoPositionProps = settings != null ? settings.AutoPositionProps : null;
         if (settings != null)
         {
            foreach (Type typ in settings.AllTypes)
            {
               System.Windows.Forms.ListViewItem itm = new System.Windows.Forms.ListViewItem();
               itm.Text = Application.GetRegisteredBaseObjectName(typ);
               // Each item is tagged with its Type so UpdateDialogData can rebuild the affected
               // types from the checked items.
               itm.Tag = typ;
               itm.Checked = settings.AffectedTypes.Contains(typ);
               listViewTypes.Items.Add(itm);
            }
            autoPosTextControl.Initialize(settings.AutoPositionProps);
            foilSelectionList = Application.ActiveDocument.GetFoilSelectionList(false);
            // Each foil in the document's list is marked selected exactly when it is already among
            // the affected foils.
            for (int i = 0; i < foilSelectionList.Count; i++)
            {
               BFoil foil = foilSelectionList.GetFoil(i);
               if (settings.AffectedFoils.Contains(foil))
                  foilSelectionList.SetSelected(foil, true);
               else
                  foilSelectionList.SetSelected(foil, false);
            }
            foilSelectionListBox.FoilSelection = foilSelectionList;
            scopeType = ObjectScopeType.OwnerFoil;
            // Option indices 0 to 2 are cast to and from ObjectScopeType, here and in
            // OnChangeFoilSelectionList, and the page always opens on OwnerFoil.
            optChooseTarget.CheckedIndex = (int)scopeType;
         }
         base.OnInitDialogPage(sender, e);
      }

      protected override UpdateDialogDataResult UpdateDialogData(bool updateDialogData)
      {
         // A nested call while an update is running does nothing and returns None.
         if (updatingDialogData)
            return UpdateDialogDataResult.None;
         if (settings == null)
            return UpdateDialogDataResult.Failed;
         updatingDialogData = true;
         UpdateDialogDataResult result;
         // When true, the controls are copied into the data. Only types are copied here, because
         // affected foils are kept current by OnChangeFoilSelectionList. When false, nothing
         // changes and UpdateUI is returned.
         if (updateDialogData)
         {
            // The list is cleared and refilled from the checked items, so unchecked types drop out
            // and the order follows the list view.
            settings.AffectedTypes.Clear();
            foreach (System.Windows.Forms.ListViewItem itm in listViewTypes.Items)
            {
               if (itm.Checked)
                  settings.AffectedTypes.Add((Type)itm.Tag);
            }
            result = UpdateDialogDataResult.Success;
         }
         else
         {
            result = UpdateDialogDataResult.UpdateUI;
         }
         updatingDialogData = false;
         return result;
      }

      private void InitializeComponent()
      {
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AutoPosTextSettingsPage));
         Infragistics.Win.ValueListItem valueListItem1 = new Infragistics.Win.ValueListItem();
         Infragistics.Win.ValueListItem valueListItem2 = new Infragistics.Win.ValueListItem();
         Infragistics.Win.ValueListItem valueListItem3 = new Infragistics.Win.ValueListItem();
         this.grpText = new System.Windows.Forms.GroupBox();
         this.foilSelectionListBox = new FoilSelectionListBox();
         this.optChooseTarget = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
         this.listViewTypes = new System.Windows.Forms.ListView();
         this.chEntity = new System.Windows.Forms.ColumnHeader();
         this.ctElements = new System.Windows.Forms.Label();
         this.label2 = new System.Windows.Forms.Label();
         this.autoPosTextControl = new Cad.CyCore.Text.AutoPositionTextControl();
         this.grpText.SuspendLayout();
         ((System.ComponentModel.ISupportInitialize)(this.optChooseTarget)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
         this.SuspendLayout();
         // 
         // grpText
         // 
         resources.ApplyResources(this.grpText, "grpText");
         this.grpText.Controls.Add(this.foilSelectionListBox);
         this.grpText.Controls.Add(this.optChooseTarget);
         this.grpText.Controls.Add(this.listViewTypes);
         this.grpText.Controls.Add(this.ctElements);
         this.grpText.Controls.Add(this.label2);
         this.grpText.Name = "grpText";
         this.grpText.TabStop = false;
         // 
         // foilSelectionListBox
         // 
         resources.ApplyResources(this.foilSelectionListBox, "foilSelectionListBox");
         this.foilSelectionListBox.CheckOnClick = true;
         this.foilSelectionListBox.FormattingEnabled = true;
         this.foilSelectionListBox.Name = "foilSelectionListBox";
         this.foilSelectionListBox.SelectedIndexChanged += new System.EventHandler(this.OnChangeFoilSelectionList);
         // 
         // optChooseTarget
         // 
         resources.ApplyResources(this.optChooseTarget, "optChooseTarget");
         this.optChooseTarget.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
         valueListItem1.DataValue = 0;
         resources.ApplyResources(valueListItem1, "valueListItem1");
         valueListItem1.ForceApplyResources = "";
         valueListItem2.DataValue = 1;
         resources.ApplyResources(valueListItem2, "valueListItem2");
         valueListItem2.ForceApplyResources = "";
         valueListItem3.DataValue = 2;
         resources.ApplyResources(valueListItem3, "valueListItem3");
         valueListItem3.ForceApplyResources = "";
         this.optChooseTarget.Items.AddRange(new Infragistics.Win.ValueListItem[] {
            valueListItem1,
            valueListItem2,
            valueListItem3});
         this.optChooseTarget.ItemSpacingVertical = 2;
         this.optChooseTarget.Name = "optChooseTarget";
         this.optChooseTarget.TextIndentation = 2;
         this.optChooseTarget.ValueChanged += new System.EventHandler(this.OnChangeFoilSelectionList);
         // 
         // listViewTypes
         // 
         resources.ApplyResources(this.listViewTypes, "listViewTypes");
         this.listViewTypes.CheckBoxes = true;
         this.listViewTypes.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chEntity});
         this.listViewTypes.FullRowSelect = true;
         this.listViewTypes.HideSelection = false;
         this.listViewTypes.Name = "listViewTypes";
         this.listViewTypes.UseCompatibleStateImageBehavior = false;
         this.listViewTypes.View = System.Windows.Forms.View.List;
         // 
         // chEntity
         // 
         resources.ApplyResources(this.chEntity, "Elemente");
         // 
         // ctElements
         // 
         resources.ApplyResources(this.ctElements, "ctElements");
         this.ctElements.Name = "ctElements";
         // 
         // label2
         // 
         resources.ApplyResources(this.label2, "label2");
         this.label2.Name = "label2";
         // 
         // autoPosTextControl
         // 
         resources.ApplyResources(this.autoPosTextControl, "autoPosTextControl");
         this.autoPosTextControl.Name = "autoPosTextControl";
         // 
         // AutoPosTextSettingsPage
         // 
         this.Controls.Add(this.autoPosTextControl);
         this.Controls.Add(this.grpText);
         this.Name = "AutoPosTextSettingsPage";
         resources.ApplyResources(this, "$this");
         this.grpText.ResumeLayout(false);
         this.grpText.PerformLayout();
         ((System.ComponentModel.ISupportInitialize)(this.optChooseTarget)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
         this.ResumeLayout(false);
      }

      protected override void OnDialogPageChanged(object sender, EventArgs e)
      {
         base.OnDialogPageChanged(sender, e);
      }

      private void OnChangeFoilSelectionList(object sender, EventArgs e)
      {
         if (changingSelection)
            return;
         
         try
         {
            changingSelection = true;
            // Cleared first so the result reflects only the scope now chosen.
            settings.AffectedFoils.Clear();
            scopeType = (ObjectScopeType)optChooseTarget.CheckedIndex;
            switch (scopeType)
            {
               case ObjectScopeType.OwnerFoil:
                  // For OwnerFoil, the list is reset and then only the active foil is selected and
                  // recorded as affected.
                  foilSelectionList.SetSelected(-1, false);
                  foilSelectionList.SetSelected(Application.ActiveFoil, true);
                  settings.AffectedFoils.Add(Application.ActiveFoil);
                  break;
               case ObjectScopeType.AllFoils:
                  // For AllFoils, every foil in the list is selected and added to the affected
                  // foils.
                  foilSelectionList.SetSelected(-1, true);
                  for (int i = 0; i < foilSelectionList.Count; i++)
                  {
                     settings.AffectedFoils.Add(foilSelectionList.GetFoil(i));
                  }
                  break;
               case ObjectScopeType.ChosenFoils:
                  // For ChosenFoils, only the foils the user has ticked are added.
                  for (int i = 0; i < foilSelectionList.Count; i++)
                  {
                     if (foilSelectionList.IsSelected(i))
                        settings.AffectedFoils.Add(foilSelectionList.GetFoil(i));
                  }
                  break;
            }
         }
         finally
         {
            // In finally, the flag is reset even if an exception occurs, the page is told it
            // changed, and the list box is given the updated selection.
            changingSelection = false;
            OnDialogPageChanged(this, null);
            foilSelectionListBox.FoilSelection = foilSelectionList;
         }
      }
   }
}
