/*
 * Holds the per-type settings of a base object, keyed by its Type and an integer subtype, as
 * dialog data. Instances can be copied, serialized under the keys "Type", "SubType" and
 * "ObjectName", and stored in a file chunk as a length-prefixed byte block.
 * ReadBasePropertiesChunk reads that block back. When defaults are written, the values are copied
 * to the matching entry in the application's global properties collection. The dialog title and
 * category name are taken from the same type and subtype.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;

using System.Runtime.Serialization;

using Infragistics.Win.UltraWinTree;

using Cad.CyCore.Collections;

using Cad.CyGUI.Base;

using Cad.CyUtil;
using Cad.CyUtil.Collections;
using Cad.CyUtil.Configuration;
using Cad.CyUtil.IO;
using Cad.CyUtil.Serialization;

using Cad.CyCore.Resources;

namespace Cad.CyCore
{     
	/// <summary>
	/// Basic functionality of BaseProperties, which are used to store the properties of a
	/// specific BaseObject type globally in the PEP.
	/// </summary>
	public abstract class BaseProperties : CyDialogData
	{
        #region Protected Members

        /// <summary>
        /// The type and subtype together are the key that the collection lookups and
        /// OnWrittenDefaults match on.
        /// </summary>
        protected Type      type;
		protected int		subType = 0;
		protected string	objectName = string.Empty;
        
        #endregion

        #region Private Members

        private bool disposed = false;
		
        #endregion

        #region Constructors / Destructor

        public BaseProperties( Type baseObjectType, int subType ) 
		{
			type			= baseObjectType;
			this.subType	= subType;
		}
		
		public BaseProperties(BaseProperties source) : base(source) 
		{
			this.type			= source.type;
			this.subType	= source.subType;
			this.objectName = source.objectName;
		}

		protected BaseProperties( SerializationInfo info, StreamingContext context ) :
			base(info, context)
		{
			string strType;

			// The stored string is passed through UpdateNamespace before it is resolved. If
			// Type.GetType cannot resolve the name, type is left null.
			strType = (string)info.GetValue("Type", typeof(string));
			strType = Cad.CyUtil.Serialization.Util.UpdateNamespace(strType);
			type = Type.GetType(strType);

			subType = (int)info.GetValue("SubType", typeof(int));
			objectName = (string)info.GetValue("ObjectName", typeof(string));
        }

        #endregion

        #region Members

        public Type BaseObjectType
        {
            get { return type; }
        }

        public int BaseObjectSubType
        {
            get { return subType; }
        }

        /// <summary>
        /// Assigning null is ignored, so the previous name is kept.
        /// </summary>
        public virtual string ObjectName 
		{
			set 
			{ 
				if (value != null)
					objectName = value; 
			}
			get { return objectName; }
        }  
      
        
        public virtual string UniqueTypeDescription
        {
            get
            {             
                // The result is the base object type's full name, the configured separator, the
                // subtype, the separator again, and then the full name of the concrete properties
                // class.
                return String.Format("{0}{1}{2}{1}{3}", 
                    this.type.FullName,
                    CyUtil.Configuration.CyConfig.DefaultTypeSubTypeSeparator, subType,
                        this.GetType().FullName);
            }
        }
                
        #endregion

        #region Public Methods

        public virtual void OnReconstructReferences()
        {
        }

        public virtual void OnDeserializationFinished()
        {
        }

        /// <summary>
        /// Writes an Int32 byte count and then exactly that many serialized bytes. Only Length
        /// bytes are written, because GetBuffer can return a larger array. On any exception the
        /// error is logged, the chunk is closed and disposed, and null is returned.
        /// </summary>
        public FileChunk CreateFileChunk()
        {
            FileChunk theChunk = null;
            try
            {
                theChunk = new FileChunk(CadChunkIDs.CYG_CHUNK_ID_BASEPROPS);
                System.IO.BinaryWriter bw = theChunk.OpenWrite();

                System.IO.MemoryStream memStream = new System.IO.MemoryStream();

                CyUtil.Serialization.Util.DefaultFormatter.Serialize(memStream, this);

                bw.Write((int)memStream.Length);
                bw.Write(memStream.GetBuffer(), 0, (int)memStream.Length);
                memStream.Close();

                theChunk.Close();
                return theChunk;
            }
            catch (Exception ex)
            {
                CyUtil.Logging.Log(this, ex);

                if (theChunk != null)
                {
                    theChunk.Close();
                    theChunk.Dispose();
                }
                return null;
            }
        }

        #endregion

        #region Events

        public static event AddDialogPagesEventHandler AddingDialogPages;

        public static event AddDialogPagesEventHandler AddedDialogPages;
            
        #endregion
        
        #region Protected Methods

        /// <summary>
        /// After the defaults are written, the new values are copied into the entry that
        /// GetTypedObject returns for this runtime class. That entry is looked up in the global
        /// list for the same type and subtype, so the shared instance reflects the saved defaults.
        /// </summary>
        protected override void OnWrittenDefaults( CyDialogDefaultsEventArgs eventArgs)
		{
            base.OnWrittenDefaults( eventArgs );

			BasePropertiesCollList list;
			list = Application.BaseProps.FindBasePropertiesList(this.type, this.subType);
			if (list != null)
			{
				BaseProperties bp = list.GetTypedObject(this.GetType());
				if (bp != null)
				{
					bp.CopyValuesFrom(this);
				}
			}
        }

        /// <summary>
        /// AddingDialogPages and AddedDialogPages are static, so each handler receives these calls
        /// from every instance, with the instance passed as sender.
        /// </summary>
        protected void FireAddingDialogPages(AddDialogPagesEventArgs e)
        {
            if (AddingDialogPages != null)
            {
                AddingDialogPages(this, e);
            }
        }

        protected void FireAddedDialogPages(AddDialogPagesEventArgs e)
        {
            if (AddedDialogPages != null)
            {
                AddedDialogPages(this, e);
            }
        }

        #endregion

        #region ISerializable Members

        /// <summary>
        /// The keys and value forms written here must match those read by the serialization
        /// constructor.
        /// </summary>
        public override void GetObjectData( SerializationInfo info, StreamingContext context )
		{
			base.GetObjectData(info, context);

			info.AddValue("Type", Cad.CyUtil.Serialization.Util.GetSmartTypeDescription(type));
			info.AddValue(   "SubType", subType);
			info.AddValue(        "ObjectName", objectName);
		}

        #endregion

        #region Protected Methods

        /// <summary>
        /// The base Dispose runs in the finally block, so it is called even if the code before it
        /// throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (!this.disposed)
                {
                }
                this.disposed = true;
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
        #endregion

        #region Object Overrides

        /// <summary>
        /// Gets the string representation of the dialog title.
        /// </summary>
        public override string DialogTitle
        {
            // The parent base object's type name is used first. If there is no parent, the name
            // registered for the stored type is used. If neither yields a name, the base title is
            // used.
            get
            {
                string baseObjectName;

                // use the type name of the parent (BaseObject) if available,
                // otherwise get the baseObjectName from the Application
                BaseObject baseObject = this.Parent as BaseObject;

                if (baseObject != null)
                {
                    baseObjectName = baseObject.GetTypeName(TypeNameCase.Default);
                }
                else
                {
                    baseObjectName = Application.GetRegisteredBaseObjectName(this.type);
                }

                if (baseObjectName != null)
                    return string.Format(ResourceHelper.GetString("strBasePropertiesDialogTitle"), baseObjectName);
                else
                    return base.DialogTitle;
            }
        }

        /// <summary>
        /// Overloads the normal "ShowDialog" version and gives you the ability to completely
        /// customize how the dialog box looks. 
        /// </summary>
        public override DialogResult ShowDialog()
        {
            // The dialog is owned by the MDI window, with a help button, a saved position, a
            // defaults button and tree navigation.
            return base.ShowDialog(Application.MDIWindow, DialogCreateFlags.CYDIALOG_HELPBUTTON |
                DialogCreateFlags.CYDIALOG_LOADPOS |
                DialogCreateFlags.CYDIALOG_SHOWBUTTONSDEFAULTS |
                DialogCreateFlags.CYDIALOG_TREE);
        }

        public override string GetCategoryName(Cad.CyUtil.Configuration.CyConfigCategoryType categoryType)
        {
            return Cad.CyUtil.GlobalConfig.GetCategoryName(categoryType, type, subType, (object)this);
        }

        /// <summary>
        /// Reads the Int32 length prefix written by CreateFileChunk, then that many bytes, and
        /// deserializes them. Any failure is logged and gives null. The finally block closes the
        /// chunk on every path.
        /// </summary>
        public static BaseProperties ReadBasePropertiesChunk(FileChunk theChunk)
        {
            try
            {
                System.IO.BinaryReader br = theChunk.OpenRead();
                int length = br.ReadInt32();
                System.IO.MemoryStream memStream = new System.IO.MemoryStream(br.ReadBytes(length));
                BaseProperties bp = (BaseProperties)CyUtil.Serialization.Util.DefaultFormatter.Deserialize(memStream);

                memStream.Close();
                theChunk.Close();
                return bp;
            }
            catch (Exception ex)
            {
                CyUtil.Logging.Log(null, ex);
                return null;
            }
            finally
            {
                theChunk.Close();
            }
        }

        #endregion
    }
}
