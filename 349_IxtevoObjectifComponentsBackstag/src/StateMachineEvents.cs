/*
 * Declares a public class with no fields, methods or behavior.
 */
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers
{
    public class StateMachineEvents
    {
    }
}
