/*
 * Dialog data holding an editable dictionary of viewpoint names paired with their object values.
 * It copies that dictionary on clone and on copy, so dialog edits work on a separate dictionary
 * object, and it supplies the page that edits it.
 */
using Cad.CyCore.Collections;
using Cad.CyCore.Settings;
using Cad.CyGUI.Base;
using Cad.CyUtil;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Graphics3D;

public class ViewPointsData : CyDialogData, ICyDialogPageProvider
{
    // Fields...

    private StringObjectDictionary _viewPoints = new StringObjectDictionary();

    #region Lifecycle...

    public ViewPointsData()
    {
    }

    public ViewPointsData(ViewPointsData source)
        : base(source)
    {
        if (source == null)
            throw new BaseArgumentNullException("source");

        // The copy gets its own dictionary object through Clone instead of sharing the source's.
        this._viewPoints = (StringObjectDictionary)source._viewPoints.Clone();
    }
    
    public override object Clone()
    {
        return new ViewPointsData(this);
    }

    public override void CopyValuesTo(CyDialogData destination)
    {
        if (destination == null)
            throw new BaseArgumentNullException("destination");

        // Copying onto itself does nothing, and a destination of any other CyDialogData type is
        // left unchanged.
        if (destination == this)
            return;

        ViewPointsData viewPointsData = destination as ViewPointsData;

        if (viewPointsData != null)
        {
            viewPointsData._viewPoints = _viewPoints.Clone() as StringObjectDictionary;
        }
    }

    public bool AddDialogPages(CyDialogPageArgs args)
    {
        if (args == null)
            return false;

        ViewPointsDataPage page = new ViewPointsDataPage();

        // The page is bound to this instance and added under the parent node when one is given,
        // otherwise at the top level of the page container.
        page.SetDataReference(this);
        page.ListImage = ResourceHelper.LoadBitmap("imgViewPoints32");
        page.TreeImage = ResourceHelper.LoadBitmap("imgViewPoints16");

        if (args.ParentPageNode != null)
            args.ParentPageNode.PageNodes.Add(page);
        else
            args.PageContainer.PageNodes.Add(page);

        return true;
    }
    #endregion

    #region Properties...

    public StringObjectDictionary ViewPoints
    {
        get { return this._viewPoints; }
        set { this._viewPoints = value; }
    }
    #endregion
}
