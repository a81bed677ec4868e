/*
 * A serializable description of a hierarchical query. It covers the target type name, a row flag,
 * where-condition text, icon bytes, context-menu text, execution kind, context stereotype, colors,
 * units and display and paging flags. Child-view collections hold its context elements, joins,
 * properties, navigation infos, command items and pattern items. SubQueries holds further
 * instances of this same class, so one configuration forms a tree of any depth. The Derived
 * members repeat the type name, stereotype name, id and custom color for a derived type, beside
 * the base values.
 */
using System.Runtime.Serialization;

using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas
{
    [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/QueryComponent/QueryViewDatas" )]
    public class HierarchicalQueryConfigurationViewData : ViewData
    {
        [DataMember]
        public string EntityOrWrapperTypeFullName { get; set; }
        [DataMember]
        public bool IsRow { get; set; }
        [DataMember]
        public string WhereConditions { get; set; }
        /// <summary>
        /// Raw image bytes. The property stays null unless assigned.
        /// </summary>
        [DataMember]
        public byte[] Icon { get; set; }
        [DataMember]
        public string ContextMenuConfiguration { get; set; }
        [DataMember]
        public ExecutionKind ExecutionKind { get; set; }

        [DataMember]
        public string ContextStereoTypeName { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public EntityId ContextStereoTypeId { get; set; }

        [ViewDataChildViewCollection]
        [DataMember]
        public ViewDataCollection<HierarchicalQueryContextElementViewData> ContextElements { get; set; }

        [ViewDataChildViewCollection]
        [DataMember]
        public ViewDataCollection<HierarchicalQueryJoinViewData> QueryJoins { get; set; }
        [ViewDataChildViewCollection]
        [DataMember]
        public ViewDataCollection<HierarchicalQueryPropertyViewData> QueryProperties { get; set; }
        [ViewDataChildViewCollection]
        [DataMember]
        public ViewDataCollection<HierarchicalQueryNavigationInfoViewData> QueryNavigationInfos { get; set; }
        [DataMember]
        public string QueryIdentifier { get; set; }
        [DataMember]
        public bool IsExpanded { get; set; }
        [DataMember]
        public EntityId OwningPatternId { get; set; }
        [DataMember]
        public string OwningPatternHierarchicalId { get; set; }

        /// <summary>
        /// Nullable, so an absent color stays distinct from the value 0. StereoTypeCustomColor and
        /// DerivedContextStereoTypeCustomColor follow the same rule.
        /// </summary>
        [DataMember]
        public long? Color { get; set; }

        /// <summary>
        /// Recursive: each sub query can carry its own SubQueries, so code that walks the tree has
        /// to recurse. It also has to allow for collections that are null until assigned.
        /// </summary>
        [ViewDataChildViewCollection]
        [DataMember]
        public ViewDataCollection<HierarchicalQueryConfigurationViewData> SubQueries { get; set; }

        [DataMember]
        public long? StereoTypeCustomColor { get; set; }

        [DataMember]
        public WorkloadUnit WorkloadUnit { get; set; }

        [DataMember]
        public TimeUnit TimeUnit { get; set; }

		[DataMember]
        public bool ShowMultiLineRTF { get; set; }

        [ViewDataChildViewCollection]
        [DataMember]
        public ViewDataCollection<QueryCommandItemViewData> CommandItems { get; set; }

        [ViewDataChildViewCollection]
        [DataMember]
        public ViewDataCollection<QueryPatternItemViewData> PatternItems { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        [DataMember]
        public string DerivedEntityOrWrapperTypeFullName { get; set; }
        [DataMember]
        public string DerivedContextStereoTypeName { get; set; }
        [DataMember]
        public EntityId DerivedContextStereoTypeId { get; set; }
        [DataMember]
        public long? DerivedContextStereoTypeCustomColor { get; set; }

        /// <summary>
        /// Both paging members are nullable. A null here means no value was set, which is different
        /// from false or 0.
        /// </summary>
        [DataMember]
        public bool? GridPagingIsEnabled { get; set; }
        [DataMember]
        public long? GridPagingDefaultSize { get; set; }

        [DataMember]
        public bool ShowRTFAsPlainText { get; set; }
    }
}
