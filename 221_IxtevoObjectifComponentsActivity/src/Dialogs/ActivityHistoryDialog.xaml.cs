/*
 * Code-behind for the activity history window: it cancels closing while the bound
 * ActivityHistoryDialogModel reports a revision command in progress. The Closing handler is
 * attached in the constructor.
 */
using System.Windows;

using System.Windows.Controls;


using System.Windows.Media.Animation;


using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;


namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Dialogs
{
    /// <summary>

    /// Interaction logic for ActivityHistoryDialog.xaml

    /// </summary>

    public partial class ActivityHistoryDialog : Window

    {

        public ActivityHistoryDialog()

        {

            InitializeComponent();


            this.Closing += this.Window_Closing;

        }


        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)

        {

            var dataContext = this.DataContext as ActivityHistoryDialogModel;


            // A data context of another type, or none, never blocks closing.
            if (dataContext != null && dataContext.IsRevisionCommandWorking)

            {

                e.Cancel = true;

            }

        }

    }

}
