/*
 * Defines the delete-chat-history command for chat entities, placed at position 300 and requiring
 * read access. Running it is left to the inherited generic execution, which these overrides point
 * at the messenger service's DeleteChatHistory operation, refreshing only the chat view model it
 * ran on. The command adds its own availability rule. A chat assigned to the current database user
 * can be cleared only when that user is also one of its chat users. Any other chat passes once the
 * base check succeeds and a database user is active.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewModels.Commands
{
    [CommandPosition(300)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Chat")]
    [CommandRequiredAccessRightAttribute(AccessKind.Read)]
    public class ChatCommandsDeleteChatHistoryCommand : GenericExecuteCmd
    {
        #region Const

        private const string MessengerModelServiceId = "Ixtevo.Objectif.Components.CollaborationComponent.CollaborationServices.MessengerService";
        private const string DeleteChatHistoryOperationId = "DeleteChatHistory";

        #endregion

        #region GenericExecuteCmd

        protected override string ModelServiceId => MessengerModelServiceId;
        protected override string OperationId => DeleteChatHistoryOperationId;

        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
        {
            return new List<ViewModel>() { contextViewModel };
        }

        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        #endregion

        #region GenericViewModelCommand


        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
        
        public override bool CanExecute(ViewModel contextViewModel)
        {
            // Returns false when the base check fails, when the context is not a chat, or when no
            // database user is active. The pattern match also binds chat for the checks below.
            if (!(base.CanExecute(contextViewModel) && contextViewModel is ChatViewModel chat && ApplicationService.ActiveDatabaseUser != null))
            {
                return false;
            }

            if (chat.IsAssignedToCurrentDatabaseUser())
            {
                // Example: for an assigned chat whose ChatUsers do not contain the active user's
                // id, this returns false and the command cannot run.
                return chat.ChatUsers.Any(cu => ApplicationService.ActiveDatabaseUser.EntityId.EqualsIgnoreVersion(cu.DatabaseUserId));
            }

            return true;
        }

        #endregion
    }
}
