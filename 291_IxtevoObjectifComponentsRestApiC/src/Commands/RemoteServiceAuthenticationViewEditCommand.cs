/*
 * Default command for a remote service authentication entry. It handles only entries whose entity
 * type is RemoteServiceEndpointAuthentication. For those, it queries the matching endpoint
 * authentication dialog model by id and shows it, read-only when the user lacks write access.
 * Visibility follows the same rule as the delete command: only inside an editable authentications
 * pane.
 */
namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    
    [CommandPosition(500)]
    [DefaultCommandAttribute]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class RemoteServiceAuthenticationViewEditCommand : ViewModelCommand<RemoteServiceAuthenticationViewModel>
    {
        public override void Execute(RemoteServiceAuthenticationViewModel contextViewModel, object contextView)
        {

            // Entries of any other entity type fall through, and no dialog is shown.
            if (contextViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.RemoteServiceEndpointAuthentication")
            {
                var remoteServiceEndpointAuthenticationDialogModel =
                    ViewModelService.QueryViewModel<RemoteServiceEndpointAuthenticationDialogModel>(contextViewModel.EntityId);

                // Without write access the dialog still opens, but with IsReadOnly set on the
                // model.
                if (!remoteServiceEndpointAuthenticationDialogModel.HasWriteAccessKind)
                {
                    remoteServiceEndpointAuthenticationDialogModel.IsReadOnly = true;
                }

                try
                {
                    // If showing the dialog throws, the queried model is removed from the view
                    // model factory and the exception is rethrown unchanged. After a normal
                    // return, this command does not remove it.
                    ViewModelService.ViewService.ShowDialog(remoteServiceEndpointAuthenticationDialogModel, contextView);
                }
                catch
                {
                    ViewModelFactory.RemoveViewModelInstanceFromFactory(remoteServiceEndpointAuthenticationDialogModel, true);
                    throw;
                }
            }
        }

        public override bool IsVisible(RemoteServiceAuthenticationViewModel contextViewModel)
        {
            RemoteServiceAuthenticationsPaneModel remoteServiceAuthenticationsPaneModel = contextViewModel.ParentViewModel as RemoteServiceAuthenticationsPaneModel;
            if (remoteServiceAuthenticationsPaneModel == null)
            {
                return false;
            }
            return !remoteServiceAuthenticationsPaneModel.IsReadOnly;
        }
    }
}
