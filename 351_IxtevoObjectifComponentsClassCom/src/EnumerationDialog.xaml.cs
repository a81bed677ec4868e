/*
 * Code-behind for an enumeration dialog that blocks keys and closing during a save. When the name
 * field loses focus, it proposes an enum declaration from the entered name.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewModels;
using Ixtevo.RiaFramework.RiaXamlView;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassXaml.Dialogs
{
    public partial class EnumerationDialog
    {
        public EnumerationDialog()
        {
            InitializeComponent();
        }

        private void DockPanel_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Marking the preview key event handled keeps keystrokes away from the panel's
            // controls while either command works.
            if (((ViewCommand)SaveAndNewButton.Command).IsWorking || ((ViewCommand)SaveButton.Command).IsWorking)
            {
                e.Handled = true;
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // When a button or command is missing, closing proceeds; otherwise it is cancelled
            // while a save is running.
            if (SaveAndNewButton == null || SaveAndNewButton.Command == null ||
                SaveButton == null || SaveButton.Command == null)
            {
                return;
            }
            if (((ViewCommand)SaveAndNewButton.Command).IsWorking || ((ViewCommand)SaveButton.Command).IsWorking)
            {
                e.Cancel = true;
            }
        }

        private void TxtName_OnLostFocus(object sender, RoutedEventArgs e)
        {
            EnumerationDialogModel dataContext = this.DataContext as EnumerationDialogModel;
            if (dataContext == null || dataContext.Declaration == null)
                return;
            // This acts only with a non-blank name and blank declaration text, so typed
            // declarations are kept; the result is "enum " plus the identifier made from the name.
            if (string.IsNullOrWhiteSpace(dataContext.Declaration.SemanticName))
                return;
            if (!string.IsNullOrWhiteSpace(dataContext.Declaration.DeclarationAsString))
                return;

            // Failures while building the identifier are swallowed and leave the declaration
            // unchanged.
            try
            {
                string plainName = ElementName.Create(dataContext.Declaration.SemanticName).ToIdentifier().Value;
                dataContext.Declaration.DeclarationAsString = "enum " + plainName;
            }
            catch { }
        }
    }
}
