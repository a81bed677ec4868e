/*
 * Lets the user pick a text snippet. OK closes the dialog with a true result. Double-clicking a
 * list entry stores that entry as the dialog model's SelectedTextSnippet and then closes the
 * dialog the same way, so the caller reads the choice from the model after the dialog returns.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceXaml.Dialogs
{
    /// <summary>
    /// View logic for the SelectTextSnippetDialog.
    /// </summary>
    public partial class SelectTextSnippetDialog : Window
    {
        /// <summary>
        ///Creates a new instance of the SelectTextSnippetDialog class.
        /// </summary>
        public SelectTextSnippetDialog()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        /// <summary>
        /// A double-click selects only when the list is bound to the dialog model and the clicked
        /// element's DataContext is a TextSnippetViewModel. Clicks on areas without such a data
        /// context return without closing.
        /// </summary>
        private void ListView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var listView = sender as ListView;
            var originalSource = e.OriginalSource as FrameworkElement;
            if (listView == null || originalSource == null)
            {
                return;
            }

            var dialogModel = listView.DataContext as SelectTextSnippetDialogModel;
            var textSnippetViewModel = originalSource.DataContext as TextSnippetViewModel;
            if (dialogModel == null || textSnippetViewModel == null)
            {
                return;
            }

            dialogModel.SelectedTextSnippet = textSnippetViewModel;

            DialogResult = true;
        }
    }
}
