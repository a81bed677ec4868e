/*
 * Code-behind for a WPF dialog for choosing a flow step. It closes with a true result either from
 * OK or from Reset, which first clears the selected step in the view model.
 */
using System.Windows;
using System.Windows.Controls;

using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels;
using Ixtevo.RiaFramework.RiaXamlView;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseXaml.Dialogs
{	/// <summary>
    /// Interaction logic for SelectFlowStepDialog.xaml
    /// </summary>
    public partial class SelectFlowStepDialog : Window
    {

        #region Constructor

        public SelectFlowStepDialog ()
        {
            InitializeComponent();
        }
        #endregion
        #region	Commands

        private void OnOk (object sender, RoutedEventArgs e )
        {	DialogResult = true;
        }

        private void ResetButton_Click (object sender, RoutedEventArgs e)
        {
            // If DataContext is not a SelectFlowStepDialogModel, the cast gives null and Reset
            // does nothing, so the window stays open.
            SelectFlowStepDialogModel viewModel = this.DataContext as SelectFlowStepDialogModel;
            if (viewModel != null)
            {
                viewModel.SelectedStep = null;
                // Reset closes with true like OK, so the caller gets a confirmed result whose
                // SelectedStep is null.
                DialogResult = true;
            }
        }
        #endregion
    }
}
