/*
 * Runs the database user edit command when a DatabaseUserViewModel is double-clicked. Other event
 * types and other senders return Unhandled, as does a command whose CanExecute is false. Handled
 * is returned only once Execute has been called with the clicked view model.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Handlers;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using static Ixtevo.RiaFramework.RiaViewModel.Handler.SelectStateMachine;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Handlers
{
    public class DatabaseUsersViewEditCommandOnDoubleClickHandler : ExtendableSelectStateMachine
    {
        [SemanticEventHandler(SemanticEvents.MouseDoubleClick)]
        public override HandlerResponse DoubleClick(RiaFramework.RiaViewModel.Handler.BaseSemanticStateMachine.BaseSemanticEventParams semanticEventParams)
        {
            PreviewDoubleClickEventParams eventParameters = semanticEventParams as PreviewDoubleClickEventParams;

            if (eventParameters == null)
            {
                return HandlerResponse.Unhandled;
            }

            if (eventParameters.SenderViewModel is not DatabaseUserViewModel contextViewModel)
            {
                return HandlerResponse.Unhandled;
            }

            // Each click gets its own command instance, which must pass CanExecute first.
            var command = new DatabaseUserViewEditCommand();

            if (command.CanExecute(contextViewModel) == false)
            {
                return HandlerResponse.Unhandled;
            }

            // The view argument is null, so the command works from the view model alone.
            command.Execute(contextViewModel, null);

            return HandlerResponse.Handled;
        }
    }
}
