/*
 * Declares StateMachineEvents, a class with no members.
 */
namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers
{
	public class StateMachineEvents
	{

	}
}
