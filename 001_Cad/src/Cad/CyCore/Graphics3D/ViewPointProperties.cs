/*
 * Holds a view point's name and supplies the dialog page that edits it. ViewPointProperties copies
 * the name, clones itself and adds one page to the dialog tree. On init the page collects the
 * other view points of the document's internal foil. It proposes a default name made unique with a
 * number suffix. On OK it asks whether to overwrite a view point with the same name, and
 * afterwards it inserts the new view point unless an equal one already exists. Typing a name also
 * renames the file of a render-settings page whose file name matched the old name.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization;
using System.Windows.Forms;

using Cad.CyCore.Collections;

using Cad.CyGUI;
using ResourceHelper = Cad.CyCore.Resources.ResourceHelper;
using Cad.CyGUI.Base;

using Win=System.Windows.Forms;

using Cad.CyUtil;
using System.Linq;

namespace Cad.CyCore.Graphics3D
{
    /// <summary>
    /// 
    /// </summary>
    [Serializable()]
    public class ViewPointProperties : BaseProperties, ICyDialogPageProvider, ICyDialogDefaultsProvider, ISerializable
    {
        private BaseObjectCollList baseObjectListOtherSolids = new BaseObjectCollList();

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewPointProperties"/> class.
        /// </summary>
        public ViewPointProperties()
            : base(typeof(BViewPoint), 0)
        {
        }

        /// <summary>
        /// Copy constructor used by Clone; only the object name is copied here.
        /// </summary>
        public ViewPointProperties(ViewPointProperties source)
            : base(source)
        {
            if (source == null)
            {
				throw new BaseArgumentNullException("source"); 
            }
            ObjectName = source.ObjectName;
        }

        #endregion

        #region IBaseProperties Members

        /// <summary>
        /// Copies the values from this instance to another specified dialog data.
        /// </summary>
        /// <param name="destination">The <see cref="CyDialogData"/> instance which should be
        /// initialized with this <see cref="ViewPointProperties"/> instance.</param>
        public override void CopyValuesTo(CyDialogData destination)
        {
            // Only the name is copied, and only when the destination is also ViewPointProperties;
            // any other type is left untouched.
            if (destination is ViewPointProperties)
            {
                (destination as ViewPointProperties).ObjectName = objectName;
            }
        }

        public override object Clone()
        {
            return new ViewPointProperties(this);
        }
        #endregion

        #region ICyDialogPageProvider Members

        /// <summary>
        /// Returns false only for null args. The page keeps a reference to this instance, not a
        /// copy, and goes under the parent node if there is one, else at the top of the container.
        /// </summary>
        public bool AddDialogPages(CyDialogPageArgs args)
        {
            if (args == null)
            {
                return false;
            }

            ViewPointPropertiesPage page = new ViewPointPropertiesPage();
            page.SetDataReference(this);
            page.ListImage = ResourceHelper.LoadBitmap("imgViewPoint32");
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

        #endregion

        #region ICyDialogDefaultsProvider Members

        /// <summary>
        /// No defaults are read or written; both methods report false.
        /// </summary>
        public bool ReadDefaults(CyDialogDefaultsEventArgs eventArgs)
        {
            return false;
        }

        public bool WriteDefaults(CyDialogDefaultsEventArgs eventArgs)
        {
            return false;
        }

        #endregion

        #region ISerializable Members
        /// <summary>
        /// Deserialization constructor; the base restores the stored state.
        /// </summary>
        protected ViewPointProperties(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
        #endregion
    }

    /// <summary>
    /// 
    /// </summary>
    public class ViewPointPropertiesPage : CyUserDialogPage
    {
        private System.ComponentModel.IContainer components = null;
        private Infragistics.Win.Misc.UltraGroupBox grpName;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor edtName;
        /// <summary>
        /// Other view points of the internal foil, filled on init; used for unique names and for
        /// overwriting.
        /// </summary>
        private BaseObjectCollList baseObjectListOtherSolids = new BaseObjectCollList();

        public ViewPointPropertiesPage()
            : this(false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewPointPropertiesPage"/> class.
        /// </summary>
        /// <param name="preInitialize">If set to <c>true</c> this instance is used for the initial list which shows what dialog page will be used for pre-initialization.</param>
        public ViewPointPropertiesPage(bool preInitialize)
        {
            // A pre-init page only loads its size and text from resources and creates no controls.
            if (preInitialize)
            {
                // setting properties which will be used for preInitialization list in main frame 
                this.preInitialized = true;
                System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ViewPointPropertiesPage));
                this.preInitSize = (System.Drawing.Size)(resources.GetObject("$this.Size"));
                this.preInitText = resources.GetString("$this.Text");
                return;
            }

            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ViewPointPropertiesPage));
            this.grpName = new Infragistics.Win.Misc.UltraGroupBox();
            this.edtName = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            ((System.ComponentModel.ISupportInitialize)(this.grpName)).BeginInit();
            this.grpName.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.edtName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // grpName
            // 
            this.grpName.Controls.Add(this.edtName);
            resources.ApplyResources(this.grpName, "grpName");
            this.grpName.Name = "grpName";
            // 
            // edtName
            // 
            resources.ApplyResources(this.edtName, "edtName");
            this.edtName.Name = "edtName";
            this.edtName.ValueChanged += new System.EventHandler(this.OnEditChanged);
            // 
            // ViewPointPropertiesPage
            // 
            this.Controls.Add(this.grpName);
            this.Name = "ViewPointPropertiesPage";
            resources.ApplyResources(this, "$this");
            this.FinishedDialogPage += new CyFinishDialogEventHandler(this.OnFinishedDialogPage);
            ((System.ComponentModel.ISupportInitialize)(this.grpName)).EndInit();
            this.grpName.ResumeLayout(false);
            this.grpName.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.edtName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
        #region OnInitDialogPage
        /// <summary>
        /// Uses the first internal foil in the document group. From its objects it collects those
        /// whose type is exactly BViewPoint, skipping the edited view point.
        /// </summary>
        protected override void OnInitDialogPage(object sender, CyInitDialogEventArgs e)
        {
            BViewPoint viewPoint = Data.Parent as BViewPoint;
            BFoil foil = null;
            if (viewPoint == null)
                return;

            //first find internal foil to find its other ViewPoints
            foreach (IBaseObject obj in viewPoint.Document.DocumentGroup.BaseObjectList)
            {
                foil = (BaseObject)obj as BFoilInternal;
                if (foil != null)
                    break;
            }

            //collect all the other ViewPoints in ckeckList
            if (foil != null)
            {
                foreach (IBaseObject obj in foil.BaseObjectList)
                {
                    BaseObject o = (BaseObject)obj;
                    // Exact type match, so subclasses of BViewPoint are not collected; the edited
                    // viewpoint itself is left out, so it never clashes with its own name.
                    if (o.GetType() == typeof(BViewPoint) && !ReferenceEquals(o, viewPoint))
                        this.baseObjectListOtherSolids.Add(o);
                }
            }
            base.OnInitDialogPage(sender, e);
        }
        #endregion

        #region Update Dialog Data

        /// <summary>
        /// Updates the dialog data or the dialog controls.
        /// This method must be overridden in inherited classes.
        /// </summary>
        /// <param name="updateDialogData">If set to <c>true</c> the dialog data will be updated, otherwise the dialog controls will be updated.</param>
        protected override UpdateDialogDataResult UpdateDialogData(bool updateDialogData)
        {
            // Setting edtName.Text raises ValueChanged, and the flag keeps OnEditChanged and
            // nested updates from running then.
            if (updatingDialogData)
                return UpdateDialogDataResult.Neither;
            updatingDialogData = true;

            ViewPointProperties props = this.Data as ViewPointProperties;
            if (props == null)
            {
                updatingDialogData = false;
                return UpdateDialogDataResult.Cancel;
            }

            UpdateDialogDataResult result;
            // Nothing is copied into the data here, because OnEditChanged writes the name as it is
            // typed.
            if (updateDialogData)
                result = UpdateDialogDataResult.Both;
            else
            {
               // An empty name gets the default name plus " 1", made unique, and is written to the
               // parent view point's own properties too; if "… 1" is taken this yields "… 2".
               if (props.ObjectName == string.Empty)
                {
                    props.ObjectName = ResourceHelper.GetString("strViewPointDefaultName") + " 1";
                    EnsureUniqueName(false);
                    ((BViewPoint)props.Parent).Props.ObjectName = props.ObjectName;
                }
                edtName.Text = props.ObjectName;
                result = UpdateDialogDataResult.Dialog;
            }
            updatingDialogData = false;
            return result;
        }
        #endregion
        #region "Make Unique Name
        /// <summary>
        /// With falseWhenSame it returns false on the first name clash. Otherwise it raises the
        /// suffix and restarts the scan (i = -1 then becomes 0), so the new name is checked against
        /// all entries again. If "V 1" and "V 2" are taken, it goes V 1 → V 2 → V 3. The retry
        /// always uses the default name as prefix.
        /// </summary>
        private bool EnsureUniqueName(bool falseWhenSame)
        {
            ViewPointProperties props = this.Data as ViewPointProperties;
            int append = 1;
            for (int i = 0; i < baseObjectListOtherSolids.Count; i++)
            {
                BViewPoint vp = baseObjectListOtherSolids[i] as BViewPoint;
                if ((vp != null) && (props != null) && (vp.Props.ObjectName == props.ObjectName))
                {
                    if (falseWhenSame)
                    {
                        return false;
                    }
                    else
                    {
                        append++;
                        props.ObjectName = ResourceHelper.GetString("strViewPointDefaultName") + " " + append.ToString();
                        i = -1;
                    }
                }
            }
            return true;
        }
        #endregion

        #region OnFinishedDialogPage
        /// <summary>
        /// Runs after OK. For each internal foil, if a view point equal to the edited one is
        /// already there, it shows a message and returns without inserting. Otherwise it inserts
        /// the view point with create-item undo.
        /// </summary>
        private void OnFinishedDialogPage(object sender, CyFinishDialogEventArgs e)
        {
            if (e.Result != DialogResult.OK) return;

            BViewPoint vp = Data.Parent as BViewPoint;
            if (vp != null)
            {
                foreach (IBaseObject obj in vp.Document.DocumentGroup.BaseObjectList)
                {
                    BFoil foil = (BaseObject)obj as BFoilInternal;
                    if (foil != null)
                    {
                        foreach (IBaseObject other in foil.BaseObjectList)
                        {
                            BViewPoint viewpoint = (BaseObject)other as BViewPoint;
                            if (viewpoint == null || !viewpoint.Equals(vp)) continue;
                            MessageBox.Show(string.Format(ResourceHelper.GetString("strViewExists"), viewpoint.Props.ObjectName));
                            return; // do NOT insert new ViewPoint
                        }
                        vp.Document.InsertInternally(vp, Document.UndoMode.CreateItem);
                    }
                }
            }
        }

        /// <summary>
        /// On OK, a name clash asks yes or no: No cancels and returns to the page, Yes removes
        /// every other view point with that name from its foil. An empty name then also cancels.
        /// </summary>
        protected override void OnFinishingDialogPage(object sender, CyFinishDialogEventArgs e)
        {

            base.OnFinishingDialogPage(sender, e);

            if (e.Result == DialogResult.OK)
            {
                ViewPointProperties props = this.Data as ViewPointProperties;
                if (props != null)
                {
                    if (!EnsureUniqueName(true))
                    {
                        string message = ResourceHelper.GetString("msgViewPointExists");
                        // The name plus a line break fills the message's format placeholder.
                        string wingName = props.ObjectName + "\n";
                        System.Windows.Forms.DialogResult dlgRes;
                        dlgRes = MessageBox.Show(string.Format(message, wingName),
                                                               ResourceHelper.GetString("strOverWriteViewPoint"),
                                                               MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                        if (dlgRes == DialogResult.No)
                        {
                            e.Cancel = true; //don't create new viewpoint and go back
                        }
                        else
                        {
                            foreach (BViewPoint vpoints in baseObjectListOtherSolids)
                            {
                                if (vpoints.Props.ObjectName == props.ObjectName)
                                    vpoints.Foil.RemoveBaseObject(vpoints);
                            }
                        }
                    }
                    if (props.ObjectName == string.Empty)
                    {
                        System.Windows.Forms.MessageBox.Show(ResourceHelper.GetString("msgEmptyViewPointName"));
                        e.Cancel = true;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Makes the name unique again once base post-initialization has run.
        /// </summary>
        public override void PostInitialize()
        {
            base.PostInitialize();
            EnsureUniqueName(false);
        }

        /// <summary>
        /// The name is stored in the data at once. For file names, a copy drops every character
        /// that Path reports as invalid in a file name.
        /// </summary>
        private void OnEditChanged(object sender, System.EventArgs e)
        {
            if (updatingDialogData) return;

            ViewPointProperties props = this.Data as ViewPointProperties;
            if (props != null)
            {
                string oldName = props.ObjectName;
                var charsToRemove = new List<char>(Path.GetInvalidFileNameChars());

               props.ObjectName = edtName.Text;
               string newName = props.ObjectName;

               foreach (char c in charsToRemove)
                {
                    if (newName != null)
                        newName = newName.Replace(c.ToString(), "");
                }
               // With no previous name, the typed text counts as the old name for matching the
               // render file.
               if (string.IsNullOrEmpty(oldName))
               {
                   oldName = edtName.Text;
               }

                //now check for ctrl dialog pages that store files (render settings)
                foreach (CyPageNode node in this.PageNode.DialogPageContainer.PageNodes)
                {
                    if (node.DialogPage == this)
                        continue;

                    CyCore.Settings.RenderSettings rs = node.DataObject as CyCore.Settings.RenderSettings;
                    if (rs != null)
                    {
                        string fileName = string.Empty;

                        if (!string.IsNullOrEmpty(rs.FileName))
                        {
                                fileName = Path.GetFileNameWithoutExtension(rs.FileName);
                        }
                        // With no file name part, the file becomes the cleaned name plus the old
                        // extension in the same directory.
                        if (string.IsNullOrEmpty(fileName))
                        {
                            string extension = Path.GetExtension(rs.FileName);
                            rs.FileName = Path.Combine(Path.GetDirectoryName(rs.FileName), newName + extension);
                        }
                        else if (fileName == oldName)
                        {
                            // A file named after the old name is renamed the same way, and only
                            // this branch asks the render-settings page to refresh.
                            string extension = Path.GetExtension(rs.FileName);
                            rs.FileName = Path.GetDirectoryName(rs.FileName);
                            rs.FileName = Path.Combine(rs.FileName, newName + extension);
                            rs.StartFireUpdateDialog();
                        }
                        // The page node's caption follows the name even when the file was not
                        // renamed.
                        node.Text = props.ObjectName;
                        break;
                    }
                }
            }
        }
    }
}
