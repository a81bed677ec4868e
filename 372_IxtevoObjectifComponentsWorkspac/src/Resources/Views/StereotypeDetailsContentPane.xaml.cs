/*
 * Code-behind for the stereotype detail pane. It handles picking the stereotype icon and inserting
 * a text-snippet placeholder into the TextSnippetContent textbox. The focus handlers store the
 * textbox's caret, selection length and data context in three fields. Insertion later uses these
 * values, once the selection dialog has been shown. The stored position counts only while the data
 * context is unchanged, so switching to another snippet's textbox resets it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.RiaFramework.RiaViewModel;
using Services = Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Services;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceXaml.Resources.Views
{
    public partial class StereotypeDetailsContentPane : DialogContentControl
    {
        public static readonly RoutedCommand InsertTextSnippet = new RoutedCommand();

        /// <summary>
        /// The caret start and selection length last seen in the snippet textbox, valid only for
        /// the data context stored in the next field.
        /// </summary>
        private int _lastActiveTextboxSelectionStart;
        private int _lastActiveTextboxSelectionLength;
        private object _lastActiveTextboxDataContext;

        public StereotypeDetailsContentPane()
        {
            InitializeComponent();
        }

        private void StereoTypeIconClick(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDialog
            {
                InitialDirectory = ApplicationService.GetComamndIconsPath(),
                RestoreDirectory = true,
                Filter = @"Image Files | *.jpg; *.jpeg; *.png; *.gif"
            };

            if(dialog.ShowDialog() != true) return;

            // The DataContext is checked only after the dialog, so a chosen file is dropped if the
            // pane is not bound to a StereoTypeDetailViewModel.
            if (!(DataContext is StereoTypeDetailViewModel stereotypeDetailViewModel)) return;
            var imageBytes = ImageService.ReadAndResizeImage(dialog.FileName, 100, 100);
            if (imageBytes != null)
            {
                stereotypeDetailViewModel.Icon = imageBytes;
            }
        }

        private void InsertTextSnippet_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!(sender is StereotypeDetailsContentPane customContentControl)) return;

            // Looks up the textbox by name in the visual tree and does nothing if it is not found.
            var textBox = customContentControl.FindVisualChildByName<TextBox>("TextSnippetContent");
            if(textBox == null) return;
            if (!(customContentControl.DataContext is StereoTypeDetailViewModel tipDetailViewModel)) return;

            var selectTextSnippetDialogModel = Services.TextSnippetService.QuerySelectTextSnippetDialog(tipDetailViewModel.EntityId, tipDetailViewModel.ContextEntityId, tipDetailViewModel.AllAvailableTextSnippets);

            // Inserts only when the dialog is confirmed and a snippet was selected. The inserted
            // text is the placeholder built from the snippet's name.
            if (ViewModelService.ViewService.ShowDialog(selectTextSnippetDialogModel) && selectTextSnippetDialogModel.SelectedTextSnippet != null)
            {
                InsertPlaceholderInCurrentTextSnippetContent(textBox, Services.TextSnippetService.GetTextSnippetPlaceholder(selectTextSnippetDialogModel.SelectedTextSnippet.Name));
            }
        }

        private void InsertPlaceholderInCurrentTextSnippetContent(TextBox textBox, string textToInsert)
        {
            try
            {
                // Falls back to appending at the end when the text is empty, the data context
                // changed, or the remembered range reaches the end. For example, with length 10,
                // start 8 and length 2, 8+2 >= 10, so the placeholder is appended at 10 rather
                // than replacing the selection.
                if (string.IsNullOrEmpty(textBox.Text) || (_lastActiveTextboxDataContext != textBox.DataContext) ||
                    (_lastActiveTextboxSelectionStart + _lastActiveTextboxSelectionLength) >= textBox.Text.Length)
                {
                    _lastActiveTextboxSelectionStart = textBox.Text.Length;
                    _lastActiveTextboxSelectionLength = 0;
                }

                // With no selection the placeholder is inserted at the caret, and the stored caret
                // moves just past it.
                if (_lastActiveTextboxSelectionLength == 0)
                {
                    textBox.Text = textBox.Text.Insert(_lastActiveTextboxSelectionStart, textToInsert);
                    _lastActiveTextboxSelectionStart += textToInsert.Length;
                }
                else
                {
                    // Replaces the selected range. For example, with "Hello world", start 0,
                    // length 5 and text "X", the result is "X world" and the caret is at 1.
                    var firstSubString = textBox.Text.Substring(0, _lastActiveTextboxSelectionStart);
                    var secondSubString = textBox.Text.Substring(_lastActiveTextboxSelectionStart + _lastActiveTextboxSelectionLength);
                    textBox.Text = firstSubString + textToInsert + secondSubString;
                    _lastActiveTextboxSelectionStart += textToInsert.Length;
                    _lastActiveTextboxSelectionLength = 0;
                }

                // Recording the context lets a repeated insertion continue right after the
                // previous placeholder. The textbox is then focused with its caret placed there.
                _lastActiveTextboxDataContext = textBox.DataContext;
                textBox.Focus();
                textBox.SelectionStart = _lastActiveTextboxSelectionStart;
            }
            catch(System.Exception)
            {
            }
        }

        /// <summary>
        /// Records the caret and selection as focus leaves, so a later insertion uses the position
        /// the user last had.
        /// </summary>
        private void TextSnippetContent_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!(sender is TextBox textBox)) return;
            _lastActiveTextboxDataContext = textBox.DataContext;
            _lastActiveTextboxSelectionStart = textBox.SelectionStart;
            _lastActiveTextboxSelectionLength = textBox.SelectionLength;
        }

        private void TextSnippetContent_GotFocus(object sender, RoutedEventArgs e)
        {
            // A textbox with the same data context keeps the stored values; only a new context
            // takes its current selection.
            if (!(sender is TextBox textBox) || _lastActiveTextboxDataContext == textBox.DataContext) return;

            _lastActiveTextboxDataContext = textBox.DataContext;
            _lastActiveTextboxSelectionStart = textBox.SelectionStart;
            _lastActiveTextboxSelectionLength = textBox.SelectionLength;
        }
    }
}
