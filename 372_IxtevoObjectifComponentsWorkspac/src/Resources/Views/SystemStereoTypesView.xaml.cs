using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceXaml.Resources.Views
{
    /// <summary>
    /// View logic for the SystemStereoTypesView, the browser pane of the SystemStereoTypesViewModel.
    /// </summary>
    public partial class SystemStereoTypesView : UserControl
    {
        public SystemStereoTypesView()
        {
            InitializeComponent();
        }
    }
}
