/*
 * Saves the chat being edited in the chat dialog and passes the saved chat to the chat command's
 * static video conference entry point. One click both stores the chat and starts or joins its
 * conference.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewModels.Commands
{
    [CommandPosition(1000)]
    [CommandRequiredAccessRightAttribute(AccessKind.Read)]
    public class ChatDialogStartVideoConferenceCommand : ViewModelCommand<ChatDialogModel>
    {
        /// <summary>
        /// Saves a chat and starts a video conference 
        /// </summary>
        /// <param name="contextViewModel">viewmodel with chat informations</param>
        /// <param name="contextView">clicked view flag</param>
        public override void Execute(ChatDialogModel contextViewModel, object contextView)
        {
            ChatDialogSaveCommand command = new ChatDialogSaveCommand();
            ChatViewModel chat = command.Save(contextViewModel, contextView);

            // A null result from Save skips the conference step entirely, so nothing is started
            // for a chat that was not saved.
            if(chat != null)
            {
                ChatCommandsInviteChatToVideoConferenceCommand.StartVideoConference(chat);
            }
        }
    }
}
