/*
 * Opens the user edit command on a double-click over a UserViewModel. Non-preview events, other
 * senders and a command that refuses through CanExecute all return Unhandled. Only after Execute
 * has run with the clicked view model is Handled returned.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Handlers;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using static Ixtevo.RiaFramework.RiaViewModel.Handler.SelectStateMachine;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Handlers
{
    public class UsersViewEditCommandOnDoubleClickHandler : ExtendableSelectStateMachine
    {
        [SemanticEventHandler(SemanticEvents.MouseDoubleClick)]
        public override HandlerResponse DoubleClick(RiaFramework.RiaViewModel.Handler.BaseSemanticStateMachine.BaseSemanticEventParams semanticEventParams)
        {
            PreviewDoubleClickEventParams eventParameters = semanticEventParams as PreviewDoubleClickEventParams;

            if (eventParameters == null)
            {
                return HandlerResponse.Unhandled;
            }

            if (eventParameters.SenderViewModel is not UserViewModel contextViewModel)
            {
                return HandlerResponse.Unhandled;
            }

            // A new command per click, gated by CanExecute so a refused edit is never executed.
            var command = new UserViewEditCommand();

            if (command.CanExecute(contextViewModel) == false)
            {
                return HandlerResponse.Unhandled;
            }

            // No view object is passed, only the view model taken from the event.
            command.Execute(contextViewModel, null);

            return HandlerResponse.Handled;
        }
    }
}
