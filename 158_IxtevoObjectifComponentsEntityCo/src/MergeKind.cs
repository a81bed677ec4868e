/*
 * Merge choices: take the source, take the target, or ApplyToRemaining.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum MergeKind
    {
        Source,
        Target,
        ApplyToRemaining
    }
}
