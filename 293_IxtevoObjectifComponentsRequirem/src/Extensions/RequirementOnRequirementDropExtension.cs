/*
 * Handles dropping requirements, or items that stand for requirements, onto a requirement or
 * requirement relationship by linking them through a contains, derived or depends relationship.
 * CanHandleDrop admits the drop, CreateDialogForDropOn fills a selection dialog with the
 * relationship kinds that every dragged requirement allows, and ProcessDialogResultOfDropOn runs
 * the chosen operation. The operation names written into the dialog items are the same constants
 * that ProcessDialogResultOfDropOn compares against, so the two must stay in step. Once a choice
 * is processed, the dragged requirements are removed from the shared remaining-drag list so they
 * are not handled again.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Extensions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

    /// <summary>
    /// Works in two steps: a dialog offering the possible relationships is built first, and the
    /// drop is applied only after the user picks one.
    /// </summary>
    public class RequirementOnRequirementDropExtension : RequirementDropWithDialogExtension
    {
        /// <summary>
        /// Type id compared against a target's EntityTypeId to decide whether the target is itself
        /// a requirement or must be resolved from a relationship.
        /// </summary>
        private const string RequirementTypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";

        /// <summary>
        /// Service id passed to every ViewModelService.ExecuteOperation call below, together with
        /// one of the three drop operation names.
        /// </summary>
        private const string RequirementModelServiceId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.RequirementDragDropService";

        // DropRequirementsOnRequirementForDeriveRelationship
        private const string DropRequirementsOnRequirementForDeriveRelationshipOperationName = "DropRequirementsOnRequirementForDeriveRelationship";

        // DropRequirementsOnRequirementForContainRelationship
        private const string DropRequirementsOnRequirementForContainRelationshipOperationName = "DropRequirementsOnRequirementForContainRelationship";

        // DropRequirementsOnRequirementForDependsRelationship
        private const string DropRequirementsOnRequirementForDependsRelationshipOperationName = "DropRequirementsOnRequirementForDependsRelationship";

        // SelectDropOperation_ContainsReqRship
        private const string SelectDropOperationDialogContainsReqRshipOperationName = "SelectDropOperation_ContainsReqRship";

        // SelectDropOperation_DerivedReqRship
        private const string SelectDropOperationDialogDerivedReqRshipOperationName = "SelectDropOperation_DerivedReqRship";

        // SelectDropOperation_DependsReqRship
        private const string SelectDropOperationDialogDependsReqRshipOperationName = "SelectDropOperation_DependsReqRship";

        /// <summary>
        /// Each relationship kind is checked against every dragged requirement id, and the drop is
        /// accepted if at least one kind passes for all of them.
        /// </summary>
        public override bool CanHandleDrop(
            ViewModel targetViewModel,
            List<ViewModel> remainingDragViewModels,
            DragDropLocation dragDropPosition,
            DragDropType dropType)
        {
            // Drops before or after an item are left to other handlers; only a drop directly on
            // the target is handled here.
            if (dragDropPosition != DragDropLocation.On)
            {
                return false;
            }

            if (!IsRequirementOrReqRshipViewModel(targetViewModel))
            {
                return false;
            }

            var targetId = SurrogateElementDropService.GetRequirementId(targetViewModel);
            var dragReqViewModelIds = SurrogateElementDropService.GetRequirementIds(SurrogateElementDropService.GetRequirements(remainingDragViewModels));
            // This guard is needed because All returns true on an empty sequence, so without it a
            // drag holding no requirements would pass every check below.
            if (!dragReqViewModelIds.Any())
            {
                return false;
            }

            // Each flag is true only when every dragged id allows that relationship. For example,
            // if A may be contained by the target but B may not, the contains flag is false.
            // Contains takes the target first, while depends and derived take the dragged id
            // first.
            var canCreateAtLeastOneContainRship = dragReqViewModelIds.All(dragEntityId => RequirementDropHelper.CanCreateContainsReqRship(targetId, dragEntityId));
            var canCreateAtLeastOneDependsRship = dragReqViewModelIds.All(dragEntityId => RequirementDropHelper.CanCreateDependsReqRship(dragEntityId, targetId));
            var canCreateAtLeastOneDeriveRship = dragReqViewModelIds.All(dragEntityId => RequirementDropHelper.CanCreateDerivedReqRship(dragEntityId, targetId));

            return canCreateAtLeastOneContainRship || canCreateAtLeastOneDependsRship || canCreateAtLeastOneDeriveRship;
        }

        /// <summary>
        /// Builds the dialog that is shown before anything changes, holding one item for each
        /// relationship kind that can be created.
        /// </summary>
        public override ViewModel CreateDialogForDropOn(
            ViewModel targetViewModel,
            List<ViewModel> remainingDragViewModels,
            DragDropType dragDropType,
            long initialDragViewModelsCount)
        {
            // May return an empty name, which selects the tooltip keys that have no target name in
            // them.
            var targetViewModelName = targetViewModel.TryGetName();
            var selectDropOperationDialog = new SelectDropOperationDialogModel();
            selectDropOperationDialog.InitNew();

            var targetId = SurrogateElementDropService.GetRequirementId(targetViewModel);
            var dragReqViewModelIds = SurrogateElementDropService.GetRequirementIds(SurrogateElementDropService.GetRequirements(remainingDragViewModels));

            // True if the target or any dragged requirement lies outside the current session
            // context. Null ids are skipped, so a null target id alone never makes this true.
            var isMixedSessionContext = (targetId != null && !CommandsAndHandlersAndExtensionsService.IsEntityInCurrentSessionContext(targetId)) ||
                                  dragReqViewModelIds.Any(entityId => entityId != null && !CommandsAndHandlersAndExtensionsService.IsEntityInCurrentSessionContext(entityId));

            // NOTE: If any of the involved entities is not within the current applet session, the contain and depend operations are not provided, as these changes are single session based and not multisession based.
            this.GetAvailableOperations(selectDropOperationDialog, dragReqViewModelIds, targetId, targetViewModelName, isMixedSessionContext);

            // If no check passes, the dialog is returned with no operations in it.
            return selectDropOperationDialog;
        }

        /// <summary>
        /// Adds items in the fixed order contains, derived, depends. Contains and depends are
        /// skipped in a mixed session context; derived is offered in any context where every
        /// dragged id allows it.
        /// </summary>
        private void GetAvailableOperations(SelectDropOperationDialogModel selectDropOperationDialog, IList<EntityId> dragReqViewModelIds, EntityId targetId, string targetViewModelName, bool isMixedSessionContext)
        {
            if (!isMixedSessionContext)
            {
                // Determine the available contains operation
                var canCreateAtLeastOneContainRship = dragReqViewModelIds.All(dragEntityId => RequirementDropHelper.CanCreateContainsReqRship(targetId, dragEntityId));

                if (canCreateAtLeastOneContainRship)
                {
                    var dropOperation = selectDropOperationDialog.CreateItemInDropOperations(true);
                    dropOperation.Name = SelectDropOperationDialogContainsReqRshipOperationName;
                    // With a target name, the localized text is used as a format string and the
                    // name is filled in; without one, the plain tooltip key is used.
                    dropOperation.Description = string.IsNullOrEmpty(targetViewModelName) ?
                                                    LocalizationService.Localize("SelectDropOperation_ContainsReqRship_Tooltip") :
                                                    string.Format(LocalizationService.Localize("SelectDropOperation_ContainsReqRship_Tooltip_WithRequirement"), targetViewModelName);
                }
            }

            {
                // Determine the available derived operation
                var canCreateAtLeastOneDerivedReqRship = dragReqViewModelIds.All(dragEntityId => RequirementDropHelper.CanCreateDerivedReqRship(dragEntityId, targetId));
                // Same all-dragged-ids rule as in CanHandleDrop, with the dragged id as the first
                // argument.
                if (canCreateAtLeastOneDerivedReqRship)
                {
                    var dropOperation = selectDropOperationDialog.CreateItemInDropOperations(true);
                    dropOperation.Name = SelectDropOperationDialogDerivedReqRshipOperationName;
                    dropOperation.Description = string.IsNullOrEmpty(targetViewModelName) ?
                                                    LocalizationService.Localize("SelectDropOperation_DerivedReqRship_Tooltip") :
                                                    string.Format(LocalizationService.Localize("SelectDropOperation_DerivedReqRship_Tooltip_WithRequirement"), targetViewModelName);
                }
            }

            if (!isMixedSessionContext)
            {
                // Determine the available depends operation
                var canCreateAtLeastOneDependsReqRship = dragReqViewModelIds.All(dragEntityId => RequirementDropHelper.CanCreateDependsReqRship(dragEntityId, targetId));

                // The depends check repeats the one in CanHandleDrop, so the dialog offers only
                // kinds that could have admitted the drop.
                if (canCreateAtLeastOneDependsReqRship)
                {
                    var dropOperation = selectDropOperationDialog.CreateItemInDropOperations(true);
                    dropOperation.Name = SelectDropOperationDialogDependsReqRshipOperationName;
                    dropOperation.Description = string.IsNullOrEmpty(targetViewModelName) ?
                                                    LocalizationService.Localize("SelectDropOperation_DependsReqRship_Tooltip") :
                                                    string.Format(LocalizationService.Localize("SelectDropOperation_DependsReqRship_Tooltip_WithRequirement"), targetViewModelName);
                }
            }
        }

        /// <summary>
        /// Defines how the drag and drop should be handled if the user has confirmed the creation of relationship requirements.
        /// </summary>
        /// <param name="dialogModel">The confirmation dialog model.</param>
        /// <param name="targetViewModel">The target view model.</param>
        /// <param name="remainingDragViewModels">The remaining dragged view model.</param>
        /// <param name="dragDropType">The type of drag &amp; drop.</param>
        public override void ProcessDialogResultOfDropOn(ViewModel dialogModel, ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dragDropType)
        {
            // A cancelled dialog or one with no selection returns before anything runs, so the
            // remaining drag list is left untouched.
            if (!(dialogModel is SelectDropOperationDialogModel selectDropOperationDialog) || selectDropOperationDialog.SelectedDropOperation == null)
            {
                return;
            }

            // Runs before the requirement view models are collected, so the list they are taken
            // from is the one after the replacement.
            ReplaceReqRshipsWithAssociatedRequirements(remainingDragViewModels);
            var dragRequirementViewModels = GetRequirementViewModels(remainingDragViewModels).ToList();
            var targetRequirementName = string.Empty;

            // The resolved target replaces the parameter for the operations below, and the name
            // comes back through the out parameter.
            targetViewModel = this.GetTargetRequirementViewModel(targetViewModel, out targetRequirementName);

            // Compares the selected name with the constants assigned in GetAvailableOperations; a
            // name matching none of the three runs no operation.
            if (selectDropOperationDialog.SelectedDropOperation.Name == SelectDropOperationDialogContainsReqRshipOperationName)
            {
                //// Create the contain requirement relationship of the relationship requirement.

                ViewModelService.ExecuteOperation(RequirementModelServiceId, DropRequirementsOnRequirementForContainRelationshipOperationName, targetViewModel, dragRequirementViewModels, new List<ViewModel> { targetViewModel }, false);
                // The boolean picks the singular or plural message keys: one dragged requirement
                // passes false, two or more pass true.
                this.AddSuccessMessageToOutputProvider(
                    targetRequirementName,
                    dragRequirementViewModels.Count() > 1,
                    "Requirement_To_Requirement_Added_For_ContainRship",
                    "Requirement_To_Requirement_Added_For_ContainRship_WithRequirement",
                    "Requirements_To_Requirement_Added_For_ContainRship",
                    "Requirements_To_Requirement_Added_For_ContainRship_WithRequirement");
            }
            else if (selectDropOperationDialog.SelectedDropOperation.Name == SelectDropOperationDialogDerivedReqRshipOperationName)
            {
                //// Create the derived requirement relationship of the relationship requirement.

                ViewModelService.ExecuteOperation(RequirementModelServiceId, DropRequirementsOnRequirementForDeriveRelationshipOperationName, targetViewModel, dragRequirementViewModels, new List<ViewModel> { targetViewModel }, false);
                // Same message pattern as the contains branch, using the derive keys.
                this.AddSuccessMessageToOutputProvider(
                    targetRequirementName,
                    dragRequirementViewModels.Count() > 1,
                    "Requirement_To_Requirement_Added_For_DeriveRship",
                    "Requirement_To_Requirement_Added_For_DeriveRship_WithRequirement",
                    "Requirements_To_Requirement_Added_For_DeriveRship",
                    "Requirements_To_Requirement_Added_For_DeriveRship_WithRequirement");
            }
            else if (selectDropOperationDialog.SelectedDropOperation.Name == SelectDropOperationDialogDependsReqRshipOperationName)
            {
                //// Create the depends requirement relationship of the relationship requirement.

                ViewModelService.ExecuteOperation(RequirementModelServiceId, DropRequirementsOnRequirementForDependsRelationshipOperationName, targetViewModel, dragRequirementViewModels, new List<ViewModel> { targetViewModel }, false);

                // Same message pattern, using the depends keys.
                this.AddSuccessMessageToOutputProvider(
                    targetRequirementName,
                    dragRequirementViewModels.Count() > 1,
                    "Requirement_To_Requirement_Added_For_DependsRship",
                    "Requirement_To_Requirement_Added_For_DependsRship_WithRequirement",
                    "Requirements_To_Requirement_Added_For_DependsRship",
                    "Requirements_To_Requirement_Added_For_DependsRship_WithRequirement");
            }

            // Runs after any of the branches, including when the selected name matched none of
            // them.
            this.RemoveHandledItemsFromRemainingDragViewModels(remainingDragViewModels);
        }

        /// <summary>
        /// Repeats the replacement and collection done in ProcessDialogResultOfDropOn so it also
        /// gives the right result when it is called on its own.
        /// </summary>
        protected override void RemoveHandledItemsFromRemainingDragViewModels(List<ViewModel> remainingDragViewModels)
        {
            ReplaceReqRshipsWithAssociatedRequirements(remainingDragViewModels);
            var dragRequirementViewModels = GetRequirementViewModels(remainingDragViewModels).ToList();

            // RemoveAll with Contains deletes every list entry equal to one of the collected
            // requirement view models; other entries stay for later handlers.
            remainingDragViewModels.RemoveAll(dragRequirementViewModels.Contains);
        }

        /// <summary>
        /// Resolves the view model the operations run against, along with a display name for the
        /// success message.
        /// </summary>
        private ViewModel GetTargetRequirementViewModel(ViewModel targetViewModel, out string name)
        {
            var target = targetViewModel;
            name = string.Empty;

            // A node wraps its requirement, so the wrapped Requirement is used in its place.
            if (target is RequirementNodeViewModel dragViewModelBase)
            {
                target = dragViewModelBase.Requirement;
            }

            // The name is read here and is not read again after the relationship lookup below, so
            // it stays the name of the node or item that was dropped on.
            name = target.TryGetName();

            // A target with a null EntityId, or with the requirement type id, is kept as it is.
            // Any other type is looked up from the original targetViewModel, not from the
            // unwrapped requirement.
            if (target.EntityId != null && target.EntityId.EntityTypeId != RequirementTypeName)
            {
                target = QueryRequirementOfRship(targetViewModel);
            }

            return target;
        }
    }
}
