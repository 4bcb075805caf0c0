/*
 * Carries the tool for which a cursor is requested and a settable Cursor, so an event handler can
 * supply the cursor and the raiser reads it back afterwards.
 */
using Cad.CyCore.Cursors;
using Cad.CyCore.Tools;
using System;

namespace Cad.CyCore
{
    /// <summary>
    /// arguments for event OnCursorRequest in DrawingView
    /// </summary>
    public class CursorRequestEventArgs : EventArgs
    {
        #region private fields
        private Tool _Tool;
        private Cursor _Cursor;
        #endregion

        #region constructors
        public CursorRequestEventArgs(Tool tool)
            : base()
        {
            this._Tool = tool;
            // Null means no handler has chosen a cursor yet.
            this._Cursor = null;
        }
        #endregion

        #region public properties
        public Tool Tool
        {
            get { return this._Tool; }
        }
        public Cursor Cursor
        {
            get { return this._Cursor; }
            set { this._Cursor = value; }
        }
        #endregion
    }
}
