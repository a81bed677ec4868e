namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum ExecutionKind
    {
        PROJECT,
        PACKAGE,
        PACKAGE_RECURSIVE,
        ACTIVITY,
        ACTIVITY_RECURSIVE,
        ARTIFACT,
        ARTIFACT_RECURSIVE,
        ORGANIZATION_RECURSIVE,
        ExecutionVariant,
        PlanningPeriod
    }
}
