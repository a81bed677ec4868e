using System.Windows;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiXaml.Dialogs
{
    /// <summary>
    /// Imports or exports a REST API configuration's items, as the dialog model says, with its options and status.
    /// </summary>
    public partial class RestApiImportExportDialog : Window
    {
        public RestApiImportExportDialog()
        {
            InitializeComponent();
        }
    }
}
