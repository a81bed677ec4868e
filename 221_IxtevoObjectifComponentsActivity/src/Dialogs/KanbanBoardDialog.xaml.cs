/*
 * Code-behind for a board window that, like the other save dialogs, swallows keys and blocks
 * closing while either save command is working. It also selects list items as they take keyboard
 * focus, reports Move for every drag over the handled elements, and keeps the WiP limit box to
 * digits.
 */
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ixtevo.RiaFramework.RiaXamlView;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Dialogs
{
    public partial class KanbanBoardDialog : Window
    {
        public KanbanBoardDialog()
        {
            InitializeComponent();
        }

        private void DockPanel_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (((ViewCommand)SaveAndNewButton.Command).IsWorking
            || ((ViewCommand)SaveButton.Command).IsWorking)
            {
                e.Handled = true;
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (SaveAndNewButton == null || SaveAndNewButton.Command == null || SaveButton == null || SaveButton.Command == null)
            {
                return;
            }

            if (((ViewCommand)SaveAndNewButton.Command).IsWorking
            || ((ViewCommand)SaveButton.Command).IsWorking)
            {
                e.Cancel = true;
            }
        }
        /// <summary>
        /// Selecting on focus makes tabbing to an item select it as well; the sender must be a
        /// ListBoxItem for the cast to succeed.
        /// </summary>
        protected void SelectCurrentItem(object sender, KeyboardFocusChangedEventArgs e)
        {
            ((ListBoxItem)sender).IsSelected = true;
        }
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

        /// <summary>
        /// Any input containing a non-digit is rejected: typing 7 passes, while a minus sign or a
        /// letter matches the pattern and is marked handled, so it never reaches the box.
        /// </summary>
        private void WiPLimit_OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var regex = new Regex("[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }
    }
}
