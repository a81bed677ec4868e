/*
 * Tells a control flow apart from an object flow.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum ActivityFlowKind
    {
        ControlFlow,
        ObjectFlow
    }
}
