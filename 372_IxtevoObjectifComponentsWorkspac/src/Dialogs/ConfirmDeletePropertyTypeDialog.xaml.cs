using System.Windows;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for ConfirmDeletePropertyTypeDialog.xaml
    /// </summary>
    public partial class ConfirmDeletePropertyTypeDialog
    {
        public ConfirmDeletePropertyTypeDialog()
        {
            InitializeComponent();
        }

        #region Methods

        /// <summary>
        /// Handles OK button clicks
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnOK(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        /// <summary>
        /// Handles Reset button clicks
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnReset(object sender, RoutedEventArgs e)
        {
            // Reset only sets a flag on the view model and leaves the dialog open; the caller
            // reads it after OK closes the dialog.
            if (DataContext is ConfirmDeletePropertyTypeDialogModel vm)
                vm.ResetPropertyTypes = true;
        }

        #endregion

    }
}
