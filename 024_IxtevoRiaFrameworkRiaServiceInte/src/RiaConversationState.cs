/*
 * States a conversation can report: open, executing, possibly needing abort, or closed.
 */
namespace Ixtevo.RiaFramework.RiaServiceInterface
{
    public enum RiaConversationState
    {
        OPEN,
        EXECUTING,
        MUST_POSSIBLY_ABORT,
        CLOSED
    }
}
