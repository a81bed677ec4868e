/*
 * Budget dialog whose OK handler closes it with a positive result. On load it clears the view
 * model's dirty flag, so the state at opening counts as unchanged. The closing handler is empty,
 * so closing is never cancelled.
 */
using System.Windows;
using System.Windows.Controls;

// additional namespaces
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for ValueStreamBudgetDialog.xaml
    /// </summary>
    public partial class ValueStreamBudgetDialog : Window
    {
        public ValueStreamBudgetDialog()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Empty: closing always goes ahead.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        /// <summary>
        /// The direct cast expects the data context to be a ValueStreamBudgetDialogViewModel by the
        /// time the window loads.
        /// </summary>
        private void OnLoad(object sender, RoutedEventArgs e)
        {
            ((ValueStreamBudgetDialogViewModel)this.DataContext).IsDirty = false;
        }
    }
}
