using System.Windows;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiXaml.Dialogs
{
    /// <summary>
    /// Synchronizes the selected Azure DevOps configurations: import and export with their options and status.
    /// </summary>
    public partial class AzureRestApiSynchronizationDialog : Window
    {
        public AzureRestApiSynchronizationDialog()
        {
            InitializeComponent();
        }
    }
}
