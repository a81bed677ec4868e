/*
 * Sends a double-click in the project users view to the matching edit command: user entries go to
 * the edit-project-user command and group entries to the edit-project-group command. Each path
 * builds its command, checks CanExecute, and executes it with the entry view model and a null view
 * before returning Handled. Any other event type or sender, or a refused command, returns
 * Unhandled.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Handlers;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using static Ixtevo.RiaFramework.RiaViewModel.Handler.SelectStateMachine;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Handlers
{
    public class ProjectUsersViewEditCommandOnDoubleClickHandler : ExtendableSelectStateMachine
    {
        #region Handler Actions

        [SemanticEventHandler(SemanticEvents.MouseDoubleClick)]
        public override HandlerResponse DoubleClick(RiaFramework.RiaViewModel.Handler.BaseSemanticStateMachine.BaseSemanticEventParams semanticEventParams)
        {
            PreviewDoubleClickEventParams eventParameters = semanticEventParams as PreviewDoubleClickEventParams;

            if (eventParameters == null)
            {
                return HandlerResponse.Unhandled;
            }

            // User entries are tested first, and a sender that is neither entry type falls through
            // to Unhandled.
            if (eventParameters.SenderViewModel is ProjectUserEntryViewModel projectUserEntryViewModel)
            {
                return ExecuteProjectUserEntryDefaultCommand(projectUserEntryViewModel);
            }

            if (eventParameters.SenderViewModel is ProjectGroupEntryViewModel projectGroupEntryViewModel)
            {
                return ExecuteProjectGroupEntryDefaultCommand(projectGroupEntryViewModel);
            }

            return HandlerResponse.Unhandled;
        }

        /// <summary>
        /// Builds a fresh user edit command. It returns Unhandled without executing when CanExecute
        /// is false, and otherwise executes with a null view and returns Handled.
        /// </summary>
        private HandlerResponse ExecuteProjectUserEntryDefaultCommand(ProjectUserEntryViewModel contextViewModel)
        {
            ProjectUserEntryViewEditProjectUserCommand command = new ProjectUserEntryViewEditProjectUserCommand();

            if (command.CanExecute(contextViewModel) == false)
            {
                return HandlerResponse.Unhandled;
            }

            command.Execute(contextViewModel, null);

            return HandlerResponse.Handled;
        }

        /// <summary>
        /// Same flow as the user-entry path, but for group entries with the group edit command.
        /// </summary>
        private HandlerResponse ExecuteProjectGroupEntryDefaultCommand(ProjectGroupEntryViewModel contextViewModel)
        {
            ProjectGroupEntryViewEditProjectGroupCommand command = new ProjectGroupEntryViewEditProjectGroupCommand();

            if (command.CanExecute(contextViewModel) == false)
            {
                return HandlerResponse.Unhandled;
            }

            command.Execute(contextViewModel, null);

            return HandlerResponse.Handled;
        }

        #endregion
    }
}
