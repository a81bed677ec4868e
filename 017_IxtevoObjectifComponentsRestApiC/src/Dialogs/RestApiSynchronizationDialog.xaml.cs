using System.Windows;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiXaml.Dialogs
{
    /// <summary>
    /// Synchronizes the selected REST API configurations: import and export with their options and status.
    /// </summary>
    public partial class RestApiSynchronizationDialog : Window
    {
        public RestApiSynchronizationDialog()
        {
            InitializeComponent();
        }
    }
}
