/*
 * Kinds of activity-diagram element: control nodes (initial, final, fork/join, decision), actions,
 * objects and diagrams.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum ActivityElementKind
    {
        Control_Activity_Initial,
        Control_Activity_Final,
        Control_Flow_Final,
        Control_ForkJoin,
        Control_Decision,
        Action,
        Object,
        Diagram,
    }
}
