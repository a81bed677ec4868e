/*
 * Enumerates conversation modes; ReadOnly comes first, so it is the default value.
 */
namespace Ixtevo.RiaFramework.RiaViewData.RiaConversation
{
    public enum ConversationMode
    {
        ReadOnly,
        ReadWrite,
        DbLockingReadWrite
    }
}
