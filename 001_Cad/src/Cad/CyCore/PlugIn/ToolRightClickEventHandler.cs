/*
 * Callback signature for a right-click on a tool, given the active view and the parent tool
 * identifier.
 */
using System;

using Cad.CyCore.PlugIn;
using Cad.CyCore.Settings;

namespace Cad.CyCore.PlugIn
{
   public delegate void ToolRightClickEventHandler(IView activeView, Guid parentToolID);
}
