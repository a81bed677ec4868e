/*
 * Adds nothing to BaseSemanticStateMachine, so every event gets the base defaults.
 */
namespace Ixtevo.RiaFramework.RiaViewModel.Handler
{
    public class KeyboardStateMachine : BaseSemanticStateMachine
    {
    }
}
