using System.Windows;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiXaml.Dialogs
{
    /// <summary>
    /// Maps the source's artifact kinds to stereotypes and their properties to property types; OK takes the mapping.
    /// </summary>
    public partial class RestApiPropertyMappingDialog : Window
    {
        public RestApiPropertyMappingDialog()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
