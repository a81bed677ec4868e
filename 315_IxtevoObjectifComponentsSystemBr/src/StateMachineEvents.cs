/*
 * Declares an empty public class with no members or behaviour.
 */
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.SystemBrowserComponent.SystemBrowserEntityWrappers
{
    public class StateMachineEvents
	{
	}
}
