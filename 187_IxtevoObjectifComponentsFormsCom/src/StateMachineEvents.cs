/*
 * Declares an empty class with no members, state or behavior.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsEntityWrappers
{
    public class StateMachineEvents
    {
    }
}
