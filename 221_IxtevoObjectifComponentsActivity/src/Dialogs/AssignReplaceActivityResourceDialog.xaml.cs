/*
 * Code-behind for a resource-replacement dialog: checking a resource's check box shifts planned
 * working time from the resource being replaced onto the checked one, and the replaced-resource
 * grid is shown only while the DataContext is a ReplaceActivityResourceDialogModel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for AssignReplaceActivityResourceDialog.xaml
    /// </summary>
    public partial class AssignReplaceActivityResourceDialog : Window
    {
        public AssignReplaceActivityResourceDialog()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        /// <summary>
        /// Handles checking and unchecking alike, but only a check changes anything; it silently
        /// does nothing if the sender, its row view model, the dialog model or the resource to
        /// replace is missing.
        /// </summary>
        private void OnResourceSelectionChanged(object sender, RoutedEventArgs e)
        {
            var checkBox = sender as CheckBox;
            if (checkBox == null)
            {
                return;
            }

            var selectedActivityResource = checkBox.DataContext as ActivityDialogActivityResourceViewModel;
            var model = DataContext as ReplaceActivityResourceDialogModel;
            if (model == null || model.ActivityResourceToReplace == null || selectedActivityResource == null)
            {
                return;
            }

            if (checkBox.IsChecked.GetValueOrDefault(false))
            {
                // Example: resource to replace at 40, ReplacedResourceWorkingTime 10 and checked
                // resource at 5 give 40 - 10 + 5 = 35.
                var newWorkingTime = model.ActivityResourceToReplace.PlannedWorkingTime - model.ReplacedResourceWorkingTime + selectedActivityResource.PlannedWorkingTime;
                // A result of zero or less leaves the checked resource's time unchanged.
                if (newWorkingTime > 0)
                {
                    // Assigns the computed time as the selected resource's planned time.
                    selectedActivityResource.PlannedWorkingTime = newWorkingTime;
                }
            }
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var model = DataContext as ReplaceActivityResourceDialogModel;
            ReplacedResourceGrid.Visibility = model == null ? Visibility.Collapsed : Visibility.Visible;
        }
    }
}
