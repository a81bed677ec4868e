using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.StateMachines.Guards
{
    /// <summary>
    /// This Guard checks if the current ActivityPort is an input.
    /// Use it as a Normal-Guard in the Activity-Statemachine of Activities
    /// </summary>
    public class AcceptedActivityInputGuard : AcceptedActivityGuardCommon
    {
        public override string Name
        {
            get
            {
                // This name identifies the guard, so changing it can break state machines that
                // refer to it.
                return "AcceptedActivityInputGuard";
            }
        }

        protected override bool IsValidPort(ActivityPort activityPort)
        {
            // Only input ports pass this check.
            return activityPort.IsInput;
        }
    }
}
