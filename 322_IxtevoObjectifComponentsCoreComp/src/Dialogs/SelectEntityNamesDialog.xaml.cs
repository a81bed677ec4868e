/*
 * Code-behind for a dialog that selects entity names. OK sets a true result and closes the dialog
 * without checking anything.
 */
using System.Windows;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for SelectEntityNamesDialog.xaml
    /// </summary>
    public partial class SelectEntityNamesDialog : Window
    {
        #region constructors
        public SelectEntityNamesDialog()
        {
            InitializeComponent();
        }
        #endregion

        #region methods
        private void OnOk(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
        #endregion
    }
}
