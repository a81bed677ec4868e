/*
 * Access levels as bit values, so ACCESS_PROTECTED_INTERNAL is ACCESS_PROTECTED | ACCESS_INTERNAL,
 * 2 | 8 = 10.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum AccessRight
    {
        ACCESS_DEFAULT =0,
		ACCESS_PRIVATE =1,
		ACCESS_PROTECTED =2,
		ACCESS_PUBLIC =4,
		ACCESS_INTERNAL =8,
		ACCESS_PROTECTED_INTERNAL = (ACCESS_PROTECTED | ACCESS_INTERNAL),
		ACCESS_UNDEFINED = 31129
    }
}
