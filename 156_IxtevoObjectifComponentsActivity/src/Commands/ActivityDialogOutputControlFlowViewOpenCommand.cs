namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;

    /// <summary>
    /// Command for opening a Target-Activity-View
    /// </summary>
    [CommandPositionAttribute(1200)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent()]
    public class ActivityDialogOutputControlFlowViewOpenCommand : ProceedToNextViewCmd<ActivityDialogOutputControlFlowViewModel, ActivityDialogModel>
    {
        /// <summary>
        /// Executes/Opens the <see cref="ActivityDialogModel"/>.
        /// </summary>
        /// <param name="contextViewModel">ActivityDialogOutputControlFlowViewModel that provides the context</param>
        ///<param name="contextView">Context view of context view model, if available. Pass null, if not.</param>
        public override void Execute(ActivityDialogOutputControlFlowViewModel contextViewModel, object contextView)
        {
            // The wait cursor is forced for the whole command and reset in the finally block,
            // including on the early returns.
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(RiaFramework.RiaViewModel.ViewModel));

            try
            {
                // Execute goes through Init, which returns null for a null TargetActivityId the
                // way QueryViewModelToProceed does.
                ActivityDialogModel dialogModel = Init(contextViewModel, contextView);
                if (dialogModel == null)
                {
                    return;
                }
                // An already open dialog for this model is not reopened; the user is warned
                // instead.
                if (ViewService.IsWindowOpen(dialogModel))
                {
                    var message = LocalizationService.Localize("_MESSAGE_|VerifyingTestCaseViewOpenCommand_DialogAlreadyOpen_WarningMessage");
                    var caption = LocalizationService.Localize("_MESSAGE_|VerifyingTestCaseViewOpenCommand_DialogAlreadyOpen_WarningCaption");
                    ViewService.ShowMessageBox(message, caption, contextViewModel);
                    return;
                }
                
                ViewService.ShowDialog(dialogModel, null, null, result =>
                {
                    // Removing the instance from the factory on close makes the next open query a
                    // fresh model.
                    ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel);
                });
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>
        /// Initializes the dialog service for this command
        /// </summary>
        /// <param name="contextViewModel">Input-Value ActivityDialogOutputControlFlowViewModel that provides the context</param>
        /// <param name="contextView">Input-Value the context view (if applicable)</param>
        public ActivityDialogModel Init(ActivityDialogOutputControlFlowViewModel contextViewModel, object contextView)
        {
            // The second argument is the same value used by every activity dialog query in these
            // commands and is passed unchanged.
            if (contextViewModel.TargetActivityId == null)
            {
                return null;
            }
            ActivityDialogModel dialogModel = ViewModelService.QueryViewModel<ActivityDialogModel>(
                        contextViewModel.TargetActivityId, 32767);
            dialogModel.IsReadOnly = true;
            return dialogModel;
        }

        /// <summary>
        /// Queries the <see cref="ActivityDialogModel"/> for the target activity of the control-flow.
        /// </summary>
        /// <param name="contextViewModel">Input-Value ActivityDialogOutputControlFlowViewModel that provides the context</param>
        /// <returns>ActivityDialogModel that is related to the target activity of the control-flow</returns>
        public override ActivityDialogModel QueryViewModelToProceed(ActivityDialogOutputControlFlowViewModel contextViewModel)
        {
            // A null target activity gives a null result and nothing is queried.
            if (contextViewModel.TargetActivityId != null)
            {
                // The weak override does not replace a strong wait cursor that is already set by a
                // caller.
                ViewModelService.CursorService.WeaklyOverrideCursor(CursorState.Wait, typeof(RiaFramework.RiaViewModel.ViewModel));
                try
                {
                    ActivityDialogModel targetActivityDialog = ViewModelService.QueryViewModel<ActivityDialogModel>(
                            contextViewModel.TargetActivityId, 32767);
                    targetActivityDialog.IsReadOnly = true;
                    return targetActivityDialog;
                }
                finally
                {
                    ViewModelService.CursorService.ResetOverrideCursor();
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Checks whether the current <see cref="ActivityDialogOutputControlFlowViewModel"/> can be executed
        /// </summary>
        /// <param name="contextViewModel">The input ActivityDialogOutputControlFlowViewModel that provides the context</param>
        /// <returns>returns true if command can be executed, otherwise false</returns>
        public override bool CanExecute(ActivityDialogOutputControlFlowViewModel contextViewModel)
        {
            if (!base.CanExecute(contextViewModel)) 
            {
                return false;
            }
            // A missing or non-revision id keeps the command enabled; only a deleted revision stub
            // disables it.
            var deletedRevisionCheckContext = contextViewModel.TargetActivityId as RiaFramework.RiaViewData.RevisionEntityId;
            return deletedRevisionCheckContext == null || !deletedRevisionCheckContext.IsDeletedRevisionStub;
        }
    }
}
