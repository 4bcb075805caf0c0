/*
 * Declares four event delegates; the two view delegates take only their event args and no sender.
 */
namespace Cad.CyCore
{
    public delegate void ReroutePropertiesDialogEventHandler(object sender, ReroutePropertiesDialogEventArgs e);

    public delegate void SelectObjectEventHandler(object sender, SelectObjectEventArgs e);

    public delegate void ViewCancelEventHandler(ViewCancelEventArgs e);

    public delegate void ViewEventHandler(ViewEventArgs e);
}
