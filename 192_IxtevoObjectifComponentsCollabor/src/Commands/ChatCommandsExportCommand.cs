/*
 * Defines the export command for chat entities, placed at position 400 with read access. It moves
 * on to an ExportChatDialogModel view through its generic base and is shown only for chats that
 * are not system chats.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewModels.Commands
{
    [CommandPosition(400)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Chat")]
    [CommandRequiredAccessRightAttribute(AccessKind.Read)]
    public class ChatCommandsExportCommand : GenericProceedToNextViewCmd<ExportChatDialogModel>
    {
        #region GenericViewModelCommand

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        public override bool IsVisible(ViewModel contextViewModel)
        {
            ChatViewModel chat = contextViewModel as ChatViewModel;
            // A context that is not a ChatViewModel casts to null and also hides the command.
            return chat != null && !chat.IsSystemChat;
        }

        #endregion
    }
}
