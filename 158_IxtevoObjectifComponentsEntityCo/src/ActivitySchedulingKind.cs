namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum ActivitySchedulingKind
    {
        AutomaticScheduling,
        ControlFlowOnlyScheduling,
        ManualScheduling,
        NoScheduling,
        FinishFixed
    }
}
