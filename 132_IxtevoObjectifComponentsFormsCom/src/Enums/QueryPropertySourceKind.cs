namespace Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums
{
    /// <summary>
    /// Query property sources.
    /// </summary>
    public enum QueryPropertySourceKind
    {
        /// <summary>
        /// Zero means no source is known; the other values are single bits and can be combined.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Entity properties.
        /// </summary>
        Entity = 1,

        /// <summary>
        /// Domain entity wrapper properties.
        /// </summary>
        DomainEntityWrapper = 2,

        /// <summary>
        /// Calculated properties are not support in query filter but they are available in other places (sorting).
        /// </summary>
        Calculated = 4,

        /// <summary>
        /// User defined properties.
        /// </summary>
        UserDefined = 8,

        Attribute,

        AttributeFilter,

        ContextEntity,

        DomainData,

        FormsFlowConfiguration,

        InstanceData,

        InstanceExtension,

        LocalProperty,

        ObjectBuilderExtension,

        Property,

        RelatedDomain,

        StereoType,
        Relationship,
        RelationshipInstance
    }
}
