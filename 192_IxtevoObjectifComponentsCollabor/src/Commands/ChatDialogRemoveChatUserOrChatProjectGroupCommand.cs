/*
 * Removes the dialog's selected sub element from ChatProjectGroups or ChatUsers, whichever
 * collection its type belongs to. The active database user can never be removed. CanExecute
 * disables the command for that user, and Execute throws if it is invoked anyway.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewModels.Commands
{
    /// <summary>
    /// The remove chatuser or chat projectgroup from selection command for a ChatDialog
    /// </summary>
    [CommandPosition(400)]
    [CommandRequiredAccessRightAttribute(AccessKind.None)]
    public class ChatDialogRemoveChatUserOrChatProjectGroupCommand : ViewModelCommand<ChatDialogModel>
    {
        /// <summary>
        /// Executes the remove command
        /// </summary>
        public override void Execute(ChatDialogModel contextViewModel, object contextView)
        {
            var subElement = contextViewModel.SelectedSubElement;
            if (subElement == null)
            {
                // With nothing selected, the command does nothing.
                return;
            }
            // The type is checked first; a selected element of any other type is ignored.
            if (subElement is ChatProjectGroupViewModel)
            {
                contextViewModel.RemoveItemFromChatProjectGroups(subElement as ChatProjectGroupViewModel);
            }
            else if (subElement is ChatUserViewModel)
            {
                var chatUser = subElement as ChatUserViewModel;
                // The ids are compared ignoring version, so any version of the active user's id
                // counts as a match.
                if (ApplicationService.ActiveDatabaseUser.EntityId.EqualsIgnoreVersion(chatUser.DatabaseUserId))
                {
                    // The thrown text carries a localization message key instead of the removal.
                    throw new Exception("_MESSAGE_|ChatDialog_Message_CanNotRemoveCurrentUser");
                }
                contextViewModel.RemoveItemFromChatUsers(chatUser);
            }
        }

        /// <summary>
        /// Returns true if the command can be executed
        /// </summary>
        public override bool CanExecute(ChatDialogModel contextViewModel)
        {
            // A selected chat user who is the active user disables the command before the base
            // check runs.
            var chatUser = contextViewModel.SelectedSubElement as ChatUserViewModel;
            if (chatUser != null && ApplicationService.ActiveDatabaseUser.EntityId.EqualsIgnoreVersion(chatUser.DatabaseUserId))
            {
                return false;
            }
            // Otherwise the command needs both the base permission and a selected sub element.
            return base.CanExecute(contextViewModel) && (contextViewModel.SelectedSubElement != null);
        }
    }
}
