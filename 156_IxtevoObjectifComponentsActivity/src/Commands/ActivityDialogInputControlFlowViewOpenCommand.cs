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
    /// Command for opening a Source-Activity-View
    /// </summary>
    [CommandPositionAttribute(1200)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent()]
    public class ActivityDialogInputControlFlowViewOpenCommand : ProceedToNextViewCmd<ActivityDialogInputControlFlowViewModel, ActivityDialogModel>
    {
        /// <summary>
        /// Executes/Opens the <see cref="ActivityDialogModel"/>.
        /// </summary>
        /// <param name="contextViewModel">ActivityDialogInputControlFlowViewModel that provides the context</param>
        ///<param name="contextView">Context view of context view model, if available. Pass null, if not.</param>
        public override void Execute(ActivityDialogInputControlFlowViewModel contextViewModel, object contextView)
        {
            // The wait cursor is forced here and reset in the finally block, including on the
            // early returns.
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(RiaFramework.RiaViewModel.ViewModel));

            try
            {
                // This path uses Init, which returns null for a null SourceActivityId the way
                // QueryViewModelToProceed does.
                ActivityDialogModel dialogModel = Init(contextViewModel, contextView);
                if (dialogModel == null)
                {
                    return;
                }
                // Only one dialog per source activity model is allowed; a repeated open shows a
                // warning instead.
                if (ViewService.IsWindowOpen(dialogModel))
                {
                    var message = LocalizationService.Localize("_MESSAGE_|VerifyingTestCaseViewOpenCommand_DialogAlreadyOpen_WarningMessage");
                    var caption = LocalizationService.Localize("_MESSAGE_|VerifyingTestCaseViewOpenCommand_DialogAlreadyOpen_WarningCaption");
                    ViewService.ShowMessageBox(message, caption, contextViewModel);
                    return;
                }

                ViewService.ShowDialog(dialogModel, null, null, result =>
                {
                    // The model is removed from the factory when the dialog closes, so the next
                    // open queries a fresh one.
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
        /// <param name="contextViewModel">Input-Value ActivityDialogInputControlFlowViewModel that provides the context</param>
        /// <param name="contextView">Input-Value the context view (if applicable)</param>
        public ActivityDialogModel Init(ActivityDialogInputControlFlowViewModel contextViewModel, object contextView)
        {
            // The second argument is passed unchanged to QueryViewModel and is the same in every
            // query for an activity dialog in these commands.
            if (contextViewModel.SourceActivityId == null)
            {
                return null;
            }
            ActivityDialogModel dialogModel = ViewModelService.QueryViewModel<ActivityDialogModel>(
                        contextViewModel.SourceActivityId, 32767);
            dialogModel.IsReadOnly = true;
            return dialogModel;
        }

        /// <summary>
        /// Queries the <see cref="ActivityDialogModel"/> for the source activity of the control-flow.
        /// </summary>
        /// <param name="contextViewModel">Input-Value ActivityDialogInputControlFlowViewModel that provides the context</param>
        /// <returns>ActivityDialogModel that is related to the source activity of the control-flow</returns>
        public override ActivityDialogModel QueryViewModelToProceed(ActivityDialogInputControlFlowViewModel contextViewModel)
        {
            // A null source activity gives a null result instead of a query.
            if (contextViewModel.SourceActivityId != null)
            {
                // Only a weak cursor override is used, so a strong override that is already set,
                // as in Execute, is not replaced.
                ViewModelService.CursorService.WeaklyOverrideCursor(CursorState.Wait, typeof(RiaFramework.RiaViewModel.ViewModel));
                try
                {
                    ActivityDialogModel sourceActivityDialog = ViewModelService.QueryViewModel<ActivityDialogModel>(
                            contextViewModel.SourceActivityId, 32767);
                    sourceActivityDialog.IsReadOnly = true;
                    return sourceActivityDialog; 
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
        /// Checks whether the current <see cref="ActivityDialogInputControlFlowViewModel"/> can be executed
        /// </summary>
        /// <param name="contextViewModel">The input ActivityDialogInputControlFlowViewModel that provides the context</param>
        /// <returns>returns true if command can be executed, otherwise false</returns>
        public override bool CanExecute(ActivityDialogInputControlFlowViewModel contextViewModel)
        {
            if (!base.CanExecute(contextViewModel)) 
            {
                return false;
            }
            // A missing or non-revision id keeps the command enabled; only a deleted revision stub
            // disables it.
            var deletedRevisionCheckContext = contextViewModel.SourceActivityId as RiaFramework.RiaViewData.RevisionEntityId;
            return deletedRevisionCheckContext == null || !deletedRevisionCheckContext.IsDeletedRevisionStub;
        }
    }
}
