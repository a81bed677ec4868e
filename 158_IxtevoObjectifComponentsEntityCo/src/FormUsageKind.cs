/*
 * Form uses with fixed values 0 to 3; EditElementProperties is the default, not None.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum FormUsageKind
    {
        EditElementProperties = 0,
        EditQueryFilter = 1,
        None = 2,
        Subform = 3,
    }
}
