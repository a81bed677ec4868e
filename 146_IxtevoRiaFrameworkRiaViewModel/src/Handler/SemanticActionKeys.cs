/*
 * Names semantic action keys; Escape, numbered zero, is its only member.
 */
namespace Ixtevo.RiaFramework.RiaViewModel.Handler
{
    public enum SemanticActionKeys : int
    {
        Escape = 0,
    }
}
