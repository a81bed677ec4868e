/*
 * Code-behind for a WPF dialog that loads its XAML content in the constructor, and whose OK
 * handler closes the dialog with a true result.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for ConfigureFormulaPropertyTypeDialog.xaml
    /// </summary>
    public partial class ConfigureFormulaPropertyTypeDialog
    {
        public ConfigureFormulaPropertyTypeDialog()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            // When the window was opened with ShowDialog, setting DialogResult closes it and makes
            // ShowDialog return true.
            this.DialogResult = true;
        }
    }
}
