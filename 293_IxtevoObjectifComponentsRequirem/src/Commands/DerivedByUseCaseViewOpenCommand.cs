/*
 * Opens, as a floating pane, a read-only use-case dialog model for the use case referenced by a
 * DerivedByUseCaseViewModel. Execute shows a wait cursor and asks Init for the dialog model. It
 * then opens the model, or shows a localized warning if a pane for it is already open, and resets
 * the cursor in finally on every path. Init resolves the dialog model type by name and sets
 * IsReadOnly through reflection. CanExecute turns the command off for ids that mark a deleted
 * revision.
 */
using System;
using System.Windows;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    /// <summary>
    /// Derives from ViewModelCommand rather than ProceedToNextViewCmd, so it exposes no
    /// QueryViewModelToProceed step.
    /// </summary>
    [CommandPosition(1000)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class DerivedByUseCaseViewOpenCommand : ViewModelCommand<DerivedByUseCaseViewModel>
    {
        public override void Execute(DerivedByUseCaseViewModel contextViewModel, Object contextView)
        {
            // Change mouse cursor to show that the program is busy.
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof (ViewModel));
            try
            {
                ViewModel diagramModel = Init(contextViewModel, contextView);

                // Open dialog only if it is not alread open
                if (!WpfViewService.PaneService.IsPaneOpened(diagramModel, true))
                {
                    WpfViewService.PaneService.OpenFloatingPane(diagramModel, false);
                }
                else
                {
                    string messageBoxText =
                        
                            LocalizationService.Localize(
                                "_MESSAGE_|VerifyingTestCaseViewOpenCommand_DialogAlreadyOpen_WarningMessage");
                    string caption =
                        
                            LocalizationService.Localize(
                                "_MESSAGE_|VerifyingTestCaseViewOpenCommand_DialogAlreadyOpen_WarningCaption");
                    // The message box is tied to contextViewModel, and the pane that is already
                    // open is left as it is.
                    ViewModelService.ViewService.ShowMessageBox(messageBoxText, caption, contextViewModel);
                }
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        public ViewModel Init(DerivedByUseCaseViewModel contextViewModel, Object contextView)
        {
            ViewModel diagramModel = ViewModelService.QueryViewModel(
                Type.GetType("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDialogModel,UseCaseViewModels"),
                contextViewModel.UseCaseId);
            // IsReadOnly is looked up on the runtime type; when that type has no such property,
            // the model is returned unchanged.
            System.Reflection.PropertyInfo info = diagramModel.GetType().GetProperty("IsReadOnly");
            if (info != null) info.SetValue(diagramModel, true, null);
            return diagramModel;
        }

        public override bool CanExecute(DerivedByUseCaseViewModel contextViewModel)
        {
            if (!base.CanExecute(contextViewModel))
                return false;
            var revId = contextViewModel.UseCaseId as RevisionEntityId;
            // Example: a null id, or one that is not a RevisionEntityId, makes revId null and
            // enables the command; a RevisionEntityId with IsDeletedRevisionStub true disables it.
            return revId == null || !revId.IsDeletedRevisionStub;
        }

    }
}
