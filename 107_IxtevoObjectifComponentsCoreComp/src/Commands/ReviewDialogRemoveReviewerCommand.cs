/*
 * Removes the review comment selected in the review dialog from the dialog's child comments. It
 * does nothing when no comment is selected, and any exception is reported to `ErrorProvider`
 * instead of propagating.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    [CommandPosition(1200)]
    [CommandRequiredAccessRight(AccessKind.Delete)]
    public class ReviewDialogRemoveReviewerCommand : ViewModelCommand<ReviewDialogModel>
    {
        public override void Execute(ReviewDialogModel contextViewModel, object contextView)
        {
            try
            {
                if (contextViewModel.SelectedReviewComment != null)
                {
                    contextViewModel.RemoveItemFromChildReviewComments(contextViewModel.SelectedReviewComment);
                }
            }
            catch (System.Exception exception)
            {
                ErrorProvider.Instance.AddError(exception);
            }
        }

    }
}
