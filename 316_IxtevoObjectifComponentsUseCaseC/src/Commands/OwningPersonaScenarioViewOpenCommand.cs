/*
 * Opens the persona scenario that an owning-persona-scenario entry refers to as a read-only modal
 * dialog. Execute takes the model from Init; if a window for that model is already open it shows a
 * localized warning and returns, otherwise it shows the dialog and drops the model from the view
 * model factory when the dialog closes. QueryViewModelToProceed supplies the same read-only model
 * to the base next-view command, or null when PersonaScenarioId is null, and CanExecute refuses
 * entries that point at a deleted revision stub.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.IViewServiceDelegates;
using System;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
	/// <summary>
	/// This is the command class of the OwningPersonaScenarioViewOpen mouse command
	/// </summary>
	[CommandPosition(800)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class OwningPersonaScenarioViewOpenCommand : ProceedToNextViewCmd<OwningPersonaScenarioViewModel, PersonaScenarioDialogModel>
	{
		public override void Execute(OwningPersonaScenarioViewModel contextViewModel, Object contextView)
		{
            ViewModelService.CursorService.WeaklyOverrideCursor(CursorState.Wait, typeof(ViewModel));
            // The finally block resets the wait cursor on the early return after the warning, on
            // normal completion and when an exception is thrown.
            try
		    {
		        PersonaScenarioDialogModel dialogModel = Init(contextViewModel,contextView);

                //check open windows
                if (ViewModelService.ViewService.IsWindowOpen(dialogModel))
                {
                    String message = LocalizationService.Localize("_MESSAGE_|VerifyingTestCaseViewOpenCommand_DialogAlreadyOpen_WarningMessage");
                    String caption = LocalizationService.Localize("_MESSAGE_|VerifyingTestCaseViewOpenCommand_DialogAlreadyOpen_WarningCaption");
                    ViewModelService.ViewService.ShowMessageBox(message, caption, contextViewModel);
                    return;
                }

                ViewModelService.ViewService.ShowDialog(dialogModel, null, null, delegate (DialogResult result)
                {
                    // Runs with any DialogResult, so the instance is removed after both accepting
                    // and cancelling the dialog.
                    ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
                });
            }
            finally
		    {
		        ViewModelService.CursorService.ResetOverrideCursor();
            }
		}

        public PersonaScenarioDialogModel Init(OwningPersonaScenarioViewModel contextViewModel, Object contextView)
        {
            PersonaScenarioDialogModel dialogModel = ViewModelService.QueryViewModel<PersonaScenarioDialogModel>(contextViewModel.PersonaScenarioId);

            dialogModel.IsReadOnly = true;
            return dialogModel;
        }

        public override PersonaScenarioDialogModel QueryViewModelToProceed(OwningPersonaScenarioViewModel contextViewModel)
		{
		    if (contextViewModel.PersonaScenarioId!=null)
            {
                ViewModelService.CursorService.WeaklyOverrideCursor(CursorState.Wait, typeof(ViewModel));
                try
                {
                    PersonaScenarioDialogModel dialogModel = ViewModelService.QueryViewModel<PersonaScenarioDialogModel>(contextViewModel.PersonaScenarioId);

                    dialogModel.IsReadOnly = true;
                    // The model is returned from inside try, so the cursor is reset only after the
                    // return value has been computed.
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
        public override bool CanExecute(OwningPersonaScenarioViewModel contextViewModel)
		{
			if (!base.CanExecute(contextViewModel))
			{
				return false;
			}
			// Example: a RevisionEntityId with IsDeletedRevisionStub true gives false; the same
			// type with the flag false, a null id or an id of another type gives true.
			return !(contextViewModel.PersonaScenarioId is RevisionEntityId viewDataId) || !viewDataId.IsDeletedRevisionStub;
		}
	}
}
