/*
 * Scheduling kinds numbered implicitly from 0 (AutomaticScheduling, the default) to 17
 * (Preferred); inserting a member anywhere but the end renumbers every later member.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum ActivitySchedulingKind
    {
        AutomaticScheduling,
        ControlFlowOnlyScheduling,
        ManualScheduling,
        NoScheduling,
        FinishFixed,
        ALAP,
        ASAP,
        Complex,
        DerivedFromJobFlow,
        External,
        FixedStart,
        LatestPossible,
        MilestoneGroup,
        ScheduledStart,
        SoonestCompleted,
        Unconstrained,
        Referenced,
        Preferred
    }
}
