/*
 * Supplies the clipboard adapter with the view models that a clipboard operation works on, taken
 * from the DataContext of the sending element. A view group is never offered as a selection, and
 * it is the only kind of view model returned as a target.
 */
using System.Collections.Generic;
using System.Linq;

using Ixtevo.RiaFramework.RiaViewModel;
using static Ixtevo.RiaFramework.RiaViewModel.Handler.ClipboardStateMachine;

using Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Adapter;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels.Extensions;

using System.Windows;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceXaml.Adapter
{
    public class ViewGroupClipboardAdapter :
        ExtendableClipboardAdapter
    {

        protected override IEnumerable<ViewModel> GetSelectedViewModels(object sender, RoutedEventArgs e, ClipboardEventParams eventParams)
        {
            FrameworkElement view = sender as FrameworkElement;

            if (view == null)
            {
                return new List<ViewModel>();
            }

            // A group here returns an empty selection, so a view group is never copied or moved
            // itself. It only appears on the target side, in GetTargetViewModel.
            if (view.DataContext is ViewGroupViewModel)
            {
                return new List<ViewModel>();
            }

            ViewModel viewModel = view.DataContext as ViewModel;
            if (viewModel != null)
            {
                // The single view model passes through GetSupportedDragViewModels and Distinct, so
                // the result holds only what that method accepts, without repeats.
                return ViewGroupDropExtension.GetSupportedDragViewModels(new[] { viewModel }).Distinct();
            }

            return new List<ViewModel>();
        }

        /// <summary>
        /// Returns null for any sender that is not a FrameworkElement, or whose DataContext is not
        /// a ViewGroupViewModel.
        /// </summary>
        protected override ViewModel GetTargetViewModel(object sender, RoutedEventArgs e, ClipboardEventParams eventParams)
        {
            FrameworkElement view = sender as FrameworkElement;

            if (view == null)
            {
                return null;
            }

            ViewGroupViewModel viewGroup = view.DataContext as ViewGroupViewModel;
            if (viewGroup != null)
            {
                return viewGroup;
            }

            return null;
        }
    }
}
