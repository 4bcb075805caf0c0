
/*
 * Wraps an IView as a list or combo box item: the box shows the view's ViewName, taken from
 * ToString, and View gives back the wrapped view.
 */
namespace Cad.CyCore.Views
{
    /// <summary>
    /// Hilfsklasse fuer die Listbox/Combobox der Ansichten
    /// </summary>
    public class ComboViewItem
    {
        public IView View { get; }
        private readonly bool _fullName;

        public ComboViewItem(IView view, bool fullName)
        {
            _fullName = fullName;
            View = view;
        }

        public override string ToString()
        {
            return View.ViewName;
        }
    }
}
