using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop
{
	/// <summary>
	/// Provides helper methods to drag drop viewModels.
	/// </summary>
	public static class DragDropExtensions
	{
		/// <summary>
		/// Provides all viewModel drag drop extensions with <see cref="ViewModelDroppable{DragViewModelType,TargetViewModelType}.AcceptedDragViewModelType"/> that corresponds to the dragViewModel type or a subtype of this type.
		/// </summary>
		/// <param name="dragViewModel"></param>
		/// <returns></returns>
		/// <exception cref="ArgumentNullException"></exception>
		public static IEnumerable<IViewModelDroppable> GetViewModelDroppables(this ViewModel dragViewModel)
		{
			if (dragViewModel == null)
				throw new ArgumentNullException(nameof(dragViewModel));

			var viewModelExtensions = ExtensionService.GetViewModelExtensions().OfType<IViewModelDroppable>();
			foreach (var viewModelExtension in viewModelExtensions)
			{
				// IsAssignableFrom lets a droppable declared for a base view model type also serve
				// every derived drag view model.
				if (viewModelExtension.AcceptedDragViewModelType.IsAssignableFrom(dragViewModel.GetType()))
					yield return viewModelExtension;
			}
		}

		/// <summary>
		/// Provides all viewModel drag drop extensions with <see cref="ViewModelDroppable{DragViewModelType,TargetViewModelType}.AcceptedDragViewModelType"/> and <see cref="ViewModelDroppable{DragViewModelType,TargetViewModelType}.AcceptedTargetViewModelType"/> that corresponds to the dragViewModel type or a subtype of this type.
		/// </summary>
		/// <param name="dragViewModel"></param>
		/// <param name="targetViewModel"></param>
		/// <returns></returns>
		/// <exception cref="ArgumentNullException"></exception>
		public static IEnumerable<IViewModelDroppable> GetViewModelDroppables(this ViewModel dragViewModel, ViewModel targetViewModel)
		{
			if (dragViewModel == null)
				throw new ArgumentNullException(nameof(dragViewModel));

			var viewModelExtensions = ExtensionService.GetViewModelExtensions().OfType<IViewModelDroppable>();
			foreach (var viewModelExtension in viewModelExtensions)
			{
				// targetViewModel is not null-checked, so a null target throws
				// NullReferenceException once enumeration reaches a matching drag type.
				if (viewModelExtension.AcceptedDragViewModelType.IsAssignableFrom(dragViewModel.GetType()) &&
					viewModelExtension.AcceptedTargetViewModelType.IsAssignableFrom(targetViewModel.GetType()))
					yield return viewModelExtension;
			}
		}

		/// <summary>
		/// Provides all file drag drop extensions with <see cref="ViewModelDroppable{DragViewModelType,TargetViewModelType}.AcceptedDragViewModelType"/> that corresponds to the dragViewModel type.
		/// </summary>
		/// <param name="targetViewModel"></param>
		/// <returns></returns>
		/// <exception cref="ArgumentNullException"></exception>
		public static IEnumerable<IFileDroppable> GetFileDroppables(this ViewModel targetViewModel)
		{
			if (targetViewModel == null)
				throw new ArgumentNullException(nameof(targetViewModel));

			var isViewModelInSessionContext = IsViewModelInSessionContext(targetViewModel);

			var viewModelExtensions = ExtensionService.GetViewModelExtensions().OfType<IFileDroppable>();
			foreach (var viewModelExtension in viewModelExtensions)
			{
				// Outside the current session context only extensions marked context independent
				// are offered; inside it all pass this filter.
				if (!isViewModelInSessionContext && !viewModelExtension.IsSessionContextIndependent)
					continue;

				if (viewModelExtension.AcceptedTargetViewModelType.IsAssignableFrom(targetViewModel.GetType()))
					yield return viewModelExtension;
			}
		}

		/// <summary>
		/// Provides drop extensions that can interact with specified target view model. Extension must unregister after drop is ended.
		/// </summary>
		/// <param name="targetViewModel"></param>
		/// <returns></returns>
		/// <exception cref="ArgumentNullException"></exception>
		public static IEnumerable<IViewModelDropExtension> GetViewModelDropExtensions(this ViewModel targetViewModel)
		{
			if (targetViewModel == null)
				throw new ArgumentNullException(nameof(targetViewModel));

			var viewModelExtensions = ExtensionService.GetViewModelExtensions().OfType<IViewModelDropExtension>();
			foreach (var viewModelExtension in viewModelExtensions)
			{
				if (viewModelExtension.AcceptedTargetViewModelType.IsAssignableFrom(targetViewModel.GetType()))
					yield return viewModelExtension;
			}
		}

		/// <summary>
		/// Provides file drop extensions that can interact with specified target view model. Extension must unregister after drop is ended.
		/// </summary>
		/// <param name="targetViewModel"></param>
		/// <returns></returns>
		/// <exception cref="ArgumentNullException"></exception>
		public static IEnumerable<IFileDropExtension> GetFileDropExtensions(this ViewModel targetViewModel)
		{
			if (targetViewModel == null)
				throw new ArgumentNullException(nameof(targetViewModel));

			var isViewModelInSessionContext = IsViewModelInSessionContext(targetViewModel);

			var viewModelExtensions = ExtensionService.GetViewModelExtensions().OfType<IFileDropExtension>();
			foreach(var viewModelExtension in viewModelExtensions)
			{
				if (!isViewModelInSessionContext && !viewModelExtension.IsSessionContextIndependent)
					continue;

				// CanDropOn is evaluated before the type test, so an extension sees targets of any
				// type and must handle ones it was not written for.
				if (viewModelExtension.CanDropOn(targetViewModel) &&
					viewModelExtension.AcceptedTargetViewModelType.IsAssignableFrom(targetViewModel.GetType()))
					yield return viewModelExtension;
			}
		}

		/// <summary>
		/// <inheritdoc cref="IsViewModelAllowDropOn(ViewModel, ViewModel, DragDropType, bool)"/>
		/// </summary>
		/// <param name="targetViewModel"></param>
		/// <param name="dragViewModels">All viewModels that being dragged.</param>
		/// <param name="dropType"></param>
		/// <returns></returns>
		public static bool IsViewModelAllowDropOn(this ViewModel targetViewModel, IEnumerable<ViewModel> dragViewModels, DragDropType dropType)
		{
			if (targetViewModel == null || targetViewModel.ViewModelState == ViewModelState.OutOfSync)
				return false;

			if (dragViewModels == null || !dragViewModels.Any())
				return false;

			// Count() enumerates the sequence again after Any(); a lazily built sequence is
			// evaluated up to three times here.
			var isMultiDrop = dragViewModels.Count() > 1;

			return dragViewModels.All(vm => IsViewModelAllowDropOn(vm, targetViewModel, dropType, isMultiDrop));
		}

		/// <summary>
		/// Determines whether <paramref name="dragViewModel"/> which is dragged can be dropped on <paramref name="targetViewModel"/>.
		/// </summary>
		/// <param name="dragViewModel"></param>
		/// <param name="targetViewModel"></param>
		/// <param name="dropType"></param>
		/// <param name="isMultiDrop"></param>
		/// <returns></returns>
		public static bool IsViewModelAllowDropOn(this ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType, bool isMultiDrop)
		{
			if (targetViewModel == null || targetViewModel.ViewModelState == ViewModelState.OutOfSync)
				return false;

			// Dropping an item on itself, ignoring version, is refused for move and link but
			// allowed for copy.
			if (dropType != DragDropType.Copy &&
				dragViewModel.EntityId != null && dragViewModel.EntityId.EqualsIgnoreVersion(targetViewModel.EntityId))
				return false; //same entity droppable is allowed in case of copy/paste

			if (dropType != DragDropType.Copy &&
				IsParentOfViewModel(dragViewModel, targetViewModel))
				return false; //recursive drop is not allowed in case of drag drop (copy-paste may by allowed in future)

			// Drop on passes true, which enables the exception for dropping a pattern folder group
			// onto its own pattern view model.
			if (IsDragIntoOrOutOfPatternNotAllowed(dragViewModel, targetViewModel, true))
				return false;

			// Mixed when either side lies outside the current session context; then only context
			// independent droppables qualify.
			var isMixedSessionContext = !IsViewModelInSessionContext(dragViewModel) || !IsViewModelInSessionContext(targetViewModel);

			var viewModelExtensions = GetViewModelDroppables(dragViewModel, targetViewModel);

			// In a multi-item drop each item must be accepted by a droppable that opts into multi
			// drop.
			if (isMultiDrop)
				viewModelExtensions = viewModelExtensions.Where(droppable => droppable.IsMultiDropAllowed);

			var availableExtensionFunc = new Func<IViewModelDroppable, bool>(droppable =>
			{
				// An empty AllowedContextIndependentEntityTypes list means any entity type may
				// cross contexts; otherwise the dragged entity type must be listed, and a null
				// EntityId never matches.
				return (!isMixedSessionContext || (droppable.IsSessionContextIndependent && (!droppable.AllowedContextIndependentEntityTypes.Any() || droppable.AllowedContextIndependentEntityTypes
									.Any(type => dragViewModel.EntityId != null && dragViewModel.EntityId.EntityTypeId == type)))) &&
						droppable.IsDroppableOn(dragViewModel, targetViewModel, dropType);
			});

			if (dropType == DragDropType.Copy)
			{
				return viewModelExtensions
					.Where(droppable => availableExtensionFunc(droppable) && droppable.IsCopyAllowed)
					.Any();
			}
			else if (dropType == DragDropType.Link)
			{
				return viewModelExtensions.Any(droppable => availableExtensionFunc(droppable) && droppable.IsLinkAllowed);
			}
			else
			{
				return viewModelExtensions.Any(droppable => availableExtensionFunc(droppable));
			}
		}

		private static bool IsParentOfViewModel(ViewModel parentViewModel, ViewModel viewModel)
		{
			if (viewModel == null || viewModel.ViewModelState == ViewModelState.OutOfSync)
				return false;

			if (parentViewModel == null || parentViewModel.ViewModelState == ViewModelState.OutOfSync)
				return false;

			// First checks the target among the drag view model's children, then walks the
			// target's parent chain comparing entity ids ignoring version.
			return parentViewModel.TryGetChildViewModel(viewModel.EntityId, out _, true) ||
				IsParentOfViewModelRecursive(parentViewModel, viewModel);
		}

		private static bool IsParentOfViewModelRecursive(ViewModel parentViewModel, ViewModel viewModel)
		{
			// Recursion ends at the root; depth equals the target's ancestor count.
			if (viewModel.ParentViewModel == null)
				return false;

			if (parentViewModel.EntityId != null && parentViewModel.EntityId.EqualsIgnoreVersion(viewModel.ParentViewModel.EntityId))
				return true;

			return IsParentOfViewModelRecursive(parentViewModel, viewModel.ParentViewModel);
		}


		/// <summary>
		/// <inheritdoc cref="IsViewModelAllowDropAboveOrBelow(ViewModel, ViewModel, DragDropType)"/>
		/// </summary>
		/// <param name="targetViewModel"></param>
		/// <param name="dragViewModels">All viewModels that being dragged.</param>
		/// <param name="dropType"></param>
		/// <returns></returns>
		public static bool IsViewModelAllowDropAboveOrBelow(this ViewModel targetViewModel, IEnumerable<ViewModel> dragViewModels, DragDropType dropType)
		{
			if (targetViewModel == null || targetViewModel.ViewModelState == ViewModelState.OutOfSync)
				return false;

			if (dragViewModels == null || !dragViewModels.Any())
				return false;

			// default(DragDropType) still allows several items; any other drop type is restricted
			// to one dragged item.
			if (dropType != default(DragDropType) && dragViewModels.Count() > 1)
				return false; //only single drop is supported for now. For multidrop, the extension must rule everything.

			return dragViewModels.All(vm => IsViewModelAllowDropAboveOrBelow(vm, targetViewModel, dropType));
		}

		/// <summary>
		/// Determines whether <paramref name="dragViewModel"/> which is dragged can be dropped above or below <paramref name="targetViewModel"/>.
		/// </summary>
		/// <param name="dragViewModel"></param>
		/// <param name="targetViewModel"></param>
		/// <param name="dropType"></param>
		/// <returns></returns>
		public static bool IsViewModelAllowDropAboveOrBelow(this ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
		{
			if (targetViewModel == null || targetViewModel.ViewModelState == ViewModelState.OutOfSync)
				return false;

			if (dropType != DragDropType.Copy &&
				IsParentOfViewModel(dragViewModel, targetViewModel))
				return false; //recursive drop is not allowed in case of drag drop (copy-paste may by allowed in future)

			// Passes false, so the pattern folder exception used for drop on never applies to
			// above or below.
			if (IsDragIntoOrOutOfPatternNotAllowed(dragViewModel, targetViewModel, false))
				return false;

			var isMixedSessionContext = !IsViewModelInSessionContext(dragViewModel) || !IsViewModelInSessionContext(targetViewModel);

			var viewModelExtensions = GetViewModelDroppables(dragViewModel, targetViewModel);

			var availableExtensionFunc = new Func<IViewModelDroppable, bool>(droppable =>
				(!isMixedSessionContext || (droppable.IsSessionContextIndependent && (!droppable.AllowedContextIndependentEntityTypes.Any() ||
				droppable.AllowedContextIndependentEntityTypes.Any(type => dragViewModel.EntityId != null && dragViewModel.EntityId.EntityTypeId == type)))) && 
				(droppable.IsDroppableAbove(dragViewModel, targetViewModel, dropType) ||
				droppable.IsDroppableBelow(dragViewModel, targetViewModel, dropType)));

			if (dropType == DragDropType.Copy)
			{
				return viewModelExtensions
					.Where(droppable => availableExtensionFunc(droppable) && droppable.IsCopyAllowed)
					.Any();
			}
			else if (dropType == DragDropType.Link)
			{
				return viewModelExtensions.Any(droppable => availableExtensionFunc(droppable) && droppable.IsLinkAllowed);
			}
			else
			{
				return viewModelExtensions.Any(droppable => availableExtensionFunc(droppable));
			}
		}

		private static bool IsDragIntoOrOutOfPatternNotAllowed(ViewModel dragViewModel, ViewModel targetViewModel, bool isDropOn)
		{
			var isInPattern = IsInPattern(dragViewModel, out EntityId dragPatternEntityId);
			var isTargetInPattern = IsInPattern(targetViewModel, out EntityId targetPatternEntityId);

			if (isInPattern)
			{
				// Allowed when a pattern folder group is dropped on the pattern view model with
				// the same id while the target lies outside any pattern.
				if (!isTargetInPattern && isDropOn && targetViewModel.GetType().FullName == PatternViewModelType && dragViewModel.GetType().FullName == PatternViewGroupModelType && dragPatternEntityId.Id == targetViewModel.EntityId.Id)
					return false;//Check if we drag individually pattern folder or pattern to External folder or workspace or other folder/entity not in pattern

				// Moving within the same pattern is always allowed; crossing a pattern boundary is
				// allowed only for the entity types listed below. A drag outside any pattern is
				// never blocked here.
				return dragPatternEntityId != targetPatternEntityId && IsDragIntoOrOutOfPatternNotAllowed(dragViewModel);
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Full entity type names compared by exact string match against EntityTypeId.
		/// </summary>
		private static readonly IList<string> AllowedIntoOrOutOfPatternEntityTypes = new List<string>
		{
			"Ixtevo.Objectif.Components.EntityComponent.Entities.Document",
			"Ixtevo.Objectif.Components.EntityComponent.Entities.QueryInstance",
			"Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQuery",
			"Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewType",
			"Ixtevo.Objectif.Components.EntityComponent.Entities.Activity",
			"Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct"
		};

		private static bool IsDragIntoOrOutOfPatternNotAllowed(ViewModel dragViewModel)
		{
			// Throws if the dragged view model has no EntityId.
			return AllowedIntoOrOutOfPatternEntityTypes.Contains(dragViewModel.EntityId.EntityTypeId) == false;
		}

		private static bool IsInPattern(ViewModel viewModel, out EntityId patternEntityId)
		{
			patternEntityId = null;
			if (viewModel == null || viewModel.ViewModelState == ViewModelState.OutOfSync)
				return false;

			// The view model's own owner is checked before walking up, so the nearest enclosing
			// pattern wins.
			if (viewModel.OwnerEntityId != null && viewModel.OwnerEntityId.EntityTypeId == PatternEntityTypeName)
			{
				patternEntityId = viewModel.OwnerEntityId;
				return true;
			}

			var parentViewModel = viewModel.ParentViewModel;
			while (parentViewModel != null)
			{
				if (parentViewModel.OwnerEntityId != null && parentViewModel.OwnerEntityId.EntityTypeId == PatternEntityTypeName)
				{
					patternEntityId = parentViewModel.OwnerEntityId;
					return true;
				}

				parentViewModel = parentViewModel.ParentViewModel;
			}

			return false;
		}

		private static bool IsViewModelInSessionContext(ViewModel viewModel)
		{
			return CommandsAndHandlersAndExtensionsService.IsEntityInCurrentSessionContext(viewModel.EntityId);
		}

		/// <summary>
		/// Checkes if <paramref name="targetViewModel"/> and dragged view-models are in same session context.
		/// </summary>
		/// <param name="targetViewModel"></param>
		/// <param name="dragViewModels"></param>
		/// <returns></returns>
		public static bool AreInSameContext(this ViewModel targetViewModel, IList<ViewModel> dragViewModels)
		{
			// An empty or null list returns false rather than true.
			return dragViewModels != null && dragViewModels.Count > 0 && dragViewModels.All(vm => AreInSameContext(targetViewModel, vm));
		}

		/// <summary>
		/// Checkes if <paramref name="targetViewModel"/> and dragged view-model are in same session context.
		/// </summary>
		/// <param name="targetViewModel"></param>
		/// <param name="dragViewModel"></param>
		/// <returns></returns>
		public static bool AreInSameContext(this ViewModel targetViewModel, ViewModel dragViewModel)
		{
			// Null view models or entity ids count as different contexts.
			return targetViewModel?.EntityId != null && dragViewModel?.EntityId != null &&
				   targetViewModel.EntityId.ContextId == dragViewModel.EntityId.ContextId;
		}

		private const string PatternEntityTypeName = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern";
		private const string PatternViewModelType = "Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.PatternViewModel";
		private const string PatternViewGroupModelType = "Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels.PatternViewGroupViewModel";
	}
}
