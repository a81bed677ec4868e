/*
 * Declares an empty public class that has no members, state or behavior.
 */
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;


namespace Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers
{
public class StateMachineEvents
	{        
	}
}
