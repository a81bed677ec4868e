/*
 * Offers a dialog of drop operations when activity view models are moved onto an activity-like
 * target, then runs the chosen operation on a named activity drop service. CanHandleDrop accepts
 * only move drops placed on a suitable target, and only when at least one of four CanExecute
 * checks passes. CreateDialogForDropOn reruns the same checks to add dialog entries.
 * ProcessDialogResultOfDropOn maps the selected entry name back to a service operation, executes
 * it, and notifies or refreshes the affected view models. It then removes the handled activities
 * from the shared remaining drag list.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Extensions
{
    /// <summary>
    /// Drop handler for activities that asks the user which operation to apply before changing
    /// anything.
    /// </summary>
    public class ActivityDropWithDialogExtension : ViewModelDropWithDialogExtension<ViewModel>
    {
        /// <summary>
        /// Service id passed to every ExecuteOperation call in this class.
        /// </summary>
        private const string ActivityDropService = "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ActivityDropService";
        /// <summary>
        /// Operation names understood by the drop service; ProcessDialogResultOfDropOn reaches them
        /// only through the dialog entry names below.
        /// </summary>
        private const string MoveActivityOperation = "MoveActivities";
        private const string InsertAboveActivityOperation = "InsertAboveActivity";
        private const string InsertBelowActivityOperation = "InsertBelowActivity";
        private const string AddInputControlFlowsOperation = "AddInputControlFlows";
        private const string AddOutputControlFlowsOperation = "AddOutputControlFlows";

        /// <summary>
        /// Dialog entry names; ProcessDialogResultOfDropOn compares the selected entry against
        /// them, and each matches the prefix of its literal tooltip localization keys.
        /// </summary>
        private const string SelectDropOperationDialogMoveActivitiesOperationName = "SelectDropOperation_MoveActivities";
        private const string SelectDropOperationDialogInsertAboveActivityOperationName = "SelectDropOperation_InsertAboveActivity";
        private const string SelectDropOperationDialogInsertBelowActivityOperationName = "SelectDropOperation_InsertBelowActivity";
        private const string SelectDropOperationDialogAddInputControlFlowsOperationName = "SelectDropOperation_AddInputControlFlows";
        private const string SelectDropOperationDialogAddOutputControlFlowsOperationName = "SelectDropOperation_AddOutputControlFlows";

        public override int Priority => 2;

        public override bool CanHandleDrop(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels,
            DragDropLocation dragDropPosition, DragDropType dropType)
        {
            // Only consider dropping on
            if (dropType != DragDropType.Move)
            {
                return false;
            }

            if (dragDropPosition != DragDropLocation.On)
            {
                return false;
            }

            // Because && binds tighter than ||, each line is a separate qualifying case: an
            // activity or pattern activity view model, any view model whose entity type id is the
            // Activity entity, or a project root that has a single root activity.
            var canDropInto = targetViewModel is ActivityViewModel ||
                              targetViewModel is PatternActivityViewModel ||
                              targetViewModel.EntityId != null && targetViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity" ||
                              targetViewModel is ProjectRootViewModel projectRootViewModel && projectRootViewModel.SingleRootActivityId != null; 
            if (!canDropInto)
            {
                return false;
            }

            // Only dragged items recognised as activities count; other dragged items are left for
            // other extensions.
            var activityViewModels = ActivityRealizeDropExtension.GetActivityViewModels(remainingDragViewModels);
            if (activityViewModels.Count == 0)
            {
                return false;
            }

            // Check whether this extension can handle this kind of drop, at least one use case can
            // The other ones need further checks in ExecuteCommand and RemoveHandledItemsFromRemainingDragViewModels
            var result = CanExecuteCopy(targetViewModel, activityViewModels);
            // On bools, |= does not short-circuit, so all four checks always run; for example,
            // false from the move check followed by true from the insert check still yields true.
            result |= CanExecuteInsertAboveBelow(targetViewModel, activityViewModels);
            result |= CanExecuteInputControlFlows(targetViewModel, activityViewModels);
            result |= CanExecuteOutputControlFlows(targetViewModel, activityViewModels);

            return result;
        }

        /// <summary>
        /// Gates the MoveActivities dialog entry: the target must not be a milestone and both the
        /// target and every dragged activity must have write access.
        /// </summary>
        private static bool CanExecuteCopy(ViewModel targetViewModel, IList<ViewModel> activityViewModels)
        {
            if (IsMilestone(targetViewModel))
            {
                return false;
            }

            if (targetViewModel.HasWriteAccessKind)
            {
                return activityViewModels.All(a => a.HasWriteAccessKind);
            }

            return false;
        }

        /// <summary>
        /// Gates the InsertAbove and InsertBelow entries; a project root has no siblings, so it is
        /// excluded, and write access is required on all involved items.
        /// </summary>
        private static bool CanExecuteInsertAboveBelow(ViewModel targetViewModel, IList<ViewModel> activityViewModels)
        {
            if (targetViewModel is ProjectRootViewModel)
            {
                return false;
            }

            if (targetViewModel.HasWriteAccessKind)
            {
                return activityViewModels.All(a => a.HasWriteAccessKind);
            }

            return false;
        }

        /// <summary>
        /// Input control flows run from the target to each dragged activity, so each pair is
        /// checked in that direction.
        /// </summary>
        private static bool CanExecuteInputControlFlows(ViewModel targetViewModel, IList<ViewModel> activityViewModels)
        {
            if (targetViewModel is ProjectRootViewModel)
            {
                return false;
            }

            return activityViewModels.All(a => DragDropElementExtensions.CanCreateRelationship(targetViewModel.EntityId, a.EntityId, "ControlFlow", true));
        }

        /// <summary>
        /// Output control flows run from each dragged activity to the target, the reverse direction
        /// of the input check.
        /// </summary>
        private static bool CanExecuteOutputControlFlows(ViewModel targetViewModel, IList<ViewModel> activityViewModels)
        {
            if (targetViewModel is ProjectRootViewModel)
            {
                return false;
            }

            return activityViewModels.All(a => DragDropElementExtensions.CanCreateRelationship(a.EntityId, targetViewModel.EntityId, "ControlFlow", true));
        }

        public override ViewModel CreateDialogForDropOn(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels,
                                              DragDropType dragDropType, long initialDragViewModelsCount)
        {
            // A fresh dialog model; each passing check below appends entries to its DropOperations
            // collection.
            var result = new SelectDropOperationDialogModel();
            result.InitNew(null);

            // All on an empty list returns true, so with no dragged activities every check except
            // the milestone, project root and target write-access guards passes.
            var activityViewModels = ActivityRealizeDropExtension.GetActivityViewModels(remainingDragViewModels);
            // When the target has no name, the plain tooltip text is used; otherwise the _WithName
            // variant is formatted with the name.
            string targetName = targetViewModel.TryGetName();
            
            if (CanExecuteCopy(targetViewModel, activityViewModels))
            {
                var operation = result.CreateItemInDropOperations();
                operation.Name = SelectDropOperationDialogMoveActivitiesOperationName;
                operation.Description = string.IsNullOrEmpty(targetName) ? 
                    LocalizationService.Localize("SelectDropOperation_MoveActivities_Tooltip") :
                    string.Format(LocalizationService.Localize("SelectDropOperation_MoveActivities_Tooltip_WithName"), targetName);
            }

            // One passing check adds two entries, insert above and insert below, in that order.
            if (CanExecuteInsertAboveBelow(targetViewModel, activityViewModels))
            {
                var operation = result.CreateItemInDropOperations();
                operation.Name = SelectDropOperationDialogInsertAboveActivityOperationName;
                operation.Description = string.IsNullOrEmpty(targetName) ?
                    LocalizationService.Localize("SelectDropOperation_InsertAboveActivity_Tooltip") :
                    string.Format(LocalizationService.Localize("SelectDropOperation_InsertAboveActivity_Tooltip_WithName"), targetName);

                operation = result.CreateItemInDropOperations();
                operation.Name = SelectDropOperationDialogInsertBelowActivityOperationName;
                operation.Description = string.IsNullOrEmpty(targetName) ?
                    LocalizationService.Localize("SelectDropOperation_InsertBelowActivity_Tooltip") :
                    string.Format(LocalizationService.Localize("SelectDropOperation_InsertBelowActivity_Tooltip_WithName"), targetName);
            }

            if (CanExecuteInputControlFlows(targetViewModel, activityViewModels))
            {
                var operation = result.CreateItemInDropOperations();
                operation.Name = SelectDropOperationDialogAddInputControlFlowsOperationName;
                operation.Description = string.IsNullOrEmpty(targetName) ?
                    LocalizationService.Localize("SelectDropOperation_AddInputControlFlows_Tooltip") :
                    string.Format(LocalizationService.Localize("SelectDropOperation_AddInputControlFlows_Tooltip_WithName"), targetName);
            }

            if (CanExecuteOutputControlFlows(targetViewModel, activityViewModels))
            {
                var operation = result.CreateItemInDropOperations();
                operation.Name = SelectDropOperationDialogAddOutputControlFlowsOperationName;
                operation.Description = string.IsNullOrEmpty(targetName) ?
                    LocalizationService.Localize("SelectDropOperation_AddOutputControlFlows_Tooltip") :
                    string.Format(LocalizationService.Localize("SelectDropOperation_AddOutputControlFlows_Tooltip_WithName"), targetName);
            }

            return result;
        }

        public override void ProcessDialogResultOfDropOn(ViewModel dialogModel, ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels,
                                           DragDropType dropType)
        {
            // A cancelled dialog or one with no selected operation leaves the drag list untouched.
            if (!(dialogModel is SelectDropOperationDialogModel selectDropOperationDialogModel) || selectDropOperationDialogModel.SelectedDropOperation == null)
            {
                return;
            }

            // ToList makes a separate list, so the later RemoveAll on remainingDragViewModels
            // cannot change it.
            var activityViewModels = ActivityRealizeDropExtension.GetActivityViewModels(remainingDragViewModels).ToList();
            if (!activityViewModels.Any())
            {
                return;
            }

            // View models to notify after the operation: the target plus each distinct parent of
            // the dragged activities.
            var resultViewModels = new List<ViewModel>(new []{targetViewModel});
            
            // The Contains check skips parents already present; for example, three activities
            // under parents P, P and the target give the list [target, P].
            foreach (var activityToMove in activityViewModels.Where(activityToMove => !resultViewModels.Contains(activityToMove.ParentViewModel)))
            {
                resultViewModels.Add(activityToMove.ParentViewModel);
            }

            try
            {
                // The wait cursor is reset in the finally block on every exit, including the early
                // return in the switch default and any exception.
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));
                
                if (selectDropOperationDialogModel.SelectedDropOperation.Name == SelectDropOperationDialogMoveActivitiesOperationName ||
                    selectDropOperationDialogModel.SelectedDropOperation.Name == SelectDropOperationDialogInsertAboveActivityOperationName ||
                    selectDropOperationDialogModel.SelectedDropOperation.Name == SelectDropOperationDialogInsertBelowActivityOperationName)
                {
                    // When one project plan view model covers all affected view models and no
                    // request refresh is needed, notifying that plan alone replaces notifying each
                    // parent.
                    var projectPlanViewModel = ProjectPlanViewModelUtil.GetSingleProjectPlanViewModelToRefresh(resultViewModels, out var isRequestResultRefreshNeeded);
                    if (projectPlanViewModel != null && !isRequestResultRefreshNeeded)
                    {
                        // Performance improvement: Notify on ProjectPlanViewModel will refresh its child view models -> so the parent targetViewModel should not be notified
                        resultViewModels = new List<ViewModel>(new[] { projectPlanViewModel});
                    }

                    // Maps the dialog entry name to the service operation name; the enclosing
                    // condition already limits the name to these three cases.
                    var operation = string.Empty;
                    switch (selectDropOperationDialogModel.SelectedDropOperation.Name)
                    {
                        case SelectDropOperationDialogMoveActivitiesOperationName:
                            operation = MoveActivityOperation;
                            break;
                        case SelectDropOperationDialogInsertAboveActivityOperationName:
                            operation = InsertAboveActivityOperation;
                            break;
                        case SelectDropOperationDialogInsertBelowActivityOperationName:
                            operation = InsertBelowActivityOperation;
                            break;
                        default:
                            return;
                    }

                    ViewModelService.ExecuteOperation(ActivityDropService, operation, targetViewModel, activityViewModels, resultViewModels.Distinct());

                    // Without a project plan, a move relies on the resultViewModels notification,
                    // while inserts also refresh the target's parent.
                    if (projectPlanViewModel != null)
                    {
                        // Raise notification on ProjectPlanViewModel to refresh the active activities collection
                        ProjectPlanViewModelUtil.InvokeProjectPlanChildViewModelsChanged(projectPlanViewModel);
                    }
                    else if (selectDropOperationDialogModel.SelectedDropOperation.Name == SelectDropOperationDialogInsertAboveActivityOperationName ||
                             selectDropOperationDialogModel.SelectedDropOperation.Name == SelectDropOperationDialogInsertBelowActivityOperationName)
                    {
                        // hard reload by refreshing the parent of the target
                        targetViewModel.ParentViewModel?.Refresh();
                    }

                    // Expands the target activity and loads its children if they are not yet
                    // loaded, so the dropped activities can be shown under it.
                    if (targetViewModel is ActivityViewModel activityViewModel)
                    {
                        activityViewModel.IsExpanded = true;
                        if (!activityViewModel.AreLazyChildrenLoaded)
                        {
                            ViewModelService.LoadChildViewModels(activityViewModel, 0);
                        }
                    }
                }
                else if (selectDropOperationDialogModel.SelectedDropOperation.Name == SelectDropOperationDialogAddInputControlFlowsOperationName)
                {
                    // Control-flow operations notify only the target view model and leave the tree
                    // structure and expansion as they are.
                    ViewModelService.ExecuteOperation(ActivityDropService, AddInputControlFlowsOperation, targetViewModel, activityViewModels, new List<ViewModel>(new[] { targetViewModel }));
                }
                else if (selectDropOperationDialogModel.SelectedDropOperation.Name == SelectDropOperationDialogAddOutputControlFlowsOperationName)
                {
                    ViewModelService.ExecuteOperation(ActivityDropService, AddOutputControlFlowsOperation, targetViewModel, activityViewModels, new List<ViewModel>(new[] { targetViewModel }));
                }

                // Clears the handled activities from the shared list only after the operation
                // succeeded; on an exception they stay in it.
                RemoveHandledItemsFromRemainingDragViewModels(remainingDragViewModels);
            }
            catch
            {
                // Undoes the expansion that may have been set above before the exception is
                // rethrown.
                if (targetViewModel is ActivityViewModel activityViewModel)
                {
                    activityViewModel.IsExpanded = false;
                }

                throw;
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        protected override void RemoveHandledItemsFromRemainingDragViewModels(List<ViewModel> remainingDragViewModels)
        {
            // The receiver of the Contains method group is evaluated once, before RemoveAll
            // starts, so the activity set is fixed while items are removed.
            remainingDragViewModels.RemoveAll(ActivityRealizeDropExtension.GetActivityViewModels(remainingDragViewModels).Contains);
        }

        /// <summary>
        /// Uses reflection so any view model type works: it is a milestone only if it has a
        /// StereoTypeHierarchy property whose string value contains "Milestone".
        /// </summary>
        private static bool IsMilestone(ViewModel activityViewModel)
        {
            var stereotypeProperty = activityViewModel.GetType().GetProperty("StereoTypeHierarchy");

            return stereotypeProperty != null && stereotypeProperty.GetValue(activityViewModel).ToString().Contains("Milestone");
        }
    }
}
