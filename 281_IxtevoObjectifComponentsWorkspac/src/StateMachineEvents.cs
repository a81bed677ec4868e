/*
 * Declares an empty public class with no members or behavior.
 */
namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers
{
    public class StateMachineEvents
    {
    }
}
