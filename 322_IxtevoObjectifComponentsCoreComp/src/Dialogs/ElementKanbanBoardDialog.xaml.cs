/*
 * Code-behind for a Kanban board dialog that blocks input while a save is running and limits the
 * work-in-progress box to digits. Key presses and window closing are both checked against the
 * IsWorking flag of the commands bound to the two save buttons, so neither can interrupt a running
 * save. Drag events over the board's targets are marked as handled move operations.
 * SelectCurrentItem selects a list item as soon as it gets keyboard focus.
 */
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;

using Ixtevo.RiaFramework.RiaXamlView;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Dialogs
{
    /// <summary>
    ///     Interaction logic for ElementKanbanBoardDialog.xaml
    /// </summary>
    public partial class ElementKanbanBoardDialog : Window
    {
        public ElementKanbanBoardDialog()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Marking the preview event handled stops the key from reaching any control inside the
        /// panel while either save command reports it is working.
        /// </summary>
        private void DockPanel_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (((ViewCommand)this.SaveAndNewButton.Command).IsWorking || ((ViewCommand)this.SaveButton.Command).IsWorking)
            {
                e.Handled = true;
            }
        }
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Closing can be raised before the buttons or their commands are bound, so the check
            // is skipped rather than casting a missing command.
            if (this.SaveAndNewButton == null || this.SaveAndNewButton.Command == null
                || this.SaveButton == null || this.SaveButton.Command == null)
                return;
            if (((ViewCommand)this.SaveAndNewButton.Command).IsWorking || ((ViewCommand)this.SaveButton.Command).IsWorking)
            {
                // Cancelling keeps the window open until both save commands have finished.
                e.Cancel = true;
            }
        }
        protected void SelectCurrentItem(object sender, KeyboardFocusChangedEventArgs e)
        {
            ((ListBoxItem)sender).IsSelected = true;
        }

        #region methods

        /// <summary>
        /// Each of the three drag handlers reports a move effect and marks the event handled, so
        /// drag feedback stays a move over these elements.
        /// </summary>
        private void UIElement_OnDragEnter(object sender, DragEventArgs e)
        {
            e.Effects = DragDropEffects.Move;
            e.Handled = true;
        }

        private void UIElement_OnDragLeave(object sender, DragEventArgs e)
        {
            e.Effects = DragDropEffects.Move;
            e.Handled = true;
        }

        private void UIElement_OnDragOver(object sender, DragEventArgs e)
        {
            e.Effects = DragDropEffects.Move;
            e.Handled = true;
        }

        private void WiPLimit_OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // The pattern matches any run of non-digit characters: typing "7" is let through,
            // while "x" or "-" matches and the character is rejected.
            var regex = new Regex("[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }

        #endregion
    }
}
