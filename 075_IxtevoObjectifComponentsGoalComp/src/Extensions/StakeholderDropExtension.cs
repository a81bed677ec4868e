/*
 * Handles dropping requirements and goals onto a stakeholder. CanHandleDrop accepts only drops
 * located "On" a stakeholder the user can write to, and only when at least one of the two dragged
 * groups can all be related to it. DropOn handles requirements first and then goals. Each group is
 * sent to the goal drag-drop service under its own operation name, and a localized success message
 * is then added. The confirm caption and confirm question join the localized text for each group
 * that would be handled, falling back to the base text when neither group qualifies. The target id
 * is resolved again in every method rather than kept in shared state.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Extensions
{
    public class StakeholderDropExtension : ViewModelDropExtension<ViewModel>
    {
        private const string StakeholderEntityName = "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder";
        private const string GoalEntityName = "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal";
        private const string RequirementEntityName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";
        private const string GoalModelServiceId = "Ixtevo.Objectif.Components.GoalComponent.GoalServices.GoalDragDropService";
        private const string DropRequirementsOnStakeholderOperationName = "DropRequirementsOnStakeholder";
        private const string DropGoalsOnStakeholderOperationName = "DropGoalsOnStakeholder";

        /// <summary>
        /// Taken from the stakeholder node type itself, so it follows any rename of that class.
        /// </summary>
        private static readonly string StakeholderNodeName = typeof(StakeholderNodeViewModel).FullName;

        /// <summary>
        /// The largest possible int, so no other extension can declare a higher Priority value.
        /// </summary>
        public override int Priority => int.MaxValue;

        /// <summary>
        /// Tries the stakeholder context entity first and falls back to a stakeholder diagram
        /// node's semantic element. It returns null when neither is found.
        /// </summary>
        private EntityId GetTargetEntityId(ViewModel targetViewModel)
        {
            EntityId stackholderEntityId = null;

            // Element was dropped onto an existing stakeholder node
            if (!targetViewModel.TryGetContextEntityId(StakeholderEntityName, out stackholderEntityId))
            {
                // Element was dropped onto a new (not yet persisted) stakeholder node
                targetViewModel.TryGetNodeSemanticElement(StakeholderNodeName, out stackholderEntityId);
            }

            return stackholderEntityId;
        }

        public override bool CanHandleDrop(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropLocation dragDropPosition, DragDropType dropType)
        {
            if (dragDropPosition != DragDropLocation.On)
            {
                return false;
            }

            // The drop is refused unless a stakeholder id was found and the user has write access
            // to it.
            var dropEntityId = GetTargetEntityId(targetViewModel);

            if (dropEntityId == null || !dropEntityId.HasWriteAccessKind())
            {
                return false;
            }

            // One handleable group is enough. For example, two requirements that can all be
            // related plus one goal that cannot still give true.
            var canHandleAnyDrop = false;

            var requirementViewModels = GetViewModelsWithEntityType(remainingDragViewModels, RequirementEntityName);
            bool canHandleRequirements = CanHandleRequirements(requirementViewModels, dropEntityId);
            canHandleAnyDrop |= canHandleRequirements;

            var goalViewModels = GetViewModelsWithEntityType(remainingDragViewModels, GoalEntityName);
            var canHandleGoals = CanHandleGoals(goalViewModels, dropEntityId);
            canHandleAnyDrop |= canHandleGoals;

            return canHandleAnyDrop;
        }

        /// <summary>
        /// Goals are filtered from the list only after HandleRequirements has received it by ref,
        /// so any change it makes to the list is seen by HandleGoals.
        /// </summary>
        public override void DropOn(ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            HandleRequirements(targetViewModel, ref remainingDragViewModels);
            HandleGoals(targetViewModel, ref remainingDragViewModels);
        }

        private void HandleRequirements(ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels)
        {
            // No null or write-access check is made here; the only guard is CanHandleRequirements.
            var dropEntityId = GetTargetEntityId(targetViewModel);
            var requirementViewModels = GetViewModelsWithEntityType(remainingDragViewModels, RequirementEntityName);
            if (CanHandleRequirements(requirementViewModels, dropEntityId))
            {
                ExecuteDropOn(targetViewModel, ref remainingDragViewModels, requirementViewModels, GoalModelServiceId, DropRequirementsOnStakeholderOperationName, out var operationResult);
                // The plural flag is true when more than one requirement was dropped. The four
                // keys cover singular or plural, each with and without the stakeholder in the
                // text.
                AddSuccessMessageToOutputProvider(
                    operationResult,
                    requirementViewModels.Count > 1,
                    "Requirement_To_Stakeholder_Added",
                    "Requirement_To_Stakeholder_Added_WithStakeholder",
                    "Requirements_To_Stakeholder_Added",
                    "Requirements_To_Stakeholder_Added_WithStakeholder");
            }
        }
        private void HandleGoals(ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels)
        {
            var dropEntityId = GetTargetEntityId(targetViewModel);
            var goalViewModels = GetViewModelsWithEntityType(remainingDragViewModels, GoalEntityName);
            if (CanHandleGoals(goalViewModels, dropEntityId))
            {
                ExecuteDropOn(targetViewModel, ref remainingDragViewModels, goalViewModels, GoalModelServiceId, DropGoalsOnStakeholderOperationName, out var operationResult);
                // Same reporting as for requirements, driven by the number of goals.
                AddSuccessMessageToOutputProvider(
                    operationResult,
                    goalViewModels.Count > 1,
                    "Goal_To_Stakeholder_Added",
                    "Goal_To_Stakeholder_Added_WithStakeholder",
                    "Goals_To_Stakeholder_Added",
                    "Goals_To_Stakeholder_Added_WithStakeholder");
            }
        }

        /// <summary>
        /// Parts are joined with " &amp; ". When both groups qualify, the requirement caption comes
        /// first and the goal caption second.
        /// </summary>
        public override string GetConfirmCaption(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            var dropEntityId = GetTargetEntityId(targetViewModel);
            var confirmMessageParts = new List<string>();
            var requirementViewModels = GetViewModelsWithEntityType(remainingDragViewModels, RequirementEntityName);
            if (CanHandleRequirements(requirementViewModels, dropEntityId))
            {
                confirmMessageParts.Add(GetConfirmMessage(
                    requirementViewModels,
                    "Requirement_To_Stakeholder_ConfirmCaption",
                    "Requirements_To_Stakeholder_ConfirmCaption"));
            }

            var goalViewModels = GetViewModelsWithEntityType(remainingDragViewModels, GoalEntityName);
            if (CanHandleGoals(goalViewModels, dropEntityId))
            {
                confirmMessageParts.Add(GetConfirmMessage(
                    goalViewModels,
                    "Goal_To_Stakeholder_ConfirmCaption",
                    "Goals_To_Stakeholder_ConfirmCaption"));
            }

            if (confirmMessageParts.Any())
            {
                return string.Join(" & ", confirmMessageParts);
            }

            return base.GetConfirmCaption(targetViewModel, remainingDragViewModels, dropType);
        }

        /// <summary>
        /// Question parts are separated by a blank line, in the same order as the caption.
        /// </summary>
        public override string GetConfirmQuestion(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            var dropEntityId = GetTargetEntityId(targetViewModel);
            var confirmMessageParts = new List<string>();
            var requirementViewModels = GetViewModelsWithEntityType(remainingDragViewModels, RequirementEntityName);
            if (CanHandleRequirements(requirementViewModels, dropEntityId))
            {
                confirmMessageParts.Add(GetConfirmMessage(
                    requirementViewModels,
                    "Requirement_To_Stakeholder_ConfirmQuestion",
                    "Requirements_To_Stakeholder_ConfirmQuestion"));
            }

            var goalViewModels = GetViewModelsWithEntityType(remainingDragViewModels, GoalEntityName);
            if (CanHandleGoals(goalViewModels, dropEntityId))
            {
                confirmMessageParts.Add(GetConfirmMessage(
                    goalViewModels,
                    "Goal_To_Stakeholder_ConfirmQuestion",
                    "Goals_To_Stakeholder_ConfirmQuestion"));
            }

            if (confirmMessageParts.Any())
            {
                return string.Join("\n\n", confirmMessageParts);
            }

            return base.GetConfirmQuestion(targetViewModel, remainingDragViewModels, dropType);
        }

        /// <summary>
        /// A count above one selects the plural key; zero or one selects the singular key.
        /// </summary>
        private string GetConfirmMessage(IEnumerable<ViewModel> draggedViewModels, string singleDragViewModelMessage, string multipleDragViewModelsMessage)
        {
            if (draggedViewModels.Count() > 1)
            {
                return LocalizationService.Localize(multipleDragViewModelsMessage);
            }

            return LocalizationService.Localize(singleDragViewModelMessage);
        }

        /// <summary>
        /// The Count check is needed because All returns true on an empty list, which would
        /// otherwise report an empty group as handleable. The stakeholder is the source of the
        /// relationship.
        /// </summary>
        private bool CanHandleRequirements(List<ViewModel> dropViewModels, EntityId targetEntityId)
        {
            return dropViewModels.Count > 0 && dropViewModels.All(vm => targetEntityId.CanCreateRelationship(vm.EntityId, "StakeholderReqInterestRelationship"));
        }
        /// <summary>
        /// Same rule for goals, using the owning relationship with the stakeholder as its source.
        /// </summary>
        private bool CanHandleGoals(List<ViewModel> dropViewModels, EntityId targetEntityId)
        {
            return dropViewModels.Count > 0 && dropViewModels.All(vm => targetEntityId.CanCreateRelationship(vm.EntityId, "OwnsRelationship"));
        }
    }
}
