using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsCommon
{
    /// <summary>
    /// Property interface for query properties.
    /// </summary>
    public interface IQueryProperty
    {
        /// <summary>
        /// Key of query property.
        /// </summary>
        string Key { get; set; }

        /// <summary>
        /// IsReadOnly of query property.
        /// </summary>
        bool IsReadOnly { get; set; }

        /// <summary>
        /// ContextEntityId of query property.
        /// </summary>
        EntityId ContextEntityId { get; set; }

        /// <summary>
        /// ContextStereoTypeId of query property.
        /// </summary>
        EntityId ContextStereoTypeId { get; set; }

        /// <summary>
        /// ContextStereoTypeHierarchy of query property.
        /// </summary>
        string ContextStereoTypeHierarchy { get; set; }

        /// <summary>
        /// The id of the stereotype this property is available in (for entity properties).
        /// </summary>
        string AvailableInStereoTypeId { get; set; }

        /// <summary>
        /// If this query property is initially empty (NullInstance), so we need to disable the condition in the query rule.
        /// </summary>
        bool? InitiallyEmptyOrDefault { get; set; }

        /// <summary>
        /// Source kind of query property.
        /// </summary>
        QueryPropertySourceKind PropertySource { get; set; }

        /// <summary>
        /// Defines if a query property is owner.
        /// </summary>
        bool IsOwnerProperty { get; set; }

        /// <summary>
        /// Navigation path of a filter property.
        /// </summary>
        string FilterPropertyNavigationPath { get; set; }
    }

    /// <summary>
    /// A property interface for query properties.
    /// </summary>
    public interface IQueryPropertyValue
    {
        /// <summary>
        /// Key of query property.
        /// </summary>
        string Key { get; set; }
    }
}
