/*
 * Scheduling directions; Forward is 0 and so the default, though it is listed last.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum SchedulingDirection
    {
        BackwardFromBegin  =  1,
        BackwardFromEnd    =  2,
        Forward            =  0
    }
}
