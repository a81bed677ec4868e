/*
 * Opens a read-only use case dialog, as a floating pane, for the use case that an attached-by
 * entry points to. Execute builds the dialog model through Init and, if a window for that model is
 * already open, shows a localized warning instead of opening a second one. QueryViewModelToProceed
 * gives the base next-view command the same read-only model, and CanExecute refuses entries whose
 * use case id is a deleted revision stub. Every path that sets the wait cursor resets it in a
 * finally block.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.IViewServiceDelegates;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    /// <summary>
    /// This is the command class of the AttachedByUseCaseViewOpen mouse command
    /// </summary>
    [CommandPosition(1000)]
    [CommandRequiredAccessRight(AccessKind.Read)]
	public class AttachedByUseCaseViewOpenCommand : ProceedToNextViewCmd<AttachedByUseCaseViewModel, UseCaseDialogModel>
	{
		public override void Execute(AttachedByUseCaseViewModel contextViewModel, object contextView)
		{
            // The wait cursor is reset in the finally block, so it is restored after the early
            // return and when an exception is thrown.
            ViewModelService.CursorService.WeaklyOverrideCursor(CursorState.Wait, typeof(ViewModel));
            try
		    {
                UseCaseDialogModel dialogModel = Init(contextViewModel,contextView);

                //check open windows
                if (ViewModelService.ViewService.IsWindowOpen(dialogModel))
                {
                    string message = LocalizationService.Localize("_MESSAGE_|VerifyingTestCaseViewOpenCommand_DialogAlreadyOpen_WarningMessage");
                    string caption = LocalizationService.Localize("_MESSAGE_|VerifyingTestCaseViewOpenCommand_DialogAlreadyOpen_WarningCaption");
                    ViewModelService.ViewService.ShowMessageBox(message, caption, contextViewModel);
                    return;
                }

                // The model is shown as a non-modal floating pane, so no close callback removes it
                // from the view model factory here.
                WpfViewService.PaneService.OpenFloatingPane(dialogModel, false);
            }
            finally
		    {
		        ViewModelService.CursorService.ResetOverrideCursor();
            }
		}

        public UseCaseDialogModel Init(AttachedByUseCaseViewModel contextViewModel, object contextView)
        {
            UseCaseDialogModel dialogModel = ViewModelService.QueryViewModel<UseCaseDialogModel>(contextViewModel.UseCaseId);

            dialogModel.IsReadOnly = true;
            return dialogModel;
        }

        public override UseCaseDialogModel QueryViewModelToProceed(AttachedByUseCaseViewModel contextViewModel)
		{
			// A null UseCaseId yields null without querying any model and without changing the
			// cursor.
			if (contextViewModel.UseCaseId != null)
			{
                ViewModelService.CursorService.WeaklyOverrideCursor(CursorState.Wait, typeof(ViewModel));
                try
		        {
                    UseCaseDialogModel dialogModel = ViewModelService.QueryViewModel<UseCaseDialogModel>(contextViewModel.UseCaseId);

                    dialogModel.IsReadOnly = true;
                    return dialogModel;
                }
                finally
		        {
		            ViewModelService.CursorService.ResetOverrideCursor();
                }
		    }
            return null;
		}

        /// <summary>
        /// This determines whether the command can execute.
        /// </summary>
        /// <param name="contextViewModel">The context view model of the command.</param>
        /// <returns><c>true</c> if the command can execute, otherwise, <c>false</c></returns>
        public override bool CanExecute(AttachedByUseCaseViewModel contextViewModel)
		{
			if (!base.CanExecute(contextViewModel))
			{
				return false;
			}
            // After base.CanExecute passes, only a RevisionEntityId flagged as a deleted revision
            // stub is refused; a null id, an id of another type or a live revision id all pass
            // this check.
            return !(contextViewModel.UseCaseId is RevisionEntityId viewDataId) || !viewDataId.IsDeletedRevisionStub;
		}
	}
}
