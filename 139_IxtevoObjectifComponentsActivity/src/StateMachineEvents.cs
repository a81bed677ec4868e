/*
 * Two public string constants hold fixed event names, so callers share one spelling of each.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers
{
    public class StateMachineEvents
    {
        public const string STATEMACHINE_EVENT_CHECKDELAY = "CheckDelay";
        public const string STATEMACHINE_EVENT_REFERENCEDACTIVITYCHANGED = "ReferencedActivityChanged";
    }
}
