/*
 * Back step of the remote project wizard. It returns the dialog to the endpoint authentication
 * page, reusing the existing page or creating one from the owner id, while a busy cursor is shown.
 */
namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Commands
{
    using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    [CommandPosition(300)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class SelectRemoteProjectsDialogNavigateBackCommand : ProceedToNextViewCmd<SelectRemoteProjectsDialogModel, SelectRemoteServiceEndpointAuthenticationViewModel>
    {
        override public void Execute(SelectRemoteProjectsDialogModel contextViewModel, object contextView)
        {
            try
            {
                // The cursor override is keyed to the endpoint authentication view model type, not
                // the context's type.
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(SelectRemoteServiceEndpointAuthenticationViewModel));
                this.QueryViewModelToProceed(contextViewModel);
            }
            finally
            {
                // Running in finally resets the cursor even when the query throws.
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        public override SelectRemoteServiceEndpointAuthenticationViewModel QueryViewModelToProceed(SelectRemoteProjectsDialogModel contextViewModel)
        {
            var dialogModel = contextViewModel;

            var toShow = dialogModel.SelectRemoteServiceEndpointAuthenticationView;
            // If the dialog never had an endpoint page, a new one is initialized with the dialog's
            // owner id.
            if (toShow == null)
            {
                toShow = new SelectRemoteServiceEndpointAuthenticationViewModel();
                toShow.InitNew(contextViewModel.OwnerEntityId, dialogModel);
            }

            // The page is shown in both cases, so going back also restores an existing page.
            contextViewModel.ShowSelectRemoteServiceEndpointAuthenticationView(toShow);
            return toShow;
        }
    }
}
