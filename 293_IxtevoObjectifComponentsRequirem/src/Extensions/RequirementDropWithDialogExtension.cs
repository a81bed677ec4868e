/*
 * Decides whether a move dropped directly onto a requirement-related item can be handled, and
 * supplies shared helpers that pick requirements and requirement surrogates out of dragged items
 * by entity type id. CanHandleDrop checks the drop type, the position, the dragged items and the
 * target, in that order. CreateDialogForDropOn then checks and normalizes the target and passes
 * dialog construction to a protected overload that derived classes override. The static helpers
 * are internal, so other drop extensions in the assembly can reuse the same classification and
 * surrogate replacement.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Extensions
{
    public abstract class RequirementDropWithDialogExtension : ViewModelDropWithDialogExtension<ViewModel>
    {
        private const string RequirementEntityTypeId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";

        public override bool CanHandleDrop(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropLocation dragDropPosition, DragDropType dropType)
        {
            // All four conditions must hold, so copy drops and drops before or after an item are
            // rejected before any drag item is inspected.
            return dropType == DragDropType.Move &&
                   dragDropPosition == DragDropLocation.On &&
                   CanHandleDragViewModels(remainingDragViewModels) &&
                   CanHandleTargetViewModel(targetViewModel);
        }

        protected virtual bool CanHandleDragViewModels(List<ViewModel> remainingDragViewModels)
        {
            // True if at least one dragged item is a requirement or a requirement surrogate; other
            // kinds of item may be mixed into the list without blocking the drop.
            return GetRequirementViewModels(remainingDragViewModels).Any() ||
                   GetRequirementRshipViewModels(remainingDragViewModels).Any();
        }

        protected virtual bool CanHandleTargetViewModel(ViewModel targetViewModel)
        {
            return IsRequirementOrReqRshipViewModel(targetViewModel) ||
                   targetViewModel is RequirementNodeViewModel ||
                   targetViewModel is RequirementDialogModel ||
                   targetViewModel is RequirementReferenceViewModel;
        }

        internal static IEnumerable<ViewModel> GetRequirementViewModels(IEnumerable<ViewModel> viewModels)
        {
            return viewModels.Where(viewModel => viewModel.EntityId != null &&
                                                 viewModel.EntityId.EntityTypeId == RequirementEntityTypeId);
        }

        internal static IEnumerable<ViewModel> GetRequirementRshipViewModels(IEnumerable<ViewModel> viewModels)
        {
            return viewModels.Where(IsRequirementOrReqRshipViewModel);
        }

        internal static bool IsRequirementOrReqRshipViewModel(ViewModel viewModel)
        {
            // && binds tighter than ||, so this is true either when the entity type id matches the
            // requirement type, or when the surrogate check accepts the item whatever its entity
            // id is.
            return viewModel.EntityId != null &&
                   viewModel.EntityId.EntityTypeId == RequirementEntityTypeId ||
                   SurrogateElementDropService.IsRequirementSurrogate(viewModel);
        }

        public override ViewModel CreateDialogForDropOn(ViewModel targetViewModel,
            List<ViewModel> remainingDragViewModels, DragDropType dragDropType, long initialDragViewModelsCount)
        {
            // A drop without a target reports a localized message and yields no dialog.
            if (targetViewModel == null)
            {
                OutputProvider.Instance.AddMessage(LocalizationService.Localize(
                    "_MESSAGE_|Elements_To_Requirement_NoTarget"));
                return null;
            }

            // Tree nodes are unwrapped to their requirement, so the overload below receives the
            // requirement itself rather than its node wrapper.
            if (targetViewModel is RequirementNodeViewModel)
            {
                targetViewModel = ((RequirementNodeViewModel) targetViewModel).Requirement;
            }

            return CreateDialogForDropOn(targetViewModel, dragDropType);
        }

        /// <summary>
        /// Creates no dialog by default; derived classes override this to build the dialog for the
        /// already normalized target.
        /// </summary>
        protected virtual ViewModel CreateDialogForDropOn(ViewModel targetViewModel, DragDropType dragDropType)
        {
            return null;
        }

        internal static void ReplaceReqRshipsWithAssociatedRequirements(List<ViewModel> viewModels)
        {
            SurrogateElementDropService.ReplaceSurrogatesWithAssociatedElements(viewModels,
                SurrogateElementDropService.IsRequirementSurrogate);
        }

        internal static ViewModel QueryRequirementOfRship(ViewModel relationshipViewModel)
        {
            return SurrogateElementDropService.GetAssociatedElementOfSurrogate(relationshipViewModel);
        }
    }
}
