/*
 * Checkbox handlers for the export element-selection view. When an item's checkbox loads, the item
 * is pre-marked if the enclosing selection view model asks for locked elements to be marked and
 * lists the item's entity id. Any check change asks WPF to requery command states.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportXaml.Resources.Views
{
    /// <summary>
    /// Interaktionslogik fuer ReqIfExportDialogSelectElementsView.xaml
    /// </summary>
    public partial class ReqIfExportDialogSelectElementsView
    {
        // Note! The event handlers are defined in XAML, because they are needed in the resource directory (but have code behind)
        private void IsMarkedCheckBoxLoaded(object sender, RoutedEventArgs e)
        {
            var itemViewModel = ((FrameworkElement)sender).DataContext as ViewModel;
            // Walks up from the item's view model to the enclosing
            // ReqIfExportDialogSelectElementsViewModel. Without one, nothing is marked.
            var topViewModel = ViewModelNavigationService.FindParentViewModel<ReqIfExportDialogSelectElementsViewModel>(itemViewModel);
            if (topViewModel == null)
            {
                return;
            }

            // After navigating back, marks are left as they are, so reloading checkboxes does not
            // reapply the locked marks.
            if (topViewModel.HasNavigatedBack)
            {
                return;
            }

            if (!topViewModel.MarkLockedElements)
            {
                return;
            }

            // Ids match when they are equal apart from version, so a locked element is found
            // whatever version the item carries. A null item or a null id list marks nothing.
            if ((itemViewModel != null)
                && (topViewModel.LockedElementIds != null)
                && topViewModel.LockedElementIds.Any(cur => cur.EqualsIgnoreVersion(itemViewModel.EntityId)))
            {
                // Only ever sets the mark. An item that is not locked keeps its current state.
                itemViewModel.IsMarked = true;
            }
        }

        private void IsMarkedCheckBox_CheckedUnchecked(object sender, RoutedEventArgs e)
        {
            // Forces CanExecute to be re-evaluated, so command-bound buttons reflect the new marks
            // at once.
            CommandManager.InvalidateRequerySuggested();
        }
    }
}
