/*
 * The logic of a fork or join node: And, Or or Xor.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum ActivityForkJoinKind
    {
        And,
        Or,
        Xor
    }
}
