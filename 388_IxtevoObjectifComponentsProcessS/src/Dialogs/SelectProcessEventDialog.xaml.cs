/*
 * The code-behind for a dialog that picks a ProcessEventViewModel from EventsListBox. Every
 * selection change is copied into SelectedEvent on the SelectProcessEventDialogModel held in
 * DataContext. Double-clicking an item also closes the dialog with a true result, but only when
 * the model reports IsValid, and the OK button closes it with true.
 */
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for SelectProcessEventDialog.xaml
    /// </summary>
    public partial class SelectProcessEventDialog : Window
    {
        public SelectProcessEventDialog()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void ListBoxMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var listBox = sender as ListBox;
            if (listBox == null)
                return;

            // A double-click with nothing selected is ignored, so the dialog stays open.
            if (listBox.SelectedItem == null)
                return;

            // The selection is read from EventsListBox, not from sender, and is stored before
            // IsValid is checked, so validity is judged on the item just double-clicked.
            DialogModel.SelectedEvent = (ProcessEventViewModel)EventsListBox.SelectedItem;
            if (DialogModel.IsValid)
                DialogResult = true;
        }

        /// <summary>
        /// DataContext must hold a SelectProcessEventDialogModel when the handlers run, because the
        /// cast is not checked.
        /// </summary>
        private SelectProcessEventDialogModel DialogModel => (SelectProcessEventDialogModel)DataContext;

        private void ListBoxSelectionChanged(object sender, SelectionChangedEventArgs selectionChangedEventArgs)
        {
            // Clearing the list selection sets SelectedEvent to null.
            DialogModel.SelectedEvent = (ProcessEventViewModel)EventsListBox.SelectedItem;
        }
    }
}
