/*
 * Code-behind for a pattern settings window whose Save and Save-and-New buttons run ViewCommand
 * commands. While either command is working, key presses in the grid are swallowed and closing is
 * cancelled. On close, the PatternSettingDialogModel is removed from ViewModelFactory. Other
 * handlers scroll a tooltip with the mouse wheel and step through ListView rows with Tab and
 * Shift+Tab.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaXamlView;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternXaml.Dialogs
{
    public partial class PatternSettingDialog : System.Windows.Window
    {
        public PatternSettingDialog()
        {
            this.InitializeComponent();
        }

        private void Grid_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Both casts assume the buttons' commands are ViewCommand; any other command type
            // throws here.
            if (((ViewCommand)SaveAndNewButton.Command).IsWorking || ((ViewCommand)SaveButton.Command).IsWorking)
                e.Handled = true;
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Closing can run before the named buttons or their commands exist. In that case the
            // method returns early and also skips removing the model.
            if (SaveAndNewButton == null || SaveAndNewButton.Command == null || SaveButton == null || SaveButton.Command == null)
                return;
            if (((ViewCommand)SaveAndNewButton.Command).IsWorking || ((ViewCommand)SaveButton.Command).IsWorking)
                e.Cancel = true;
            if (!(DataContext is PatternSettingDialogModel dataContext))
                return;
            ViewModelFactory.RemoveViewModelInstanceFromFactory(dataContext, true);
        }

        private void InfoIcon_MouseWheel(
          object sender,
          System.Windows.Input.MouseWheelEventArgs e)
        {
            FrameworkElement frameworkElement = sender as FrameworkElement;
            if (frameworkElement == null || frameworkElement.ToolTip == null)
                return;
            // A positive Delta lowers the offset. For example, Delta 120 at offset 200 asks for
            // offset 80.
            if (UiHelper.FindVisualChild<ScrollViewer>(frameworkElement.ToolTip as DependencyObject) is ScrollViewer visualChild)
                visualChild.ScrollToVerticalOffset(visualChild.VerticalOffset - e.Delta);
            // The event is marked handled even without a ScrollViewer, so the wheel never reaches
            // the parents.
            e.Handled = true;
        }

        private void ListViewItem_Selected(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!(sender is ListViewItem listViewItem))
                return;
            // Selecting a row moves keyboard focus into a TextBox found inside that row.
            if (UiHelper.FindChild<TextBox>(listViewItem) is TextBox child)
                child.Focus();
        }

        private void ListViewItem_KeyDown(
          object sender,
          System.Windows.Input.KeyEventArgs e)
        {
            // The handler does nothing unless the row sits in a ListView that has a selected row.
            if (!(sender is ListViewItem listViewItem) || !(UiHelper.TryFindParent<ListView>(listViewItem) is ListView listView) || listView.SelectedIndex < 0)
                return;
            if (e.Key == Key.Tab)
            {
                // Modifiers must equal Shift alone, so Ctrl+Shift+Tab counts as a forward Tab.
                if (System.Windows.Input.Keyboard.Modifiers == ModifierKeys.Shift)
                {
                    if (listView.SelectedIndex > 0)
                        --listView.SelectedIndex;
                }
                else if (listView.SelectedIndex < listView.Items.Count - 1)
                    ++listView.SelectedIndex;
                // Tab is handled even at the first or last row, so focus stays in the list. With
                // three rows and index 2, Tab leaves the index at 2.
                e.Handled = true;
            }
        }
    }
}
