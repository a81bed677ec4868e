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

            Closing += Window_Closing;
        }

        /// <summary>
        /// Closing is refused only when the data context is a RelationGroupHistoryDialogModel whose
        /// revision command is working. Otherwise the dialog closes normally.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            var viewmodel = DataContext as RelationGroupHistoryDialogModel;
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
