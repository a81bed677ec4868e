/*
 * Deletes a remote service authentication entry. Execution and the async choice are left to the
 * base delete command. This class supplies a localized confirmation caption and a question naming
 * the entry. The command is visible only when the entry belongs to a
 * RemoteServiceAuthenticationsPaneModel that is not read-only.
 */
namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    
    [CommandPosition(400)]
    public class RemoteServiceAuthenticationViewDeleteCommand : DeleteViewCmd<RemoteServiceAuthenticationViewModel>
    {
        protected override bool GetExecuteAsync(RemoteServiceAuthenticationViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override bool CanExecute(RemoteServiceAuthenticationViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        protected override string GetConfirmCaption(RemoteServiceAuthenticationViewModel contextViewModel, object contextView)
        {
            return LocalizationService.Localize("RemoteServiceEndpointAuthenticationDeleteCommand_ConfirmCaption");
        }

        protected override string GetConfirmQuestion(RemoteServiceAuthenticationViewModel contextViewModel, object contextView)
        {
            // The localized question is used as a composite format string, with the entry's Name
            // as its single argument.
            return string.Format(LocalizationService.Localize("RemoteServiceEndpointAuthenticationDeleteCommand_ConfirmQuestion"), contextViewModel.Name);
        }

        public override void Execute(RemoteServiceAuthenticationViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        public override bool IsVisible(RemoteServiceAuthenticationViewModel contextViewModel)
        {
            // A parent of any other type, or no parent, hides the command. A read-only pane hides
            // it too, so deletion is offered only inside an editable authentications pane.
            RemoteServiceAuthenticationsPaneModel remoteServiceAuthenticationsPaneModel = 
                contextViewModel.ParentViewModel as RemoteServiceAuthenticationsPaneModel;
            if ( remoteServiceAuthenticationsPaneModel == null)
            {
                return false;
            }
            return !(remoteServiceAuthenticationsPaneModel.IsReadOnly);
        }
    }
}
