using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.StateMachines.Guards
{
    /// <summary>
    /// This Guard checks if the current ActivityPort is an output.
    /// Use it as a Normal-Guard in the Activity-Statemachine of Activities
    /// </summary>
    public class AcceptedActivityOutputGuard : AcceptedActivityGuardCommon
    {
        public override string Name
        {
            get
            {
                // This name identifies the guard, so changing it can break state machines that
                // refer to it.
                return "AcceptedActivityOutputGuard";
            }
        }

        protected override bool IsValidPort(ActivityPort activityPort)
        {
            // Every port that is not an input counts as an output.
            return !activityPort.IsInput;
        }
    }
}
