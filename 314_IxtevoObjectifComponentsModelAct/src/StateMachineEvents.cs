/*
 * Declares an empty class with no state and no behaviour.
 */
namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers
{
    public class StateMachineEvents
    {
        /// <summary>
        /// The constructor takes no arguments and does nothing.
        /// </summary>
        public StateMachineEvents()
        {
        }
    }
}
