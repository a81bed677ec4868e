/*
 * Kinds of replication point: a branch or a merge.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum ReplicationPointKind
    {
        Branch,
        Merge
    }
}
