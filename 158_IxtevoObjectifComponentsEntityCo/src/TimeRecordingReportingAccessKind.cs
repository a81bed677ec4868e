/*
 * Reporting access for time recording: one organization, recursively below it, or none.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum TimeRecordingReportingAccessKind
    {
        Organization,
        OrganizationRecursive,
        None
    }
}
