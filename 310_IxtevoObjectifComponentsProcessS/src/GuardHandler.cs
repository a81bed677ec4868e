/*
 * Decides whether a transition may fire by evaluating its guards in order and stopping at the
 * first that fails, keeping that guard's error message in one static field read through
 * ErrorMessage.
 */
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterCommon.Configuration;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer
{
    /// <summary>
    /// Handles state machine guards.
    /// </summary>
    public static class GuardHandler
    {
        /// <summary>
        /// Shared by every caller; each Evaluate call overwrites it.
        /// </summary>
        private static string _errorMessage;

        /// <summary>
        /// Error message from last Evaluate call.
        /// </summary>
        public static string ErrorMessage
        {
            get
            {
                return _errorMessage;
            }
        }

        /// <summary>
        /// Evaluate a transition's guards. Return single guard's result.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="element"></param>
        /// <param name="transition"></param>
        /// <returns></returns>
        public static bool Evaluate(RiaSession session, IElement element, ITransitionType transition)
        {
            // Cleared first, so a passing evaluation leaves an empty message.
            _errorMessage = string.Empty;
            foreach (var stateMachineGuardEntity in transition.Guards)
            {
                // Unregistered guard types, or types without a parameterless constructor, are
                // skipped and so count as passed; a transition with no guards evaluates to true.
                var guard = GuardFactory.QueryGuard(stateMachineGuardEntity.FullTypeName);
                if (guard != null)
                {
                    ConfigurationType guardConfiguration = ConfigurationType.DeserializeFromXml(stateMachineGuardEntity.XmlConfiguration);
                    bool result = guard.Evaluate(session, element, guardConfiguration);
                    if (!result)
                    {
                        // Example: guards A true, B false, then C: C is never evaluated, false is
                        // returned and ErrorMessage holds B's message.
                        _errorMessage = guard.ErrorMessage;
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
