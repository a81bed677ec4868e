#region Using

using System;
using System.Runtime.Serialization;

#endregion

namespace Ixtevo.RiaFramework.RiaViewData.RiaConversation
{
    /// <summary>
    /// Holds data for a conversation.
    /// </summary>
    [DataContract(Namespace = "http://ixteVo.de/RiaFramework/RiaConversation/ConversationData")]
    public class ConversationData
    {
        /// <summary>
        /// Conversation id in guid format.
        /// </summary>
        [DataMember]
        public Guid Id { get; set; }

        /// <summary>
        /// Conversation mode as an enum.
        /// </summary>
        [DataMember]
        public ConversationMode ConversationMode { get; set; }

        /// <summary>
        /// If true then the conversation will be closed as soon as an view data transaction terminates.
        /// </summary>
        [DataMember]
        public bool ClearSessionAfterOperationCompleted { get; set; }

        /// <summary>
        /// Creator.
        /// </summary>
        /// <param name="conversationMode">Conversation mode as an enum.</param>
        public ConversationData(ConversationMode conversationMode)
        {
            // A new random id is made per instance, so two conversations made with the same mode
            // never share an id.
            Id = Guid.NewGuid();
            ConversationMode = conversationMode;
            // Conversations are kept open after operations unless the caller sets this.
            ClearSessionAfterOperationCompleted = false;
        }
    }
}
