namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Services
{
    using System;
    using System.Threading;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
    using Ixtevo.RiaFramework.RiaViewModel;

    /// <summary>
    /// Helper for handling conversations for product related operations
    /// </summary>
    public static class ProductConversationService
    {
        /// <summary>
        /// One flag and one slot serve the whole process, so only one product conversation can be
        /// tracked at a time; 1 means a conversation is registered in _conversationData, 0 means
        /// none.
        /// </summary>
        private static long _isInUse;

        private static ConversationData _conversationData;

        /// <summary>
        /// Starts a conversation for product operations
        /// </summary>
        /// <param name="conversationMode">The conversation mode (read-write unless given)</param>
        /// <returns>The <see cref="ConversationData"/></returns>
        public static ConversationData StartProductConversation(ConversationMode conversationMode = ConversationMode.ReadWrite)
        {
            // The check and the later set are separate steps, so two callers racing here can both
            // pass; the flag guards against nesting on one thread rather than concurrent starts.
            if (Interlocked.Read(ref _isInUse) == 1L)
            {
                throw new NotSupportedException(LocalizationService.BuildMessage("Services_Exception_MultipleConversations"));
            }

            _conversationData = ViewModelService.StartConversation(conversationMode);
            // A null conversation from the view model service is reported with the same
            // multiple-conversations message as a busy flag.
            if (_conversationData == null)
            {
                throw new NotSupportedException(LocalizationService.BuildMessage("Services_Exception_MultipleConversations"));
            }

            // The flag is set only after a conversation was obtained, so a failed start leaves the
            // service free for the next caller.
            Interlocked.Exchange(ref _isInUse, 1L);
            return _conversationData;
        }

        /// <summary>
        /// Commits product conversation data
        /// </summary>
        /// <param name="conversationData">The <see cref="ConversationData"/> to commit</param>
        public static void CommitProductConversation(this ConversationData conversationData)
        {
            // Commits the stored conversation, not the argument; the extension parameter only
            // gives the call its receiver syntax.
            ViewModelService.Commit(_conversationData);
            // Reset is skipped if Commit throws, leaving the flag set; callers such as
            // TryGetDirectory then roll back, which resets it.
            ResetProductConversation();
        }

        /// <summary>
        /// Rollbacks product conversation data
        /// </summary>
        /// <param name="conversationData">The <see cref="ConversationData"/> to rollback</param>
        public static void RollbackProductConversation(this ConversationData conversationData)
        {
            // Reset runs in finally so the service is freed even when the rollback itself fails.
            try
            {
                ViewModelService.Rollback(_conversationData);
            }
            finally
            {
                ResetProductConversation();
            }
        }

        /// <summary>
        /// Ensure to use a product conversation for operations which are handled in services.
        /// </summary>
        /// <param name="conversationData">The <see cref="ConversationData"/> to ensure the use of</param>
        public static void UseConversationForProducts(this ConversationData conversationData)
        {
            // Re-registering the conversation already held is a no-op, so this may be called
            // repeatedly for the same conversation.
            if (_conversationData != conversationData)
            {
                if (Interlocked.Read(ref _isInUse) == 1L)
                {
                    throw new NotSupportedException(LocalizationService.BuildMessage("Services_Exception_MultipleConversations"));
                }

                _conversationData = conversationData;
                Interlocked.Exchange(ref _isInUse, 1L);
            }
        }

        /// <summary>
        /// Call this to reset product conversation management if the conversation has been started from outside the service.
        /// </summary>
        public static void ResetProductConversation()
        {
            _conversationData = null;
            Interlocked.Exchange(ref _isInUse, 0L);
        }
    }
}
