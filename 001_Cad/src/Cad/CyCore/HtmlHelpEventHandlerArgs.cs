/*
 * Event arguments holding a help topic id and a call flag from the constructor; only the id is
 * exposed as a property.
 */
using System;
using System.Windows.Forms;
using Cad.CyUtil.Collections;

namespace Cad.CyCore
{
    public class HtmlHelpEventHandlerArgs : EventArgs
    {
        #region fields

        private readonly bool callDirectly;

        #endregion fields

        #region constructors
        public HtmlHelpEventHandlerArgs(string id, bool callDirectly)
        {
            this.Id = id;
            this.callDirectly = callDirectly;
        }

        #endregion

        #region properties

        public string Id { get; }

        #endregion properties
    }
}
