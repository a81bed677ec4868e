/*
 * Code-behind for a history dialog that refuses to close while its view model reports that a
 * revision command is working.
 */
using System.ComponentModel;
using System.Windows;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportXaml.Dialogs
{
    /// <summary>
    /// Interaktionslogik für ReqIfExchangeHistoryDialog.xaml
    /// </summary>
    public partial class ReqIfExchangeHistoryDialog : Window
    {
        public ReqIfExchangeHistoryDialog()
        {
            InitializeComponent();

            // Hooking Closing here makes Window_Closing run on every close attempt.
            Closing += Window_Closing;
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // A null DataContext, or one of another type, yields null here, and closing goes
            // ahead.
            var viewmodel = DataContext as ReqIfExchangeHistoryDialogModel;
            if (viewmodel != null)
            {
                if (viewmodel.IsRevisionCommandWorking)
                {
                    e.Cancel = true;
                }
            }
        }
    }
}
