/*
 * A pattern history window that refuses to close while its PatternHistoryDialogModel reports a
 * running revision command.
 */
using Ixtevo.Objectif.Components.PatternComponent.PatternViewModels;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternXaml.Dialogs
{
    public partial class PatternHistoryDialog : System.Windows.Window
    {
        public PatternHistoryDialog()
        {
            this.InitializeComponent();
            // The Closing handler is attached after InitializeComponent.
            this.Closing += new CancelEventHandler(this.Window_Closing);
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // With any other DataContext, or none, the window closes normally.
            if (!(DataContext is PatternHistoryDialogModel dataContext) || !dataContext.IsRevisionCommandWorking)
                return;
            e.Cancel = true;
        }
    }
}
