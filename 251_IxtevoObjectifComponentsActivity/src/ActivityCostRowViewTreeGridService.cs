/*
 * Builds tree-grid rows of activity cost data from SQL tree queries over the activity tables, or
 * over their revision tables when a revision is asked for. CreateProperty turns each view
 * attribute into a column-backed or code-filled query property, and the GetQueryTable_* methods
 * describe the table chain those columns live in. GetTreeQueryContext stores the interval, time
 * unit and grid columns in the shared Context before any rows are built. CreateViewDatas then
 * fills one row per result record and asks the cost calculator for the scaled values; it throws if
 * that context is missing. Child activities are marked for lazy loading and fetched later through
 * LoadSubTree, which recurses down the tree.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices.Costs;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Calculators.Costs;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{

    /// <summary>
    /// Tree-grid query service whose rows are ActivityCostRowViewData; child activities hang under
    /// their owner through the ChildActivities composition and are loaded lazily on demand.
    /// </summary>
    public class ActivityCostRowViewTreeGridService : TreeGridServiceBase
    {
        /// <summary>
        /// Creates a double-typed custom property with no database column; the value named by
        /// BuiltInPropertyName is set in code, not read from SQL. The factories below follow the
        /// same pattern and differ only in that name.
        /// </summary>
        private TreeQueryProperty CreateCalculatedAdditionalPlannedRemainingCostsProperty( TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty( attributeTable, typeof ( double ) , viewAttribute.Name, displayName) { BuiltInPropertyName = "CalculatedAdditionalPlannedRemainingCosts", IsBuiltInProperty = true };
            }
        private TreeQueryProperty CreateCalculatedExternalPersonalPlannedRemainingCostsProperty( TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty( attributeTable, typeof ( double ) , viewAttribute.Name, displayName) { BuiltInPropertyName = "CalculatedExternalPersonalPlannedRemainingCosts", IsBuiltInProperty = true };
            }
        private TreeQueryProperty CreateCalculatedAdditionalPlannedCostsProperty( TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty( attributeTable, typeof ( double ) , viewAttribute.Name, displayName) { BuiltInPropertyName = "CalculatedAdditionalPlannedCosts", IsBuiltInProperty = true };
            }
        private TreeQueryProperty CreateCalculatedAdditionalActualCostsProperty( TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty( attributeTable, typeof ( double ) , viewAttribute.Name, displayName) { BuiltInPropertyName = "CalculatedAdditionalActualCosts", IsBuiltInProperty = true };
            }
        /// <summary>
        /// Reads the "Name" column from the IElement base table of attributeTable rather than from
        /// attributeTable itself, because activities keep their name on the shared element table.
        /// CreateViewDatas reads it back through the "Name" built-in alias.
        /// </summary>
        private TreeQueryProperty CreateNameProperty( TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty( attributeTable.BaseTableByEntityName("IElement"), typeof ( string ) , viewAttribute.Name, displayName, "Name") { BuiltInPropertyName = "Name", IsBuiltInProperty = true };
            }
        /// <summary>
        /// Reads the row's TimeStamp from the IElement base table; CreateViewDatas casts the result
        /// straight to DateTime.
        /// </summary>
        private TreeQueryProperty CreateTimeStampProperty( TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty( attributeTable.BaseTableByEntityName("IElement"), typeof ( System.DateTime ) , viewAttribute.Name, displayName, "TimeStamp") { BuiltInPropertyName = "TimeStamp", IsBuiltInProperty = true };
            }
        /// <summary>
        /// Reads the "Name" column from attributeTable itself, not from an IElement base, so the
        /// caller must pass the table that actually holds the stereotype name.
        /// </summary>
        private TreeQueryProperty CreateStereoTypeNameProperty( TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty( attributeTable, typeof ( string ) , viewAttribute.Name, displayName, "Name") { BuiltInPropertyName = "StereoTypeName", IsBuiltInProperty = true };
            }
        /// <summary>
        /// Exposes the IStereoTypeID column as a long. CreateViewDatas does not cast it directly
        /// but resolves it with GetResultEntityId against "IStereoType".
        /// </summary>
        private TreeQueryProperty CreateStereoTypeIdProperty( TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty( attributeTable, typeof ( long ) , viewAttribute.Name, displayName, "IStereoTypeID") { BuiltInPropertyName = "StereoTypeId", IsBuiltInProperty = true };
            }
        /// <summary>
        /// Reads the "Icon" column as raw bytes and tags it with the Image byte-array format so it
        /// is treated as a picture rather than opaque binary.
        /// </summary>
        private TreeQueryProperty CreateCurrentStateIconProperty( TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty( attributeTable, typeof ( byte[] ) , viewAttribute.Name, displayName, "Icon") { ByteArrayFormat = ByteArrayFormat.Image, BuiltInPropertyName = "CurrentStateIcon", IsBuiltInProperty = true };
            }
        /// <summary>
        /// Exposes IStateID as a long; CreateViewDatas resolves it with GetResultEntityId against
        /// "IState", in the same way as the stereotype id.
        /// </summary>
        private TreeQueryProperty CreateCurrentStateIdProperty( TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty( attributeTable, typeof ( long ) , viewAttribute.Name, displayName, "IStateID") { BuiltInPropertyName = "CurrentStateId", IsBuiltInProperty = true };
            }
        /// <summary>
        /// Row type produced by this service. Its full name is also used by
        /// LoadViewDataForLazyChildCollections to pick the requested instance ids that belong to
        /// this service.
        /// </summary>
        public override System.Type ViewDataType
        {
            get { return typeof(ActivityCostRowViewData); }
            }
        /// <summary>
        /// Delegates to GetQueryTable_Activity, so the source table always carries the IElement
        /// base table that the name, timestamp and OwnerID properties need.
        /// </summary>
        public override TreeQueryTable GetSourceTable( string aliasName, bool getRevisionTable)
        {
            return GetQueryTable_Activity( aliasName, getRevisionTable);
            }
        public override string SourceEntityFullName
        {
            get { return "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity"; }
            }
        /// <summary>
        /// Logical table name that SetQueryContextForViewTypeComposition,
        /// IsLazyLoadViewTypeComposition and IsEntityRelationshipUsingHierarchicalId compare
        /// against parentQuery.SourceTable.EntityName.
        /// </summary>
        public override string SourceEntityTableName
        {
            get { return "ACTIVITY"; }
            }
        /// <summary>
        /// Supplies the two built-in navigation joins: StereoType and CurrentState. Both start from
        /// the IElement part of parentTable and target a table built here. The target is created as
        /// a revision table exactly when parentTable is one, so a revision query stays on revision
        /// tables throughout.
        /// </summary>
        public override TreeQueryJoin CreateQueryJoinForViewTypePath( TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
        {
            // StereoType join: IElement.StereoTypeID on the parent side is matched to
            // IStereoTypeID of a fresh IStereoType table whose alias comes from the tree query.
            if (parentTable.BaseTableByEntityName( "IElement" ) != null && viewTypePath.NavigationProperty == "StereoType" && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType" )
            return new TreeQueryJoin( viewTypeNavigationPath, parentTable, "IElement" , "StereoTypeID" , GetQueryTable_IStereoType( treeQuery.CreateTableAlias( "IStereoType" ), parentTable.IsRevisionTable), null, "IStereoTypeID" ) { IsBuiltIn = true };
            // CurrentState join: IElement.CurrentStateID is matched to IStateID of an IState
            // table, which itself chains to IStateElement and IElement.
            if (parentTable.BaseTableByEntityName( "IElement" ) != null && viewTypePath.NavigationProperty == "CurrentState" && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.IState" )
            return new TreeQueryJoin( viewTypeNavigationPath, parentTable, "IElement" , "CurrentStateID" , GetQueryTable_IState( treeQuery.CreateTableAlias( "IState" ), parentTable.IsRevisionTable), null, "IStateID" ) { IsBuiltIn = true };
            // Any other navigation path, or a parent table without an IElement base, gets no join
            // from this service.
            return null;
            }
        /// <summary>
        /// Maps a view attribute to a query property by exact, case-sensitive name. Names either
        /// map to a database column or to a custom property that code fills later.
        /// </summary>
        public override TreeQueryProperty CreateProperty( TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
        {
            // A customized attribute's DisplayName wins. Without one, the attribute's own Name is
            // used as the column header.
            var displayName = customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;
            
            // The checks run in order and the first exact match returns, so each attribute name
            // must appear in only one branch.
            if ( viewAttribute.Name == "Name" )
            {
            return CreateNameProperty( attributeTable, viewAttribute, displayName);
            }
            if ( viewAttribute.Name == "TimeStamp" )
            {
            return CreateTimeStampProperty( attributeTable, viewAttribute, displayName);
            }
            // Attribute names with a space ("StereoType Name", "CurrentState Icon" and so on) map
            // to built-in names without the space. CreateViewDatas looks values up by those
            // built-in names, not by the attribute names.
            if ( viewAttribute.Name == "StereoType Name" )
            {
            return CreateStereoTypeNameProperty( attributeTable, viewAttribute, displayName);
            }
            if ( viewAttribute.Name == "StereoType Id" )
            {
            return CreateStereoTypeIdProperty( attributeTable, viewAttribute, displayName);
            }
            if ( viewAttribute.Name == "CurrentState Icon" )
            {
            return CreateCurrentStateIconProperty( attributeTable, viewAttribute, displayName);
            }
            if ( viewAttribute.Name == "CurrentState Id" )
            {
            return CreateCurrentStateIdProperty( attributeTable, viewAttribute, displayName);
            }
            // Position, ActivityKind, StartDate, EndDate and SchedulingKind are columns of the
            // activity table; CurrentState Name goes through the IElement base table of whatever
            // table is passed in.
            if ( viewAttribute.Name == "Position" )
            {
            return CreatePositionProperty( attributeTable, viewAttribute, displayName);
            }
            // StereoTypeHierarchy is a non-selectable custom property. Its text is filled after
            // the query by the stereotype SQL service in CreateViewDatas.
            if ( viewAttribute.Name == "StereoTypeHierarchy" )
            {
            return CreateStereoTypeHierarchyProperty( attributeTable, viewAttribute, displayName);
            }
            if ( viewAttribute.Name == "ActivityKind" )
            {
            return CreateActivityKindProperty( attributeTable, viewAttribute, displayName);
            }
            if ( viewAttribute.Name == "CurrentState Name" )
            {
            return CreateCurrentStateNameProperty( attributeTable, viewAttribute, displayName);
            }
            if ( viewAttribute.Name == "StartDate" )
            {
            return CreateStartDateProperty( attributeTable, viewAttribute, displayName);
            }
            if ( viewAttribute.Name == "EndDate" )
            {
            return CreateEndDateProperty( attributeTable, viewAttribute, displayName);
            }
            if ( viewAttribute.Name == "SchedulingKind" )
            {
            return CreateSchedulingKindProperty( attributeTable, viewAttribute, displayName);
            }
            // TimeScaleUnit and the interval dates are non-selectable custom properties; their
            // values live in the ScaledCostContext settings rather than in each SQL row.
            if ( viewAttribute.Name == "TimeScaleUnit" )
            {
            return CreateTimeScaleUnitProperty( attributeTable, viewAttribute, displayName);
            }
            if ( viewAttribute.Name == "IntervalStartDate" )
            {
            return CreateIntervalStartDateProperty( attributeTable, viewAttribute, displayName);
            }
            if ( viewAttribute.Name == "IntervalEndDate" )
            {
            return CreateIntervalEndDateProperty( attributeTable, viewAttribute, displayName);
            }
            // Each Scaled* attribute becomes a custom property typed as Dictionary<string,
            // double>. The cost calculator fills it per row; the query itself supplies nothing for
            // it.
            if ( viewAttribute.Name == "ScaledPlannedBudgetData" )
            {
            return CreateScaledPlannedBudgetDataProperty( attributeTable, viewAttribute, displayName);
            }
            if ( viewAttribute.Name == "ScaledDistributedBudgetData" )
            {
            return CreateScaledDistributedBudgetDataProperty( attributeTable, viewAttribute, displayName);
            }
            if ( viewAttribute.Name == "ScaledFreeBudgetData" )
            {
            return CreateScaledFreeBudgetDataProperty( attributeTable, viewAttribute, displayName);
            }
            if ( viewAttribute.Name == "ScaledInternalPersonalPlannedCostData" )
            {
            return CreateScaledInternalPersonalPlannedCostDataProperty( attributeTable, viewAttribute, displayName);
            }
            if ( viewAttribute.Name == "ScaledInternalPersonalPlannedCumulatedCostData" )
            {
            return CreateScaledInternalPersonalPlannedCumulatedCostDataProperty( attributeTable, viewAttribute, displayName);
            }
            if ( viewAttribute.Name == "ScaledInternalPersonalPlannedRemainingCostData" )
            {
            return CreateScaledInternalPersonalPlannedRemainingCostDataProperty( attributeTable, viewAttribute, displayName);
            }
            if ( viewAttribute.Name == "ScaledInternalPersonalActualCostData" )
            {
            return CreateScaledInternalPersonalActualCostDataProperty( attributeTable, viewAttribute, displayName);
            }
            if ( viewAttribute.Name == "ScaledInternalPersonalActualCumulatedCostData" )
            {
            return CreateScaledInternalPersonalActualCumulatedCostDataProperty( attributeTable, viewAttribute, displayName);
            }
            if ( viewAttribute.Name == "ScaledInternalPersonalRemainingCostData" )
            {
            return CreateScaledInternalPersonalRemainingCostDataProperty( attributeTable, viewAttribute, displayName);
            }
            if ( viewAttribute.Name == "ScaledExternalPersonalPlannedCostData" )
            {
            return CreateScaledExternalPersonalPlannedCostDataProperty( attributeTable, viewAttribute, displayName);
            }
            if ( viewAttribute.Name == "ScaledExternalPersonalPlannedCumulatedCostData" )
            {
            return CreateScaledExternalPersonalPlannedCumulatedCostDataProperty( attributeTable, viewAttribute, displayName);
            }
            if ( viewAttribute.Name == "ScaledExternalPersonalPlannedRemainingCostData" )
            {
            return CreateScaledExternalPersonalPlannedRemainingCostDataProperty( attributeTable, viewAttribute, displayName);
            }
            if ( viewAttribute.Name == "ScaledExternalPersonalActualCostData" )
            {
            return CreateScaledExternalPersonalActualCostDataProperty( attributeTable, viewAttribute, displayName);
            }
            if ( viewAttribute.Name == "ScaledExternalPersonalActualCumulatedCostData" )
            {
            return CreateScaledExternalPersonalActualCumulatedCostDataProperty( attributeTable, viewAttribute, displayName);
            }
            if ( viewAttribute.Name == "ScaledExternalPersonalRemainingCostData" )
            {
            return CreateScaledExternalPersonalRemainingCostDataProperty( attributeTable, viewAttribute, displayName);
            }
            if ( viewAttribute.Name == "ScaledAdditionalPlannedCostData" )
            {
            return CreateScaledAdditionalPlannedCostDataProperty( attributeTable, viewAttribute, displayName);
            }
            if ( viewAttribute.Name == "ScaledAdditionalPlannedCumulatedCostData" )
            {
            return CreateScaledAdditionalPlannedCumulatedCostDataProperty( attributeTable, viewAttribute, displayName);
            }
            if ( viewAttribute.Name == "ScaledAdditionalActualCostData" )
            {
            return CreateScaledAdditionalActualCostDataProperty( attributeTable, viewAttribute, displayName);
            }
            if ( viewAttribute.Name == "ScaledAdditionalActualCumulatedCostData" )
            {
            return CreateScaledAdditionalActualCumulatedCostDataProperty( attributeTable, viewAttribute, displayName);
            }
            if ( viewAttribute.Name == "ScaledAdditionalPlannedRemainingCostData" )
            {
            return CreateScaledAdditionalPlannedRemainingCostDataProperty( attributeTable, viewAttribute, displayName);
            }
            if ( viewAttribute.Name == "ScaledAdditionalCumulatedRemainingCostData" )
            {
            return CreateScaledAdditionalCumulatedRemainingCostDataProperty( attributeTable, viewAttribute, displayName);
            }
            if ( viewAttribute.Name == "ScaledAdditionalRemainingCostData" )
            {
            return CreateScaledAdditionalRemainingCostDataProperty( attributeTable, viewAttribute, displayName);
            }
            if ( viewAttribute.Name == "ScaledExactPlannedBudgetData" )
            {
            return CreateScaledExactPlannedBudgetDataProperty( attributeTable, viewAttribute, displayName);
            }
            if ( viewAttribute.Name == "ScaledExactDistributedBudgetData" )
            {
            return CreateScaledExactDistributedBudgetDataProperty( attributeTable, viewAttribute, displayName);
            }
            if ( viewAttribute.Name == "ScaledExactFreeBudgetData" )
            {
            return CreateScaledExactFreeBudgetDataProperty( attributeTable, viewAttribute, displayName);
            }
            // An attribute name not listed above aborts building the whole query, so every
            // attribute of the view type must have a branch here.
            throw new System.Exception("Invalid property name");
        }
        /// <summary>
        /// Prepares the shared ScaledCostContext that CreateViewDatas depends on. It must run
        /// before rows are built, since CreateViewDatas throws when the settings or their interval
        /// dates are missing.
        /// </summary>
        public override void GetTreeQueryContext( RiaSession session, CustomizedViewType customizedViewType, TreeQuery treeQuery, ViewData contextViewData = null)
        {
            // Without a query or a customized view type nothing is prepared; a later
            // CreateViewDatas then fails unless an earlier call already set Context.
            if (treeQuery == null || customizedViewType == null)
            return;
            // Context is reused when it already holds a ScaledCostContext, so settings and grid
            // columns survive across calls on the same service instance; any other kind of context
            // is replaced.
            var ownContext = Context as ScaledCostContext;
            if (ownContext == null)
            {
            ownContext = new ScaledCostContext();
            Context = ownContext;
            }
            // When the call is made for a parent cost row, the child query takes that row's
            // interval and time unit. This keeps nested rows on the same scale as their parent.
            var contextCostRowViewData = contextViewData as ActivityCostRowViewData;
            if (contextCostRowViewData != null)
            {
            // TimeScaleUnit is stored as a long here and cast back to TimeScaleUnit in
            // CreateViewDatas.
            ownContext.CurrentSetting = new ScaledCostSettingsViewData
            {
            IntervalStartDate = contextCostRowViewData.IntervalStartDate,
            IntervalEndDate = contextCostRowViewData.IntervalEndDate,
            TimeScaleUnit = (long)contextCostRowViewData.TimeScaleUnit
            };
            }
            // Falls back to freshly loaded settings when none exist or either interval date is
            // null. Example: a parent row with IntervalStartDate set but IntervalEndDate null has
            // its copied settings replaced entirely by the refreshed ones.
            if ((ownContext.CurrentSetting == null) || (ownContext.CurrentSetting.IntervalStartDate == null) || (ownContext.CurrentSetting.IntervalEndDate == null))
            {
            ownContext.CurrentSetting = ActivityCostQueryUtil.RefreshScaledCostSettings(session, customizedViewType);
            }
            // Grid columns are computed only once per context; later calls keep the first list
            // even if the tree query differs.
            if (ownContext.GridColumns == null || ownContext.GridColumns.Count == 0)
            {
            ownContext.GridColumns = GetTreeGridColumns(treeQuery);
            }
        }
        /// <summary>
        /// Turns SQL result rows into cost row view data. It then fills stereotype hierarchies and
        /// runs the scaled cost calculation for each row, using the interval, unit and columns
        /// stored by GetTreeQueryContext.
        /// </summary>
        public override List<ViewData> CreateViewDatas( RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
        {
            var result = new List<ViewData>();
            IEnumerable<Hashtable> viewDataSqlResultRows;            
            // A null parent row means the top level: the base query's rows are taken. Otherwise
            // only the subquery rows under queryKey that belong to the given parent row are taken.
            if (parentViewDataResultRow == null)
            {
            viewDataSqlResultRows = GetBaseQueryResultRows(queryResult);
            }
            else
            {
            viewDataSqlResultRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
            }
            // No rows yields an empty list; the context check and cost calculation below are then
            // skipped as well.
            if (viewDataSqlResultRows == null)
            return result;
            foreach (Hashtable thisViewDataSqlResultRow in viewDataSqlResultRows)
            {
            // Each built-in value is fetched through the alias the query gave it and cast
            // directly, so every cast assumes the column holds a value of exactly that type.
            // QueryId comes from the customized view type when there is one, else from the plain
            // view type.
            var thisViewData = new ActivityCostRowViewData
            {
            QueryId = EntityService.GetEntityId(session, (object)customizedViewType ?? viewType),
            DataServiceKind = DataServiceKind.TreeQueryService,
            EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, thisViewDataSqlResultRow, queryResult.TreeQuery.ContextRevisionPoint),
            Name = (string)thisViewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["Name"]],
            TimeStamp = (System.DateTime)thisViewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["TimeStamp"]],
            StereoTypeName = (string)thisViewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["StereoTypeName"]],
            StereoTypeId = queryResult.GetResultEntityId(thisViewDataSqlResultRow, "StereoTypeId", "IStereoType"),
            CurrentStateIcon = (byte[])thisViewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["CurrentStateIcon"]],
            CurrentStateId = queryResult.GetResultEntityId(thisViewDataSqlResultRow, "CurrentStateId", "IState"),
            Position = (long)thisViewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["Position"]],
            ActivityKind = (ActivityKind)thisViewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["ActivityKind"]],
            CurrentStateName = (string)thisViewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["CurrentStateName"]],
            StartDate = (System.DateTime)thisViewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["StartDate"]],
            EndDate = (System.DateTime)thisViewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["EndDate"]],
            SchedulingKind = (ActivitySchedulingKind)thisViewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["SchedulingKind"]],
            AdditionalValues = queryResult.GetAdditionalColumnValues(thisViewDataSqlResultRow),
            };
            // Child activities are attached before the row is added: eagerly from a subquery
            // result, or as a lazy placeholder.
            CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, thisViewData, thisViewDataSqlResultRow);
            // Additional child rows start as an empty lazy collection; LoadSubTree later passes
            // its items to the view type extensions.
            thisViewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
            result.Add(thisViewData);
            }
            (new Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.StereoTypeSqlService(session.GetNHibernateSession())).SetStereotypeHierarchy(result, "StereoTypeId", "StereoTypeHierarchy");
            // At this point the stereotype service has filled StereoTypeHierarchy for every row in
            // result, keyed by StereoTypeId. The context must already hold settings with both
            // interval dates.
            var contextOfThis = Context as ScaledCostContext;
            if ( contextOfThis == null || contextOfThis.CurrentSetting == null || contextOfThis.CurrentSetting.IntervalStartDate == null || contextOfThis.CurrentSetting.IntervalEndDate == null) { throw new System.Exception("internal error: Missing currentSettings"); }
            var intervalStart = contextOfThis.CurrentSetting.IntervalStartDate.Value;
            var intervalEnd = contextOfThis.CurrentSetting.IntervalEndDate.Value;
            // The unit comes back from its stored long form; intervalStart and intervalEnd are the
            // non-null date values checked just above.
            var timeUnit = (TimeScaleUnit)contextOfThis.CurrentSetting.TimeScaleUnit;
            var gridColumns = contextOfThis.GridColumns;
            List<string> messages = null;
            // The post-processing loop runs over all rows of this call, after the hierarchy step,
            // so it can rely on StereoTypeHierarchy being set.
            foreach (ActivityCostRowViewData viewData in result)
            {
                // Any kind other than ActivityKind.Activity takes this branch, not only
                // milestones.
                var activityIsMile = viewData.ActivityKind != ActivityKind.Activity;
                if (activityIsMile)
                {
                    // Rewrites the hierarchy text for such rows. Example: a hierarchy containing
                    // "Milestone" and "Activity" ends up with "MilestoneReference" and
                    // "ActivityReference". Neither replacement creates text that the other one
                    // would match again.
                    viewData.StereoTypeHierarchy = viewData.StereoTypeHierarchy.Replace("Milestone", "MilestoneReference");
                    viewData.StereoTypeHierarchy = viewData.StereoTypeHierarchy.Replace("Activity", "ActivityReference");
                }
				bool hasAdditionalCosts;
				bool hasFreeBudget;
				bool hasScaledBudgetData;
				bool hasScaledExactBudgetData;
				bool hasScaledPlannedCumulatedCostData;
				bool hasScaledPlannedCostData;
				// Derives, from the grid columns alone, the set of rate-unit columns and six flags
				// telling which cost and budget column groups are shown. The calculator uses these
				// to decide what to compute for the row.
				HashSet<string> rateUnitColumns = ActivityCostQueryUtil.GetCostColumns(gridColumns, out hasAdditionalCosts, out hasFreeBudget, out hasScaledBudgetData, out hasScaledExactBudgetData, out hasScaledPlannedCumulatedCostData, out hasScaledPlannedCostData);
                // Fills the row's scaled cost and budget values for the interval and time unit.
                // Any problems are reported through the messages out parameter instead of being
                // thrown.
                ActivityCostCalculator.CalculateScaledColValue(session, customizedViewType, viewData, rateUnitColumns, hasAdditionalCosts,  hasFreeBudget, hasScaledBudgetData, hasScaledExactBudgetData, hasScaledPlannedCumulatedCostData, hasScaledPlannedCostData,timeUnit, intervalStart, intervalEnd, out messages, null);
                // Messages from the calculator are appended to the row's Messages, creating that
                // collection on first use, so earlier messages on the row are kept.
                if (messages != null)
                {
                    if ( viewData.Messages == null )
                    {
                        viewData.Messages = new ViewDataCollection<ResultViewData>();                        
                    }
                    foreach (var message in messages)
                    {
                        viewData.Messages.Add( new ResultViewData() {StringResult = message});                        
                    }
                    
                }
            }
            // Child rows built eagerly have already gone through the same calculation inside their
            // own CreateViewDatas call.
            return result;
            }
        /// <summary>
        /// Fills ChildActivities for one row from its tree-query child compositions. Non-tree-query
        /// child views are skipped. When neither an eager nor a lazy result exists for the key,
        /// ChildActivities stays null.
        /// </summary>
        private void CreateChildViewDatasForViewCompositions( RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, ActivityCostRowViewData viewData, Hashtable viewDataSqlResultRow)
        {
            foreach (var childViewComposition in viewType.ChildViewTypeCompositions)
            {
            var childViewType = childViewComposition.ChildViewType;
            if (!TreeQueryViewType.IsTreeQueryViewType(childViewType))
            continue;
            // Resolves the customized child view and the subquery key that the child rows were
            // stored under during query execution.
            var customizedChildView = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, childViewComposition);
            var queryKey = GetQueryKey(queryResult.TreeQuery, childViewComposition);
            if (childViewComposition.ChildRoleName == "ChildActivities")
            {
            // An eager subquery result means the children were fetched together with this level
            // and can be built right away.
            var queryResultOfChild = SubQueryResult(queryResult, queryKey);
            if (queryResultOfChild != null)
            {
            // The child service is cast to this class, so the ChildActivities child view type must
            // be served by ActivityCostRowViewTreeGridService; any other service type makes the
            // cast throw. The parent row is passed so that only its own children are picked.
            var childViews = ((ActivityCostRowViewTreeGridService)GetTreeGridQueryService(session, childViewComposition.ChildViewType)).InternalCreateViewDatas(session, childViewType, customizedChildView, queryKey, queryResultOfChild, viewDataSqlResultRow);
            viewData.ChildActivities = new LazyViewDataCollection<ActivityCostRowViewData>(childViews.Cast<ActivityCostRowViewData>().ToList());
            }
            else
            {
            // Without eager results, the lazy result only records whether children exist; the
            // children themselves come later through LoadViewDataForLazyChildCollections.
            var lazyQueryResultOfChildren = LazySubQueryResult(queryResult, queryKey);
            if (lazyQueryResultOfChildren != null)
            {
            // Looks children up by the element's original id, that is, its id without revision
            // information.
            if (lazyQueryResultOfChildren.HasLazyLoadChildren(GetOriginalId(viewData.EntityId)))
            {
                  // A collection built with 1 where children exist and 0 where none exist lets the
                  // grid tell the two cases apart without loading any items.
                  viewData.ChildActivities = new LazyViewDataCollection<ActivityCostRowViewData>(1);
            }
            else
            {
            viewData.ChildActivities = new LazyViewDataCollection<ActivityCostRowViewData>(0);
            }
            }
            }
            }
            }
            }
        /// <summary>
        /// Runs the SQL in a fixed order: base query, then its subqueries, then manual composition
        /// subqueries, then builds top-level rows with no parent row. The subquery results must
        /// exist before CreateViewDatas looks them up by key.
        /// </summary>
        public override IEnumerable<ViewData> QueryViewData( RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
        {
            var querySqlService = new TreeQuerySqlService( session, query);
            querySqlService.ExecuteSqlBaseQuery( queryContext);
            querySqlService.ExecuteSqlSubQueries();
            ExecuteSqlManualViewCompositionSubQueries( session, querySqlService, query, queryContext, viewType, customizedViewType);
            return CreateViewDatas( session, viewType, customizedViewType, query.Key, querySqlService.Result, null);
            }
        /// <summary>
        /// Queries the direct child activities of one row, that is, elements whose OwnerID equals
        /// the row's original id. It stores them in ChildActivities and marks the row's lazy
        /// children as loaded.
        /// </summary>
        public void LoadViewDataForLazyChildCollections( RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ActivityCostRowViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters)
        {
            foreach (var childViewComposition in viewType.ChildViewTypeCompositions)
            {
            var childViewType = childViewComposition.ChildViewType;
            if (!TreeQueryViewType.IsTreeQueryViewType(childViewType))
            continue;
            var customizedChildView = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, childViewComposition);                            
            if (childViewComposition.ChildRoleName == "ChildActivities")
            {
            // Skips the query when ChildActivities exists and reports itself loaded, so repeated
            // calls don't fetch the same children again.
            if (viewData.ChildActivities == null || !viewData.ChildActivities.IsLoaded)
            {
            var thisTreeGridService = (ActivityCostRowViewTreeGridService)GetTreeGridQueryService(session, childViewType);
            var thisViewOriginalId = GetOriginalId(viewData.EntityId);
            // The child query uses the revision point taken from the row's entity id, so the
            // children come from the same revision as the parent.
            var thisViewRevisionPoint = GetRevisionPoint(session, GetRevisionPointId(viewData.EntityId));
            // The query is built with queryDepth, so one call can bring back several levels below
            // this row.
            var childViewQuery = thisTreeGridService.CreateQuery(session, childViewType, customizedChildView, GetQueryKey(childViewType), true, thisViewRevisionPoint, queryDepth, filters);
            var childViewQueryContext = new TreeQueryContext();
            // The children are filtered on IElement.OwnerID, matched against the parent's original
            // id in ContextConditionIdentifiers.
            childViewQueryContext.ContextProperty = new TreeQueryColumnValueProperty( childViewQuery.SourceTable.BaseTableByEntityName("IElement"), typeof(long), "OwnerID");
            childViewQueryContext.ContextConditionIdentifiers = new List<string> { thisViewOriginalId };            
            childViewQueryContext.IgnoreWhereCondition = IgnoreWhereCondition;            
            // With a targeted request (RefreshAllLazyChildren false), only the requested child
            // instances of this row type are queried. If the request names none, the filter is
            // left off and all children are loaded.
            if (subTreeRequest != null && subTreeRequest.RefreshAllLazyChildren == false)
            {
            var requestedEntityIds  = GetRequestedEntityIds( subTreeRequest.SubViewDataInstanceIds, thisTreeGridService.ViewDataType.FullName);
            if (requestedEntityIds != null && requestedEntityIds.Count > 0)
            {
            childViewQueryContext.ElementIdentifiers = requestedEntityIds.Select(GetOriginalId).ToList();
            }
            }
            // Every result is cast to ActivityCostRowViewData, which holds because the child
            // service is this class.
            var childrenViewDatas = thisTreeGridService.QueryViewData(session, childViewQuery, childViewQueryContext, childViewType, customizedChildView).Cast<ActivityCostRowViewData>().ToList();
            viewData.ChildActivities = new LazyViewDataCollection<ActivityCostRowViewData>(childrenViewDatas);
            }
            }
            }
            // Additional child rows are reset to empty, and the loaded flag is set at the end
            // whether or not a query ran.
            viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>( 0);
            viewData.AreLazyChildrenLoaded = true;
            }
        /// <summary>
        /// Loads the subtree below a row, recursing into child activities with depth reduced by one
        /// per level. Example with no request and depth 2: the row loads its children; each child,
        /// at depth 1, loads its own children; each grandchild, at depth 0, returns at once. So two
        /// levels get loaded.
        /// </summary>
        public override void LoadSubTree( RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
        {
            // Only cost rows are accepted; any other view data type is rejected with an
            // ArgumentException naming the viewData parameter.
            var viewDataOfThis = viewData as ActivityCostRowViewData;
            if (viewDataOfThis == null)
            throw new System.ArgumentException("view data must be of type ActivityCostRowViewData", "viewData");           
            if (subTreeRequest == null)
            {
            // Without a request, depth 0 ends the recursion before anything is loaded. With a
            // request, depth does not stop it; the sub-requests decide how far the recursion goes.
            if (depth == 0)
            return;            
            LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, viewDataOfThis, subTreeRequest, depth, filters);
            }
            else
            {
            // A request flagged DontRefresh leaves this row and everything below it untouched.
            if (subTreeRequest.DontRefresh)
            return;
            // With a request, children are reloaded only when the request marks lazy children as
            // loaded. Otherwise the existing ChildActivities are recursed into as they are.
            if (subTreeRequest.AreLazyChildrenLoaded)
            {
            LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, viewDataOfThis, subTreeRequest, depth, filters);
            }
            }
            foreach (var childViewComposition in viewType.ChildViewTypeCompositions)
            {
            var childViewType = childViewComposition.ChildViewType;
            if (!TreeQueryViewType.IsTreeQueryViewType(childViewType))
            continue;
            var customizedChildView = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, childViewComposition);
            var treeGridService = GetTreeGridQueryService(session, childViewComposition.ChildViewType);
            IEnumerable<ViewData> contextViewDatas = null;
            // Only the ChildActivities composition yields context rows. A null ChildActivities
            // collection means there is nothing to recurse into.
            if (childViewComposition.ChildRoleName == "ChildActivities" && viewDataOfThis.ChildActivities != null)
            {
            contextViewDatas = viewDataOfThis.ChildActivities.Items;
            }
            if (contextViewDatas != null)
            {
            foreach (var contextViewData in contextViewDatas)
            {
            // Without a request, every child is visited with a null request and depth - 1.
            if (subTreeRequest == null)
            {
            treeGridService.LoadSubTree(session, customizedChildView, childViewType, contextViewData, null, depth - 1,  filters);
            }
            else
            {
            SubTreeRequest newSubTreeRequest = null;
            // With a request, only children that have a matching sub-request under their
            // ViewDataId are visited; the others are left as they are.
            if (subTreeRequest.TryGetSubTreeSubRequest(contextViewData.ViewDataId, out newSubTreeRequest))
            {
            treeGridService.LoadSubTree(session, customizedChildView, childViewType, contextViewData, newSubTreeRequest, depth - 1,  filters);
            }
            }
            }
            }
            }
            if (viewDataOfThis.AdditionalChildRows != null)
            {
            // View type extensions receive the additional child rows with the same request and
            // depth - 1.
            LoadSubTreeForViewTypeExtensions(session, customizedViewType, viewType, viewDataOfThis.AdditionalChildRows.Items, subTreeRequest, depth-1,  filters);
            }
            }
        /// <summary>
        /// Ties a child query to its parent query when the parent is an activity query. The wiring
        /// depends on which row type the parent view produces.
        /// </summary>
        public override void SetQueryContextForViewTypeComposition( TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
        {
            // Under a cost row parent, the child query keys on the parent's entity identifier and
            // filters on IElement.OwnerID. This matches the OwnerID filter that
            // LoadViewDataForLazyChildCollections uses when it loads children lazily.
            if (parentQuery.SourceTable.EntityName == "ACTIVITY" 
            && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityCostRowViewData"
            )
            {
            thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
            thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
            thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;
            // The OwnerID property is hidden, so it is selected for matching child rows to parents
            // but not shown as a column.
            var contextProperty = new TreeQueryColumnValueProperty(thisQuery.SourceTable.BaseTableByEntityName("IElement"), typeof(long), "OwnerID") {IsHidden = true};
            thisQuery.TreeQueryProperties.Add(contextProperty);
            thisQuery.ContextProperty = contextProperty;
            }
            // Under an ActivityWithCostViewData parent, no OwnerID property is added;
            // ContextPropertyIsElementId makes the parent identifier match the child's own element
            // id instead.
            if (parentQuery.SourceTable.EntityName == "ACTIVITY" 
            && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityWithCostViewData"
            )
            {
            thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
            thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
            thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;
            thisQuery.ContextPropertyIsElementId = true;
            }
            }
        /// <summary>
        /// Child compositions of cost rows over the activity table are lazy. This is why
        /// CreateChildViewDatasForViewCompositions normally finds a lazy result instead of eager
        /// rows.
        /// </summary>
        public override bool IsLazyLoadViewTypeComposition( TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            if (parentQuery.SourceTable.EntityName == "ACTIVITY" 
            && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityCostRowViewData")
            {
            return true;
            }
            return false;
            }
        /// <summary>
        /// No composition here is treated as manual.
        /// </summary>
        public override bool IsManualViewTypeComposition( TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
            }
        /// <summary>
        /// The ChildActivities relation under a cost row over the activity table uses the
        /// hierarchical id, which lives in the HierarchicalOwnerId field set on the IElement table.
        /// </summary>
        public override bool IsEntityRelationshipUsingHierarchicalId( TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            if (parentQuery.SourceTable.EntityName == "ACTIVITY" 
            && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityCostRowViewData"
            && viewTypeComposition.ChildRoleName == "ChildActivities"
            )
            {
            return true;
            }
            return false;
            }
        /// <summary>
        /// This service returns no single tree-grid root; its rows come from QueryViewData and
        /// LoadSubTree.
        /// </summary>
        public override ViewData QueryTreeGrid( RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
        {
            return null;
            }
        /// <summary>
        /// Describes the activity table, live or revision, with the IElement table as its base.
        /// Base table aliases are derived from the given alias, e.g. "a" gives "a_IElement".
        /// </summary>
        public TreeQueryTable GetQueryTable_Activity(string tableAlias, bool getRevisionTable)
        {
            var queryTable = new TreeQueryTable(getRevisionTable ? "ActivityRevision" : "ACTIVITY", "ACTIVITY", tableAlias, getRevisionTable);
            // A revision table keeps its own row id separate from the entity id and the revision
            // point id. The live table uses "ID" for both table and entity identifier.
            if (getRevisionTable)
            {
            queryTable.TableIdentifierField = "ActivityRevisionID";
            queryTable.EntityIdentifierField = "ActivityID";
            queryTable.RevisionPointIdentifierField = "ActivityRevisionPointID";
            queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ActivityRevision";
            queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
            queryTable.TableIdentifierField = "ID";
            queryTable.EntityIdentifierField = queryTable.TableIdentifierField;
            queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity";
            queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }
            // The base table is created with the same revision flag, so live and revision tables
            // are never mixed within one chain.
            queryTable.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
            return queryTable;
        }
        /// <summary>
        /// Describes the shared element table, which holds the name, timestamp, owner, stereotype
        /// and state columns used by the activity, state and stereotype chains.
        /// </summary>
        public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
        {
            var queryTable = new TreeQueryTable(getRevisionTable ? "IElementRevision" : "IElement", "IElement", tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
            queryTable.TableIdentifierField = "IElementRevisionID";
            queryTable.EntityIdentifierField = "IElementID";
            queryTable.RevisionPointIdentifierField = "IElementRevisionPointID";
            // Only this table and IStereoType declare revision kind and deleted-stub fields in
            // this class; IElement also carries the Version field in both modes.
            queryTable.RevisionKindField = "RevisionKind";
            queryTable.DeletedRevisionStubField = "DeletedRevisionStub";
            queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            queryTable.VersionField = "Version";
            }
            else
            {
            queryTable.TableIdentifierField = "IElementID";
            queryTable.EntityIdentifierField = queryTable.TableIdentifierField;
            queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            queryTable.VersionField = "Version";
            }
            // Set in both modes: the hierarchical owner path used for hierarchical-id relations,
            // and stereotype-bound user-defined properties owned by elements.
            queryTable.HierarchyIdPathField = "HierarchicalOwnerId";
            queryTable.IsElementUserdefinedPropertiesOwner = true;
            queryTable.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";
            return queryTable;
            }
        /// <summary>
        /// Describes the stereotype table on its own, with no base table; the StereoType join in
        /// CreateQueryJoinForViewTypePath targets it.
        /// </summary>
        public TreeQueryTable GetQueryTable_IStereoType(string tableAlias, bool getRevisionTable)
        {
            var queryTable = new TreeQueryTable(getRevisionTable ? "IStereoTypeRevision" : "IStereoType", "IStereoType", tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
            queryTable.TableIdentifierField = "IStereoTypeRevisionID";
            queryTable.EntityIdentifierField = "IStereoTypeID";
            queryTable.RevisionPointIdentifierField = "IStereoTypeRevisionPointID";
            queryTable.RevisionKindField = "RevisionKind";
            queryTable.DeletedRevisionStubField = "DeletedRevisionStub";
            queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision";
            queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision";
            queryTable.VersionField = "Version";
            }
            else
            {
            queryTable.TableIdentifierField = "IStereoTypeID";
            queryTable.EntityIdentifierField = queryTable.TableIdentifierField;
            queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType";
            queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType";
            queryTable.VersionField = "Version";
            }
            return queryTable;
            }
        /// <summary>
        /// Describes the state table as a chain of three tables: IState, then IStateElement, then
        /// IElement. Example: alias "s" gives "s_IStateElement" and then
        /// "s_IStateElement_IElement".
        /// </summary>
        public TreeQueryTable GetQueryTable_IState(string tableAlias, bool getRevisionTable)
        {
            var queryTable = new TreeQueryTable(getRevisionTable ? "IStateRevision" : "IState", "IState", tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
            queryTable.TableIdentifierField = "IStateRevisionID";
            queryTable.EntityIdentifierField = "IStateID";
            queryTable.RevisionPointIdentifierField = "IStateRevisionPointID";
            queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStateRevision";
            queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
            queryTable.TableIdentifierField = "IStateID";
            queryTable.EntityIdentifierField = queryTable.TableIdentifierField;
            queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IState";
            queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }
            queryTable.BaseTable = GetQueryTable_IStateElement(tableAlias + "_IStateElement", getRevisionTable);
            return queryTable;
            }
        /// <summary>
        /// Middle link of the state chain; like the activity table, it gets an IElement base built
        /// with the same revision flag.
        /// </summary>
        public TreeQueryTable GetQueryTable_IStateElement(string tableAlias, bool getRevisionTable)
        {
            var queryTable = new TreeQueryTable(getRevisionTable ? "IStateElementRevision" : "IStateElement", "IStateElement", tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
            queryTable.TableIdentifierField = "IStateElementRevisionID";
            queryTable.EntityIdentifierField = "IStateElementID";
            queryTable.RevisionPointIdentifierField = "IStateElementRevisionPointID";
            queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStateElementRevision";
            queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
            queryTable.TableIdentifierField = "IStateElementID";
            queryTable.EntityIdentifierField = queryTable.TableIdentifierField;
            queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IStateElement";
            queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }
            queryTable.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
            return queryTable;
            }
        /// <summary>
        /// These double-typed custom properties work like the Calculated* factories at the top: no
        /// column, value set in code under BuiltInPropertyName.
        /// </summary>
        private TreeQueryProperty CreateCalculatedExternalPersonalPlannedCostsProperty( TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty( attributeTable, typeof ( double ) , viewAttribute.Name, displayName) { BuiltInPropertyName = "CalculatedExternalPersonalPlannedCosts", IsBuiltInProperty = true };
            }
        private TreeQueryProperty CreateCalculatedExternalPersonalPlannedCumulatedCostsProperty( TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty( attributeTable, typeof ( double ) , viewAttribute.Name, displayName) { BuiltInPropertyName = "CalculatedExternalPersonalPlannedCumulatedCosts", IsBuiltInProperty = true };
            }
        private TreeQueryProperty CreateCalculatedExternalPersonalActualCumulatedCostsProperty( TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty( attributeTable, typeof ( double ) , viewAttribute.Name, displayName) { BuiltInPropertyName = "CalculatedExternalPersonalActualCumulatedCosts", IsBuiltInProperty = true };
            }
        private TreeQueryProperty CreateCalculatedExternalPersonalActualCostsProperty( TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty( attributeTable, typeof ( double ) , viewAttribute.Name, displayName) { BuiltInPropertyName = "CalculatedExternalPersonalActualCosts", IsBuiltInProperty = true };
            }
        private TreeQueryProperty CreateCalculatedAdditionalPlannedCumulatedCostsProperty( TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty( attributeTable, typeof ( double ) , viewAttribute.Name, displayName) { BuiltInPropertyName = "CalculatedAdditionalPlannedCumulatedCosts", IsBuiltInProperty = true };
            }
        private TreeQueryProperty CreateCalculatedAdditionalActualCumulatedCostsProperty( TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty( attributeTable, typeof ( double ) , viewAttribute.Name, displayName) { BuiltInPropertyName = "CalculatedAdditionalActualCumulatedCosts", IsBuiltInProperty = true };
            }
        /// <summary>
        /// Non-selectable, so it is not sent to SQL; CreateViewDatas fills it after the query
        /// through the stereotype SQL service.
        /// </summary>
        private TreeQueryProperty CreateStereoTypeHierarchyProperty( TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty( attributeTable, typeof ( string ) , viewAttribute.Name, displayName) { BuiltInPropertyName = "StereoTypeHierarchy", IsBuiltInProperty = true, IsSelectable = false };
            }
        /// <summary>
        /// Position, ActivityKind, StartDate, EndDate and SchedulingKind read upper-case columns of
        /// the activity table. CreateViewDatas casts them to long, the enums and DateTime.
        /// </summary>
        private TreeQueryProperty CreatePositionProperty( TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty( attributeTable, typeof ( long ) , viewAttribute.Name, displayName, "POSITION") { BuiltInPropertyName = "Position", IsBuiltInProperty = true };
            }
        private TreeQueryProperty CreateActivityKindProperty( TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty( attributeTable, typeof ( ActivityKind ) , viewAttribute.Name, displayName, "ACTIVITYKIND") { BuiltInPropertyName = "ActivityKind", IsBuiltInProperty = true };
            }
        /// <summary>
        /// Reads "Name" from the IElement base of the passed table. When that table is the joined
        /// IState table, this resolves through its IStateElement base to that element's Name.
        /// </summary>
        private TreeQueryProperty CreateCurrentStateNameProperty( TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty( attributeTable.BaseTableByEntityName("IElement"), typeof ( string ) , viewAttribute.Name, displayName, "Name") { BuiltInPropertyName = "CurrentStateName", IsBuiltInProperty = true };
            }
        private TreeQueryProperty CreateStartDateProperty( TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty( attributeTable, typeof ( System.DateTime ) , viewAttribute.Name, displayName, "STARTDATE") { BuiltInPropertyName = "StartDate", IsBuiltInProperty = true };
            }
        private TreeQueryProperty CreateEndDateProperty( TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty( attributeTable, typeof ( System.DateTime ) , viewAttribute.Name, displayName, "ENDDATE") { BuiltInPropertyName = "EndDate", IsBuiltInProperty = true };
            }
        private TreeQueryProperty CreateSchedulingKindProperty( TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty( attributeTable, typeof ( ActivitySchedulingKind ) , viewAttribute.Name, displayName, "SCHEDULINGKIND") { BuiltInPropertyName = "SchedulingKind", IsBuiltInProperty = true };
            }
        private TreeQueryProperty CreateCalculatedRemainingExternalPersonalCostsProperty( TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty( attributeTable, typeof ( double ) , viewAttribute.Name, displayName) { BuiltInPropertyName = "CalculatedRemainingExternalPersonalCosts", IsBuiltInProperty = true };
            }
        private TreeQueryProperty CreateCalculatedAdditionalPlannedCumulatedRemainingCostsProperty( TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty( attributeTable, typeof ( double ) , viewAttribute.Name, displayName) { BuiltInPropertyName = "CalculatedAdditionalPlannedCumulatedRemainingCosts", IsBuiltInProperty = true };
            }
        /// <summary>
        /// Non-selectable: the unit comes from the ScaledCostContext settings, not from SQL.
        /// </summary>
        private TreeQueryProperty CreateTimeScaleUnitProperty( TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty( attributeTable, typeof ( TimeScaleUnit ) , viewAttribute.Name, displayName) { BuiltInPropertyName = "TimeScaleUnit", IsBuiltInProperty = true, IsSelectable = false };
            }
        /// <summary>
        /// Scaled values are dictionaries from string keys to doubles. The cost calculator fills
        /// them for each row from the context's interval and time unit.
        /// </summary>
        private TreeQueryProperty CreateScaledPlannedBudgetDataProperty( TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty( attributeTable, typeof ( System.Collections.Generic.Dictionary<string, double> ) , viewAttribute.Name, displayName) { BuiltInPropertyName = "ScaledPlannedBudgetData", IsBuiltInProperty = true };
            }
        /// <summary>
        /// The interval bounds are non-selectable; GetTreeQueryContext takes them from a parent row
        /// or from refreshed settings.
        /// </summary>
        private TreeQueryProperty CreateIntervalStartDateProperty( TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty( attributeTable, typeof ( System.DateTime ) , viewAttribute.Name, displayName) { BuiltInPropertyName = "IntervalStartDate", IsBuiltInProperty = true, IsSelectable = false };
            }
        private TreeQueryProperty CreateScaledInternalPersonalPlannedCostDataProperty( TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty( attributeTable, typeof ( System.Collections.Generic.Dictionary<string, double> ) , viewAttribute.Name, displayName) { BuiltInPropertyName = "ScaledInternalPersonalPlannedCostData", IsBuiltInProperty = true };
            }
        private TreeQueryProperty CreateIntervalEndDateProperty( TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty( attributeTable, typeof ( System.DateTime ) , viewAttribute.Name, displayName) { BuiltInPropertyName = "IntervalEndDate", IsBuiltInProperty = true, IsSelectable = false };
            }
        private TreeQueryProperty CreateScaledInternalPersonalPlannedCumulatedCostDataProperty( TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty( attributeTable, typeof ( System.Collections.Generic.Dictionary<string, double> ) , viewAttribute.Name, displayName) { BuiltInPropertyName = "ScaledInternalPersonalPlannedCumulatedCostData", IsBuiltInProperty = true };
            }
        private TreeQueryProperty CreateScaledDistributedBudgetDataProperty( TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty( attributeTable, typeof ( System.Collections.Generic.Dictionary<string, double> ) , viewAttribute.Name, displayName) { BuiltInPropertyName = "ScaledDistributedBudgetData", IsBuiltInProperty = true };
            }
        private TreeQueryProperty CreateScaledInternalPersonalPlannedRemainingCostDataProperty( TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty( attributeTable, typeof ( System.Collections.Generic.Dictionary<string, double> ) , viewAttribute.Name, displayName) { BuiltInPropertyName = "ScaledInternalPersonalPlannedRemainingCostData", IsBuiltInProperty = true };
            }
        private TreeQueryProperty CreateScaledFreeBudgetDataProperty( TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty( attributeTable, typeof ( System.Collections.Generic.Dictionary<string, double> ) , viewAttribute.Name, displayName) { BuiltInPropertyName = "ScaledFreeBudgetData", IsBuiltInProperty = true };
            }
        private TreeQueryProperty CreateScaledInternalPersonalActualCostDataProperty( TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty( attributeTable, typeof ( System.Collections.Generic.Dictionary<string, double> ) , viewAttribute.Name, displayName) { BuiltInPropertyName = "ScaledInternalPersonalActualCostData", IsBuiltInProperty = true };
            }
        private TreeQueryProperty CreateScaledInternalPersonalActualCumulatedCostDataProperty( TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty( attributeTable, typeof ( System.Collections.Generic.Dictionary<string, double> ) , viewAttribute.Name, displayName) { BuiltInPropertyName = "ScaledInternalPersonalActualCumulatedCostData", IsBuiltInProperty = true };
            }
        /// <summary>
        /// This factory stores its value under "ScaledRemainingInternalPersonalCostData", a name
        /// that differs from the ScaledInternalPersonalRemainingCostData factory just below it.
        /// </summary>
        private TreeQueryProperty CreateScaledRemainingInternalPersonalCostDataProperty( TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty( attributeTable, typeof ( System.Collections.Generic.Dictionary<string, double> ) , viewAttribute.Name, displayName) { BuiltInPropertyName = "ScaledRemainingInternalPersonalCostData", IsBuiltInProperty = true };
            }
        private TreeQueryProperty CreateScaledInternalPersonalRemainingCostDataProperty( TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty( attributeTable, typeof ( System.Collections.Generic.Dictionary<string, double> ) , viewAttribute.Name, displayName) { BuiltInPropertyName = "ScaledInternalPersonalRemainingCostData", IsBuiltInProperty = true };
            }
        private TreeQueryProperty CreateScaledExternalPersonalPlannedCostDataProperty( TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty( attributeTable, typeof ( System.Collections.Generic.Dictionary<string, double> ) , viewAttribute.Name, displayName) { BuiltInPropertyName = "ScaledExternalPersonalPlannedCostData", IsBuiltInProperty = true };
            }
        private TreeQueryProperty CreateScaledExternalPersonalPlannedCumulatedCostDataProperty( TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty( attributeTable, typeof ( System.Collections.Generic.Dictionary<string, double> ) , viewAttribute.Name, displayName) { BuiltInPropertyName = "ScaledExternalPersonalPlannedCumulatedCostData", IsBuiltInProperty = true };
            }
        private TreeQueryProperty CreateScaledExternalPersonalPlannedRemainingCostDataProperty( TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty( attributeTable, typeof ( System.Collections.Generic.Dictionary<string, double> ) , viewAttribute.Name, displayName) { BuiltInPropertyName = "ScaledExternalPersonalPlannedRemainingCostData", IsBuiltInProperty = true };
            }
        private TreeQueryProperty CreateScaledExternalPersonalActualCostDataProperty( TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty( attributeTable, typeof ( System.Collections.Generic.Dictionary<string, double> ) , viewAttribute.Name, displayName) { BuiltInPropertyName = "ScaledExternalPersonalActualCostData", IsBuiltInProperty = true };
            }
        private TreeQueryProperty CreateScaledExternalPersonalActualCumulatedCostDataProperty( TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty( attributeTable, typeof ( System.Collections.Generic.Dictionary<string, double> ) , viewAttribute.Name, displayName) { BuiltInPropertyName = "ScaledExternalPersonalActualCumulatedCostData", IsBuiltInProperty = true };
            }
        private TreeQueryProperty CreateScaledExternalPersonalRemainingCostDataProperty( TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty( attributeTable, typeof ( System.Collections.Generic.Dictionary<string, double> ) , viewAttribute.Name, displayName) { BuiltInPropertyName = "ScaledExternalPersonalRemainingCostData", IsBuiltInProperty = true };
            }
        private TreeQueryProperty CreateScaledAdditionalPlannedCostDataProperty( TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty( attributeTable, typeof ( System.Collections.Generic.Dictionary<string, double> ) , viewAttribute.Name, displayName) { BuiltInPropertyName = "ScaledAdditionalPlannedCostData", IsBuiltInProperty = true };
            }
        private TreeQueryProperty CreateScaledAdditionalPlannedCumulatedCostDataProperty( TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty( attributeTable, typeof ( System.Collections.Generic.Dictionary<string, double> ) , viewAttribute.Name, displayName) { BuiltInPropertyName = "ScaledAdditionalPlannedCumulatedCostData", IsBuiltInProperty = true };
            }
        private TreeQueryProperty CreateScaledAdditionalActualCostDataProperty( TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty( attributeTable, typeof ( System.Collections.Generic.Dictionary<string, double> ) , viewAttribute.Name, displayName) { BuiltInPropertyName = "ScaledAdditionalActualCostData", IsBuiltInProperty = true };
            }
        private TreeQueryProperty CreateScaledAdditionalActualCumulatedCostDataProperty( TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty( attributeTable, typeof ( System.Collections.Generic.Dictionary<string, double> ) , viewAttribute.Name, displayName) { BuiltInPropertyName = "ScaledAdditionalActualCumulatedCostData", IsBuiltInProperty = true };
            }
        private TreeQueryProperty CreateScaledAdditionalPlannedRemainingCostDataProperty( TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty( attributeTable, typeof ( System.Collections.Generic.Dictionary<string, double> ) , viewAttribute.Name, displayName) { BuiltInPropertyName = "ScaledAdditionalPlannedRemainingCostData", IsBuiltInProperty = true };
            }
        private TreeQueryProperty CreateScaledAdditionalCumulatedRemainingCostDataProperty( TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty( attributeTable, typeof ( System.Collections.Generic.Dictionary<string, double> ) , viewAttribute.Name, displayName) { BuiltInPropertyName = "ScaledAdditionalCumulatedRemainingCostData", IsBuiltInProperty = true };
            }
        private TreeQueryProperty CreateScaledAdditionalRemainingCostDataProperty( TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty( attributeTable, typeof ( System.Collections.Generic.Dictionary<string, double> ) , viewAttribute.Name, displayName) { BuiltInPropertyName = "ScaledAdditionalRemainingCostData", IsBuiltInProperty = true };
            }
        /// <summary>
        /// The "Exact" budget dictionaries are built like the others. Whether the calculator fills
        /// them depends on the hasScaledExactBudgetData flag that GetCostColumns derives from the
        /// grid columns.
        /// </summary>
        private TreeQueryProperty CreateScaledExactPlannedBudgetDataProperty( TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty( attributeTable, typeof ( System.Collections.Generic.Dictionary<string, double> ) , viewAttribute.Name, displayName) { BuiltInPropertyName = "ScaledExactPlannedBudgetData", IsBuiltInProperty = true };
            }
        private TreeQueryProperty CreateScaledExactDistributedBudgetDataProperty( TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty( attributeTable, typeof ( System.Collections.Generic.Dictionary<string, double> ) , viewAttribute.Name, displayName) { BuiltInPropertyName = "ScaledExactDistributedBudgetData", IsBuiltInProperty = true };
            }
        private TreeQueryProperty CreateScaledExactFreeBudgetDataProperty( TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty( attributeTable, typeof ( System.Collections.Generic.Dictionary<string, double> ) , viewAttribute.Name, displayName) { BuiltInPropertyName = "ScaledExactFreeBudgetData", IsBuiltInProperty = true };
            }
    }
}
