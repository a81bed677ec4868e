/*
 * What a class extension point constrains: a type, a property, or a recommendation.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum ClassExtensionPointConstraintKind
    {
        Type,
        Property,
        Recommended
    }
}
