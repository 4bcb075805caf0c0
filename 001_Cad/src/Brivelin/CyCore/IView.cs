/*
 * Declares a view with its Guid, document, active foil, view map, name, form properties and timer,
 * and whether it is a graphic view.
 */
using System;
using System.Windows.Forms;

using Brivelin.CyGUI.Base;

namespace Brivelin.CyCore
{
    public delegate IViewMap ViewMapHookDelegate();

    public interface IView
    {
        Guid ViewGuid { get; }
        bool IsGraphicView { get; }
        Document Document { get; }
        BFoil ActiveFoil { get; }
        IViewMap ViewMap { get; }
        string ViewName { get; set; }
        ICyPersistFormProps FormProps { get; }
        Timer FormTimer { get; }

        /// <summary>
        /// Write-only: a view receives a delegate that returns an IViewMap, but cannot hand it
        /// back.
        /// </summary>
        ViewMapHookDelegate ViewMapHook {set;}

    }
}
