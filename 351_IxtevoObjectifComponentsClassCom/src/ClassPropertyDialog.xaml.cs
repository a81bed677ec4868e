/*
 * Code-behind for a property dialog that blocks keys and closing while either save command is
 * working. When the name field loses focus, it also fills an empty declaration from the entered
 * name.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewModels;
using Ixtevo.RiaFramework.RiaXamlView;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassXaml.Dialogs
{
    public partial class ClassPropertyDialog
    {
        public ClassPropertyDialog()
        {
            InitializeComponent();
        }

        private void DockPanel_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Preview events tunnel downward, so marking the key handled here stops it from
            // reaching any control in the panel during a save.
            if (((ViewCommand)SaveAndNewButton.Command).IsWorking || ((ViewCommand)SaveButton.Command).IsWorking)
            {
                e.Handled = true;
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // When a button or its command is missing, the IsWorking check below would throw, so
            // closing just proceeds.
            if (SaveAndNewButton == null || SaveAndNewButton.Command == null ||
                SaveButton == null || SaveButton.Command == null)
            {
                return;
            }
            // Cancelling keeps the window open until both commands have finished.
            if (((ViewCommand)SaveAndNewButton.Command).IsWorking || ((ViewCommand)SaveButton.Command).IsWorking)
            {
                e.Cancel = true;
            }
        }

        private void TxtName_OnLostFocus(object sender, RoutedEventArgs e)
        {
            ClassPropertyDialogModel dataContext = this.DataContext as ClassPropertyDialogModel;
            if (dataContext == null || dataContext.Declaration == null)
                return;
            // This acts only when a name exists and the declaration text is still blank, so text
            // the user typed is kept; the result is "object " followed by the identifier built
            // from the name.
            if (string.IsNullOrWhiteSpace(dataContext.Declaration.SemanticName))
                return;
            if (!string.IsNullOrWhiteSpace(dataContext.Declaration.DeclarationAsString))
                return;

            // Any exception from building the identifier or assigning the text is swallowed,
            // leaving the declaration blank.
            try
            {
                string plainName = ElementName.Create(dataContext.Declaration.SemanticName).ToIdentifier().Value;
                dataContext.Declaration.DeclarationAsString = string.Format("{0} {1}", "object", plainName);
            }
            catch { }
        }
    }
}
