/*
 * Declares StateMachineEvents as an empty public class with no members.
 */
namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers
{
    public class StateMachineEvents
    {
    }
}
