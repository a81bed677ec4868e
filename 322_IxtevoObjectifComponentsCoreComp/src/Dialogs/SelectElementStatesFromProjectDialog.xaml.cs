/*
 * Code-behind for a dialog that selects element states from a project. OK always closes the dialog
 * with a true result, with no check on what was selected.
 */
using System.Windows;

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Dialogs
{
    /// <summary>
    ///     Interaction logic for SelectElementStatesFromProjectDialog.xaml
    /// </summary>
    public partial class SelectElementStatesFromProjectDialog : Window
    {
        #region constructors

        public SelectElementStatesFromProjectDialog()
        {
            this.InitializeComponent();
        }

        #endregion constructors

        #region methods

        private void OnOk(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        #endregion methods
    }
}
