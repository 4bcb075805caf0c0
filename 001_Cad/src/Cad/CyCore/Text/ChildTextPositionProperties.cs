/*
 * Holds the settings of a position label: which parts of the item text to show, the outline shape,
 * line and fill styles, and the label's own text properties. ItemText rebuilds the displayed text
 * on each read, taking name and number from the parent when it provides auto position text.
 * CopyLocalFieldsTo is the copy routine behind the copy constructor, Clone and CopyValuesTo.
 * Serialization and configuration defaults read and write the same fields under their own keys.
 * PositionTextPropertiesPage shows the settings in a dialog page, and PositionTextTypeComboBox
 * lists the three label shapes.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.Serialization;

using Cad.CyUtil;
using Cad.CyUtil.Configuration;
using Cad.CyUtil.Attributes;
using Cad.CyUtil.Serialization;
using Cad.CyGUI;
using ResourceHelper = Cad.CyCore.Resources.ResourceHelper;
using Cad.CyGUI.Controls;
using Cad.CyGUI.Drawing;
using Cad.CyGUI.Base;
using Cad.CyCore.Collections;
using Cad.CyMath;
using Cad.CyMath.Geo3D;
using Cad.CyCore.Text;
using Cad.CyCore.Hatchures;


namespace Cad.CyCore.Text
{
    [Serializable]
    [ClassVersion(ChildTextPositionProperties.dataVersion)]
    public class ChildTextPositionProperties : BaseProperties, ICyDialogPageProvider, ICyDialogDefaultsProvider
    {
        #region Construction

        /// <summary>
        /// Stores a copy of the given text properties. The label starts as a circle showing only
        /// the item number, with empty text and description and default line and fill styles. The
        /// int item number is kept in an object field.
        /// </summary>
        public ChildTextPositionProperties(int itemNumber, TextProperties textProps)
            : base(typeof(BChildTextPosition), 0)
        {
            itemPositionNumber = itemNumber;
            positionTextProps = new TextProperties(textProps);

            DisplayType = PositionTextLabelFlags.ItemNumber;
            itemText = string.Empty;
            itemDescription = string.Empty;
            labelType = PositionTextLabelType.Circle;

            lineProps = new LineProperties();

            fillProps = new HatchFillProperties();
           

        }

        public ChildTextPositionProperties(ChildTextPositionProperties source)
            : base(source)
        {
            if (source == null)
                throw new BaseArgumentNullException("source", "Trying to initialize a 'ChildTextPositionProperties' object using a null reference.");
            // The copy is built from default field values, so the line and fill instances created
            // by the field initializers receive the source's values.
            source.CopyLocalFieldsTo(this);
        }

        #endregion

        #region Serialization

        protected ChildTextPositionProperties(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            try
            {
                // Each entry is read on its own; a missing entry takes its default and the
                // remaining entries are still read. Without stored text properties,
                // positionTextProps stays null.
                DisplayType = info.Deserialize("textType", PositionTextLabelFlags.ItemNumber);
                itemText = info.Deserialize("itemText", string.Empty);
                // The item number is read with a string default, so a missing entry yields an
                // empty string rather than a number.
                itemPositionNumber = info.Deserialize("itemNumber", string.Empty);
                itemDescription = info.Deserialize("itemDescription", string.Empty);
                labelType = info.Deserialize("LabelType", PositionTextLabelType.Circle);
                // A missing entry keeps the line or fill instance created by the field
                // initializers.
                lineProps = info.Deserialize("LineProps", lineProps);
                fillProps = info.Deserialize("FillProps", fillProps);
                positionTextProps = info.Deserialize<TextProperties>("TextProps", null);
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Uses -1 as the item number.
        /// </summary>
        public ChildTextPositionProperties(TextProperties textProps)
            : this(-1, textProps)
        {
        }
        [AssignableProperty(typeof(ResourceHelper), "strLabelItemText", AssignablePropertyType.LayoutAndAssignable)]
        public string ItemText
        {
            get
            {
                // Each read first overwrites the stored text and number with the parent's PosName
                // and PosNumber, so stored values matter only for parents without that interface.
                IAutoPositionTextProvider ia = Parent as IAutoPositionTextProvider;
                if (ia != null)
                {
                    itemText = ia.PosName;
                    itemPositionNumber = ia.PosNumber;
                }

                // HasFlag with the combined mask is true only when both flags are set; text and
                // number are then joined by a space, so "Pos" and 3 give "Pos 3". Exactly
                // ItemNumber returns the number; every other combination returns the text.
                if (DisplayType.HasFlag(PositionTextLabelFlags.ItemNumber | PositionTextLabelFlags.ItemText))
                {
                    return itemText +" " + itemPositionNumber;
                }
                else if (DisplayType == PositionTextLabelFlags.ItemNumber)
                    return itemPositionNumber.ToString();
                else
                    return itemText;
            }
            set
            {
                // Only the text is changed; with a providing parent, the next read replaces it
                // again.
                itemText = value;
            }
        }

        [AssignableProperty(typeof(ResourceHelper), "strLabelShowItemText", AssignablePropertyType.LayoutAndAssignable)]
        public bool ItemWithText
        {
            get
            {
                // True only when both the number and the text flags are set.
                return FlagSet.AllFlagsSet(DisplayType, PositionTextLabelFlags.ItemNumber | PositionTextLabelFlags.ItemText);
            }
            set
            {
                // Only the ItemText flag is toggled and ItemNumber is left as it is; setting true
                // on ItemNumber gives both flags, and setting false gives ItemNumber again.
                int result = (int)DisplayType;

                if (value)
                    FlagSet.SetFlag(ref result, (int)PositionTextLabelFlags.ItemText);
                else
                    FlagSet.RemoveFlag(ref result, (int)PositionTextLabelFlags.ItemText);

                DisplayType = (PositionTextLabelFlags)result;
            }
        }

        [AssignableProperty(typeof(ResourceHelper), "strLabelType", AssignablePropertyType.LayoutAndAssignable)]
        public PositionTextLabelType LabelType
        {
            get
            {
                return labelType;
            }
            set
            {
                labelType = value;
            }
        }

        [AssignableProperty(typeof(ResourceHelper), "strLineProperties", AssignablePropertyType.Nested)]
        public LineProperties LineProps
        {
            get
            {
                return lineProps;
            }
        }

        [AssignableProperty(typeof(ResourceHelper), "strFillProperties", AssignablePropertyType.Nested)]
        public HatchFillProperties FillProps
        {
            get
            {
                return fillProps;
            }
        }

        BaseObject BChildTextObj
        {
            get
            {
                // Returns the grandparent when the parent is a BChildTextLabel, and null
                // otherwise.
                BChildTextLabel textLabel = Parent as BChildTextLabel;
                if (textLabel != null) return textLabel.Parent;


                return null;
            }
        }

        IItemTextProvider itemTextProvider
        {
            get { return BChildTextObj as IItemTextProvider; }
        }

        #endregion


        #region Fields

        PositionTextLabelFlags displayType;
        string itemText;
        string itemDescription;
        PositionTextLabelType labelType;
        /// <summary>
        /// Created by the field initializers, so every constructor path starts with line and fill
        /// instances before any copy or deserialization.
        /// </summary>
        LineProperties lineProps = new LineProperties();
        HatchFillProperties fillProps = new HatchFillProperties();
        TextProperties positionTextProps;

        //item number
        object itemPositionNumber;

        /// <summary>
        /// Given to the ClassVersion attribute and written as DataVersion when serializing.
        /// </summary>
        const int dataVersion = 12;
        const string typeSeparator = ", ";

        public static List<TypeStringPair> IncludedTypes
        {
            get { return includedTypes; }
        }
        /// <summary>
        /// A single static list shared by all instances; it starts empty.
        /// </summary>
        static readonly List<TypeStringPair> includedTypes = new List<TypeStringPair>();

        #endregion

        #region Access

        public PositionTextLabelFlags DisplayType
        {
            get
            {
                return displayType;
            }
            set
            {
                displayType = value;
            }
        }

        public object ItemNumber
        {
            get
            {
                return itemPositionNumber;
            }
            set
            {
                itemPositionNumber = value;
            }
        }

        public TextProperties TextProps
        {
            get
            {
                return positionTextProps;
            }
        }



        #endregion

        #region Methods

        /// <summary>
        /// Copying to the same instance does nothing; a destination of another type throws.
        /// </summary>
        public override void CopyValuesTo(CyDialogData destination)
        {
            if (destination == null)
                throw new BaseArgumentNullException("destination");
            if (destination == this)
                return;

            ChildTextPositionProperties destLabelProps = destination as ChildTextPositionProperties;
            if (destLabelProps == null)
                throw new BaseArgumentException("Parameter 'destination' is not of type 'ChildTextPositionProperties'!");
            CopyLocalFieldsTo(destLabelProps);
        }


        #endregion


        #region ICyDialogPageProvider Members

        /// <summary>
        /// Adds one page bound to this instance, under the parent page node if there is one and
        /// otherwise at the top level of the container. Returns false only for null arguments.
        /// </summary>
        public bool AddDialogPages(CyDialogPageArgs args)
        {
            if (args == null)
                return false;

            PositionTextPropertiesPage textPage = new PositionTextPropertiesPage();
            textPage.ListImage = (Image)ResourceHelper.LoadBitmap("imgChildTextLabel32");
            textPage.TreeImage = (Image)ResourceHelper.LoadBitmap("imgChildTextLabel16");
            textPage.SetDataReference(this);

            if (args.ParentPageNode != null)
                args.ParentPageNode.PageNodes.Add(textPage);
            else
                args.PageContainer.PageNodes.Add(textPage);
            return true;
        }

        #endregion


        #region ICyDialogDefaultsProvider Members

        public bool ReadDefaults(CyDialogDefaultsEventArgs eventArgs)
        {
            CyConfigCategory category = eventArgs.ConfigCategory;
            if (category == null) return false;

            // Missing keys fall back to number with text and to RoundBox, which differ from the
            // constructor's ItemNumber and Circle.
            displayType = category.GetValue<PositionTextLabelFlags>("TextType", PositionTextLabelFlags.ItemNumber | PositionTextLabelFlags.ItemText);
            labelType = category.GetValue<PositionTextLabelType>("LabelType", PositionTextLabelType.RoundBox);
            // Item text and description are written by WriteDefaults but not read back here. The
            // text properties read their defaults through their own event arguments.
            lineProps.ReadDefaults(eventArgs);
            fillProps.ReadDefaults(eventArgs);

            if (positionTextProps != null)
                positionTextProps.ReadDefaults(new CyDialogDefaultsEventArgs(positionTextProps, false));

            return true;
        }

        public bool WriteDefaults(CyDialogDefaultsEventArgs eventArgs)
        {
            CyConfigCategory category = eventArgs.ConfigCategory;
            if (category == null) return false;

            // The display type is stored as an int; the result is whatever persisting the
            // configuration returns.
            category.SetValue("TextType", (int)DisplayType);
            category.SetValue("ItemText", itemText);
            category.SetValue("ItemDescription", itemDescription);
            category.SetValue("LabelType", labelType);
            lineProps.WriteDefaults(eventArgs);
            fillProps.WriteDefaults(eventArgs);

            if (positionTextProps != null)
                positionTextProps.WriteDefaults(new CyDialogDefaultsEventArgs(positionTextProps, true));
            return category.Configuration.PersistChanges();
        }

        #endregion




        public override object Clone()
        {
            return new ChildTextPositionProperties(this);
        }


        #region Serialize

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Sets DataVersion before the base call, then writes each field under the key that the
            // deserialization constructor reads.
            DataVersion = dataVersion;

            base.GetObjectData(info, context);

            info.AddValue("textType", DisplayType);

            info.AddValue("itemText", itemText);
            info.AddValue("itemNumber", itemPositionNumber);
            info.AddValue("itemDescription", itemDescription);
            info.AddValue("LabelType", labelType);
            info.AddValue("LineProps", lineProps);
            info.AddValue("FillProps", fillProps);
            info.AddValue("TextProps", positionTextProps);


        }
        #endregion


        #region Helper

        /// <summary>
        /// Scalar fields and the item number reference are assigned directly. Line and fill values
        /// are copied into existing destination instances, or new instances are built if the
        /// destination has none.
        /// </summary>
        public void CopyLocalFieldsTo(ChildTextPositionProperties props)
        {
            props.DisplayType = this.DisplayType;
            props.itemText = this.itemText;
            props.itemDescription = itemDescription;
            props.itemPositionNumber = itemPositionNumber;
            props.labelType = this.labelType;
            props.displayType = this.displayType;

            if (props.lineProps == null)
                props.lineProps = new LineProperties(lineProps);
            else
                lineProps.CopyValuesTo(props.lineProps);

            if (props.fillProps == null)
                props.fillProps = new HatchFillProperties(fillProps);
            else
                fillProps.CopyValuesTo(props.fillProps);


            if (props.lineProps == null)
                props.lineProps = new LineProperties(lineProps);
            else
                lineProps.CopyValuesTo(props.lineProps);

            // When the source has no text properties, the destination keeps its own.
            if (positionTextProps == null)
                return;

            // A missing destination instance is created from the source and then filled from it.
            if (props.positionTextProps == null)
                props.positionTextProps = new TextProperties(positionTextProps);

            props.positionTextProps.CopyValuesFrom(positionTextProps);
        }

        #endregion

    }

    #region PDialog

    /// <summary>
    /// Dialog page that passes its ChildTextPositionProperties to an AutoPositionTextControl.
    /// </summary>
    public class PositionTextPropertiesPage : CyUserDialogPage
    {
        #region Properties

        AutoPositionTextControl autoPositionTextControl;
        #endregion

        #region Override methods

        public PositionTextPropertiesPage()
            : base()
        {
            InitializeComponent();
        }

        protected override void OnInitDialogPage(object sender, CyInitDialogEventArgs e)
        {
            // If Data is not a ChildTextPositionProperties, the control is not initialised and the
            // base initialisation is skipped too.
            autoPosProps = Data as ChildTextPositionProperties;

            if (autoPosProps == null) return;
     
            autoPositionTextControl.Initialize(autoPosProps);
            base.OnInitDialogPage(sender, e);
        }

        #endregion

        protected override UpdateDialogDataResult UpdateDialogData(bool updateDialogData)
        {
            // updatingDialogData blocks nested calls. The result only reports the direction,
            // values written or read, and copies nothing itself.
            if (updatingDialogData)
                return UpdateDialogDataResult.UpdatePending;

            if (autoPosProps == null)
                return UpdateDialogDataResult.NoReferencedData;

            updatingDialogData = true;
            UpdateDialogDataResult result;
            if (updateDialogData)
                result = UpdateDialogDataResult.ValuesWritten;
            else
                result = UpdateDialogDataResult.ValuesRead;

            updatingDialogData = false;
            return result;


        }
        ChildTextPositionProperties autoPosProps;
        #region Component Designer generated code
        /// <summary>
        /// Der Designer benötigt zum Anzeigen der Seite diese Prozedur.
        /// Das Bearbeiten ist mit dem Codeeditor möglich.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PositionTextPropertiesPage));
            this.autoPositionTextControl = new Cad.CyCore.Text.AutoPositionTextControl();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // autoPosPropsControl
            // 
            resources.ApplyResources(this.autoPositionTextControl, "autoPosPropsControl");
            this.autoPositionTextControl.Name = "autoPosPropsControl";
            this.Controls.Add(this.autoPositionTextControl);
            // 
            // PositionTextPropertiesPage
            // 
            this.Name = "PositionTextPropertiesPage";
            resources.ApplyResources(this, "$this");
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }

    /// <summary>
    /// Combo box that lists the label shapes as image items, with the enum value as each item's
    /// value.
    /// </summary>
    public class PositionTextTypeComboBox : ImageComboBox
    {
        #region Initialization
        public void InitializeContent()
        {
            Items.Clear();
            DisplayPosLabelTypes(new PositionTextLabelType[]{
                PositionTextLabelType.Circle,PositionTextLabelType.RoundBox,PositionTextLabelType.Rect});
        }


        void DisplayPosLabelTypes(PositionTextLabelType[] posLabelTypes)
        {
            Items.Clear();
            for (int i = 0; i < posLabelTypes.Length; i++)
            {
                // String and bitmap resource names are built from the enum name, for example
                // strPosLabelTypeCircle and imgPosLabelTypeCircle.
                Items.Add(
                    new ImageComboBoxItem
                    (
                    ResourceHelper.GetString("strPosLabelType" + posLabelTypes[i].ToString())
                    , (Image)ResourceHelper.LoadBitmap("imgPosLabelType" + posLabelTypes[i].ToString()),
                    posLabelTypes[i]));
            }
        }

        #endregion
    }

    #endregion
}
