/*
 * File change states in a commit, with explicit values 0, 1 and 2.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations
{
    public enum CommitFileStatus
    {
        Added = 0,
        Modified = 1,
        Removed = 2
    }
}
