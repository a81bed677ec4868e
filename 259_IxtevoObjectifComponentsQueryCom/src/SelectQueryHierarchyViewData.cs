/*
 * Declares data-contract view data for choosing which entities and properties a hierarchical query
 * covers, and for describing the query's properties and joins. SelectQueryHierarchyEntityViewData
 * forms a tree in which each node lazily loads its sub-entities and its properties, and both
 * selection dialog classes hold the root node in TopMostEntity. HierarchicalQueryJoinViewData
 * nests joins inside joins through a non-lazy child collection. The using alias fixes
 * DateTimeFormat to the entity enumeration type, so the property of that name cannot bind to a
 * same-named type from another imported namespace.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using DateTimeFormat = Ixtevo.Objectif.Components.EntityComponent.EntityEnums.DateTimeFormat;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas
{
    /// <summary>
    /// One selectable property under an entity node. Its checked state is a plain bool, and
    /// enum-typed properties carry their values as a string-to-string dictionary.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/QueryComponent/QueryViewDatas")]
    public class SelectQueryHierarchyPropertyViewData : ViewData
    {
        [DataMember]
        public string PropertyName { get; set; }

        [DataMember]
        public bool IsChecked { get; set; }

        [DataMember]
        public string LocalizationKey { get; set; }

        [DataMember]
        public QueryPropertyKind PropertyKind { get; set; }

        [DataMember]
        public PropertyTypeKind PropertyTypeKind { get; set; }

        [DataMember]
        public string CalculatedPropertyFullTypeName { get; set; }

        [DataMember]
        public bool CanHaveIcon { get; set; }

        [DataMember]
        public string EnumTypeName { get; set; }

        [DataMember]
        public Dictionary<string, string> EnumValues { get; set; }

        [DataMember]
        public string CalculatedPropertyGenericPropertyTargetTypeFullTypeName { get; set; }

        [DataMember]
        public string PropertyDescription { get; set; }
    }

    /// <summary>
    /// A node of the entity selection tree. SubEntities recurse to any depth and, like Properties,
    /// are marked for lazy loading.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/QueryComponent/QueryViewDatas")]
    public class SelectQueryHierarchyEntityViewData : ViewData
    {
        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<SelectQueryHierarchyEntityViewData> SubEntities { get; set; }

        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<SelectQueryHierarchyPropertyViewData> Properties { get; set; }

        /// <summary>
        /// Nullable, unlike the property node's plain bool, so an entity node can also hold a
        /// third, unset state.
        /// </summary>
        [DataMember]
        public bool? IsChecked { get; set; }

        [DataMember]
        public bool IsMultiple { get; set; }

        [DataMember]
        public string NavigationPath { get; set; }

        [DataMember]
        public string EntityOrWrapperTypeFullName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public string LocalizationKey { get; set; }

        [DataMember]
        public string SourceArtifactPropertyName { get; set; }

        [DataMember]
        public bool IsExpanded { get; set; }

        [DataMember]
        public string EntityIdentifier { get; set; }

        [DataMember]
        public string ReferencedParentEntityIdentifier { get; set; }

        [DataMember]
        public bool IsRow { get; set; }

        [DataMember]
        public long? StereoTypeCustomColor { get; set; }

        [DataMember]
        public string EntityDescription { get; set; }

        [DataMember]
        public bool CanBeDerived { get; set; }

        /// <summary>
        /// The Derived* members repeat the type name, stereotype id, stereotype name and color for
        /// a derived type, next to the base values above.
        /// </summary>
        [DataMember]
        public bool IsDerived { get; set; }

        [DataMember]
        public string DerivedEntityOrWrapperTypeFullName { get; set; }

        [DataMember]
        public EntityId DerivedStereoTypeId { get; set; }

        [DataMember]
        public string DerivedStereoTypeName { get; set; }

        [DataMember]
        public long? DerivedStereoTypeCustomColor { get; set; }
    }

    /// <summary>
    /// Data for the entity-hierarchy selection dialog: the root of the tree plus the entity types
    /// on offer, keyed and valued by strings.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/QueryComponent/QueryViewDatas")]
    public class SelectQueryHierarchyDialogData : ViewData
    {
        [DataMember]
        [ViewDataChildView]
        public SelectQueryHierarchyEntityViewData TopMostEntity { get; set; }

        [DataMember]
        public string EntityOrWrapperTypeFullName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public Dictionary<string, string> AvailableEntityTypes { get; set; }
    }

    /// <summary>
    /// Shares its shape with SelectQueryHierarchyDialogData except for the final flag, which tells
    /// a filter-property selection apart from the ordinary use.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/QueryComponent/QueryViewDatas")]
    public class SelectQueryHierarchyPropertiesDialogData : ViewData
    {
        [DataMember]
        [ViewDataChildView]
        public SelectQueryHierarchyEntityViewData TopMostEntity { get; set; }

        [DataMember]
        public string EntityOrWrapperTypeFullName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public bool IsSelectFilterPropertyDialog { get; set; }
    }

    /// <summary>
    /// Describes one navigation step of a hierarchical query by path, source property, localization
    /// key and query identifier, with an optional color and a where-condition string.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/QueryComponent/QueryViewDatas")]
    public class HierarchicalQueryNavigationInfoViewData : ViewData
    {
        [DataMember]
        public string NavigationPath { get; set; }

        [DataMember]
        public string SourceArtifactPropertyName { get; set; }

        [DataMember]
        public string LocalizationKey { get; set; }

        [DataMember]
        public string QueryIdentifier { get; set; }
        [DataMember]
        public long? Color { get; set; }
        [DataMember]
        public string WhereConditions { get; set; }
    }

    /// <summary>
    /// One output property of a hierarchical query. SortIndex is nullable, so an unsorted property
    /// stays distinct from index 0, while Position is always present.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/QueryComponent/QueryViewDatas")]
    public class HierarchicalQueryPropertyViewData : ViewData
    {
        [DataMember]
        public string DisplayName { get; set; }

        [DataMember]
        public string PropertyName { get; set; }

        [DataMember]
        public string DeclaringTypeFullName { get; set; }

        [DataMember]
        public QueryPropertyKind PropertyKind { get; set; }

        [DataMember]
        public long? SortIndex { get; set; }

        [DataMember]
        public SortOrderKind SortOrder { get; set; }

        [DataMember]
        public DateTimeFormat DateTimeFormat { get; set; }

        [DataMember]
        public long Position { get; set; }

        [DataMember]
        public string CalculatedPropertyFullTypeName { get; set; }

        /// <summary>
        /// A list of keys, one LocalizationKeyInfo entry each, rather than a single key.
        /// </summary>
        [DataMember]
        public List<LocalizationKeyInfo> NavigationLocalizationKeys { get; set; }

        /// <summary>
        /// The same QueryJoinIdentifier member appears on HierarchicalQueryJoinViewData.
        /// </summary>
        [DataMember]
        public string QueryJoinIdentifier { get; set; }

        [DataMember]
        public string PropertyLocalizationKey { get; set; }

        [DataMember]
        public PropertyTypeKind PropertyTypeKind { get; set; }

        [DataMember]
        [ViewDataChildView]
        public HierarchicalQueryPropertyLayoutSettingsViewData LayoutSettings { get; set; }

        [DataMember]
        public bool CanHaveIcon { get; set; }

        [DataMember]
        public bool IsReadOnly { get; set; }
    }

    /// <summary>
    /// One join in a query. QueryJoins holds nested joins of the same type, so the joins form a
    /// tree, and the Derived* members mirror the type and context-stereotype members for a derived
    /// type.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/QueryComponent/QueryViewDatas")]
    public class HierarchicalQueryJoinViewData : ViewData
    {
        [DataMember]
        public string NavigationProperty { get; set; }

        [DataMember]
        public string EntityOrWrapperTypeFullName { get; set; }

        [DataMember]
        public string SourceArtifactPropertyName { get; set; }

        [DataMember]
        public string ContextStereoTypeName { get; set; }

        [DataMember]
        public EntityId ContextStereoTypeId { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<HierarchicalQueryJoinViewData> QueryJoins { get; set; }

        [DataMember]
        public string QueryJoinIdentifier { get; set; }

        [DataMember]
        public string DerivedEntityOrWrapperTypeFullName { get; set; }

        [DataMember]
        public string DerivedContextStereoTypeName { get; set; }

        [DataMember]
        public EntityId DerivedContextStereoTypeId { get; set; }
    }
}
