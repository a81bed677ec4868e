/*
 * Coarse states: open, in progress, finished, numbered 0 to 2 in that order.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum StateKind
    {
        Open,
        InProgress,
        Finished
    }
}
