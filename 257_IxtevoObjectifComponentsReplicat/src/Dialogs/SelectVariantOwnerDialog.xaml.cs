/*
 * Lets the user pick the owner of a variant: the same owner, the project, or an element selected
 * in a tree. Tree selection writes the element's EntityId and its StereoTypeHierarchy into the
 * dialog model. Double-clicking a selected element, or pressing OK with a valid choice, closes the
 * dialog with DialogResult true.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationXaml.Dialogs
{
    public partial class SelectVariantOwnerDialog : Window
    {
        public SelectVariantOwnerDialog()
        {
            InitializeComponent();

        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            // OK is accepted for the same-owner or project choices, or for element selection once
            // an element id is set; otherwise a message box appears and the dialog stays open.
            if (DialogModel.SameOwner || DialogModel.ProjectAsOwner ||
                (DialogModel.SelectElement && DialogModel.SelectedElementId != null))
            {
                DialogResult = true;
            }
            else
            {
                MessageBox.Show("Bitte wählen Sie ein Element aus.");
            }
        }

        private void ElementTreeMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (ElementTree.SelectedItem != null)
            {
                // The direct cast expects every tree item to be a ViewModel.
                var viewModel = (ViewModel)ElementTree.SelectedItem;
                DialogModel.SelectedElementId = viewModel.EntityId;
                DialogModel.SelectedElementStereoTypeHierarchy = GetSelectedElementStereoTypeHierarchy(viewModel);
                DialogResult = true;
            }
        }

        /// <summary>
        /// The dialog model is read from the embedded control's DataContext on every access, not
        /// cached, so it follows any later change of that DataContext.
        /// </summary>
        private SelectVariantOwnerDialogModel DialogModel
        {
            get { return (SelectVariantOwnerDialogModel)SelectElementDialogControl.DataContext; }
        }

        private void ElementTreeSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var viewModel = ElementTree.SelectedItem as ViewModel;
            if (viewModel != null)
            {
                DialogModel.SelectedElementId = viewModel.EntityId;
                DialogModel.SelectedElementStereoTypeHierarchy = GetSelectedElementStereoTypeHierarchy(viewModel);
            }
            else
            {
                // Clearing both values when the selection is not a ViewModel keeps OK from
                // accepting a stale element under the element-selection choice.
                DialogModel.SelectedElementId = null;
                DialogModel.SelectedElementStereoTypeHierarchy = null;
            }
        }

        /// <summary>
        /// Reads a StereoTypeHierarchy property through reflection, so any ViewModel subtype may
        /// supply it. The result is an empty string when there is no view model or no such
        /// property, and null when the property value is not a string.
        /// </summary>
        private static string GetSelectedElementStereoTypeHierarchy(ViewModel selectedViewModel)
        {
            if (selectedViewModel == null)
            {
                return string.Empty;
            }

            System.Reflection.PropertyInfo pInfo = selectedViewModel.GetType().GetProperty("StereoTypeHierarchy");
            if (pInfo == null)
            {
                return string.Empty;
            }

            return pInfo.GetValue(selectedViewModel, null) as string;
        }
    }
}
