/*
 * Handles dropping dragged view models onto an activity whose user has write access, turning them
 * into realize relationships between that activity and requirements. Dragged items are sorted into
 * three groups by filters: requirement entities, view models that point at a requirement (each
 * converted into a new realize-requirement view model), and existing realize relationships.
 * CanHandleDrop accepts the drop when any one group passes its check. DropOn then runs one handler
 * per group over the shared remaining-drag list; each calls a remote realize service operation
 * under a wait cursor and removes what it sent, and finally the list is cleared. The confirm
 * caption and question reuse the same filters and checks to choose singular or plural texts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Extensions
{
    /// <summary>
    /// The group filters and checks are static and use no instance state; the only fields are the
    /// constant service and operation names.
    /// </summary>
    public class ActivityRealizeDropExtension : ViewModelDropExtension<ViewModel>
    {
        /// <summary>
        /// Service and operation names passed to ViewModelService.ExecuteOperation by the drop
        /// handlers. AddRealizeRequirement serves both requirement groups, while realize
        /// relationships use the move or copy operation depending on the drop type.
        /// </summary>
        private const string ActivityRealizeServiceName = "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ActivityRealizeService";
        private const string AddRealizeRequirementOperationName = "AddRealizeRequirement";
        private const string MoveRealizeRelationshipOperationName = "MoveRealizeRelationship";
        private const string CopyRealizeRelationshipOperationName = "CopyRealizeRelationship";

        private const string ActivityDropServiceName = "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ActivityDropService";
        private const string MoveActivityOperationName = "MoveActivities";
        private const string CopyActivityOperationName = "CopyActivities";

        public override int Priority
        {
            get { return 1; }
        }

        public override bool CanHandleDrop(
            ViewModel targetViewModel,
            List<ViewModel> remainingDragViewModels,
            DragDropLocation dragDropPosition,
            DragDropType dropType)
        {
            // The target must be an activity entity. A target without an EntityId produces a null
            // comparison here and is rejected. Write access on the target is required before any
            // group is examined.
            var isTargetAnActivity = targetViewModel.EntityId?.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity";
            if (!isTargetAnActivity || !targetViewModel.HasWriteAccessKind)
            {
                return false;
            }

            // The three groups are ORed, so one acceptable group is enough even if other dragged
            // items fit no group; those items are skipped by every handler and then cleared in
            // DropOn. Short-circuiting also skips later filters, including the reflection-based
            // one, once an earlier group passes.
            var canHandleDrop =
                CanHandleRequirements(targetViewModel, GetRequirementViewModels(remainingDragViewModels)) ||
                CanHandleRequirementReferencingViewModels(targetViewModel, GetRequirementReferencingViewModels(remainingDragViewModels)) ||
                CanHandleRealizeViewModels(targetViewModel, GetRealizeViewModels(remainingDragViewModels), dropType);

            return isTargetAnActivity && canHandleDrop;
        }

        /// <summary>
        /// Needs at least one requirement, and every one must allow an ActivityRealizeReqRship
        /// relationship to be created from the target's entity; a single refusal rejects the whole
        /// group.
        /// </summary>
        public static bool CanHandleRequirements(ViewModel targetViewModel, IList<ViewModel> viewModels)
        {
            if (viewModels.Count <= 0)
            {
                return false;
            }

            return viewModels.All(vm => targetViewModel.EntityId.CanCreateRelationship(vm.EntityId, "ActivityRealizeReqRship", true));
        }

        /// <summary>
        /// Dispatches on the drop type: Move uses the write-access check, and every other type uses
        /// the copy check.
        /// </summary>
        public static bool CanHandleActivities(ViewModel targetViewModel, IList<ViewModel> viewModels, DragDropType dropType)
        {
            if (dropType == DragDropType.Move)
            {
                return CanHandleActivitiesForMove(targetViewModel, viewModels);
            }

            return CanHandleActivitiesForCopy(targetViewModel, viewModels);
        }

        /// <summary>
        /// A copy needs a non-empty list and a writable target. Each dragged item also needs read
        /// access and the functional-scope right to create its stereotype in the target's context.
        /// </summary>
        public static bool CanHandleActivitiesForCopy(ViewModel targetViewModel, IList<ViewModel> viewModels)
        {
            return
                viewModels.Any() &&
                targetViewModel.HasWriteAccessKind &&
                viewModels.All(vm => vm.HasReadAccessKind && DragDropElementExtensions.HasFunctionalScopeRightToCreateInContext(null, vm.EntityId.StereoTypeId, targetViewModel.EntityId.ContextId));
        }

        /// <summary>
        /// A move needs write access on the target and on every dragged item. Because All is true
        /// on an empty sequence, an empty list passes whenever the target is writable.
        /// </summary>
        public static bool CanHandleActivitiesForMove(ViewModel targetViewModel, IList<ViewModel> viewModels)
        {
            return
                targetViewModel.HasWriteAccessKind &&
                viewModels.All(vm => vm.HasWriteAccessKind);
        }

        /// <summary>
        /// Applies the same rule as CanHandleRequirements, but to the view models built by
        /// GetRequirementReferencingViewModels.
        /// </summary>
        public static bool CanHandleRequirementReferencingViewModels(ViewModel targetViewModel, IList<ViewModel> viewModels)
        {
            if (viewModels.Count <= 0)
            {
                return false;
            }

            return viewModels.All(vm => targetViewModel.EntityId.CanCreateRelationship(vm.EntityId, "ActivityRealizeReqRship", true));
        }

        public static bool CanHandleRealizeViewModels(ViewModel targetViewModel, IList<ViewModel> viewModels, DragDropType dropType)
        {
            if (dropType == DragDropType.Move)
            {
                return CanHandleRealizeViewModelsForMove(targetViewModel, viewModels);
            }

            return CanHandleRealizeViewModelsForCopy(targetViewModel, viewModels);
        }

        public static bool CanHandleRealizeViewModelsForCopy(ViewModel targetViewModel, IList<ViewModel> viewModels)
        {
            return targetViewModel.HasWriteAccessKind &&
                   viewModels.Any() &&
                   viewModels.All(vm => vm.HasReadAccessKind && DragDropElementExtensions.HasFunctionalScopeRightToCreateInContext(null, vm.EntityId.StereoTypeId, targetViewModel.EntityId.ContextId));
        }

        /// <summary>
        /// Unlike the activity move check, this one rejects an empty list. Only the dragged
        /// relationships' write access is tested here; the target's write access is tested in
        /// CanHandleDrop.
        /// </summary>
        public static bool CanHandleRealizeViewModelsForMove(ViewModel targetViewModel, IList<ViewModel> viewModels)
        {
            if (!viewModels.Any())
            {
                return false;
            }

            return viewModels.All(vm => vm.HasWriteAccessKind); 
        }

        public override void DropOn(
            ViewModel targetViewModel,
            ref List<ViewModel> remainingDragViewModels,
            DragDropType dropType)
        {
            // Each handler filters what the previous one left in the shared list, so an item
            // removed by an earlier handler is never handed to a later one. A handler returns
            // early when its group is empty or fails its check, and the remaining handlers still
            // run.
            HandleRequirementViewModels(remainingDragViewModels, targetViewModel);
            HandleRealizeViewModels(remainingDragViewModels, targetViewModel, dropType);
            HandleRequirementReferencingViewModels(remainingDragViewModels, targetViewModel);

            // Empties the caller's list, including any items that no handler accepted.
            remainingDragViewModels.Clear();
        }

        internal static void HandleRequirementViewModels(
            List<ViewModel> remainingDragViewModels,
            ViewModel targetActivityViewModel)
        {
            var requirementViewModels = GetRequirementViewModels(remainingDragViewModels);
            // DropOn does not call CanHandleDrop, so the group is checked again here. An empty
            // group returns before the wait cursor is set.
            if (requirementViewModels.Count == 0 || !CanHandleRequirements(targetActivityViewModel, requirementViewModels))
            {
                return;
            }

            try
            {
                // The finally block resets the cursor even if ExecuteOperation throws. Items are
                // removed only after the call returns, so a failed call leaves them in the list
                // while the exception propagates.
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ActivityRealizeActivityViewModel));

                ViewModelService.ExecuteOperation(
                    ActivityRealizeServiceName,
                    AddRealizeRequirementOperationName,
                    targetActivityViewModel,
                    requirementViewModels,
                    new List<ViewModel>(),
                    false,
                    null);

                foreach (var requirementVm in requirementViewModels)
                {
                    remainingDragViewModels.Remove(requirementVm);
                }
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        internal static void HandleActivityViewModels(
            List<ViewModel> remainingDragViewModels,
            ViewModel targetActivityViewModel,
            DragDropType dropType)
        {
        }

        internal static void HandleRequirementReferencingViewModels(
            List<ViewModel> remainingDragViewModels,
            ViewModel targetActivityViewModel)
        {
            // All other drag view models should be converted into requirement view models
            var requirementReferencingViewModels = GetRequirementReferencingViewModels(remainingDragViewModels);

            // External references point to requirements in a different context from the target
            // activity and are never sent to the service; context references share the target's
            // context. The external query is lazy, but it runs over the newly built list rather
            // than remainingDragViewModels, so removing items from the latter inside the loop
            // below is allowed.
            var externalReferences = GetExternalReferences(targetActivityViewModel, requirementReferencingViewModels);
            var contextReferences = GetContextReferences(targetActivityViewModel, requirementReferencingViewModels).ToList();

            foreach (var externalReference in externalReferences)
            {
                remainingDragViewModels.Remove(externalReference);
            }

            // An empty or unacceptable context group returns here, without calling the service and
            // without posting a warning.
            if (!CanHandleRequirementReferencingViewModels(targetActivityViewModel, contextReferences))
            {
                return;
            }

            // The key is computed before the service call and posted only after the call returns,
            // so an exception from the call means no warning is shown.
            var schedulingWarningMessage = GetSchedulingWarningMessage(contextReferences, externalReferences);

            if (!contextReferences.Any())
            {
                AddSchedulingWarningMessage(schedulingWarningMessage);
                return;
            }

            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ActivityRealizeActivityViewModel));

                ViewModelService.ExecuteOperation(
                    ActivityRealizeServiceName,
                    AddRealizeRequirementOperationName,
                    targetActivityViewModel,
                    contextReferences,
                    new List<ViewModel>(),
                    false,
                    null);

                foreach (var restContextReferences in contextReferences)
                {
                    remainingDragViewModels.Remove(restContextReferences);
                }

                AddSchedulingWarningMessage(schedulingWarningMessage);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        internal static void HandleRealizeViewModels(
          List<ViewModel> remainingDragViewModels,
          ViewModel targetActivityViewModel,
          DragDropType dropType)
        {
            var realizeViewModels = GetRealizeViewModels(remainingDragViewModels);

            if (realizeViewModels.Count == 0)
            {
                return;
            }

            // Move and Copy are each checked with their own rule before anything is sent.
            if (dropType == DragDropType.Move && !CanHandleRealizeViewModelsForMove(targetActivityViewModel, realizeViewModels))
            {
                return;
            }

            if (dropType == DragDropType.Copy && !CanHandleRealizeViewModelsForCopy(targetActivityViewModel, realizeViewModels))
            {
                return;
            }

            // Any drop type other than Move selects the copy relationship operation.
            string operationName = dropType == DragDropType.Move ? MoveRealizeRelationshipOperationName : CopyRealizeRelationshipOperationName;

            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ActivityRealizeActivityViewModel));

                ViewModelService.ExecuteOperation(
                    ActivityRealizeServiceName,
                    operationName,
                    targetActivityViewModel,
                    realizeViewModels,
                    new List<ViewModel>(),
                    false,
                    null);

                foreach (var realizeVm in realizeViewModels)
                {
                    remainingDragViewModels.Remove(realizeVm);
                }
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>
        /// Matches on the entity's type id string and skips items that have no EntityId. It returns
        /// a new list, so later removals from the drag list do not change it.
        /// </summary>
        internal static IList<ViewModel> GetRequirementViewModels(IEnumerable<ViewModel> remainingDragViewModels)
        {
            return remainingDragViewModels.Where(viewModel =>
            viewModel.EntityId != null &&
            viewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement").ToList();
        }

        /// <summary>
        /// Applies the same filter to activity entities.
        /// </summary>
        internal static IList<ViewModel> GetActivityViewModels(IEnumerable<ViewModel> remainingDragViewModels)
        {
            return remainingDragViewModels.Where(viewModel =>
            viewModel.EntityId != null &&
            viewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity").ToList();
        }

        /// <summary>
        /// Returns newly built RealizeRequirementViewModel objects instead of the dragged items,
        /// one for each dragged item from which a requirement id can be read. Iterating a ToList
        /// copy leaves the source list free to change.
        /// </summary>
        internal static IList<ViewModel> GetRequirementReferencingViewModels(IEnumerable<ViewModel> remainingDragViewModels)
        {
            var requirementReferencingViewModels = new List<ViewModel>();
            foreach (var viewModel in remainingDragViewModels.ToList())
            {
                var viewModelType = viewModel.GetType();
                MethodInfo methodInfo = null;

                EntityId requirementId = null;

                // Query rows are matched by exact full type name, so derived types fall through to
                // the later branches. Their requirement id is the first Requirement-typed id
                // returned by the non-public instance method GetAdditionalObservedEntityIds, which
                // is invoked through reflection; if the method is not found, the item is skipped.
                if (viewModelType.FullName == "Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.RowViewModel" ||
                    viewModelType.FullName == "Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.HierarchicalQueryRowViewModel")
                {
                    methodInfo = viewModelType.GetMethod("GetAdditionalObservedEntityIds", BindingFlags.NonPublic | BindingFlags.Instance);
                    if (methodInfo != null)
                    {
                        requirementId = ((IEnumerable<EntityId>)methodInfo.Invoke(viewModel, null))
                            .FirstOrDefault(e => e.EntityTypeId == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement");
                    }
                }
                else if (viewModelType.FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementReferenceViewModel")
                {
                    // Requirement reference view models are handled the same way, through the
                    // non-public GetObservedEntityIds.
                    methodInfo = viewModelType.GetMethod("GetObservedEntityIds", BindingFlags.NonPublic | BindingFlags.Instance);
                    if (methodInfo != null)
                    {
                        requirementId = ((IEnumerable<EntityId>)methodInfo.Invoke(viewModel, null)).FirstOrDefault(
                            e => e.EntityTypeId == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement");
                    }
                }
                else if (viewModel is RequirementsBacklogRequirementReferenceViewModel)
                {
                    // Backlog references and hierarchy-contained requirements expose the id
                    // directly. These is-checks also match derived types, unlike the name checks
                    // above.
                    requirementId = (viewModel as RequirementsBacklogRequirementReferenceViewModel).RequirementId;
                }
                else if (viewModel is RequirementsHierarchyContainedRequirementViewModel)
                {
                    requirementId = (viewModel as RequirementsHierarchyContainedRequirementViewModel).TargetRequirementId;
                }

                // Items of any other type, and items whose lookup found no requirement, are
                // skipped without error.
                if (requirementId == null)
                {
                    continue;
                }

                var requirementVm = new RealizeRequirementViewModel();

                requirementVm.Init(requirementId, null);

                requirementReferencingViewModels.Add(requirementVm);
            }

            return requirementReferencingViewModels;
        }

        internal static IList<ViewModel> GetRealizeViewModels(IEnumerable<ViewModel> remainingDragViewModels)
        {
            // Collects realize relationships in two ways: by view model type and by the
            // relationship's entity type id. An item that matches both would appear twice, and
            // Distinct removes the duplicate using the items' default equality.
            var realizeViewModels = remainingDragViewModels.OfType<ActivityRealizeRelationshipViewModel>().Cast<ViewModel>().ToList();

            realizeViewModels.AddRange(remainingDragViewModels.Where(vm =>
                vm.EntityId != null &&
                vm.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ActivityRealizeReqRship"));

            return realizeViewModels.Distinct().ToList();
        }

        public override string GetConfirmCaption(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            // The caption and the question use the same count. More than one qualifying item
            // selects the plural key, exactly one selects the singular key, and none falls back to
            // the base text. For example, two dragged requirements that pass CanHandleRequirements
            // give Requirements_To_Activity_ConfirmCaption.
            IList<ViewModel> draggedRequirements = GetDraggedRequirementsForCaption(targetViewModel, remainingDragViewModels, dropType);

            if (draggedRequirements.Count > 0)
            {
                return LocalizationService.Localize(draggedRequirements.Count > 1
                    ? "Requirements_To_Activity_ConfirmCaption"
                    : "Requirement_To_Activity_ConfirmCaption");
            }

            return base.GetConfirmCaption(targetViewModel, remainingDragViewModels, dropType);
        }

        public override string GetConfirmQuestion(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            IList<ViewModel> draggedRequirements = GetDraggedRequirementsForCaption(targetViewModel, remainingDragViewModels, dropType);

            if (draggedRequirements.Count > 0)
            {
                return LocalizationService.Localize(draggedRequirements.Count > 1
                    ? "Requirements_To_Activity_ConfirmQuestion"
                    : "Requirement_To_Activity_ConfirmQuestion");
            }

            return base.GetConfirmQuestion(targetViewModel, remainingDragViewModels, dropType);
        }

        /// <summary>
        /// Unlike CanHandleDrop, this adds every group that passes, so the count spans groups: one
        /// requirement plus one realize relationship counts 2 and gives the plural text. The
        /// referencing group is rebuilt on every call, which creates fresh wrapper view models each
        /// time.
        /// </summary>
        internal static IList<ViewModel> GetDraggedRequirementsForCaption(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            var draggedRequirements = new List<ViewModel>();

            var requirements = GetRequirementViewModels(remainingDragViewModels);
            var requirementReferences = GetRequirementReferencingViewModels(remainingDragViewModels);
            var realizes = GetRealizeViewModels(remainingDragViewModels);

            if (requirements.Count > 0 && CanHandleRequirements(targetViewModel, requirements))
            {
                draggedRequirements.AddRange(requirements);
            }

            if (requirementReferences.Count > 0 && CanHandleRequirementReferencingViewModels(targetViewModel, requirementReferences))
            {
                draggedRequirements.AddRange(requirementReferences);
            }

            // Realize relationships count only when they pass the check for the current drop type;
            // any other drop type adds none of them.
            if (realizes.Count > 0)
            {
                if (dropType == DragDropType.Move && CanHandleRealizeViewModelsForMove(targetViewModel, realizes))
                {
                    draggedRequirements.AddRange(realizes);
                }

                if (dropType == DragDropType.Copy && CanHandleRealizeViewModelsForCopy(targetViewModel, realizes))
                {
                    draggedRequirements.AddRange(realizes);
                }
            }

            return draggedRequirements;
        }

        public override bool IsConfirmEnabled(
          ViewModel targetViewModel,
          List<ViewModel> remainingDragViewModels,
          DragDropLocation dragDropPosition,
          DragDropType dropType)
        {
            // Confirmation is disabled when the target is a scheduling activity and every dragged
            // item is a backlog item or a scheduling realize relationship. Because All is true on
            // an empty list, an empty drag onto such a target is disabled too. In all other cases
            // the base rule decides.
            var targetActivity = targetViewModel is RequirementsSchedulingActivityViewModel;
            var onlyBacklogRequirements = remainingDragViewModels.All(IsBacklogRequirement);

            if (targetActivity && onlyBacklogRequirements)
            {
                return false;
            }

            return base.IsConfirmEnabled(targetViewModel, remainingDragViewModels, dragDropPosition, dropType);
        }

        private static bool IsBacklogRequirement(ViewModel dragViewModel)
        {
            return dragViewModel is RequirementsBacklogRequirementViewModel ||
                   dragViewModel is RequirementsBacklogRequirementReferenceViewModel ||
                   dragViewModel is RequirementsSchedulingActivityRealizeReqRshipViewModel;
        }

        /// <summary>
        /// Both helpers compare each item's EntityId.ContextId with the target's, and their results
        /// are exact complements of each other.
        /// </summary>
        private static IEnumerable<ViewModel> GetContextReferences(ViewModel targetViewModel, IEnumerable<ViewModel> source)
        {
            return source.Where(r => r.EntityId.ContextId == targetViewModel.EntityId.ContextId);
        }

        private static IEnumerable<ViewModel> GetExternalReferences(ViewModel targetViewModel, IEnumerable<ViewModel> source)
        {
            return source.Where(r => r.EntityId.ContextId != targetViewModel.EntityId.ContextId);
        }

        private static string GetSchedulingWarningMessage(IEnumerable<ViewModel> contextReferences, IEnumerable<ViewModel> externalReferences)
        {
            // Chooses a localisation key from the number of cross-context items and from whether
            // any same-context item was scheduled. For example, 0 external gives null (no
            // warning), 1 external with 2 context items gives
            // NotAllRequirementsScheduled_CrossProject, 1 external alone gives
            // RequirementNotScheduled_CrossProject, and 3 external alone gives
            // RequirementsNotScheduled_CrossProject.
            switch (externalReferences.Count())
            {
                case 0:
                    return null;
                case 1 when contextReferences.Count() != 0:
                    return "NotAllRequirementsScheduled_CrossProject";
                case 1:
                    return "RequirementNotScheduled_CrossProject";
                // Case 2 shares the default branch, so two or more external items all use the same
                // choice.
                case 2:
                default:
                    return contextReferences.Count() != 0 ? "NotAllRequirementsScheduled_CrossProject" : "RequirementsNotScheduled_CrossProject";
            }
        }

        private static void AddSchedulingWarningMessage(string schedulingWarningMessage)
        {
            // A null key means no warning; otherwise the localised text is posted to the output
            // provider as a warning.
            if (schedulingWarningMessage != null)
            {
                OutputProvider.Instance.AddMessage(MessageType.Warning, LocalizationService.Localize(schedulingWarningMessage));
            }
        }
    }
}
