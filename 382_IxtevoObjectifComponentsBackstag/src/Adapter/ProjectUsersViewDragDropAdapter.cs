/*
 * Narrows the set of view models carried by a drag in the project users view to items of the same
 * kind as the one under the pointer. A drag that starts on a user entry carries only user entries.
 * A drag that starts on a group entry or a group member carries only group entries and group
 * members. CreateMouseMoveParams builds the base move params and then replaces their
 * DragViewModels with the result of FilterDragViewModels. That method takes the view model from
 * the DataContext of the event's original source.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Adapter;
using static Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Handlers.ExtendableDragDropStateMachine;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using static Ixtevo.RiaFramework.RiaViewModel.Handler.BaseSemanticStateMachine;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Adapter
{
	public class ProjectUsersViewDragDropAdapter : ExtendableDragDropAdapter
	{
		protected override BaseSemanticEventParams CreateMouseMoveParams(object sender, RoutedEventArgs e)
		{
			var evParams = base.CreateMouseMoveParams(sender, e);

			// Only view-level move params with a non-empty drag list are filtered; other params
			// are returned as the base class built them.
			if (evParams is ViewMouseMoveEventParams viewMouseMoveEventParams && 
				viewMouseMoveEventParams.DragViewModels != null && 
				viewMouseMoveEventParams.DragViewModels.Any())
			{
				viewMouseMoveEventParams.DragViewModels = FilterDragViewModels(viewMouseMoveEventParams.DragViewModels, e);
			}

			return evParams;
		}

		private IEnumerable<ViewModel> FilterDragViewModels(IEnumerable<ViewModel> dragViewModels, RoutedEventArgs e)
		{
			var mouseDownViewModel = GetMouseDownViewModel(e);
			// With no view model behind the source element, the list is not filtered.
			if (mouseDownViewModel == null)
				return dragViewModels;

			if (mouseDownViewModel is ProjectUserEntryViewModel)
			{
				// Example: two user entries and one group entry are selected and the drag starts
				// on a user entry, so the two user entries are kept.
				return dragViewModels.OfType<ProjectUserEntryViewModel>();
			}
			else if (mouseDownViewModel is ProjectGroupEntryViewModel || mouseDownViewModel is ProjectGroupMemberUserViewModel || mouseDownViewModel is ProjectGroupMemberGroupViewModel)
			{
				// Group entries and both member kinds count as one family, so a mixed selection of
				// them stays together.
				return dragViewModels.Where(vm =>
					vm is ProjectGroupEntryViewModel || vm is ProjectGroupMemberUserViewModel || vm is ProjectGroupMemberGroupViewModel);
			}

			// Any other source view model type leaves the drag list unchanged.
			return dragViewModels;
		}

		private ViewModel GetMouseDownViewModel(RoutedEventArgs e)
		{
			// WPF elements and content elements each declare their own DataContext, so both cases
			// are checked; a DataContext that is not a ViewModel yields null.
			if (e.OriginalSource != null)
			{
				if (e.OriginalSource is FrameworkElement elem)
					return elem.DataContext as ViewModel;
				
				if (e.OriginalSource is FrameworkContentElement fce)
					return fce.DataContext as ViewModel;
			}

			return null;
		}
	}
}
