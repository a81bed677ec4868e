/*
 * Keeps the document template dialog from taking key presses or closing while its save or
 * save-and-new command is still working.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Ixtevo.RiaFramework.RiaXamlView;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for DocumentTemplateDialog.xaml
    /// </summary>
    public partial class DocumentTemplateDialog
    {
        public DocumentTemplateDialog()
        {
            InitializeComponent();
        }

        private void DockPanel_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Both handlers skip their check until each button and its command exist, letting
            // input and closing pass through unchanged.
            if (SaveAndNewButton == null || SaveAndNewButton.Command == null ||
                SaveButton == null || SaveButton.Command == null)
            {
                return;
            }

            if (((ViewCommand)SaveAndNewButton.Command).IsWorking ||
                ((ViewCommand)SaveButton.Command).IsWorking)
            {
                e.Handled = true;
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (SaveAndNewButton == null || SaveAndNewButton.Command == null ||
                SaveButton == null || SaveButton.Command == null)
            {
                return;
            }

            // The commands are cast to ViewCommand to read IsWorking; either one working cancels
            // closing, so the window stays open until both finish.
            if (((ViewCommand)SaveAndNewButton.Command).IsWorking ||
                ((ViewCommand)SaveButton.Command).IsWorking)
            {
                e.Cancel = true;
            }
        }
    }
}
