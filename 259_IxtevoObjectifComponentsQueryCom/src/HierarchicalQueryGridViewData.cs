/*
 * Defines the data-contract view data for a hierarchical query grid and its dialogs, plus two
 * comparers that order values. Every data class derives from ViewData and marks its properties
 * with DataMember, so only those properties go through the data-contract serializer; child views
 * and child collections carry their own attributes as well. HierarchicalQueryGridViewData is the
 * root of the grid: it holds the top-level rows, the columns, and the command and pattern items,
 * and each HierarchicalQueryRowViewData nests further rows in a lazily loaded collection.
 * StateSortComparer orders StateWithPositionViewData items by Position and then by name, and
 * UserDefinedEnumValuePropertyComparer orders raw long values by a position looked up in a
 * supplied map.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas
{
    /// <summary>
    /// Carries a context element name and the detail query types offered for it; the types are
    /// declared as a child-view collection, not as a plain value list.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/QueryComponent/QueryViewDatas")]
    public class QueryTypeSelectionDialogData : ViewData
    {
        [DataMember]
        public string ContextElementName { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<DetailQueryTypeViewData> AvailableDetailQueryTypes { get; set; }
    }

    /// <summary>
    /// Describes one detail query instance: its type by name and id, its properties, its filter as
    /// both a where-condition string and SQL fragments, and a property-selection child view.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/QueryComponent/QueryViewDatas")]
    public class DetailQueryInstanceViewData : ViewData
    {
        [DataMember]
        public string QueryTypeName { get; set; }
        [DataMember]
        public EntityId QueryTypeId { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<QueryInstancePropertyViewData> QueryProperties { get; set; }

        [DataMember]
        public string WhereConditions { get; set; }

        [DataMember]
        [ViewDataChildView]
        public QueryTypePropertySelectionViewData QueryTypePropertySelectionView { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<SqlFilterFragmentViewData> SqlFilterFragments { get; set; }

        [DataMember]
        public string ContextMenuConfiguration { get; set; }
    }

    /// <summary>
    /// Grid settings are kept as two independent strings, one for the normal layout and one for the
    /// mobile layout, keyed by the query instance's UUID string.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/QueryComponent/QueryViewDatas")]
    public class QueryInstanceSettingsViewData : ViewData
    {
        [DataMember]
        public string QueryInstanceUuid { get; set; }

        [DataMember]
        public string GridSettings { get; set; }

        [DataMember]
        public string GridSettingsMobile { get; set; }
    }

    /// <summary>
    /// A named state with a numeric Position used for ordering; StateSortComparer reads only
    /// Position and Name.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/QueryComponent/QueryViewDatas")]
    public class StateWithPositionViewData : ViewData
    {
        [DataMember]
        public byte[] Icon { get; set; }
        [DataMember]
        public long Position { get; set; }
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Leaves every property at its default: Name and Icon null, Position 0.
        /// </summary>
        public StateWithPositionViewData()
        {
        }

        /// <summary>
        /// Sets only Name and Position; Icon and ContextElementId stay unset.
        /// </summary>
        public StateWithPositionViewData(string name, long position)
        {
            Name = name;
            Position = position;
        }

        /// <summary>
        /// Display text is Name alone, so two states with equal names but different positions print
        /// identically, and a state without a name yields null.
        /// </summary>
        public override string ToString() => Name;

        [DataMember]
        public EntityId ContextElementId { get; set; }
    }

    /// <summary>
    /// One Compare method serves both the generic and the non-generic IComparer interfaces, so the
    /// comparer works with either kind of sort API. Resulting order: nulls, then objects that are
    /// not StateWithPositionViewData, then states by ascending Position, with ties broken by Name
    /// ignoring case.
    /// </summary>
    public class StateSortComparer : IComparer<object>, System.Collections.IComparer
    {
        public int Compare(object xStateWithPosition, object yStateWithPosition)
        {
            // A null argument sorts before any non-null one, and two nulls are equal.
            if (xStateWithPosition == null && yStateWithPosition == null)
            {
                return 0;
            }
            if (xStateWithPosition == null)
            {
                return -1;
            }
            if (yStateWithPosition == null)
            {
                return 1;
            }

            // The as-cast yields null for objects of any other type, so the checks below rank such
            // objects like nulls, but only after the true nulls were handled above.
            var x = xStateWithPosition as StateWithPositionViewData;
            var y = yStateWithPosition as StateWithPositionViewData;

            // Reached only when both arguments are non-null objects of other types; such pairs
            // compare equal, so their relative order is left to the sort algorithm.
            if (x == null && y == null)
            {
                return 0;
            }
            if (x == null)
            {
                return -1;
            }
            if (y == null)
            {
                return 1;
            }

            // Example: Position 2 against Position 5 gives a negative result, so x sorts first,
            // whatever the names are.
            var positionCompareResult = x.Position.CompareTo(y.Position);
            if (positionCompareResult != 0)
            {
                return positionCompareResult;
            }

            // Equal positions fall back to the invariant culture with case ignored: "closed" sorts
            // before "Open", and "Open" against "OPEN" returns 0.
            return string.Compare(x.Name, y.Name, StringComparison.InvariantCultureIgnoreCase);
        }
    }

    /// <summary>
    /// A command entry shown by the grid. It names the command type, its context element, the
    /// referenced form and an optional dynamic hierarchical query, each as both a name string and
    /// an EntityId.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/QueryComponent/QueryViewDatas")]
    public class QueryCommandItemViewData : ViewData
    {
        [DataMember]
        public string CommandTypeFullName { get; set; }
        [DataMember]
        public string CommandContextElementName { get; set; }
        [DataMember]
        public string ReferencedFormName { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public EntityId CommandContextElementId { get; set; }
        [DataMember]
        public EntityId ReferencedFormId { get; set; }
        [DataMember]
        public string StereoTypeName { get; set; }
        [DataMember]
        public EntityId StereoTypeId { get; set; }
        [DataMember]
        public long Position { get; set; }
        [DataMember]
        public EntityId ElementPositionId { get; set; }
        [DataMember]
        public string StereoTypeHierarchy { get; set; }
        [DataMember]
        public string DynamicHierarchicalQueryName { get; set; }
        [DataMember]
        public EntityId DynamicHierarchicalQueryId { get; set; }
        [DataMember]
        public string StereotypeOfDynamicHierarchicalQuery { get; set; }
        [DataMember]
        public FormExecutionKind ReferencedFormFormExecutionKind { get; set; }
    }

    /// <summary>
    /// A pattern entry parallel to QueryCommandItemViewData, referencing a pattern instead of a
    /// form.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/QueryComponent/QueryViewDatas")]
    public class QueryPatternItemViewData : ViewData
    {
        [DataMember]
        public string PatternContextElementName { get; set; }
        [DataMember]
        public string ReferencedPatternName { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string StereoTypeName { get; set; }
        [DataMember]
        public EntityId PatternContextElementId { get; set; }
        [DataMember]
        public EntityId ReferencedPatternId { get; set; }
        [DataMember]
        public EntityId StereoTypeId { get; set; }
        [DataMember]
        public long Position { get; set; }
        [DataMember]
        public EntityId ElementPositionId { get; set; }
        [DataMember]
        public string StereoTypeHierarchy { get; set; }
    }

    /// <summary>
    /// Parameters for exporting grid rows. The time zone travels both as a minute offset and as an
    /// identifier, and no code in this type keeps the two consistent.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/QueryComponent/QueryViewDatas")]
    public class ExportGridViewData : ViewData
    {
        [DataMember]
        public ExportFormatKind ExportMode { get; set; }
        [DataMember]
        public string RowsInfo { get; set; }
        [DataMember]
        public long TimeZoneOffsetInMinutes { get; set; }
        [DataMember]
        public string TimeZoneId { get; set; }
        [DataMember]
        public string CultureString { get; set; }
        [DataMember]
        public bool ReturnStronglyTypedValues { get; set; }
    }

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/QueryComponent/QueryViewDatas")]
    public class QueryInstanceContextElementViewData : ViewData
    {
        [DataMember]
        public string ElementName { get; set; }

        [DataMember]
        public EntityId ElementId { get; set; }

        [DataMember]
        public string ContextName { get; set; }
    }

    /// <summary>
    /// Orders boxed long values by a position taken from the supplied map, not by the values
    /// themselves. A value that is null, is not a boxed long, or has no map entry counts as having
    /// no position, sorts first, and equals every other such value.
    /// </summary>
    public class UserDefinedEnumValuePropertyComparer : IComparer<object>, System.Collections.IComparer
    {
        /// <summary>
        /// Maps each raw enum value to its sort position. The reference is stored as given, not
        /// copied, so later changes to the map affect later comparisons.
        /// </summary>
        private IDictionary<long, long> _enumValues;

        public UserDefinedEnumValuePropertyComparer(IDictionary<long, long> enumValues)
        {
            _enumValues = enumValues;
        }

        /// <summary>
        /// Example with the map {10→2, 20→1}: Compare(10L, 20L) looks up positions 2 and 1 and
        /// returns a positive result, so 20 sorts before 10.
        /// </summary>
        public int Compare(object xValueWithPosition, object yValueWithPosition)
        {
            long xPosition;
            var xNotNull = TryGetPosition(xValueWithPosition, out xPosition);

            long yPosition;
            var yNotNull = TryGetPosition(yValueWithPosition, out yPosition);

            // Each value without a position comes before every positioned value.
            if (!xNotNull && !yNotNull)
            {
                return 0;
            }
            if (!xNotNull)
            {
                return -1;
            }
            if (!yNotNull)
            {
                return 1;
            }

            return xPosition.CompareTo(yPosition);
        }

        private bool TryGetPosition(object valueAsObject, out long valueAsLong)
        {
            // The out parameter has to be assigned before the early returns below.
            valueAsLong = 0;

            if (valueAsObject == null)
            {
                return false;
            }

            var llValue = 0L;
            try
            {
                // Unboxing succeeds only for a boxed long. A boxed int such as 5, or a string,
                // throws InvalidCastException, which is caught here and means "no position".
                llValue = (long)valueAsObject;
            }
            catch
            {
                // Any failed cast is reported as no position rather than thrown to the sort.
                return false;
            }

            // When the key is missing, TryGetValue sets valueAsLong to 0 and returns false, so an
            // unmapped value ranks with nulls and is not treated as position 0.
            return _enumValues.TryGetValue(llValue, out valueAsLong);
        }
    }

    /// <summary>
    /// The three ViewDataExtension attributes name other view-data types by their full type-name
    /// string, each paired with "AdditionalChildren". Because these are strings, renaming those
    /// types or that member is not caught at compile time.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/QueryComponent/QueryViewDatas")]
    [ViewDataExtension("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData", "AdditionalChildren")]
    [ViewDataExtension("Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.PatternViewData", "AdditionalChildren")]
    [ViewDataExtension("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.OrgPackageViewData", "AdditionalChildren")]
    public class SystemHierarchicalQueryViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        [DataMember]
        public byte[] Icon { get; set; }
    }

    /// <summary>
    /// One grid row. Rows makes the structure a tree of any depth whose children load lazily, and
    /// Values holds untyped cell values keyed by string.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/QueryComponent/QueryViewDatas")]
    public class HierarchicalQueryRowViewData : ViewData
    {
        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<HierarchicalQueryRowViewData> Rows { get; set; }

        /// <summary>
        /// The values are typed as object, so the data-contract serializer can only handle value
        /// types it already knows.
        /// </summary>
        [DataMember]
        public Dictionary<string, object> Values { get; set; }

        [DataMember]
        public List<EntityId> AdditionalObservedEntityIds { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        /// <summary>
        /// Nullable, so "no color" stays distinct from the value 0.
        /// </summary>
        [DataMember]
        public long? Color { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<CellValueViewData> CellValues { get; set; }

        [DataMember]
        public bool SetIsExpanded { get; set; }
    }

    /// <summary>
    /// Root view data for a hierarchical query grid. It holds only the top-level rows; deeper rows
    /// live in each row's own lazy Rows collection.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/QueryComponent/QueryViewDatas")]
    public class HierarchicalQueryGridViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<HierarchicalQueryRowViewData> Rows { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ColumnViewData> Columns { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        [DataMember]
        public List<EntityId> ObservedContextIds { get; set; }

        [DataMember]
        [ViewDataChildView]
        public HierarchicalQuerySettingsViewData HierarchicalQuerySettings { get; set; }

        /// <summary>
        /// ShowMultiLineRTF and ShowRTFAsPlainText are separate flags, and this type does not
        /// prevent both from being set at once.
        /// </summary>
        [DataMember]
        public bool ShowMultiLineRTF { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<QueryCommandItemViewData> CommandItems { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<QueryPatternItemViewData> PatternItems { get; set; }

        [DataMember]
        public bool IsCalendarExportPossible { get; set; }

        [DataMember]
        public bool IsPreviewAllowed { get; set; }

        [DataMember]
        public bool GridPagingIsEnabled { get; set; }

        /// <summary>
        /// Sent whether or not GridPagingIsEnabled is true; this type does not check the value
        /// against that flag.
        /// </summary>
        [DataMember]
        public long GridPagingDefaultSize { get; set; }

        [DataMember]
        public bool ShowRTFAsPlainText { get; set; }
    }
}
