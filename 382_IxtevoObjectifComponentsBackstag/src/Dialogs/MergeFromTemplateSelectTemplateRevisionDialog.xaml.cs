/*
 * Dialog for choosing a template revision to merge, with every decision delegated to
 * MergeFromTemplateDialogModel. Closing is cancelled while the model reports a merge in progress.
 * OK closes the dialog only when the model validates the selection and otherwise shows the model's
 * error message. Each selection change forces the model to re-check validity.
 */
using System;
using System.Windows;
using System.Windows.Controls;

// additional namespaces
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for MergeFromTemplateSelectTemplateRevisionDialog.xaml
    /// </summary>
    public partial class MergeFromTemplateSelectTemplateRevisionDialog : Window
    {
        public MergeFromTemplateSelectTemplateRevisionDialog()
        {
            this.InitializeComponent();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // A missing data context, or one of another type, lets the window close.
            if (this.DataContext is MergeFromTemplateDialogModel && ((MergeFromTemplateDialogModel)this.DataContext).IsMergeInProgress)
            {
                e.Cancel = true;
            }
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            var model = this.DataContext as MergeFromTemplateDialogModel;
            if (model == null)
            {
                return;
            }

            // A valid selection closes with a true result; an invalid one keeps the dialog open
            // after the message box.
            if (model.ValidateSelection())
            {
                this.DialogResult = true;
                return;
            }
            else
            {
                MessageBox.Show(model.InvalidSelectionErrorMessage);
            }
        }

        private void OnSelectedItemChanged(object sender, EventArgs e)
        {
            var model = this.DataContext as MergeFromTemplateDialogModel;
            if (model == null)
            {
                return;
            }

            // Revalidates after every selection change, so the model's validity state follows the
            // current selection.
            model.ForceValidityCheck();
        }
    }
}
