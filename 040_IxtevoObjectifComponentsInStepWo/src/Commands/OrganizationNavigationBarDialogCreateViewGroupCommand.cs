/*
 * Defines the commands of the organization navigation bar dialog: creating a view group through a
 * modal dialog, moving the selected group or group item up or down, and toggling whether the
 * selected group is hidden. Each command receives the dialog model as its context, and CanExecute
 * gates Execute using the model's selection, write access and admin flag. The move commands share
 * state only through SelectedViewGroup, SelectedViewGroupItem and the separate private and public
 * group lists. Reordering swaps the Position values of the selected element and the neighbour
 * returned by static helpers on NavigationBarDialogMoveItemUpCommand and
 * NavigationBarDialogMoveItemDownCommand.
 */
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels.Commands
{
	/// <summary>
	/// Opens a view group dialog and, if the user confirms, adds a new group to the private or
	/// public list with the entered name, kind and project groups.
	/// </summary>
	[CommandRequiredAccessRight(AccessKind.Write)]
	[CommandPosition(500)]
	public class OrganizationNavigationBarDialogCreateViewGroupCommand : ExecuteWithDialogCmd<OrganizationNavigationBarDialogModel, ViewGroupDialogModel>
	{
		/// <summary>
		/// Service and operation identifiers that InitDialog passes to
		/// InitViewModelByExecuteOperation to build the dialog model.
		/// </summary>
		protected override string ModelServiceId
		{
			get
			{
				return "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceServices.ViewGroupService";
			}
		}

		protected override string OperationId
		{
			get
			{
				return "QueryViewGroupDialog";
			}
		}

		public override void Execute(OrganizationNavigationBarDialogModel contextViewModel, object contextView)
		{
			// The dialog model is built and preset before being shown; ShowDialog returns true
			// only on confirmation.
			ViewGroupDialogModel viewGroupDialogModel = InitDialog(contextViewModel);
			if (ViewModelService.ViewService.ShowDialog(viewGroupDialogModel, contextView))
			{
				// The model is removed from the factory on both paths; on this path its Name,
				// IsPrivate and ProjectGroups are still read afterwards through the local
				// reference.
				ViewModelFactory.RemoveViewModelInstanceFromFactory(viewGroupDialogModel, true);
				NavigationBarDialogViewGroupViewModel navigationBarDialogViewGroupViewModel = null;
				if (viewGroupDialogModel.IsPrivate)
				{
					// The list is chosen by the kind picked in the dialog, not by the user's admin
					// status.
					navigationBarDialogViewGroupViewModel = contextViewModel.CreateItemInPrivateViewGroups(true);
					// Position is the last zero-based index of the list as counted after creation;
					// with three private groups it becomes 2.
					navigationBarDialogViewGroupViewModel.Position = contextViewModel.PrivateViewGroups.Count - 1;
				}
				else
				{
					navigationBarDialogViewGroupViewModel = contextViewModel.CreateItemInPublicViewGroups(true);
					navigationBarDialogViewGroupViewModel.Position = contextViewModel.PublicViewGroups.Count - 1;
				}
				navigationBarDialogViewGroupViewModel.Name = viewGroupDialogModel.Name;
				navigationBarDialogViewGroupViewModel.IsPrivate = viewGroupDialogModel.IsPrivate;
				// Set on every newly created group, whether private or public.
				navigationBarDialogViewGroupViewModel.ArePublicGroupCommandsDisabled = true;
				navigationBarDialogViewGroupViewModel.SetProjectGroups(viewGroupDialogModel.ProjectGroups);
				// Returning here skips the cancel-path removal below, so the model is removed
				// exactly once on each path.
				return;
			}
			ViewModelFactory.RemoveViewModelInstanceFromFactory(viewGroupDialogModel, true);
		}

		public ViewGroupDialogModel InitDialog(OrganizationNavigationBarDialogModel contextViewModel)
		{
			// The context view model is passed as the operation's context, with no further view
			// models.
			ViewGroupDialogModel viewGroupDialogModel = (ViewGroupDialogModel)ViewModelService.InitViewModelByExecuteOperation(ModelServiceId, OperationId, contextViewModel, Enumerable.Empty<ViewModel>(), null);
			viewGroupDialogModel.IsAdmin = contextViewModel.IsAdmin;
			// New groups default to private for non-admins and to public for admins.
			viewGroupDialogModel.IsPrivate = !viewGroupDialogModel.IsAdmin;
			// Only admins may switch the group between private and public in the dialog.
			viewGroupDialogModel.CanEditGroupKind = contextViewModel.IsAdmin;
			// Whether the private choice is offered follows the organization-level setting.
			viewGroupDialogModel.CanCreatePrivateViewGroup = contextViewModel.ArePrivateViewGroupsEnabled;
			return viewGroupDialogModel;
		}

		public override bool CanExecute(OrganizationNavigationBarDialogModel contextViewModel)
		{
			return contextViewModel != null && contextViewModel.HasWriteAccessKind;
		}
	}
	/// <summary>
	/// Moves the selected group item one step up within its group, or, with no item selected, the
	/// selected group one step up within its own private or public list.
	/// </summary>
	[CommandRequiredAccessRight(AccessKind.Write)]
	[CommandPosition(600)]
	public class OrganizationNavigationBarDialogMoveItemUpCommand : ViewModelCommand<OrganizationNavigationBarDialogModel>
	{
		public override bool CanExecute(OrganizationNavigationBarDialogModel contextViewModel)
		{
			// Disabled when nothing is selected; the later checks depend on SelectedViewGroup
			// being set.
			if (!(contextViewModel != null && contextViewModel?.SelectedViewGroup != null))
			{
				return false;
			}
			if (!contextViewModel.HasWriteAccessKind)
			{
				return false;
			}
			// Non-admins may not reorder a public group or the items inside it.
			if (!contextViewModel.IsAdmin && contextViewModel.SelectedViewGroup != null && contextViewModel.PublicViewGroups.Contains(contextViewModel.SelectedViewGroup))
			{
				return false;
			}
			if (contextViewModel.SelectedViewGroupItem != null)
			{
				// When the selected item is itself a group, its siblings belong to its parent
				// group; otherwise they are the selected group's sub elements. A group item
				// without a parent group disables the command.
				NavigationBarDialogViewGroupViewModel navigationBarDialogViewGroupViewModel = ((contextViewModel.SelectedViewGroupItem is NavigationBarDialogViewGroupViewModel) ? (contextViewModel.SelectedViewGroupItem.ParentViewModel as NavigationBarDialogViewGroupViewModel) : contextViewModel.SelectedViewGroup);
				if (navigationBarDialogViewGroupViewModel == null)
				{
					return false;
				}
				long viewGroupItemPosition = ViewGroupViewModel.GetViewGroupItemPosition(contextViewModel.SelectedViewGroupItem);
				// No item above means the item is already first, so the command is disabled.
				if (NavigationBarDialogMoveItemUpCommand.GetNextItemAbove(viewGroupItemPosition, navigationBarDialogViewGroupViewModel.SubElements.Cast<ViewModel>()) == null)
				{
					return false;
				}
			}
			else
			{
				// Groups are only compared with groups of the same kind, so a private group never
				// moves past a public one.
				if (contextViewModel.SelectedViewGroup.IsPrivate && NavigationBarDialogMoveItemUpCommand.GetNextGroupAbove(contextViewModel.SelectedViewGroup.Position, contextViewModel.PrivateViewGroups.OfType<NavigationBarDialogViewGroupViewModel>()) == null)
				{
					return false;
				}
				if (!contextViewModel.SelectedViewGroup.IsPrivate && NavigationBarDialogMoveItemUpCommand.GetNextGroupAbove(contextViewModel.SelectedViewGroup.Position, contextViewModel.PublicViewGroups.OfType<NavigationBarDialogViewGroupViewModel>()) == null)
				{
					return false;
				}
			}
			return true;
		}

		public override void Execute(OrganizationNavigationBarDialogModel contextViewModel, object contextView)
		{
			// Execute repeats only the selection checks; the access and admin checks are in
			// CanExecute.
			if (contextViewModel.SelectedViewGroup == null)
			{
				return;
			}
			if (contextViewModel.SelectedViewGroupItem != null)
			{
				// Same parent resolution as in CanExecute, so the swap works on the sibling list
				// that was checked.
				NavigationBarDialogViewGroupViewModel navigationBarDialogViewGroupViewModel = ((contextViewModel.SelectedViewGroupItem is NavigationBarDialogViewGroupViewModel) ? (contextViewModel.SelectedViewGroupItem.ParentViewModel as NavigationBarDialogViewGroupViewModel) : contextViewModel.SelectedViewGroup);
				if (navigationBarDialogViewGroupViewModel != null)
				{
					MoveViewItemGroupUp(navigationBarDialogViewGroupViewModel, contextViewModel.SelectedViewGroupItem);
				}
			}
			else
			{
				MoveViewGroupUp(contextViewModel, contextViewModel.SelectedViewGroup);
			}
		}

		private void MoveViewItemGroupUp(NavigationBarDialogViewGroupViewModel viewGroup, ViewModel viewGroupItem)
		{
			ViewModel nextItemAbove = NavigationBarDialogMoveItemUpCommand.GetNextItemAbove(ViewGroupViewModel.GetViewGroupItemPosition(viewGroupItem), viewGroup.SubElements.Cast<ViewModel>());
			if (nextItemAbove != null)
			{
				// The neighbour's position is captured before it is overwritten; without it both
				// items would end with the same position. With the item at 3 and the neighbour at
				// 2, the item becomes 2 and the neighbour 3.
				long viewGroupItemPosition = ViewGroupViewModel.GetViewGroupItemPosition(nextItemAbove);
				NavigationBarDialogMoveItemUpCommand.SetPosition(nextItemAbove, ViewGroupViewModel.GetViewGroupItemPosition(viewGroupItem));
				NavigationBarDialogMoveItemUpCommand.SetPosition(viewGroupItem, viewGroupItemPosition);
			}
		}

		private void MoveViewGroupUp(OrganizationNavigationBarDialogModel contextViewModel, NavigationBarDialogViewGroupViewModel viewGroup)
		{
			// The neighbour is looked up in the list matching the group's kind, as in CanExecute.
			NavigationBarDialogViewGroupViewModel navigationBarDialogViewGroupViewModel = null;
			if (viewGroup.IsPrivate)
			{
				navigationBarDialogViewGroupViewModel = NavigationBarDialogMoveItemUpCommand.GetNextGroupAbove(viewGroup.Position, contextViewModel.PrivateViewGroups.OfType<NavigationBarDialogViewGroupViewModel>());
			}
			else
			{
				navigationBarDialogViewGroupViewModel = NavigationBarDialogMoveItemUpCommand.GetNextGroupAbove(viewGroup.Position, contextViewModel.PublicViewGroups.OfType<NavigationBarDialogViewGroupViewModel>());
			}
			if (navigationBarDialogViewGroupViewModel != null)
			{
				// Swaps positions the same way as for items: a group at 4 with a neighbour at 3
				// ends at 3, the neighbour at 4.
				long position = navigationBarDialogViewGroupViewModel.Position;
				navigationBarDialogViewGroupViewModel.Position = viewGroup.Position;
				viewGroup.Position = position;
			}
		}
	}
	/// <summary>
	/// Mirror of the move-up command: moves the selected item or group one step down, using the
	/// next element below.
	/// </summary>
	[CommandRequiredAccessRight(AccessKind.Write)]
	[CommandPosition(700)]
	public class OrganizationNavigationBarDialogMoveItemDownCommand : ViewModelCommand<OrganizationNavigationBarDialogModel>
	{
		public override bool CanExecute(OrganizationNavigationBarDialogModel contextViewModel)
		{
			if (!(contextViewModel != null && contextViewModel?.SelectedViewGroup != null))
			{
				return false;
			}
			if (!contextViewModel.HasWriteAccessKind)
			{
				return false;
			}
			// As for moving up, non-admins cannot reorder public groups or their contents.
			if (!contextViewModel.IsAdmin && contextViewModel.SelectedViewGroup != null && contextViewModel.PublicViewGroups.Contains(contextViewModel.SelectedViewGroup))
			{
				return false;
			}
			if (contextViewModel.SelectedViewGroupItem != null)
			{
				NavigationBarDialogViewGroupViewModel navigationBarDialogViewGroupViewModel = ((contextViewModel.SelectedViewGroupItem is NavigationBarDialogViewGroupViewModel) ? (contextViewModel.SelectedViewGroupItem.ParentViewModel as NavigationBarDialogViewGroupViewModel) : contextViewModel.SelectedViewGroup);
				if (navigationBarDialogViewGroupViewModel == null)
				{
					return false;
				}
				long viewGroupItemPosition = ViewGroupViewModel.GetViewGroupItemPosition(contextViewModel.SelectedViewGroupItem);
				// No item below means the item is already last, so the command is disabled.
				if (NavigationBarDialogMoveItemDownCommand.GetNextItemBelow(viewGroupItemPosition, navigationBarDialogViewGroupViewModel.SubElements.Cast<ViewModel>()) == null)
				{
					return false;
				}
			}
			else
			{
				// The next group below is searched only within the selected group's own private or
				// public list.
				if (contextViewModel.SelectedViewGroup.IsPrivate && NavigationBarDialogMoveItemDownCommand.GetNextGroupBelow(contextViewModel.SelectedViewGroup.Position, contextViewModel.PrivateViewGroups.OfType<NavigationBarDialogViewGroupViewModel>()) == null)
				{
					return false;
				}
				if (!contextViewModel.SelectedViewGroup.IsPrivate && NavigationBarDialogMoveItemDownCommand.GetNextGroupBelow(contextViewModel.SelectedViewGroup.Position, contextViewModel.PublicViewGroups.OfType<NavigationBarDialogViewGroupViewModel>()) == null)
				{
					return false;
				}
			}
			return true;
		}

		public override void Execute(OrganizationNavigationBarDialogModel contextViewModel, object contextView)
		{
			// Only the selection is rechecked here; access rules are enforced in CanExecute.
			if (contextViewModel.SelectedViewGroup == null)
			{
				return;
			}
			if (contextViewModel.SelectedViewGroupItem != null)
			{
				NavigationBarDialogViewGroupViewModel navigationBarDialogViewGroupViewModel = ((contextViewModel.SelectedViewGroupItem is NavigationBarDialogViewGroupViewModel) ? (contextViewModel.SelectedViewGroupItem.ParentViewModel as NavigationBarDialogViewGroupViewModel) : contextViewModel.SelectedViewGroup);
				if (navigationBarDialogViewGroupViewModel != null)
				{
					MoveViewItemGroupDown(navigationBarDialogViewGroupViewModel, contextViewModel.SelectedViewGroupItem);
				}
			}
			else
			{
				MoveViewGroupDown(contextViewModel, contextViewModel.SelectedViewGroup);
			}
		}

		private void MoveViewItemGroupDown(NavigationBarDialogViewGroupViewModel viewGroup, ViewModel viewGroupItem)
		{
			ViewModel nextItemBelow = NavigationBarDialogMoveItemDownCommand.GetNextItemBelow(ViewGroupViewModel.GetViewGroupItemPosition(viewGroupItem), viewGroup.SubElements.Cast<ViewModel>());
			if (nextItemBelow != null)
			{
				// The neighbour's position is held before the swap so that the two values are
				// exchanged, not duplicated.
				long viewGroupItemPosition = ViewGroupViewModel.GetViewGroupItemPosition(nextItemBelow);
				// Positions are written with the setter from the move-up command, so both
				// directions update positions the same way.
				NavigationBarDialogMoveItemUpCommand.SetPosition(nextItemBelow, ViewGroupViewModel.GetViewGroupItemPosition(viewGroupItem));
				NavigationBarDialogMoveItemUpCommand.SetPosition(viewGroupItem, viewGroupItemPosition);
			}
		}

		private void MoveViewGroupDown(OrganizationNavigationBarDialogModel contextViewModel, NavigationBarDialogViewGroupViewModel viewGroup)
		{
			NavigationBarDialogViewGroupViewModel navigationBarDialogViewGroupViewModel = null;
			if (viewGroup.IsPrivate)
			{
				navigationBarDialogViewGroupViewModel = NavigationBarDialogMoveItemDownCommand.GetNextGroupBelow(viewGroup.Position, contextViewModel.PrivateViewGroups.OfType<NavigationBarDialogViewGroupViewModel>());
			}
			else
			{
				navigationBarDialogViewGroupViewModel = NavigationBarDialogMoveItemDownCommand.GetNextGroupBelow(viewGroup.Position, contextViewModel.PublicViewGroups.OfType<NavigationBarDialogViewGroupViewModel>());
			}
			if (navigationBarDialogViewGroupViewModel != null)
			{
				// The group positions are exchanged: a group at 1 with the next group below at 2
				// ends at 2, the other at 1.
				long position = navigationBarDialogViewGroupViewModel.Position;
				navigationBarDialogViewGroupViewModel.Position = viewGroup.Position;
				viewGroup.Position = position;
			}
		}
	}
	/// <summary>
	/// Flips IsHidden on the selected group of a NavigationBarDialogModel. Unlike the organization
	/// variant, CanExecute checks only that a group is selected.
	/// </summary>
	[CommandRequiredAccessRight(AccessKind.Write)]
	[CommandPosition(1300)]
	public class NavigationBarDialogTogglePublicViewGroupVisibilityCommand : ViewModelCommand<NavigationBarDialogModel>
	{
		public override bool CanExecute(NavigationBarDialogModel contextViewModel)
		{
			return contextViewModel != null && contextViewModel?.SelectedViewGroup != null;
		}

		public override void Execute(NavigationBarDialogModel contextViewModel, object contextView)
		{
			if (contextViewModel.SelectedViewGroup != null)
			{
				// Each execution inverts the flag, so running it twice restores the original
				// visibility.
				contextViewModel.SelectedViewGroup.IsHidden = !contextViewModel.SelectedViewGroup.IsHidden;
			}
		}
	}
	/// <summary>
	/// Organization variant of the visibility toggle; it also requires write access in CanExecute.
	/// It shares position 1300 with the variant above, which takes a different context type.
	/// </summary>
	[CommandRequiredAccessRight(AccessKind.Write)]
	[CommandPosition(1300)]
	public class OrganizationNavigationBarDialogTogglePublicViewGroupVisibilityCommand : ViewModelCommand<OrganizationNavigationBarDialogModel>
	{
		public override bool CanExecute(OrganizationNavigationBarDialogModel contextViewModel)
		{
			return contextViewModel != null && contextViewModel?.SelectedViewGroup != null && contextViewModel.HasWriteAccessKind;
		}

		public override void Execute(OrganizationNavigationBarDialogModel contextViewModel, object contextView)
		{
			if (contextViewModel.SelectedViewGroup != null)
			{
				// The same inversion as above; the selection is checked again before IsHidden is
				// changed.
				contextViewModel.SelectedViewGroup.IsHidden = !contextViewModel.SelectedViewGroup.IsHidden;
			}
		}
	}
}
