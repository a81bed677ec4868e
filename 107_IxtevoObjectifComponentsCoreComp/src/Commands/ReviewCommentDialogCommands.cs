/*
 * Handles saving and opening the review comment dialog. Saving branches on whether the dialog
 * lives in a pane or stands on its own. A pane is updated, refreshed from the server and announced
 * with an info message, and it stays open. A standalone dialog is removed from the factory,
 * updated and closed. Opening runs a review service query for the current user inside a read-write
 * conversation and shows the dialog it returns. Errors in both commands are reported to
 * `ErrorProvider` and not rethrown.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using static Ixtevo.RiaFramework.RiaViewModel.IViewServiceDelegates;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    [CommandPosition(900)]
    public class ReviewCommentDialogSaveCommand : UpdateViewCmd<ReviewCommentDialogModel>
    {
        protected override bool GetExecuteAsync(ReviewCommentDialogModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(ReviewCommentDialogModel contextViewModel, object contextView)
        {
            try
            {
                // update reviewer in review
                if (contextViewModel.IsPaneContext)
                {
                    // After the update, the refresh bypasses the cache so the pane shows the
                    // stored state and not the cached copy.
                    ViewModelService.UpdateViewModel(contextViewModel, false, null);

                    ViewModelService.RefreshViewModel(contextViewModel, useCache: false);

                    // The localized info text is formatted with the review name.
                    OutputProvider.Instance.AddMessage(MessageType.Info, LocalizationService.Localize("ReviewCommentDialogSaveCommand_Info"), contextViewModel.ReviewName);
                }
                // update reviewer in record
                else
                {
                    // Outside a pane, the dialog instance is evicted from the factory before it is
                    // saved.
                    ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);
                    ViewModelService.UpdateViewModel(contextViewModel, false, null);
                }

                // These steps run only when the save succeeds. After an exception the catch block
                // reports it, and `IsDirty` and `IsWorking` keep their values.
                contextViewModel.IsDirty = false;
                IsWorking = false;

                // A pane stays open after saving. Only a standalone dialog is closed.
                if (!contextViewModel.IsPaneContext)
                {
                    ViewModelService.ViewService.CloseView(contextView);
                }
            }
            catch (System.Exception exception)
            {
                ErrorProvider.Instance.AddError(exception);
            }
        }
    }


    [CommandPosition(300)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Review")]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ReviewCommandsEditReviewCommentCommand : GenericExecuteAndProceedCmd<ReviewCommentDialogModel>
    {
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.ReviewService"; }
        }

        protected override string OperationId
        {
            get { return "QueryReviewCommentDialogForCurrentUser"; }
        }

        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
        {
            return new List<ViewModel>
						{
							contextViewModel
						};
        }


        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }


        /// <summary>
        /// The result is cast to `ReviewCommentDialogModel`. Null, whether the operation returned
        /// nothing or a different type, is reported as a not-authorized error and no dialog is
        /// shown.
        /// </summary>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            try
            {
                IEnumerable<ViewModel> inputViewModels = GetInputViewModels(contextViewModel);
                List<ViewModel> viewModelsToRefresh = GetViewModelsToRefresh(contextViewModel);

                var dialogModel = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel,
                                                          DevianceContextEntityId, inputViewModels,
                                                          viewModelsToRefresh,
                                                          GetExecuteAsync(contextViewModel),
                                                          ViewModelService.StartConversation(ConversationMode.ReadWrite)) as ReviewCommentDialogModel;
                if (dialogModel != null) ShowViewToProceed(dialogModel);
                else ErrorProvider.Instance.AddError(new System.Exception(LocalizationService.Localize("ReviewCommandsEditReviewCommentCommand_NotAuthorized")));
            }
            catch (System.Exception exception)
            {
                ErrorProvider.Instance.AddError(exception);
            }
        }

        /// <summary>
        /// Only a `MutliReviewPaneReviewViewModel` context runs the operation in a new read-write
        /// conversation. Every other context passes a null conversation. After a reported exception
        /// the method returns null.
        /// </summary>
        public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync)
        {
            try
            {
                IEnumerable<ViewModel> inputViewModels = GetInputViewModels(contextViewModel);
                List<ViewModel> viewModelsToRefresh = GetViewModelsToRefresh(contextViewModel);

                if (contextViewModel is MutliReviewPaneReviewViewModel)
                    return ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel,
                                                          DevianceContextEntityId, inputViewModels,
                                                          viewModelsToRefresh,
                                                          GetExecuteAsync(contextViewModel),
                                                          ViewModelService.StartConversation(ConversationMode.ReadWrite));
                else
                    return ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel,
                                                          DevianceContextEntityId, inputViewModels,
                                                          viewModelsToRefresh,
                                                          GetExecuteAsync(contextViewModel),
                                                          null);

            }
            catch (System.Exception exception)
            {
                ErrorProvider.Instance.AddError(exception);
            }
            return null;
        }

        /// <summary>
        /// For a `ReviewViewModel` the answer depends only on `CurrentUserIsReviewer`, and
        /// `DevianceContextEntityId` is ignored. Any other context needs both a non-null view model
        /// and a deviance context entity id.
        /// </summary>
        public override bool CanExecute(ViewModel contextViewModel)
        {
            ReviewViewModel contextReviewVM = contextViewModel as ReviewViewModel;
            if (contextReviewVM != null)
            {
                return contextReviewVM.CurrentUserIsReviewer;
            }


            // can only be executed when there is a devianceContextEntityId
            return contextViewModel != null && DevianceContextEntityId != null;
        }

        protected override void ShowViewToProceed(ReviewCommentDialogModel dialogModel)
        {
            // A null dialog is ignored, so a failed query does not open an empty dialog.
            if (dialogModel == null) return;
            ViewModelService.ViewService.ShowDialog(dialogModel, null);
        }
    }
}
