/*
 * Kinds of view attribute, nineteen members numbered 0 to 18. BUILD_IN_PROPERTY is 1 here but 0 in
 * QueryPropertyKind, so the two enums cannot be converted into each other by number.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum ViewAttributeKind
    {
        POBJECT_USER_DEFINED_PROPERTY,
        BUILD_IN_PROPERTY,
        USER_DEFINED_PROPERTY,
        DOMAIN_ELEMENT_PROPERTY,
        CUSTOM_PROPERTY,
        CALCULATED_PROPERTY,
        Property,
        Table,
        Layout,
        StereotypeAssociationStatus,
        Ancestors,
        Descendants,
        SimpleType,
        ViewProperty,
        FilterProperty,
        OptionalFilterProperty,
        PropertyForCalculatedProperty,
        Model,
        Normal
    }
}
