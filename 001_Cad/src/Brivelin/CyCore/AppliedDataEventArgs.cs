using System;
using System.Collections;

namespace Brivelin.CyCore
{
	/// <summary>
    /// Argument object for AppliedData event.
	/// </summary>
    public class AppliedDataEventArgs : EventArgs
	{
        #region Members
        /// <summary>
        /// Exactly one of _DataObjects and _Data is set by each constructor; the other stays null,
        /// so handlers must check both.
        /// </summary>
        private IList _DataObjects;
        private CyGUI.Base.CyDialogData _Data;
        private CyGUI.Base.CyDialogChangeEventArgs _EventArgs;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AppliedDataEventArgs"/> class with multiple data objecs.
        /// </summary>
        /// <param name="dataObjects"></param>
        /// <param name="eventArgs"></param>
        public AppliedDataEventArgs(IList dataObjects, CyGUI.Base.CyDialogChangeEventArgs eventArgs)
        {
            // Multi-object form: Data is left null so handlers can tell this case apart from the
            // single-object one.
            _DataObjects = dataObjects;
            _Data = null;
            this._EventArgs = eventArgs;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AppliedDataEventArgs"/> class with a data object.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="eventArgs"></param>
        public AppliedDataEventArgs(CyGUI.Base.CyDialogData data, CyGUI.Base.CyDialogChangeEventArgs eventArgs)
        {
            // Single-object form: DataObjects is left null, mirroring the other constructor.
            _DataObjects = null;
            _Data = data;
            this._EventArgs = eventArgs;
        }
        #endregion

       #region Methods
        #endregion

        #region Properties
        /// <summary>
        /// Gets the data objects that have been changed.
        /// </summary>
        public IList DataObjects
        {
            get
            {
                return _DataObjects;
            }
        }

        /// <summary>
        /// Gets the data that have been changed.
        /// </summary>
        public CyGUI.Base.CyDialogData Data
        {
            get
            {
                return _Data;
            }
        }

        /// <summary>
        /// Gets the <see cref="CyGUI.Base.CyDialogChangeEventArgs"/> object.
        /// </summary>
        public CyGUI.Base.CyDialogChangeEventArgs EventArgs
        {
            get
            {
                return this._EventArgs;
            }
        }
	    #endregion

	}

    /// <summary>
    /// Argument object for ApplyingData event.
    /// </summary>
    public class ApplyingDataCancelEventArgs : System.ComponentModel.CancelEventArgs
    {
        #region Members
        /// <summary>
        /// Same layout as AppliedDataEventArgs: one constructor fills the list, the other the
        /// single data object, never both.
        /// </summary>
        private IList _DataObjects;
        private CyGUI.Base.CyDialogData _Data;
        private CyGUI.Base.CyDialogChangeEventArgs _EventArgs;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ApplyingDataCancelEventArgs"/> class with multiple data objects.
        /// </summary>
        /// <param name="dataObjects"></param>
        /// <param name="eventArgs"></param>
        public ApplyingDataCancelEventArgs(IList dataObjects, CyGUI.Base.CyDialogChangeEventArgs eventArgs)
        {
            // The list is stored as passed, not copied, so changes by the caller show through
            // DataObjects.
            _DataObjects = dataObjects;
            _Data = null;
            this._EventArgs = eventArgs;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ApplyingDataCancelEventArgs"/> class with a data object.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="eventArgs"></param>
        public ApplyingDataCancelEventArgs(CyGUI.Base.CyDialogData data, CyGUI.Base.CyDialogChangeEventArgs eventArgs)
        {
            // Setting Cancel on these arguments is the only way a handler can stop the apply; the
            // data fields are read-only.
            _DataObjects = null;
            _Data = data;
            this._EventArgs = eventArgs;
        }
        #endregion

        #region Methods
        #endregion

        #region Properties
        /// <summary>
        /// Gets the data objects that have been changed.
        /// </summary>
        public IList DataObjects
        {
            get
            {
                return this._DataObjects;
            }
        }

        /// <summary>
        /// Gets the data that have been changed.
        /// </summary>
        public Brivelin.CyGUI.Base.CyDialogData Data
        {
            get
            {
                return this._Data;
            }
        }

        /// <summary>
        /// Gets the <see cref="CyGUI.Base.CyDialogChangeEventArgs"/> object.
        /// </summary>
        public CyGUI.Base.CyDialogChangeEventArgs EventArgs
        {
            get
            {
                return this._EventArgs;
            }
        }
        #endregion

    }
}
