/*
 * Opens the comment dialog of a MultiReview. It calls the review service operation
 * QueryMultiReviewCommentDialogForCurrentUser and shows the dialog model that comes back. If no
 * dialog model comes back, a localized not-authorized error is reported instead. After the
 * operation only the context view model is refreshed. Availability depends on the context: for a
 * MultiReviewViewModel it depends only on whether the current user is a reviewer, while any other
 * context needs a non-null view model and a context entity id.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    using System;
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    [CommandPosition(400)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.MultiReview")]
    [CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.Write)]
    public class MultiReviewCommandsEditMultiReviewCommentCommand : GenericExecuteAndProceedCmd<MultiReviewCommentDialogModel>
    {
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.ReviewService";
        
        protected override string OperationId => "QueryMultiReviewCommentDialogForCurrentUser";

        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
        {
            return new List<ViewModel>{contextViewModel};
        }
        
        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // The `as` cast turns a null result, or a result of any other type, into null. That
            // sends execution to the not-authorized branch.
            MultiReviewCommentDialogModel result =
                Execute(contextViewModel, this.GetExecuteAsync(contextViewModel)) as MultiReviewCommentDialogModel;

            if (result is not null)
            {
                ShowViewToProceed(result);
            }
            else
            {
                // A missing dialog model is reported as an error through ErrorProvider rather than
                // thrown.
                ErrorProvider.Instance.AddError(new Exception(LocalizationService.Localize("MultiReviewCommandsEditMultiReviewCommentCommand_NotAuthorized")));
            }
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            if (contextViewModel is MultiReviewViewModel multiReviewViewModel)
            {
                // For a MultiReviewViewModel the reviewer flag alone decides. The entity-id check
                // below is not applied to it.
                return multiReviewViewModel.CurrentUserIsReviewer;
            }
            
            return contextViewModel is not null &&
                   this.DevianceContextEntityId is not null;
        }

        protected override void ShowViewToProceed(MultiReviewCommentDialogModel dialogModel)
        {
            // A null dialog model opens nothing.
            if (dialogModel == null)
            {
                return;
            }
            
            ViewModelService.ViewService.ShowDialog(dialogModel);
        }
    }
}
