/*
 * Keeps the dialog from closing and swallows key presses while the save button's command is still
 * running. Both handlers read the command's IsWorking flag.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityXaml.Dialogs
{
    public partial class ActivityDialog
    {
        public ActivityDialog()
        {
            InitializeComponent();
        }

        private void Window_Closing( object sender, CancelEventArgs e )
        {
            // A missing button or command gives null and lets the close go ahead. A command of
            // another type makes the cast throw.
            var viewCommand = (Ixtevo.RiaFramework.RiaXamlView.ViewCommand)SaveButton?.Command;
            if( viewCommand != null && viewCommand.IsWorking )
                e.Cancel = true;
        }

        private void DockPanel_PreviewKeyDown( object sender, KeyEventArgs e )
        {
            // PreviewKeyDown tunnels down before child controls see the key, so marking it handled
            // keeps keystrokes from the inputs during a save.
            var viewCommand = (Ixtevo.RiaFramework.RiaXamlView.ViewCommand)SaveButton.Command;
            if( viewCommand != null && viewCommand.IsWorking )
                e.Handled = true;
        }
    }
}
