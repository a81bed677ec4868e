/*
 * Deletes a chat or removes the current user from it, depending on whether the chat still has
 * ChatUsers. CanExecute and IsVisible decide whether the command is offered, and
 * GetConfirmQuestion picks the confirmation text. DeleteViewModel calls a messenger service
 * operation on the server, then RemoveChatFromMessenger updates the local messenger's chat list
 * and selection. The local update runs only after the server operation returns.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Linq;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewModels.Commands
{
    /// <summary>
    /// The delete command for a Chat
    /// </summary>
    [CommandPosition(0)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Chat")]
    public class ChatCommandsDeleteCommand : GenericDeleteViewCmd
    {
        /// <summary>
        /// Service that both delete operations run on; DeleteViewModel picks the operation from the
        /// two ids below.
        /// </summary>
        private const string ModelServiceId = "Ixtevo.Objectif.Components.CollaborationComponent.CollaborationServices.MessengerService";
        /// <summary>
        /// Used while the chat still has entries in ChatUsers, so only the current user leaves it.
        /// </summary>
        private const string OperationId = "RemoveCurrentUserFromChat";
        /// <summary>
        /// Used when ChatUsers is empty, so the chat itself is removed.
        /// </summary>
        private const string RemoveChatOperationId = "RemoveChat";

        /// <summary>
        /// Returns whether the delete is executed async
        /// </summary>
        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <summary>
        /// Returns true if the command can be executed
        /// </summary>
        public override bool CanExecute(ViewModel contextViewModel)
        {
            // Any context that is not a ChatViewModel makes the command unavailable, as does a
            // missing active database user.
            var chatViewModel = contextViewModel as ChatViewModel;
            if (!base.CanExecute(contextViewModel) || chatViewModel == null || ApplicationService.ActiveDatabaseUser == null)
            {
                return false;
            }
            // For a chat where IsAssignedToCurrentDatabaseUser is true, the user may delete it if
            // it has no other users, or leave it if they appear among ChatUsers.
            if (chatViewModel.IsAssignedToCurrentDatabaseUser())
            {
                if (chatViewModel.IsAssignedToCurrentDatabaseUser() && !chatViewModel.ChatUsers.Any())
                {
                    return true;
                }
                // The database user ids are compared ignoring version, so a stale version of the
                // same user still counts as a member.
                return chatViewModel.ChatUsers.Any(cu => ApplicationService.ActiveDatabaseUser.EntityId.EqualsIgnoreVersion(cu.DatabaseUserId));
            }
            // Chats for which IsAssignedToCurrentDatabaseUser is false are deletable whenever the
            // base check passes.
            return true;
        }

        /// <summary>
        /// Returns the confirm dialog caption
        /// </summary>
        protected override string GetConfirmCaption(ViewModel contextViewModel, object contextView)
        {
            return LocalizationService.Localize("ChatCommandsDeleteCommand_ConfirmCaption");
        }

        /// <summary>
        /// Returns the confirm dialog question
        /// </summary>
        protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
        {
            var chatViewModel = contextViewModel as ChatViewModel;
            if (chatViewModel == null)
            {
                // Returning null for a non-chat context means there is no question text to show.
                return null;
            }
            // The RemoveChat wording covers the same empty-ChatUsers case that makes
            // DeleteViewModel call RemoveChat; the chat name fills the format placeholder.
            if (chatViewModel.IsAssignedToCurrentDatabaseUser() && !chatViewModel.ChatUsers.Any())
            {
                return string.Format(LocalizationService.Localize("ChatCommandsDeleteCommand_ConfirmQuestion_RemoveChat"), chatViewModel.Name);
            }
            return string.Format(LocalizationService.Localize("ChatCommandsDeleteCommand_ConfirmQuestion"), chatViewModel.Name);
        }

        /// <summary>
        /// Executes the command
        /// </summary>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// Deletes the given view model
        /// </summary>
        public override void DeleteViewModel(ViewModel contextViewModel, bool executeAsync)
        {
            var chat = contextViewModel as ChatViewModel;
            if (chat != null)
            {
                // The messenger's ConnectionId goes to the server as StringResult; the cast throws
                // if ApplicationService.Messenger is not a MessengerViewModel.
                var execViewModel = new ResultViewModel { StringResult = ((MessengerViewModel)ApplicationService.Messenger).ConnectionId };
                execViewModel.InitNew();
                // Example: a chat with two ChatUsers runs RemoveCurrentUserFromChat, and one with
                // none runs RemoveChat.
                ViewModelService.ExecuteOperation(ModelServiceId,
                    chat.ChatUsers.Any() ? OperationId : RemoveChatOperationId,
                    chat,
                    execViewModel,
                    Enumerable.Empty<ViewModel>());
                // If ExecuteOperation throws, this line is skipped and the chat stays in the local
                // list.
                RemoveChatFromMessenger(chat);
            }
        }

        private void RemoveChatFromMessenger(ChatViewModel chat)
        {
            // A chat whose parent is not a MessengerViewModel is left untouched locally.
            var messenger = chat.ParentViewModel as MessengerViewModel;
            if (messenger != null)
            {
                messenger.RemoveItemFromChats(chat);

                // The selection is matched by Id, not by reference, so a different instance of the
                // same chat is still deselected.
                if (messenger.SelectedChat != null && messenger.SelectedChat.Id == chat.Id)
                {
                    messenger.DeselectSelectedChat();
                }
            }
        }

        /// <summary>
        /// Returns false for system chats
        /// </summary>
        public override bool IsVisible(ViewModel contextViewModel)
        {
            // Contexts that are not chats stay visible; only system chats hide the command.
            var chatViewModel = contextViewModel as ChatViewModel;
            return chatViewModel == null || !chatViewModel.IsSystemChat;
        }
    }
}
