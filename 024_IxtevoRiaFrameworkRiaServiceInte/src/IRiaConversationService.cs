/*
 * Contract for the lifecycle of a conversation: starting it returns its data, which the commit,
 * rollback and state check calls take back together with the session.
 */
namespace Ixtevo.RiaFramework.RiaServiceInterface
{
    using System;
    using System.Collections.Generic;
    
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

    public interface IRiaConversationService
    {
        ConversationData StartConversation(SessionInfo sessionInfo, ConversationMode conversationMode);

        /// <summary>
        /// Commit reports the ids of the entities it changed through an out list, not through a
        /// return value.
        /// </summary>
        void CommitConversation(SessionInfo sessionInfo, ConversationData conversationData, out IList<EntityId> modifiedEntities);

        void RollbackConversation(SessionInfo sessionInfo, ConversationData conversationData);

        /// <summary>
        /// The state is the return value, and any exception tied to it is passed out separately.
        /// </summary>
        RiaConversationState CheckConversationState(SessionInfo sessionInfo, ConversationData conversationData, out Exception riaConversationException);
    }

}
