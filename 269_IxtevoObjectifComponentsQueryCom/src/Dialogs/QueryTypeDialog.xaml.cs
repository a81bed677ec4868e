using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.RiaFramework.RiaXamlView;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for QueryTypeDialog.xaml
    /// </summary>
    public partial class QueryTypeDialog : Window
    {
        public QueryTypeDialog()
        {
            InitializeComponent();
        }

        private void DockPanel_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Runs in the preview phase so a key press is swallowed before any button sees it
            // while either save command is still working.
            if (((ViewCommand)SaveAndNewButton.Command).IsWorking || ((ViewCommand)SaveButton.Command).IsWorking)
            {
                // We got a problem here: when hitting return on a dialog button, .NET will generate a second "Click" event
                // on the button that is the default button on the dialog. In this case this is the "Cancel" button which
                // would close the dialog. This behavior does not happen when the occurrence of the "Click" Event is faster
                // than the return or is only processed by e.g. setting a break point.
                // This Work is the only solution I've found that does not rely on a timing.
                e.Handled = true;
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The closing event can arrive before the buttons or their commands exist, so closing
            // is then allowed without a check.
            if (SaveAndNewButton == null || SaveAndNewButton.Command == null)
            {
                return;
            }

            if (SaveButton == null || SaveButton.Command == null)
            {
                return;
            }

            // Both commands are checked because either button can start a save, and closing stays
            // blocked until both report they are idle.
            if (((ViewCommand)SaveAndNewButton.Command).IsWorking || ((ViewCommand)SaveButton.Command).IsWorking)
            {
                // Do not let the dialog being closed as long as we are waiting for the "Save" command to return.
                e.Cancel = true;
            }
        }
    }
}
