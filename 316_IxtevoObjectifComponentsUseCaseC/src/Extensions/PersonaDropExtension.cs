/*
 * Handles dropping requirements onto a persona, which is either a persona entity in context or a
 * persona diagram node, by running the DropRequirementsOnPersona operation of the use-case
 * drag-drop service. CanHandleDrop, the confirm caption and question, and DropOn each resolve the
 * persona through GetTargetEntityId. Each also takes the requirement view models from the dragged
 * list and applies the same CanHandleRequirements test, so they agree on when the drop applies.
 * After the operation runs, DropOn reports the result through the output provider using singular
 * or plural localized keys.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Extensions
{
    public class PersonaDropExtension : ViewModelDropExtension<ViewModel>
    {
        /// <summary>
        /// These are type names matched against entity types and context ids. PersonaNodeViewName
        /// is the persona node view model's full type name, used as a fallback lookup.
        /// </summary>
        private const string PersonaEntityName = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.Persona";
        private const string RequirementEntityName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";
        private const string UseCaseModelServiceId = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseServices.UseCaseDragDropService";
        private const string DropRequirementsOnPersonaOperationName = "DropRequirementsOnPersona";
        private static readonly string PersonaNodeViewName = typeof(PersonaNodeViewModel).FullName;

        /// <summary>
        /// Returns the largest int value, so no other extension can report a higher priority than
        /// this one.
        /// </summary>
        public override int Priority => int.MaxValue;

        public override bool CanHandleDrop(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropLocation dragDropPosition, DragDropType dropType)
        {
            // Only a drop directly on the target qualifies; any position other than On is refused.
            if (dragDropPosition != DragDropLocation.On)
            {
                return false;
            }

            var targetEntityId = GetTargetEntityId(targetViewModel);
            // A target that resolves to no persona, or to a persona the user cannot write to,
            // refuses the drop before any dragged item is examined.
            if (targetEntityId == null || !targetEntityId.HasWriteAccessKind())
            {
                return false;
            }

            var requirementViewModels = GetViewModelsWithEntityType(remainingDragViewModels, RequirementEntityName);
            return CanHandleRequirements(requirementViewModels, targetEntityId);
        }

        public override void DropOn(ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            if (targetViewModel == null)
            {
                // With no target, a localized notice is written and the dragged list is left
                // untouched.
                OutputProvider.Instance.AddMessage(LocalizationService.Localize("_MESSAGE_|Elements_To_Persona_NoTarget"));
                return;
            }

            HandleRequirements(targetViewModel, ref remainingDragViewModels);
        }

        private void HandleRequirements(ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels)
        {
            var targetEntityId = GetTargetEntityId(targetViewModel);
            var requirementViewModels = GetViewModelsWithEntityType(remainingDragViewModels, RequirementEntityName);

            // Repeats the requirement test from CanHandleDrop, though not its write-access check.
            // An empty requirement list or a disallowed relationship therefore skips both the
            // operation and the success message.
            if (CanHandleRequirements(requirementViewModels, targetEntityId))
            {
                // The service id and operation name select the operation that ExecuteDropOn runs.
                // The dragged list is passed by ref, and the operation's message comes back in
                // returnMessage.
                ExecuteDropOn(targetViewModel, ref remainingDragViewModels, requirementViewModels, UseCaseModelServiceId, DropRequirementsOnPersonaOperationName, out var returnMessage);

                // More than one requirement selects the two plural keys, otherwise the singular
                // pair is used. Each pair has a plain variant and a WithPersona variant, and
                // AddSuccessMessageToOutputProvider chooses between them using returnMessage.
                AddSuccessMessageToOutputProvider(returnMessage, requirementViewModels.Count() > 1, "Requirement_To_Persona_Added", "Requirement_To_Persona_Added_WithPersona", "Requirements_To_Persona_Added", "Requirements_To_Persona_Added_WithPersona");
            }
        }

        public override string GetConfirmCaption(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            var targetEntityId = GetTargetEntityId(targetViewModel);
            var messages = new List<string>();

            var requirementViewModels = GetViewModelsWithEntityType(remainingDragViewModels, RequirementEntityName);
            if (CanHandleRequirements(requirementViewModels, targetEntityId))
            {
                messages.Add(GetConfirmMessage(requirementViewModels, "Requirement_To_Persona_ConfirmCaption", "Requirements_To_Persona_ConfirmCaption"));
            }

            // Any messages are joined with " & "; with none, the base caption is returned.
            return messages.Any() ? string.Join(" & ", messages) : base.GetConfirmCaption(targetViewModel, remainingDragViewModels, dropType);
        }

        public override string GetConfirmQuestion(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            var targetEntityId = GetTargetEntityId(targetViewModel);
            var messages = new List<string>();

            var requirementViewModels = GetViewModelsWithEntityType(remainingDragViewModels, RequirementEntityName);
            if (CanHandleRequirements(requirementViewModels, targetEntityId))
            {
                messages.Add(GetConfirmMessage(requirementViewModels, "Requirement_To_Persona_ConfirmQuestion", "Requirements_To_Persona_ConfirmQuestion"));
            }

            // Questions are separated by a blank line; with none, the base question is returned.
            return messages.Any() ? string.Join("\n\n", messages) : base.GetConfirmQuestion(targetViewModel, remainingDragViewModels, dropType);
        }

        private string GetConfirmMessage(IEnumerable<ViewModel> draggedViewModels, string singleDragViewModelMessage, string multipleDragViewModelsMessage)
        {
            // Two or more items use the plural key, while one or zero use the singular key.
            return draggedViewModels.Count() > 1 ? LocalizationService.Localize(multipleDragViewModelsMessage) : LocalizationService.Localize(singleDragViewModelMessage);
        }

        private bool CanHandleRequirements(List<ViewModel> dropViewModels, EntityId targetEntityId)
        {
            // The Count check is needed because All returns true for an empty list. Each dragged
            // requirement must allow a NeedsRship link, with the persona id as the source of the
            // check.
            return dropViewModels.Count > 0 && dropViewModels.All(vm => targetEntityId.CanCreateRelationship(vm.EntityId, "NeedsRship", true));
        }

        private EntityId GetTargetEntityId(ViewModel targetViewModel)
        {
            EntityId targetEntityId = null;
            // Looks for a persona entity id in the target's context first, then for a persona
            // node's semantic element. The result can be null, which CanHandleDrop treats as not
            // droppable.
            if (!targetViewModel.TryGetContextEntityId(PersonaEntityName, out targetEntityId))
            {
                targetViewModel.TryGetNodeSemanticElement(PersonaNodeViewName, out targetEntityId);
            }
            return targetEntityId;
        }
    }
}
