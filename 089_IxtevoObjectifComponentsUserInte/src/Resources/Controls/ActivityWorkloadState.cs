/*
 * Four workload levels with explicit values; Undefined is zero and so the default value.
 */
namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
    public enum ActivityWorkloadState
    {
        Undefined = 0,
        Underloaded = 1,
        FullCapacity = 2,
        Overloaded = 3
    }
}
