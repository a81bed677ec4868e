/*
 * Default read-access command for a use case or a use case revision that opens its dialog in a
 * floating pane. IsViewModelCommandRedirected hands the redirect decision to
 * DefaultCommandExtension. QueryViewModelToProceed reuses the dialog model the factory already
 * holds for this entity, or else queries a new one, and it opens both in read-only mode. ShowView
 * then opens the pane while a wait cursor is shown.
 */
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaServiceInterface;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    [CommandPosition(900)]
    [GenericeCommandForEntityType(typeof(IUseCase))]
    [GenericeCommandForEntityType(typeof(IUseCaseRevision))]
    [DefaultCommand]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class UseCaseCommandsOpenUseCaseCommand : GenericProceedToNextViewCmd<UseCaseDialogModel>
    {
        public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
        {
            // The entity id and the modifier-key state decide whether another command runs in
            // place of this one.
            return DefaultCommandExtension.IsViewModelCommandRedirected(contextViewModel, this.DevianceContextEntityId, areModifierKeysPressed, out redirectionCommand);
        }

        public override string RedirectionDescriptionLocalizationKey
        {
            get { return "RedirectionDescription_ShowElementWithDefaultDialog"; }
        }

        public override UseCaseDialogModel QueryViewModelToProceed(ViewModel contextViewModel)
        {
            try
            {
                // Looks the dialog up by view data type and entity id, so each use case shares one
                // cached dialog model.
                ViewModelFactory.TryGetViewModel(null, new ViewDataId(typeof(UseCaseDialogData), this.DevianceContextEntityId), out UseCaseDialogModel existingUseCaseDialog);

                if (existingUseCaseDialog == null)
                {
                    // Otherwise we directly query the ViewModel
                    existingUseCaseDialog = ViewModelService.QueryViewModel<UseCaseDialogModel>(this.DevianceContextEntityId);
                    // A freshly queried dialog starts read-only, so edits need a check-out first.
                    existingUseCaseDialog.IsReadOnly = true;
                }
                else if (!WpfViewService.PaneService.IsPaneOpened(existingUseCaseDialog, true))
                {
                    // A cached dialog whose pane is closed may be stale, so it is refreshed with
                    // depth 0 and made read-only again. One with an open pane is returned
                    // untouched, which keeps its current edits and mode.
                    ViewModelService.RefreshViewModel(existingUseCaseDialog, 0);
                    existingUseCaseDialog.IsReadOnly = true;
                }

                return existingUseCaseDialog;
            }
            catch (MultiUserException multiUserException)
            {
                ErrorProvider.Instance.AddError(new MultiUserError(multiUserException));
                // A multi-user conflict is reported and gives null, which ShowView then skips.
                return null;
            }
        }

        protected override void ShowView(UseCaseDialogModel viewModelToShow)
        {
            try
            {
                // The wait cursor is reset in the finally block, so it is cleared even when
                // opening the pane throws.
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));
                if (viewModelToShow != null)
                {
                    WpfViewService.PaneService.OpenFloatingPane(viewModelToShow);
                }
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
    }
}
