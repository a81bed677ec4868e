/*
 * What a version-control commit refers to: unspecified (0), a branch, or a tag.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum VersionControlCommitKind
    {
        Unspecified = 0,
        Branch = 1,
        Tag = 2,
    }
}
