/*
 * Holds the view selection that the choose-views wizard page edits, and adds that page to a
 * wizard. AddWizardPages gives a new ChooseViewsPage this object as its data, and the page passes
 * the same ViewSelectionList instance to its list box, so check changes land directly in this
 * object. CopyValuesTo and the copy constructor move views and selection flags between data
 * objects.
 */
namespace Cad.CyCore.Views
{
  public class ChooseViewsData : Cad.CyGUI.Base.CyDialogData, Cad.CyGUI.Base.ICyWizardPageProvider
  {
    #region Constructors

    public ChooseViewsData()
    {
      viewSelection =  new ViewSelectionList();
    }

    public ChooseViewsData(ViewSelectionList viewSelection)
    {
      this.viewSelection = viewSelection;
    }

    public ChooseViewsData(ChooseViewsData source)
      : base((Cad.CyGUI.Base.CyDialogData)source)
    {
      // A new list filled from the source, so changing the clone's selection leaves the source's
      // flags alone; both still refer to the same IView objects.
      viewSelection = new ViewSelectionList(source.viewSelection);
    }

    #endregion


    #region Public properties

    public CyCore.Views.ViewSelectionList ViewSelection
    {
      get 
      {
        return viewSelection;
      }
    }

    #endregion

    #region Cad.CyGUI.Base.CyDialogData overrides

    public override void CopyValuesTo(Cad.CyGUI.Base.CyDialogData destination)
    {
      if (destination == null)
        throw new Cad.CyUtil.BaseArgumentNullException("destination");

      if (destination == this)
        return;

      ChooseViewsData destinationData = destination as ChooseViewsData;

      if (!(destination is ChooseViewsData))
        throw new Cad.CyUtil.BaseArgumentException("Parameter has not type 'ChooseViewsData'.", "destination");

      // Refills the destination's existing list instead of swapping it, since the field is
      // readonly and a page's list box may hold that list.
      destinationData.viewSelection.CopyValuesFrom(viewSelection);
    }

    #endregion

    #region Cad.CyGUI.Base.ICyWizardPageProvider interface implementation

    public bool AddWizardPages(Cad.CyGUI.Base.CyWizardPageArgs args)
    {
      // A null argument adds no page and returns false instead of throwing.
      if (args == null)
        return false;

      ChooseViewsPage wizPage = new ChooseViewsPage();
      wizPage.SetDataReference(this);
      args.WizardDialog.AddWizardPage(wizPage);

      return true;
    }

    #endregion

    public override object Clone()
    {
      return new ChooseViewsData(this);
    }

    private readonly ViewSelectionList viewSelection;
  }
}
