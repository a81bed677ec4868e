/*
 * Project states; Open is 0, the default, and Removed is 8.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum ProjectStatusKind
    {
        Open,
        Finished,
        Archived,
        Preplanning,
        Stopped,
        Approved,
        Planned,
        Rejected,
        Removed
    }
}
