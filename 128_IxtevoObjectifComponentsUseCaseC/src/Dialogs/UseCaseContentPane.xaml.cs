/*
 * Code-behind for a content pane that only initializes its XAML-defined components.
 */
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseXaml.Dialogs
{
    public partial class UseCaseContentPane
    {
        public UseCaseContentPane() { InitializeComponent(); }
    }
}
