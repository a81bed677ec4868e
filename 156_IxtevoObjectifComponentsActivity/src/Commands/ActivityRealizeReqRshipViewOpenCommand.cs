namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels;
    using System;
    using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;

    /// <summary>
    /// Command for opening the source requirement of the "realize" requirements relationship view
    /// </summary>
    [CommandPositionAttribute(1000)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class ActivityRealizeReqRshipViewOpenCommand : ViewModelCommand<ActivityRealizeReqRshipViewModel>
    {
        /// <summary>
        /// Opens the source requirement view and displays it
        /// </summary>
        /// <param name="contextViewModel">Input-Value ActivityRealizeReqRshipViewModel that provides the context</param>
        public override void Execute(ActivityRealizeReqRshipViewModel contextViewModel, object contextView)
        {
            // The wait cursor is forced for the whole command and always reset in the finally
            // block.
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(RiaFramework.RiaViewModel.ViewModel));

            try
            {
                var dialogModel = Init(contextViewModel, contextView);
                // A requirement always opens as a floating pane here, never as a modal dialog, and
                // only one pane per dialog model is allowed.
                if (!WpfViewService.PaneService.IsPaneOpened(dialogModel, true))
                {
                    WpfViewService.PaneService.OpenFloatingPane(dialogModel, false);
                }
                else
                {
                    var message = LocalizationService.Localize("_MESSAGE_|VerifyingTestCaseViewOpenCommand_DialogAlreadyOpen_WarningMessage");
                    var caption = LocalizationService.Localize("_MESSAGE_|VerifyingTestCaseViewOpenCommand_DialogAlreadyOpen_WarningCaption");
                    ViewService.ShowMessageBox(message, caption, contextViewModel);
                }
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>
        /// Initializes the dialog service for this command
        /// </summary>
        /// <param name="contextViewModel">Input-Value ActivityRealizeReqRshipViewModel that provides the context</param>
        /// <param name="contextView">Input-Value the context view (if applicable)</param>
        public ViewModel Init(ActivityRealizeReqRshipViewModel contextViewModel, object contextView)
        {
            // The requirement dialog model is looked up by the assembly-qualified name instead of
            // a generic call. If Requirement is null, this line throws; CanExecute disables the
            // command in that case.
            var req_dialog_model_instance = ViewModelService.QueryViewModel(
                Type.GetType("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementDialogModel,RequirementViewModels"),
                contextViewModel.Requirement.EntityId);
            // Read-only is set through reflection; a dialog model without an IsReadOnly property
            // stays editable.
            var impliedProperty = req_dialog_model_instance.GetType().GetProperty("IsReadOnly");
            if (impliedProperty != null)
            {
                impliedProperty.SetValue(req_dialog_model_instance, true, null);
            }
            return req_dialog_model_instance;

        }

        /// <summary>
        /// Checks whether the current <see cref="ActivityRealizeReqRshipViewModel"/> can be executed
        /// </summary>
        /// <param name="contextViewModel">The input ActivityRealizeReqRshipViewModel that provides the context</param>
        public override bool CanExecute(ActivityRealizeReqRshipViewModel contextViewModel)
        {
            if (!base.CanExecute(contextViewModel))
            {
                return false;
            }
            // A missing requirement or a deleted revision stub disables the command; a non-revision
            // id keeps it enabled.
            if (contextViewModel.Requirement == null)
            {
                return false;
            }
            var deletedRevisionCheckContext = contextViewModel.Requirement?.EntityId as RiaFramework.RiaViewData.RevisionEntityId;
            return deletedRevisionCheckContext == null || !deletedRevisionCheckContext.IsDeletedRevisionStub;
        }
    }
}
