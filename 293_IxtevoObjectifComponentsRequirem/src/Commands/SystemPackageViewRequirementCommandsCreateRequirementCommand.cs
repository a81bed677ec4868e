/*
 * Creates a Requirement under a package and is offered only to users allowed to create that type.
 * Execute builds the dialog model through InitDialog and stores the optional result callback on
 * it. It then opens the dialog as a floating pane, so the call returns while the user is still
 * editing. A wait cursor covers this setup and is reset in every case. Multi-user conflicts raised
 * during setup are passed to the error provider rather than thrown.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    [CommandRequiredAccessRight(AccessKind.Create)]
    [CommandPosition(1200)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage")]
    [CommandCreatingTypes("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")]
    [IsSessionContextIndependent]
    public class SystemPackageViewRequirementCommandsCreateRequirementCommand : 
        GenericCreateViewWithDialogCmd<RequirementDialogModel>, IGenericConfigurableCommand
    {
        public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
        {
            // Redirection is checked against the "Requirement" type name and
            // DevianceContextEntityId, and the modifier-key state is passed through unchanged.
            return contextViewModel.IsCreateViewModelCommandRedirected(DevianceContextEntityId, "Requirement",
                                                                              areModifierKeysPressed, out redirectionCommand);
        }

        public override RequirementDialogModel InitDialog(ViewModel contextViewModel)
        {
            var dialogModel = base.InitDialog(contextViewModel);
            // The dialog is forced to be editable, whatever the base initialisation set.
            dialogModel.IsReadOnly = false;
            return dialogModel;
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // The two-argument entry point has no result callback, so it passes null.
            Execute(contextViewModel, contextView, null);
        }

        public override void Execute(ViewModel contextViewModel, object contextView, Action<ViewModel> processResultAction)
        {
            // The cursor is overridden before any work starts, so the finally block can always
            // reset it, even when an exception other than MultiUserException escapes.
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));

            try
            {
                RequirementDialogModel dialogModel = InitDialog(contextViewModel);
                // The callback is kept on the dialog model because the floating pane is not modal,
                // and any result arrives only after Execute has returned.
                dialogModel.ProcessResultAction = processResultAction;
                WpfViewService.PaneService.OpenFloatingPane(dialogModel, false);
            }
            catch (RiaFramework.RiaServiceInterface.MultiUserException e)
            {
                // Only MultiUserException is reported here; any other exception propagates after
                // the cursor has been reset.
                ErrorProvider.Instance.AddError(e);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            // Every condition must hold: the base check, a non-null context, create access on the
            // context entity, and workspace access to create Requirement or one of its
            // sub-stereotypes.
            var result = base.CanExecute(contextViewModel) && contextViewModel != null &&
                contextViewModel.EntityId.HasCreateAccessKind() && ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement");
            return result;
        }

        public override bool IsAvailableOnReferencesControl => true;
    }
}
