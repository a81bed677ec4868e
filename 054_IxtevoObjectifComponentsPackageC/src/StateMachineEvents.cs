/*
 * Declares StateMachineEvents, an empty class with no members.
 */
namespace Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers
{
	public class StateMachineEvents
	{
	}
}
