/*
 * Triggers the static constructors of ActionFactory and GuardFactory at component start, so their
 * assembly scans run up front rather than at first use inside a state machine.
 */
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using System.Threading.Tasks;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer
{
    /// <summary>
    /// Initializes ProcessStateMachine componenet
    /// </summary>
    public class ProcessStateMachineInterpreterServerInitializer : IComponentInitializer
    {
        /// <summary>
        /// Initializes the componenet in parallel
        /// </summary>
        public void Initialize()
        {
            // The two scans run concurrently; Parallel.Invoke returns only after both finish.
            Parallel.Invoke(
                ActionFactory.ForceInitialize,
                GuardFactory.ForceInitialize
            );
        }
    }
}
