using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceXaml.Resources.Views
{
    /// <summary>
    /// View logic for the OrganizationStereoTypesView, the browser pane of the OrganizationStereoTypesViewModel.
    /// </summary>
    public partial class OrganizationStereoTypesView : UserControl
    {
        public OrganizationStereoTypesView()
        {
            InitializeComponent();
        }
    }
}
