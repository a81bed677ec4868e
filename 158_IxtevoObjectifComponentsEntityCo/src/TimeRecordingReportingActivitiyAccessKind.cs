/*
 * Activity access for time-recording reports: none (the default) or the organization hierarchy.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum TimeRecordingReportingActivitiyAccessKind
    {
        None,
        OrganizationHierarchie
    }
}
