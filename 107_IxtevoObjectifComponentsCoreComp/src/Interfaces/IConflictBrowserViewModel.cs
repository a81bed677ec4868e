/*
 * Exposes a conversation data object that a conflict browser can read and replace.
 */
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Interfaces
{
    public interface IConflictBrowserViewModel
    {
        ConversationData Conversation { get; set; }
    }
}
