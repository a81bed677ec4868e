/*
 * Base control whose derived panes call FirePaneClosed to tell subscribers, passing themselves,
 * that they have closed.
 */
namespace Ixtevo.Objectif.Components.WordComponent.WordXaml.Resources.Controls;


public class Pane : System.Windows.Controls.UserControl
{
    public delegate void PaneClosedHandler(Pane pane);

    public event PaneClosedHandler? PaneClosed;

    protected void FirePaneClosed()
    {
        if (PaneClosed != null)
            PaneClosed(this);
    }
}
