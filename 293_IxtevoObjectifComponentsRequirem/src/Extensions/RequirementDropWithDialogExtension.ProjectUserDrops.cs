/*
 * Lets project users and requirements be linked by dropping either one onto the other.
 * ProjectUserDroppable decides whether a single pair may be dropped, in either direction. It
 * checks the AssociatedProjectUser relationship from the requirement side and sets the access each
 * side needs. ProjectUserOnRequirementDropExtension handles project users dropped on a
 * requirement, and RequirementOnProjectUserDropExtension handles requirements dropped on a project
 * user. Each extension filters its own items from the remaining drag list, runs one requirement
 * drag-drop service operation, removes the items it sent, reports a success message and builds
 * localized confirmation texts.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Extensions
{
    public class ProjectUserDroppable : ViewModelDroppable<ViewModel, ViewModel>
    {
        /// <summary>
        /// These type names are compared against EntityId; both a Requirement and an
        /// ActivityRealizeReqRship count as the requirement side of the link.
        /// </summary>
        private const string RequirementTypeName =
            "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";
        private const string ActivityRealizeReqRshipTypeName =
            "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ActivityRealizeReqRship";

        private const string ProjectUserTypeName =
            "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser";
        private const string AssociatedProjectUserRelationshipName = "AssociatedProjectUser";


        public override bool IsDroppableOn(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            // A project user dragged onto a requirement: the relationship check starts from the
            // target's requirement id.
            if (IsProjectUserForReqAssociatedProjectUserDrop(dragViewModel) &&
                IsRequirementForReqAssociatedProjectUserDrop(targetViewModel))
            {
                return SurrogateElementDropService.GetRequirementId(targetViewModel).CanCreateRelationship(dragViewModel.EntityId, AssociatedProjectUserRelationshipName, true);
            }

            // The reverse direction, a requirement dragged onto a project user, takes the
            // requirement id from the dragged view model; any other pairing returns false.
            return IsProjectUserForReqAssociatedProjectUserDrop(targetViewModel) &&
                   IsRequirementForReqAssociatedProjectUserDrop(dragViewModel) &&
                   SurrogateElementDropService.GetRequirementId(dragViewModel).CanCreateRelationship(targetViewModel.EntityId, AssociatedProjectUserRelationshipName, true);
        }

        /// <summary>
        /// Reads EntityId directly, so the view model passed in is expected to carry one.
        /// </summary>
        public static bool IsRequirementForReqAssociatedProjectUserDrop(ViewModel viewModel)
        {
            return viewModel.EntityId.IsEntity(RequirementTypeName)||viewModel.EntityId.IsEntity(ActivityRealizeReqRshipTypeName);
        }
        public static bool IsProjectUserForReqAssociatedProjectUserDrop(ViewModel viewModel)
        {
            return viewModel.EntityId.IsEntity(ProjectUserTypeName);
        }
        /// <summary>
        /// A dragged project user only needs to be readable; any other dragged item, such as the
        /// requirement side of the link, needs write access.
        /// </summary>
        public override AccessKind GetRequiredDragViewModelAccessKindForMove(
            ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            if (dragViewModel.EntityId.IsEntity(ProjectUserTypeName))
            {
                return AccessKind.Read;
            }
            return AccessKind.Write;
        }

        /// <summary>
        /// Mirrors the drag-side rule for the target: a project user needs read access and anything
        /// else needs write access.
        /// </summary>
        public override AccessKind GetRequiredTargetViewModelAccessKindForMove(
            ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            if (targetViewModel.EntityId.IsEntity(ProjectUserTypeName))
            {
                return AccessKind.Read;
            }
            return AccessKind.Write;
        }
    }

    public class ProjectUserOnRequirementDropExtension : ViewModelDropExtension<ViewModel>
    {
        private const string RequirementDragDropService =
            "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.RequirementDragDropService";

        private const string DropRequirementssOnProjectUserOperationId = "DropProjectUsersOnRequirement";
        public override bool CanHandleDrop(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropLocation dragDropPosition, DragDropType dropType)
        {
            // Only a requirement-like target qualifies. At least one project user must then be
            // among the remaining dragged items, and other dragged items don't block the drop.
            if (!ProjectUserDroppable.IsRequirementForReqAssociatedProjectUserDrop(targetViewModel))
            {
                return false;
            }
            return this.GetDragViewModels(remainingDragViewModels).Count > 0;
        }

        private List<ViewModel> GetDragViewModels(IEnumerable<ViewModel> remainingDragViewModels)
        {
            // Items that are not project users are left out here and stay in the remaining list
            // for other extensions.
            return remainingDragViewModels.Where(ProjectUserDroppable.IsProjectUserForReqAssociatedProjectUserDrop).ToList();
        }

      

        public override void DropOn(ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels,
            DragDropType dropType)
        {
            this.HandleRequirements(targetViewModel, ref remainingDragViewModels);
        }

        private void HandleRequirements(ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels)
        {
            var dragViewModels = GetDragViewModels(remainingDragViewModels);
            // With nothing to send, the remaining list is left untouched and no message is
            // written.
            if (dragViewModels.Count == 0)
            {
                return;
            }

            ExecuteDropOn(targetViewModel, ref remainingDragViewModels, dragViewModels, DropRequirementssOnProjectUserOperationId,
                out var targetViewModelName);
            // Passes whether more than one project user was dropped, together with the singular
            // and plural message keys in both plain and named forms.
            this.AddSuccessMessageToOutputProvider(targetViewModelName, dragViewModels.Count > 1,
                "ProjectUser_To_Requirement_Added", "ProjectUser_To_Requirement_Added_WithRequirement", "ProjectUsers_To_Requirement_Added", "ProjectUsers_To_Requirement_Added_WithRequirement");
        }

        private void ExecuteDropOn(ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, List<ViewModel> inputViewModels, string dropOperationName, out string targetViewModelName)
        {
            // The name is assigned before the early return so the out parameter is always set; it
            // stays empty when the target check fails.
            targetViewModelName = string.Empty;
            // Repeats the target check from CanHandleDrop, so a direct DropOn call on a wrong
            // target sends nothing.
            if (!ProjectUserDroppable.IsRequirementForReqAssociatedProjectUserDrop(targetViewModel))
            {
                return;
            }

            // Sends the filtered project users as inputs, with the target serving both as context
            // and as the only entry of the last list.
            ViewModelService.ExecuteOperation(RequirementDragDropService, dropOperationName, targetViewModel, inputViewModels, new List<ViewModel> { targetViewModel });

            // Removes exactly the items that were sent, through the ref list, so the caller's list
            // shrinks and anything else is left for later extensions.
            remainingDragViewModels.RemoveAll(inputViewModels.Contains);
            targetViewModelName = targetViewModel.TryGetName();
        }
        public override string GetConfirmCaption(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            // At most one message can be added here; when no project users are dragged, the base
            // caption is returned instead.
            var confirmations = new List<string>();

            var dragViewModels = GetDragViewModels(remainingDragViewModels);
            if (dragViewModels.Count > 0)
            {
                confirmations.Add(GetConfirmMessage(dragViewModels, "ProjectUser_To_Requirement_ConfirmCaption", "ProjectUsers_To_Requirement_ConfirmCaption"));
            }

            return confirmations.Count > 0 ? string.Join(" & ", confirmations) : base.GetConfirmCaption(targetViewModel, remainingDragViewModels, dropType);
        }

        public override string GetConfirmQuestion(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            var confirmations = new List<string>();

            var dragViewModels = GetDragViewModels(remainingDragViewModels);
            if (dragViewModels.Count > 0)
            {
                confirmations.Add(GetConfirmMessage(dragViewModels, "ProjectUser_To_Requirement_ConfirmQuestion", "ProjectUsers_To_Requirement_ConfirmQuestion"));
            }

            // Questions are separated by a blank line, while captions are joined with an
            // ampersand.
            return confirmations.Count > 0 ? string.Join("\n\n", confirmations) : base.GetConfirmQuestion(targetViewModel, remainingDragViewModels, dropType);
        }

        private string GetConfirmMessage(IList<ViewModel> draggedViewModels, string singleDragViewModelMessage, string multipleDragViewModelsMessage)
        {
            // One dragged item picks the singular key, and two or more pick the plural key; three
            // project users, for example, give the ProjectUsers_To_Requirement text.
            return draggedViewModels.Count() > 1
                ? LocalizationService.Localize(multipleDragViewModelsMessage)
                : LocalizationService.Localize(singleDragViewModelMessage);
        }

        /// <summary>
        /// No other extension can report a higher Priority value than this one.
        /// </summary>
        public override int Priority => int.MaxValue;
    }


    /// <summary>
    /// This class has no Priority override, so it keeps whatever the base class provides, unlike
    /// ProjectUserOnRequirementDropExtension.
    /// </summary>
    public class RequirementOnProjectUserDropExtension : ViewModelDropExtension<ViewModel>
    {
        private const string RequirementDragDropService =
            "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.RequirementDragDropService";

        private const string DropRequirementssOnProjectUserOperationId = "DropRequirementsOnProjectUser";
        public override bool CanHandleDrop(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropLocation dragDropPosition, DragDropType dropType)
        {
            // Only a project-user target qualifies, and at least one dragged item must pass both
            // requirement checks.
            if (!ProjectUserDroppable.IsProjectUserForReqAssociatedProjectUserDrop(targetViewModel))
            {
                return false;
            }
            return this.GetRequirementViewModels(remainingDragViewModels).Count > 0;
        }

        private List<ViewModel> GetRequirementViewModels(IEnumerable<ViewModel> remainingDragViewModels)
        {
            // Both the type check and SurrogateElementDropService.IsRequirementOrSurrogate must
            // pass, so this filter is stricter than the one ProjectUserDroppable applies to a
            // single pair.
            return remainingDragViewModels.Where(i =>  
                 ProjectUserDroppable.IsRequirementForReqAssociatedProjectUserDrop(i) &&
                SurrogateElementDropService.IsRequirementOrSurrogate(i)).ToList();
        }

        public override void DropOn(ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels,
            DragDropType dropType)
        {
            this.HandleRequirements(targetViewModel, ref remainingDragViewModels);
        }

        private void HandleRequirements(ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels)
        {
            var dragViewModels = GetRequirementViewModels(remainingDragViewModels);
            // With no qualifying requirements, nothing is sent, removed or reported.
            if (dragViewModels.Count == 0)
            {
                return;
            }

            ExecuteDropOn(targetViewModel, ref remainingDragViewModels, dragViewModels, DropRequirementssOnProjectUserOperationId,
                out var targetViewModelName);
            // Passes whether more than one requirement was dropped, together with the singular and
            // plural keys in both plain and named forms.
            this.AddSuccessMessageToOutputProvider(targetViewModelName, dragViewModels.Count > 1,
                "Requirement_To_ProjectUser_Added", "Requirement_To_ProjectUser_Added_WithProjectUser", "Requirements_To_ProjectUser_Added", "Requirements_To_ProjectUser_Added_WithProjectUser");
        }

        private void ExecuteDropOn(ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, List<ViewModel> inputViewModels, string dropOperationName, out string targetViewModelName)
        {
            targetViewModelName = string.Empty;
            // The same guard as in CanHandleDrop: on a target that is not a project user, nothing
            // is sent and the name stays empty.
            if (!ProjectUserDroppable.IsProjectUserForReqAssociatedProjectUserDrop(targetViewModel))
            {
                return;
            }

            // The requirements are the inputs, and the project user is both the context and the
            // only view model in the last list.
            ViewModelService.ExecuteOperation(RequirementDragDropService, dropOperationName, targetViewModel, inputViewModels, new List<ViewModel> { targetViewModel });

            // Only the requirements that were sent are removed; project users or other items
            // dragged with them remain.
            remainingDragViewModels.RemoveAll(inputViewModels.Contains);
            targetViewModelName = targetViewModel.TryGetName();
        }
        public override string GetConfirmCaption(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            var confirmations = new List<string>();

            var dragViewModels = GetRequirementViewModels(remainingDragViewModels);
            if (dragViewModels.Count > 0)
            {
                confirmations.Add(GetConfirmMessage(dragViewModels, "Requirement_To_ProjectUser_ConfirmCaption", "Requirements_To_ProjectUser_ConfirmCaption"));
            }

            // Falls back to the base caption when no dragged item passes the requirement filter.
            return confirmations.Count > 0 ? string.Join(" & ", confirmations) : base.GetConfirmCaption(targetViewModel, remainingDragViewModels, dropType);
        }

        public override string GetConfirmQuestion(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            var confirmations = new List<string>();

            var dragViewModels = GetRequirementViewModels(remainingDragViewModels);
            if (dragViewModels.Count > 0)
            {
                confirmations.Add(GetConfirmMessage(dragViewModels, "Requirement_To_ProjectUser_ConfirmQuestion", "Requirements_To_ProjectUser_ConfirmQuestion"));
            }

            // Falls back to the base question when no dragged item passes the requirement filter;
            // otherwise it returns the single localized question.
            return confirmations.Count > 0 ? string.Join("\n\n", confirmations) : base.GetConfirmQuestion(targetViewModel, remainingDragViewModels, dropType);
        }

        private string GetConfirmMessage(IList<ViewModel> draggedViewModels, string singleDragViewModelMessage, string multipleDragViewModelsMessage)
        {
            // Picks the plural key for two or more requirements and the singular key for exactly
            // one.
            return draggedViewModels.Count() > 1
                ? LocalizationService.Localize(multipleDragViewModelsMessage)
                : LocalizationService.Localize(singleDragViewModelMessage);
        }
    }
}
