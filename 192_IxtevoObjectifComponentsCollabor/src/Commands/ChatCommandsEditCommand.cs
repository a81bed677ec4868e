using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewModels.Commands
{
    /// <summary>
    /// The edit command for a Chat
    /// </summary>
    [CommandPosition(100)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Chat")]
    public class ChatCommandsEditCommand : GenericUpdateViewWithDialogCmd<ChatDialogModel>
    {
        /// <summary>
        /// Returns whether the edit is executed async
        /// </summary>
        protected override bool GetExecuteAsync(ViewModel contextViewModel, ChatDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        /// <summary>
        /// Executes the command
        /// </summary>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// Returns true if the command is visible
        /// We only want to see the command for existing chats
        /// </summary>
        public override bool IsVisible(ViewModel contextViewModel)
        {
            // The command is shown only for an existing element, which has a deviance context
            // entity id. For chats it must also be a group chat.
            var chatviewmodel = contextViewModel as ChatViewModel;
            if (chatviewmodel != null)
            {
                // Only see chats that are not created by simple databaseuser triggering
                return DevianceContextEntityId != null && chatviewmodel.IsGroupChat;
            }
            return DevianceContextEntityId != null;
        }
    }
}
