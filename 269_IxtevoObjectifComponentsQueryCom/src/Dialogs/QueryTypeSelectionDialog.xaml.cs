/*
 * Code-behind for a modal WPF window that chooses a query type, with a
 * QueryTypeSelectionDialogModel as its DataContext. OK accepts only when the list has a selection,
 * while both other buttons clear SelectedElement and accept, so a true result may carry no
 * selection.
 */
using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewModels;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for QueryTypeSelectionDialog.xaml
    /// </summary>
    public partial class QueryTypeSelectionDialog : Window
    {
        public QueryTypeSelectionDialog()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            // With nothing selected, a German prompt is shown and the window stays open.
            if (QueryTypeList.SelectedItem == null)
            {
                MessageBox.Show("Bitte wählen Sie ein Element aus.");
                return;
            }

            DialogResult = true;
        }

        private void SetBackButton_Click(object sender, RoutedEventArgs e)
        {
            DialogModel.SelectedElement = null;
            DialogResult = true;
        }

        /// <summary>
        /// Direct cast, so it throws if DataContext holds another type.
        /// </summary>
        private QueryTypeSelectionDialogModel DialogModel { get { return (QueryTypeSelectionDialogModel)DataContext; } }

        private void ResetButton_Click(object sender, RoutedEventArgs e)
        {
            DialogModel.SelectedElement = null;
            DialogResult = true;
        }


    }
}
