/*
 * Creates a new use case under a package. The use-case dialog opens in a floating pane instead of
 * a modal dialog. Execute shows a wait cursor while InitDialog builds an editable dialog model,
 * attaches the optional result callback and opens the pane. Multi-user conflicts are reported
 * through ErrorProvider, and the cursor is reset either way. CanExecute additionally requires
 * create access on the context entity and workspace permission to create IUseCase elements.
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    [CommandPosition(0)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage")]
    [CommandCreatingTypes("Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase")]
    [CommandRequiredAccessRight(AccessKind.Create)]
    [IsSessionContextIndependent]
    public class SystemPackageViewUseCaseCmdExtCreateUseCaseCommand : GenericCreateViewWithDialogCmd<UseCaseDialogModel>, IGenericConfigurableCommand, IConfigurableCommand
    {
        /// <summary>
        /// DefaultCommandExtension makes the redirection decision for the "UseCase" kind, using
        /// DevianceContextEntityId and the modifier-key state, and supplies redirectionCommand.
        /// </summary>
        public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
        {
            return DefaultCommandExtension.IsCreateViewModelCommandRedirected(contextViewModel, DevianceContextEntityId, "UseCase", areModifierKeysPressed, out redirectionCommand);
        }

        protected override bool GetExecuteAsync(ViewModel contextViewModel, UseCaseDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // The two-argument form runs the same flow with no result callback.
            Execute(contextViewModel, contextView, null);
        }
        
        public override void Execute(ViewModel contextViewModel, object contextView, Action<ViewModel> processResultAction)
        {
            // The wait cursor is set before the dialog is built, so it covers InitDialog as well
            // as opening the pane.
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));
            try
            {
                var usecaseDialogModel = InitDialog(contextViewModel);
                // The callback is stored on the dialog model rather than invoked here.
                usecaseDialogModel.ProcessResultAction = processResultAction; 
                WpfViewService.PaneService.OpenFloatingPane(usecaseDialogModel, false);
            }
            catch (MultiUserException e)
            {
                // Only MultiUserException is caught. Other exceptions propagate after the finally
                // block resets the cursor.
                ErrorProvider.Instance.AddError(e);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
        public override UseCaseDialogModel InitDialog(ViewModel contextViewModel)
        {
            var dialogModel = base.InitDialog(contextViewModel);
            // Forces the dialog to be editable, whatever the base InitDialog set.
            dialogModel.IsReadOnly = false;
            return dialogModel;
        }
        
        public override bool CanExecute(ViewModel contextViewModel)
        {
            // The checks short-circuit in order. The base check comes first, so it also sees a
            // null contextViewModel before the null test stops the remaining checks.
            return  base.CanExecute(contextViewModel) &&
                    contextViewModel != null &&
                    contextViewModel.EntityId.HasCreateAccessKind() &&
                    ApplicationService
                        .WorkspaceMenu
                        .HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase", null);
        }

        public override bool IsAvailableOnReferencesControl => true;
    }
}
