/*
 * Opens the persona that an owned-persona entry refers to as a read-only modal dialog. Execute
 * gets the model from Init, warns with a localized message box and stops if a window for that
 * model is already open, and otherwise shows the dialog with a callback that removes the model
 * from the view model factory when it closes. QueryViewModelToProceed builds the same read-only
 * model for the base next-view command and returns null when the entry has no PersonaId. The wait
 * cursor set in each path is reset in a finally block.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.IViewServiceDelegates;
using System;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    /// <summary>
    /// This is the command class of the OwnedPersonaViewOpen mouse command
    /// </summary>
    [CommandPosition(1000)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class OwnedPersonaViewOpenCommand : ProceedToNextViewCmd<OwnedPersonaViewModel, PersonaDialogModel>
    {
        public override void Execute(OwnedPersonaViewModel contextViewModel, object contextView)
        {
            ViewModelService.CursorService.WeaklyOverrideCursor(CursorState.Wait, typeof(ViewModel));
            try
            {
                PersonaDialogModel dialogModel = Init(contextViewModel,contextView);

                //check open windows
                if (ViewModelService.ViewService.IsWindowOpen(dialogModel))
                {
                    String message = LocalizationService.Localize("_MESSAGE_|VerifyingTestCaseViewOpenCommand_DialogAlreadyOpen_WarningMessage");
                    String caption = LocalizationService.Localize("_MESSAGE_|VerifyingTestCaseViewOpenCommand_DialogAlreadyOpen_WarningCaption");
                    ViewModelService.ViewService.ShowMessageBox(message, caption, contextViewModel);
                    return;
                }

                // The callback ignores the dialog result, so the model instance is removed from
                // the factory whatever result it receives.
                ViewModelService.ViewService.ShowDialog(dialogModel, null, null, delegate (DialogResult result)
                {
                    ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
                });
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        public PersonaDialogModel Init(OwnedPersonaViewModel contextViewModel, object contextView)
        {
            PersonaDialogModel dialogModel = ViewModelService.QueryViewModel<PersonaDialogModel>(contextViewModel.PersonaId);

            // Marking the model read-only here means both Execute and any other caller of Init get
            // a read-only dialog.
            dialogModel.IsReadOnly = true;
            return dialogModel;
        }

        public override PersonaDialogModel QueryViewModelToProceed(OwnedPersonaViewModel contextViewModel)
        {
            // Without a PersonaId no model is queried and null is returned; the cursor is only
            // overridden inside this branch.
            if (contextViewModel.PersonaId != null)
            {
                ViewModelService.CursorService.WeaklyOverrideCursor(CursorState.Wait, typeof(ViewModel));
                try
                {
                    PersonaDialogModel dialogModel = ViewModelService.QueryViewModel<PersonaDialogModel>(contextViewModel.PersonaId);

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
    }
}
