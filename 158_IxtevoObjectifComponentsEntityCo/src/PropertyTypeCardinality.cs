/*
 * Cardinalities of a property type: zero or one, one, zero to many, one to many.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum PropertyTypeCardinality
    {
        PTC_ZERO_TO_ONE,
        PTC_ONE,
        PTC_ZERO_TO_MANY,
        PTC_ONE_TO_MANY
    }
}
