/*
 * Declares one operation that takes conversation data, opens a document and uploads it.
 */
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Interfaces
{
    public interface IGeneratedDynamicDocument
    {
        void OpenDocumentAndUpload(ConversationData conversation);
    }
}
