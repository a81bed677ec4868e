/*
 * Binding times 0 to 4; BindingTime_All is its own value, not a combination.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum BindingTime
    {
			BindingTime_Compile = 0,
			BindingTime_Pack,
			BindingTime_Run,
			BindingTime_Test,
			BindingTime_All
    }
}
