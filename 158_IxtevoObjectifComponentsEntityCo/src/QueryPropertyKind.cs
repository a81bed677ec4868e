namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum QueryPropertyKind
    {
        BUILD_IN_PROPERTY,
        USER_DEFINED_PROPERTY,
        DOMAIN_ELEMENT_PROPERTY,
        CALCULATED_PROPERTY,
        COLLECTION_PROPERTY,

        /// <summary>
        /// A property of a derived type; never offered for filtering.
        /// </summary>
        DERIVED_TYPE_PROPERTY,

        /// <summary>
        /// A property of an extension point; its conditions add no SQL where fragment.
        /// </summary>
        ExtensionPoint,

        Assigned,
        BooleanProperty,
        BooleanNavigationProperty,
        NavigationProperty
    }
}
