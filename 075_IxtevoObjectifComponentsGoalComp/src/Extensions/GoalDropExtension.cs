/*
 * Decides whether requirements, stakeholders and use cases dragged onto a goal may be dropped
 * there, and carries out the drop. The target goal is resolved from the target view model's
 * context entity or, failing that, its goal diagram node. The dragged view models are split by
 * entity type name into three groups, each accepted only when it is non-empty and every member may
 * form that group's relationship with the goal. CanHandleDrop, both confirmation texts and DropOn
 * repeat this per-group test against the current drag list.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Extensions
{
    public class GoalDropExtension : ViewModelDropExtension<ViewModel>
    {
        /// <summary>
        /// Entity type names passed verbatim to the lookups: the goal name finds the target's
        /// context entity, the other three pick out the dragged view models of each group.
        /// </summary>
        private const string GoalEntityTypeName = "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal";
        private const string RequirementEntityTypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";
        private const string StakeholderEntityTypeName = "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder";
        private const string UseCaseEntityTypeName = "Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase";
        /// <summary>
        /// Each service id pairs with the operation name below it in one ExecuteDropOn call:
        /// requirements go to the requirement service, stakeholders to the goal service and use
        /// cases to the use case service.
        /// </summary>
        private const string RequirementModelServiceId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.RequirementDragDropService";
        private const string DropRequirementsOnGoalOperationName = "DropRequirementsOnGoal";
        private const string GoalModelServiceId = "Ixtevo.Objectif.Components.GoalComponent.GoalServices.GoalDragDropService";
        private const string DropStakeholdersOnGoalOperationName = "DropStakeholdersOnGoal";
        private const string UseCaseModelServiceId = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseServices.UseCaseDragDropService";
        private const string DropUseCasesOnGoalOperationName = "DropUseCasesOnGoal";
        /// <summary>
        /// Taken from the GoalNodeViewModel type itself, so the fallback node lookup in
        /// GetTargetEntityId uses that class's current full name.
        /// </summary>
        private static readonly string GoalNodeViewModelName = typeof(GoalNodeViewModel).FullName;

        /// <summary>
        /// Reports int.MaxValue, the largest value an int can hold, so no other drop extension can
        /// report a higher priority.
        /// </summary>
        public override int Priority
        {
            get
            {
                return int.MaxValue;
            }
        }

        /// <summary>
        /// Tries the context entity of Goal type first and, only if that lookup fails, the semantic
        /// element of a GoalNodeViewModel. The second lookup's out value is returned whether or not
        /// it succeeds; CanHandleDrop treats null as no target.
        /// </summary>
        private EntityId GetTargetEntityId(ViewModel targetViewModel)
        {
            EntityId targetEntityId;
            if (!targetViewModel.TryGetContextEntityId(GoalEntityTypeName, out targetEntityId))
            {
                targetViewModel.TryGetNodeSemanticElement(GoalNodeViewModelName, out targetEntityId);
            }
            return targetEntityId;
        }

        /// <summary>
        /// Rejects every location other than On, and any goal that resolves to null or lacks read
        /// access.
        /// </summary>
        public override bool CanHandleDrop(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropLocation dragDropPosition, DragDropType dropType)
        {
            if (dragDropPosition != DragDropLocation.On)
                return false;
            EntityId targetEntityId = GetTargetEntityId(targetViewModel);
            if (targetEntityId == null)
                return false;
            if (!targetEntityId.HasReadAccessKind())
                return false;

            bool canHandleRequirements = false;
            bool canHandleStakeholders = false;
            bool canHandleUseCases = false;
            List<ViewModel> dropViewModelsToHandleAsRequirements = this.GetViewModelsWithEntityType(remainingDragViewModels, RequirementEntityTypeName);
            canHandleRequirements = CanHandleRequirements(dropViewModelsToHandleAsRequirements, targetEntityId);
            List<ViewModel> dropViewModelsToHandleAsStakeholders = this.GetViewModelsWithEntityType(remainingDragViewModels, StakeholderEntityTypeName);
            canHandleStakeholders = CanHandleStakeholders(dropViewModelsToHandleAsStakeholders, targetEntityId);
            List<ViewModel> dropViewModelsToHandleAsUseCases = this.GetViewModelsWithEntityType(remainingDragViewModels, UseCaseEntityTypeName);
            canHandleUseCases = CanHandleUseCases(dropViewModelsToHandleAsUseCases, targetEntityId);
            // All three groups are evaluated and any one suffices: for two requirements and one
            // stakeholder where only the requirements pass, this returns true and DropOn then
            // handles just the requirements.
            return canHandleRequirements || canHandleStakeholders || canHandleUseCases;
        }

        /// <summary>
        /// Runs the groups in a fixed order: requirements, stakeholders, use cases. Each handler
        /// re-resolves the target and re-filters remainingDragViewModels, which ExecuteDropOn
        /// receives by ref, so a later handler works on the list as the earlier one left it.
        /// </summary>
        public override void DropOn(ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            HandleRequirements(targetViewModel, ref remainingDragViewModels);
            HandleStakeholders(targetViewModel, ref remainingDragViewModels);
            HandleUseCases(targetViewModel, ref remainingDragViewModels);
        }
        private void HandleRequirements(ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels)
        {
            EntityId targetEntityId = GetTargetEntityId(targetViewModel);
            List<ViewModel> dropViewModelsToHandleAsRequirements = this.GetViewModelsWithEntityType(remainingDragViewModels, RequirementEntityTypeName);
            if (CanHandleRequirements(dropViewModelsToHandleAsRequirements, targetEntityId))
            {
                string message;
                this.ExecuteDropOn(targetViewModel, ref remainingDragViewModels, dropViewModelsToHandleAsRequirements, RequirementModelServiceId, DropRequirementsOnGoalOperationName, out message);
                // The flag is true when more than one requirement was dropped; it is passed with
                // the message from ExecuteDropOn and four resource keys covering one or several
                // requirements.
                this.AddSuccessMessageToOutputProvider(message, dropViewModelsToHandleAsRequirements.Count > 1, "Requirement_To_Goal_Added", "Requirement_To_Goal_Added_WithGoal", "Requirements_To_Goal_Added", "Requirements_To_Goal_Added_WithGoal");
            }
        }

        private void HandleStakeholders(ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels)
        {
            EntityId targetEntityId = GetTargetEntityId(targetViewModel);
            List<ViewModel> dropViewModelsToHandleAsStakeholders = this.GetViewModelsWithEntityType(remainingDragViewModels, StakeholderEntityTypeName);
            if (CanHandleStakeholders(dropViewModelsToHandleAsStakeholders, targetEntityId))
            {
                string message;
                this.ExecuteDropOn(targetViewModel, ref remainingDragViewModels, dropViewModelsToHandleAsStakeholders, GoalModelServiceId, DropStakeholdersOnGoalOperationName, out message);
                this.AddSuccessMessageToOutputProvider(message, dropViewModelsToHandleAsStakeholders.Count > 1, "Stakeholder_To_Goal_Added", "Stakeholder_To_Goal_Added_WithGoal", "Stakeholders_To_Goal_Added", "Stakeholders_To_Goal_Added_WithGoal");
            }
        }

        private void HandleUseCases(ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels)
        {
            EntityId targetEntityId = GetTargetEntityId(targetViewModel);
            List<ViewModel> dropViewModelsToHandleAsUseCases = this.GetViewModelsWithEntityType(remainingDragViewModels, UseCaseEntityTypeName);
            if (CanHandleUseCases(dropViewModelsToHandleAsUseCases, targetEntityId))
            {
                string message;
                this.ExecuteDropOn(targetViewModel, ref remainingDragViewModels, dropViewModelsToHandleAsUseCases, UseCaseModelServiceId, DropUseCasesOnGoalOperationName, out message);
                this.AddSuccessMessageToOutputProvider(message, dropViewModelsToHandleAsUseCases.Count > 1, "UseCase_To_Goal_Added", "UseCase_To_Goal_Added_WithGoal", "UseCases_To_Goal_Added", "UseCases_To_Goal_Added_WithGoal");
            }
        }

        /// <summary>
        /// Builds one caption per group that would be accepted and joins them with " &amp; ".
        /// Requirements plus use cases gives the requirement caption, " &amp; ", then the use case
        /// caption; a single group's caption comes back unchanged.
        /// </summary>
        public override string GetConfirmCaption(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            EntityId targetEntityId = GetTargetEntityId(targetViewModel);
            List<string> messages = new List<string>();

            List<ViewModel> dropViewModelsToHandleAsRequirements = this.GetViewModelsWithEntityType(remainingDragViewModels, RequirementEntityTypeName);
            if (CanHandleRequirements(dropViewModelsToHandleAsRequirements, targetEntityId))
            {
                messages.Add(this.GetConfirmMessage(dropViewModelsToHandleAsRequirements, "Requirement_To_Goal_ConfirmCaption", "Requirements_To_Goal_ConfirmCaption"));
            }

            List<ViewModel> dropViewModelsToHandleAsStakeholders = this.GetViewModelsWithEntityType(remainingDragViewModels, StakeholderEntityTypeName);
            if (CanHandleStakeholders(dropViewModelsToHandleAsStakeholders, targetEntityId))
            {
                messages.Add(this.GetConfirmMessage(dropViewModelsToHandleAsStakeholders, "Stakeholder_To_Goal_ConfirmCaption", "Stakeholders_To_Goal_ConfirmCaption"));
            }

            List<ViewModel> dropViewModelsToHandleAsUseCases = this.GetViewModelsWithEntityType(remainingDragViewModels, UseCaseEntityTypeName);
            if (CanHandleUseCases(dropViewModelsToHandleAsUseCases, targetEntityId))
            {
                messages.Add(this.GetConfirmMessage(dropViewModelsToHandleAsUseCases, "UseCase_To_Goal_ConfirmCaption", "UseCases_To_Goal_ConfirmCaption"));
            }

            if (messages.Any())
            {
                return string.Join(" & ", messages);
            }
            // When no group qualifies, the base extension supplies the caption.
            return base.GetConfirmCaption(targetViewModel, remainingDragViewModels, dropType);
        }

        /// <summary>
        /// Uses the same group tests as the caption, but joins the questions with a blank line
        /// ("\n\n") so each stands as its own paragraph.
        /// </summary>
        public override string GetConfirmQuestion(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            EntityId targetEntityId = GetTargetEntityId(targetViewModel);
            List<string> messages = new List<string>();

            List<ViewModel> dropViewModelsToHandleAsRequirements = this.GetViewModelsWithEntityType(remainingDragViewModels, RequirementEntityTypeName);
            if (CanHandleRequirements(dropViewModelsToHandleAsRequirements, targetEntityId))
            {
                messages.Add(this.GetConfirmMessage(dropViewModelsToHandleAsRequirements, "Requirement_To_Goal_ConfirmQuestion", "Requirements_To_Goal_ConfirmQuestion"));
            }

            List<ViewModel> dropViewModelsToHandleAsStakeholders = this.GetViewModelsWithEntityType(remainingDragViewModels, StakeholderEntityTypeName);
            if (CanHandleStakeholders(dropViewModelsToHandleAsStakeholders, targetEntityId))
            {
                messages.Add(this.GetConfirmMessage(dropViewModelsToHandleAsStakeholders, "Stakeholder_To_Goal_ConfirmQuestion", "Stakeholders_To_Goal_ConfirmQuestion"));
            }

            List<ViewModel> dropViewModelsToHandleAsUseCases = this.GetViewModelsWithEntityType(remainingDragViewModels, UseCaseEntityTypeName);
            if (CanHandleUseCases(dropViewModelsToHandleAsUseCases, targetEntityId))
            {
                messages.Add(this.GetConfirmMessage(dropViewModelsToHandleAsUseCases, "UseCase_To_Goal_ConfirmQuestion", "UseCases_To_Goal_ConfirmQuestion"));
            }

            if (messages.Any())
            {
                return string.Join("\n\n", messages);
            }
            return base.GetConfirmQuestion(targetViewModel, remainingDragViewModels, dropType);
        }

        /// <summary>
        /// Picks the plural key when the group has more than one element and the singular key
        /// otherwise. Callers pass only groups already checked to be non-empty, so the singular
        /// case means exactly one.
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
        /// A group qualifies only if it has at least one element and every dragged entity can
        /// create a GoalDerivedReqRshp relationship to the target. One refusal rejects the whole
        /// group: three requirements with one refused yields false. The count check is needed
        /// because All returns true on an empty sequence.
        /// </summary>
        private bool CanHandleRequirements(List<ViewModel> dropViewModels, EntityId targetEntityId)
        {
            return dropViewModels.Count > 0 && dropViewModels.All(vm => vm.EntityId.CanCreateRelationship(targetEntityId, "GoalDerivedReqRshp", true));
        }

        private bool CanHandleStakeholders(List<ViewModel> dropViewModels, EntityId targetEntityId)
        {
            // Same rule using OwnsRelationship, for stakeholders.
            return dropViewModels.Count > 0 && dropViewModels.All(vm => vm.EntityId.CanCreateRelationship(targetEntityId, "OwnsRelationship", true));
        }

        private bool CanHandleUseCases(List<ViewModel> dropViewModels, EntityId targetEntityId)
        {
            // Same rule using GoalDerivedUseCaseRshp, for use cases.
            return dropViewModels.Count > 0 && dropViewModels.All(vm => vm.EntityId.CanCreateRelationship(targetEntityId, "GoalDerivedUseCaseRshp", true));
        }
    }
}
