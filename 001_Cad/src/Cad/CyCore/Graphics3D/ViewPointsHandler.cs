/*
 * Builds a ViewPointsData that lists the name and ObjectGuid of every BViewPoint inside the
 * BFoilInternal groups of the document group, and keeps the viewpoints themselves. After the
 * dialog, it renames or deletes those viewpoints to match the edited list.
 */
using System;
using System.Collections;
using Cad.CyCore.Collections;
using Cad.CyGUI.Base;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Graphics3D;

public class ViewPointsHandler : CyDialogObject
{
    // Fields...

    private readonly BaseObjectCollList _viewPointList = new BaseObjectCollList();
    private readonly Document _document;

    #region Lifecycle...

    public ViewPointsHandler(Document doc)
    {
        this._document = doc;

        ViewPointsData viewPoints = new ViewPointsData();

        // Only viewpoints directly inside a BFoilInternal are collected; the edit page works on
        // the single ViewPointsData added at the end.
        foreach (IBaseObject bo1 in doc.DocumentGroup.BaseObjectList)
        {
            if (bo1 is BFoilInternal group)
            {
                foreach (IBaseObject bo2 in group.BaseObjectList)
                {
                    if (bo2 is BViewPoint vp)
                    {
                        viewPoints.ViewPoints.Add(new StringObjectPair(vp.Props.ObjectName, vp.ObjectGuid));
                        this._viewPointList.Add(vp);
                    }
                }
            }
        }
        this.dataObjects.Add(viewPoints);
    }
    #endregion

    #region PreparePageDialog
    public override IList PreparePageDialog(CyDialogPageArgs args)
    {
        args.PageDialog.Text = ResourceHelper.GetString("strTitleEditViewPoints");
        args.PageDialog.DataEventHandling = PageEventHandlingType.SuspendSet;
        args.PageDialog.DefaultsEventHandling = PageEventHandlingType.SuspendSet;

        return base.PreparePageDialog(args);
    }
    #endregion

    #region ApplyDataToObject
    public override Boolean ApplyDataToObject(IList dataObjects, CyDialogChangeEventArgs eventArgs)
    {
        // The base apply must succeed first, and the first data object is then treated as the
        // ViewPointsData.
        return (base.ApplyDataToObject(dataObjects, eventArgs) && this.ApplyDataToObject(dataObjects[0] as ViewPointsData));
    }

    public override Boolean ApplyDataToObject(CyDialogData data, CyDialogChangeEventArgs eventArgs)
    {
        return this.ApplyDataToObject(data as ViewPointsData);
    }

    private Boolean ApplyDataToObject(ViewPointsData data)
    {
        if (data != null)
        {
            BaseObjectCollList delVP = new BaseObjectCollList();

            foreach (IBaseObject bo in this._viewPointList)
            {
                BViewPoint vp = (BViewPoint)bo;
                // Each original viewpoint is looked up by its ObjectGuid. A missing entry means it
                // was deleted in the dialog; otherwise its name is taken from the entry's key.
                Int32 pos = data.ViewPoints.IndexOfValue(vp.ObjectGuid);

                if ( pos < 0)
                    delVP.Add(vp);
                else
                    vp.Props.ObjectName = data.ViewPoints[pos].Key;
            }
            // All deletions go through one Remove call with UndoMode.CreateItem, even when the
            // list is empty.
            this._document.Remove(delVP, Document.UndoMode.CreateItem);
            return true;
        }
        // Data of any other type is rejected with false.
        return false;
    }
    #endregion
}
