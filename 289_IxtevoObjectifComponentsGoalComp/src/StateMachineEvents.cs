/*
 * Declares StateMachineEvents, a public class that holds no members or state.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper
{
	public class StateMachineEvents
	{
	}
}
