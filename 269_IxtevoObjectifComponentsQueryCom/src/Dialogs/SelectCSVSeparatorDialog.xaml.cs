/*
 * Code-behind for a dialog that picks a CSV separator: saving closes it with DialogResult true,
 * and each text change selects all the typed text.
 */
using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewModels;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryXaml.Dialogs
{
    /// <summary>
    ///   Interaction logic for SelectCSVSeparatorDialog.xaml
    /// </summary>
    public partial class SelectCSVSeparatorDialog
    {
        public SelectCSVSeparatorDialog()
        {
            InitializeComponent();
        }

        private void Save(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void CboSeparator_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox source = e.OriginalSource as TextBox;
            // Selecting everything lets the next keystroke replace the whole entry; a source that
            // is not a TextBox is ignored.
            source?.SelectAll();
        }
    }
}
