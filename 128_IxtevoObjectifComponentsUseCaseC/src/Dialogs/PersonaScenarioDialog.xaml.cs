/*
 * Code-behind for a WPF dialog that locks itself while either of its two save commands is running:
 * the key handler swallows key presses and the closing handler cancels closing. Both handlers run
 * the same button check.
 */
using System.Windows;
using System.Windows.Input;
using Ixtevo.RiaFramework.RiaXamlView;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseXaml.Dialogs
{	/// <summary>
    /// Interaction logic for PersonaScenarioDialog
    /// </summary>
    public partial class PersonaScenarioDialog : Window
    {

        #region Constructor

        public PersonaScenarioDialog ()
        {
            InitializeComponent();
        }
        #endregion
        #region	Commands

        private void DockPanel_PreviewKeyDown (object sender, KeyEventArgs e)
        {
            // If either button or its bound command is missing, the key press is left unhandled.
            if (SaveAndNewButton == null || SaveAndNewButton.Command == null || SaveButton == null || SaveButton.Command == null)
            {   return;
            }

            // Both commands are cast directly to ViewCommand, so another command type bound here
            // would throw.
            if (((ViewCommand) SaveAndNewButton.Command).IsWorking ||
                ((ViewCommand) SaveButton.Command).IsWorking)
            {	e.Handled = true;
            }
        }

        private void Window_Closing (object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Same guard as the key handler: with a missing button or command, closing proceeds.
            if (SaveAndNewButton == null || SaveAndNewButton.Command == null || SaveButton == null || SaveButton.Command == null)
            {   return;
            }

            if (((ViewCommand) SaveAndNewButton.Command).IsWorking ||
                ((ViewCommand) SaveButton.Command).IsWorking)
            {	e.Cancel = true;
            }
        }
        #endregion
    }
}
