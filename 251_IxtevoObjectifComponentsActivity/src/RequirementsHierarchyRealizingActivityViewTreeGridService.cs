/*
 * Builds and runs tree-grid queries whose rows are activity-realizes-requirement dependencies, and
 * turns each result row into a RequirementsHierarchyRealizingActivityViewData. GetSourceTable
 * builds the table chain for the source rows: IDomainDependency, then IDependsRelationship, then
 * IElement. CreateQueryJoinForViewTypePath joins the Activity, stereotype and current-state tables
 * onto that chain. CreateProperty maps each view attribute name to a query property tagged with a
 * BuiltInPropertyName. QueryViewData runs the SQL and hands the result to CreateViewDatas, which
 * reads each value back through BuiltInPropertyQueryResultAliases under that same built-in name.
 * SetQueryContextForViewTypeComposition and IsLazyLoadViewTypeComposition link this query to a
 * parent requirement query through the dependency's ServerElementID.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServiceInterface;
    using Ixtevo.RiaFramework.RiaServicesNHibernate;
    using NHibernate;
    using System;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// The private Create...Property factories each bind one view attribute to a column, or to a
    /// computed value, and set a BuiltInPropertyName. CreateViewDatas looks up the selected value
    /// by that exact name, so a name changed in a factory must also be changed at its lookup there.
    /// Every factory uses the table it is given, or a base table reached from it, so the caller
    /// must pass the table that holds the attribute.
    /// </summary>
    public class RequirementsHierarchyRealizingActivityViewTreeGridService : TreeGridServiceBase
    {
        /// <summary>
        /// Unlike the other factories, this one builds a TreeQueryDomainElementProperty of kind
        /// Double rather than a plain column value. CreateViewDatas therefore reads it with
        /// BuiltInDomainElementPropertyValue&lt;double&gt; and not by a direct alias lookup.
        /// </summary>
        private TreeQueryProperty CreateRelativeWorkloadProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryTable requirementsTable = attributeTable;
            Type valueType = typeof(double);
            string viewAttributeName = viewAttribute.Name;
            string columnName = "RelativeWorkload";
            var tqp = new TreeQueryDomainElementProperty(requirementsTable, TreeQueryDomainElementPropertyTypeKind.Double
                , valueType, viewAttributeName, displayName, columnName);
            tqp.BuiltInPropertyName = "RelativeWorkload";
            tqp.IsBuiltInProperty = true;
            return tqp;
        }
        /// <summary>
        /// Selects the WORKLOADUNIT column and types it as the WorkloadUnit enum. CreateViewDatas
        /// casts the raw value straight to that enum.
        /// </summary>
        private TreeQueryProperty CreateWorkloadUnitProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryTable activityTable = attributeTable;
            Type valueType = typeof(WorkloadUnit);
            string viewAttributeName = viewAttribute.Name;
            string columnName = "WORKLOADUNIT";
            var tqp = new TreeQueryColumnValueProperty(activityTable, valueType
                , viewAttributeName, displayName, columnName);
            tqp.BuiltInPropertyName = "WorkloadUnit";
            tqp.IsBuiltInProperty = true;
            return tqp;
        }
        /// <summary>
        /// Selects STARTDATE as a DateTime. CreateViewDatas turns a missing or null value into
        /// default(DateTime).
        /// </summary>
        private TreeQueryProperty CreateStartDateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryTable activityTable = attributeTable;
            Type valueType = typeof(DateTime);
            string viewAttributeName = viewAttribute.Name;
            string columnName = "STARTDATE";
            var tqp = new TreeQueryColumnValueProperty(activityTable, valueType
                , viewAttributeName, displayName, columnName);
            tqp.BuiltInPropertyName = "StartDate";
            tqp.IsBuiltInProperty = true;
            return tqp;
        }
        /// <summary>
        /// Selects ENDDATE as a DateTime, handled like StartDate when rows are read.
        /// </summary>
        private TreeQueryProperty CreateEndDateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryTable activityTable = attributeTable;
            Type valueType = typeof(DateTime);
            string viewAttributeName = viewAttribute.Name;
            string columnName = "ENDDATE";
            var tqp = new TreeQueryColumnValueProperty(activityTable, valueType
                , viewAttributeName, displayName, columnName);
            tqp.BuiltInPropertyName = "EndDate";
            tqp.IsBuiltInProperty = true;
            return tqp;
        }
        /// <summary>
        /// Selects DURATIONUNIT typed as the TimeUnit enum, which CreateViewDatas casts directly.
        /// </summary>
        private TreeQueryProperty CreateDurationUnitProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryTable activityTable = attributeTable;
            Type valueType = typeof(TimeUnit);
            string viewAttributeName = viewAttribute.Name;
            string columnName = "DURATIONUNIT";
            var tqp = new TreeQueryColumnValueProperty(activityTable, valueType
                , viewAttributeName, displayName, columnName);
            tqp.BuiltInPropertyName = "DurationUnit";
            tqp.IsBuiltInProperty = true;
            return tqp;
        }
        /// <summary>
        /// Selects DURATION as Int64. CreateViewDatas maps a null to 0.
        /// </summary>
        private TreeQueryProperty CreateDurationProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryTable activityTable = attributeTable;
            Type valueType = typeof(Int64);
            string viewAttributeName = viewAttribute.Name;
            string columnName = "DURATION";
            var tqp = new TreeQueryColumnValueProperty(activityTable, valueType
                , viewAttributeName, displayName, columnName);
            tqp.BuiltInPropertyName = "Duration";
            tqp.IsBuiltInProperty = true;
            return tqp;
        }
        /// <summary>
        /// Selects WORKLOAD as Int64. As with Duration, a null value becomes 0 in the view data.
        /// </summary>
        private TreeQueryProperty CreateWorkloadProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryTable activityTable = attributeTable;
            Type valueType = typeof(Int64);
            string viewAttributeName = viewAttribute.Name;
            string columnName = "WORKLOAD";
            var tqp = new TreeQueryColumnValueProperty(activityTable, valueType
                , viewAttributeName, displayName, columnName);
            tqp.BuiltInPropertyName = "Workload";
            tqp.IsBuiltInProperty = true;
            return tqp;
        }
        /// <summary>
        /// Name is read from the IElement table found through BaseTableByEntityName, not from
        /// attributeTable itself. Each table chain built below ends in IElement, for example
        /// ACTIVITY -&gt; IElement.
        /// </summary>
        private TreeQueryProperty CreateNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryTable iElementTable = attributeTable.BaseTableByEntityName("IElement");
            Type valueType = typeof(string);
            string viewAttributeName = viewAttribute.Name;
            string columnName = "Name";
            var tqp = new TreeQueryColumnValueProperty(iElementTable, valueType
                , viewAttributeName, displayName, columnName);
            tqp.BuiltInPropertyName = "Name";
            tqp.IsBuiltInProperty = true;
            return tqp;
        }
        /// <summary>
        /// Reads Name straight from the passed table. GetQueryTable_IStereoType gives the
        /// stereotype table no base table, so there is no IElement to look through.
        /// </summary>
        private TreeQueryProperty CreateStereoTypeNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryTable stereoTypeTable = attributeTable;
            Type valueType = typeof(string);
            string viewAttributeName = viewAttribute.Name;
            string columnName = "Name";
            var tqp = new TreeQueryColumnValueProperty(stereoTypeTable, valueType
                , viewAttributeName, displayName, columnName);
            tqp.BuiltInPropertyName = "StereoTypeName";
            tqp.IsBuiltInProperty = true;
            return tqp;
        }
        /// <summary>
        /// Selects the Icon column as a byte array.
        /// </summary>
        private TreeQueryProperty CreateCurrentStateIconProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryTable iStateTable = attributeTable;
            Type valueType = typeof(byte[]);
            string viewAttributeName = viewAttribute.Name;
            string columnName = "Icon";
            var tqp = new TreeQueryColumnValueProperty(iStateTable, valueType
                , viewAttributeName, displayName, columnName);
            // The icon bytes are sent as an image, not as a raw binary value.
            tqp.ByteArrayFormat = ByteArrayFormat.Image;
            tqp.BuiltInPropertyName = "CurrentStateIcon";
            tqp.IsBuiltInProperty = true;
            return tqp;
        }
        /// <summary>
        /// Reads Name from the IElement table of the chain. For a table from GetQueryTable_IState
        /// that chain is IState -&gt; IStateElement -&gt; IElement.
        /// </summary>
        private TreeQueryProperty CreateCurrentStateNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryTable iElementTable = attributeTable.BaseTableByEntityName("IElement");
            Type valueType = typeof(string);
            string viewAttributeName = viewAttribute.Name;
            string columnName = "Name";
            var tqp = new TreeQueryColumnValueProperty(iElementTable, valueType
                , viewAttributeName, displayName, columnName);
            tqp.BuiltInPropertyName = "CurrentStateName";
            tqp.IsBuiltInProperty = true;
            return tqp;
        }
        /// <summary>
        /// The identifier column depends on the table kind, and matches GetQueryTable_Activity's
        /// EntityIdentifierField. A revision table gives "ActivityID", the current ACTIVITY table
        /// gives "ID". Like the other id properties, this one is marked not selectable.
        /// </summary>
        private TreeQueryProperty CreateActivityIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryTable activityTable = attributeTable;
            Type valueType = typeof(Int64);
            string viewAttributeName = viewAttribute.Name;
            string columnName = attributeTable.IsRevisionTable ? "ActivityID" : "ID";
            var tqp = new TreeQueryColumnValueProperty(activityTable, valueType
                , viewAttributeName, displayName, columnName);
            tqp.BuiltInPropertyName = "ActivityId";
            tqp.IsBuiltInProperty = true;
            tqp.IsSelectable = false;
            return tqp;
        }
        /// <summary>
        /// IStereoTypeID is the entity identifier field in both the current and the revision
        /// stereotype table, so no revision check is needed here.
        /// </summary>
        private TreeQueryProperty CreateStereoTypeIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryTable stereotypetable = attributeTable;
            Type valueType = typeof(Int64);
            string viewAttributeName = viewAttribute.Name;
            string columnName = "IStereoTypeID";
            var tqp = new TreeQueryColumnValueProperty(stereotypetable, valueType
                , viewAttributeName, displayName, columnName);
            tqp.BuiltInPropertyName = "StereoTypeId";
            tqp.IsBuiltInProperty = true;
            tqp.IsSelectable = false;
            return tqp;
        }
        /// <summary>
        /// IStateID names the state entity identifier in both the current and the revision IState
        /// table, so one column name serves both.
        /// </summary>
        private TreeQueryProperty CreateCurrentStateIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryTable istatetable = attributeTable;
            Type valueType = typeof(Int64);
            string viewAttributeName = viewAttribute.Name;
            string columnName = "IStateID";
            var tqp = new TreeQueryColumnValueProperty(istatetable, valueType
                , viewAttributeName, displayName, columnName);
            tqp.BuiltInPropertyName = "CurrentStateId";
            tqp.IsBuiltInProperty = true;
            tqp.IsSelectable = false;
            return tqp;
        }
        
        /// <summary>
        /// Names the view data class that CreateViewDatas produces for each result row.
        /// </summary>
        public override Type ViewDataType
        {
          get
          {
            return typeof (RequirementsHierarchyRealizingActivityViewData);
          }
        }
        
        /// <summary>
        /// aliasName becomes the alias of the top table. The base tables get derived aliases, for
        /// example "src", "src_IDependsRelationship" and "src_IDependsRelationship_IElement".
        /// </summary>
        public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
        {
          return this.GetQueryTable_ActivityRealizeReqRship(aliasName, getRevisionTable);
        }
        
        public override string SourceEntityFullName
        {
          get
          {
            return "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ActivityRealizeReqRship";
          }
        }
        
        /// <summary>
        /// Matches the entity name passed as the second TreeQueryTable argument in
        /// GetQueryTable_ActivityRealizeReqRship.
        /// </summary>
        public override string SourceEntityTableName
        {
          get
          {
            return "IDomainDependency";
          }
        }
        
        /// <summary>
        /// Recognises three built-in navigations, each by three tests: a required base table in the
        /// parent chain, the navigation property name and the target entity's full name. Each match
        /// returns a built-in join to a freshly aliased target table, built as a revision table
        /// exactly when the parent is one, so both sides of the join read the same kind of table.
        /// Any other path returns null.
        /// </summary>
        public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
        {
            // Activity join: the IDependsRelationship table's ClientElementID is joined to
            // IElementID on the Activity chain's IElement base table.
            if (parentTable.BaseTableByEntityName("IDependsRelationship") != null && viewTypePath.NavigationProperty == "Activity" && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity")
                return new TreeQueryJoin(viewTypeNavigationPath, parentTable, "IDependsRelationship", "ClientElementID", this.GetQueryTable_Activity(treeQuery.CreateTableAlias("Activity"), parentTable.IsRevisionTable), "IElement", "IElementID") { IsBuiltIn = true};
            // Stereotype join: IElement.StereoTypeID is joined to IStereoTypeID. The target
            // base-table argument is null here, where the Activity join names IElement.
            if (parentTable.BaseTableByEntityName("IElement") != null && viewTypePath.NavigationProperty == "StereoType" && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType")
                return new TreeQueryJoin(viewTypeNavigationPath, parentTable, "IElement", "StereoTypeID", this.GetQueryTable_IStereoType(treeQuery.CreateTableAlias("IStereoType"), parentTable.IsRevisionTable), null, "IStereoTypeID") { IsBuiltIn = true};
            // Current-state join: IElement.CurrentStateID is joined to IStateID, again with a null
            // target base-table argument.
            if (parentTable.BaseTableByEntityName("IElement") != null && viewTypePath.NavigationProperty == "CurrentState" && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.IState")
                return new TreeQueryJoin(viewTypeNavigationPath, parentTable, "IElement", "CurrentStateID", this.GetQueryTable_IState(treeQuery.CreateTableAlias("IState"), parentTable.IsRevisionTable), null, "IStateID") { IsBuiltIn = true};
            return null;
        }
        
        /// <summary>
        /// Dispatches on the exact, case-sensitive view attribute name; several names contain a
        /// space, such as "StereoType Name". The display name comes from the customization when one
        /// exists, and from the attribute name otherwise. attributeTable is passed on unchanged, so
        /// the caller decides which joined table each attribute is read from.
        /// </summary>
        public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
        {
            // For example, an attribute "Workload" with a customization whose DisplayName is
            // "Effort" yields "Effort". Without a customization it yields "Workload".
            string str = customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;
            if (viewAttribute.Name == "RelativeWorkload")
                return this.CreateRelativeWorkloadProperty(attributeTable, viewAttribute, str);
            if (viewAttribute.Name == "WorkloadUnit")
                return this.CreateWorkloadUnitProperty(attributeTable, viewAttribute, str);
            if (viewAttribute.Name == "StartDate")
                return this.CreateStartDateProperty(attributeTable, viewAttribute, str);
            if (viewAttribute.Name == "EndDate")
                return this.CreateEndDateProperty(attributeTable, viewAttribute, str);
            if (viewAttribute.Name == "DurationUnit")
                return this.CreateDurationUnitProperty(attributeTable, viewAttribute, str);
            if (viewAttribute.Name == "Duration")
                return this.CreateDurationProperty(attributeTable, viewAttribute, str);
            if (viewAttribute.Name == "Workload")
                return this.CreateWorkloadProperty(attributeTable, viewAttribute, str);
            if (viewAttribute.Name == "Name")
                return this.CreateNameProperty(attributeTable, viewAttribute, str);
            if (viewAttribute.Name == "StereoType Name")
                return this.CreateStereoTypeNameProperty(attributeTable, viewAttribute, str);
            if (viewAttribute.Name == "CurrentState Icon")
                return this.CreateCurrentStateIconProperty(attributeTable, viewAttribute, str);
            if (viewAttribute.Name == "CurrentState Name")
                return this.CreateCurrentStateNameProperty(attributeTable, viewAttribute, str);
            if (viewAttribute.Name == "Activity Id")
                return this.CreateActivityIdProperty(attributeTable, viewAttribute, str);
            if (viewAttribute.Name == "StereoType Id")
                return this.CreateStereoTypeIdProperty(attributeTable, viewAttribute, str);
            if (viewAttribute.Name == "CurrentState Id")
                return this.CreateCurrentStateIdProperty(attributeTable, viewAttribute, str);
            // The one computed property. It selects no column, and its value is filled in later by
            // StereoTypeSqlService in CreateViewDatas.
            if (viewAttribute.Name == "StereoTypeHierarchy")
                return this.CreateStereoTypeHierarchyProperty(attributeTable, viewAttribute, str);
            if (viewAttribute.Name == "FixedPlannedWorkload")
                return this.CreateFixedPlannedWorkloadProperty(attributeTable, viewAttribute, str);
            if (viewAttribute.Name == "SchedulingKind")
                return this.CreateSchedulingKindProperty(attributeTable, viewAttribute, str);
            if (viewAttribute.Name == "WorkloadFromRequirements")
                return this.CreateWorkloadFromRequirementsProperty(attributeTable, viewAttribute, str);
            if (viewAttribute.Name == "TimeStamp")
                return this.CreateTimeStampProperty(attributeTable, viewAttribute, str);
            if (viewAttribute.Name == "Activity TimeStamp")
                return this.CreateActivityTimeStampProperty(attributeTable, viewAttribute, str);
            // Any attribute name not matched above stops property creation with an exception.
            throw new Exception("Invalid property name");
        }

        /// <summary>
        /// A null parentViewDataResultRow means top-level rows, taken from the base query.
        /// Otherwise only the sub-query rows under queryKey that belong to that parent row are
        /// used. Each row becomes one view data, in row order.
        /// </summary>
        public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
        {
          List<ViewData> viewDataList = new List<ViewData>();
          IEnumerable<Hashtable> queryResultRows;
          if (parentViewDataResultRow == null)
            queryResultRows = this.GetBaseQueryResultRows(queryResult);
          else
            queryResultRows = this.GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
          // When no row set is available, the result is an empty list and the stereotype hierarchy
          // step below is skipped.
          if (queryResultRows == null)
            return viewDataList;
          foreach (Hashtable resultRow in queryResultRows)
          {
            RequirementsHierarchyRealizingActivityViewData viewData = new RequirementsHierarchyRealizingActivityViewData();
            // The cast to object makes this a plain reference check, so the customized view type's
            // entity id is used whenever one is supplied.
            viewData.QueryId = EntityService.GetEntityId(session, (object) customizedViewType == null ? viewType : customizedViewType);
            viewData.DataServiceKind = DataServiceKind.TreeQueryService;
            // The entity id is derived from the source table, the row and the query's context
            // revision point. The same row can therefore identify a revision rather than the
            // current entity.
            viewData.EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, resultRow, queryResult.TreeQuery.ContextRevisionPoint);
            viewData.RelativeWorkload = queryResult.BuiltInDomainElementPropertyValue<double>(resultRow, "RelativeWorkload");
            // A direct unboxing cast, so the column value must be present. A null value would
            // throw here instead of giving a default.
            viewData.WorkloadUnit = (WorkloadUnit) resultRow[queryResult.BuiltInPropertyQueryResultAliases["WorkloadUnit"]];
            // The 'as DateTime?' plus GetValueOrDefault turns null, or a value of another type,
            // into DateTime.MinValue instead of throwing.
            viewData.StartDate = (resultRow[queryResult.BuiltInPropertyQueryResultAliases["StartDate"]] as DateTime?).GetValueOrDefault();
            viewData.EndDate = (resultRow[queryResult.BuiltInPropertyQueryResultAliases["EndDate"]] as DateTime?).GetValueOrDefault();
            viewData.DurationUnit = (TimeUnit) resultRow[queryResult.BuiltInPropertyQueryResultAliases["DurationUnit"]];
            // A null or non-long value becomes 0. Duration, Workload and the two Activity workload
            // fields below all use this pattern.
            viewData.Duration = (resultRow[queryResult.BuiltInPropertyQueryResultAliases["Duration"]] as long?).GetValueOrDefault();
            viewData.Workload = (resultRow[queryResult.BuiltInPropertyQueryResultAliases["Workload"]] as long?).GetValueOrDefault();
            viewData.Name = (string) resultRow[queryResult.BuiltInPropertyQueryResultAliases["Name"]];
            viewData.StereoTypeName = (string) resultRow[queryResult.BuiltInPropertyQueryResultAliases["StereoTypeName"]];
            viewData.CurrentStateIcon = (byte[]) resultRow[queryResult.BuiltInPropertyQueryResultAliases["CurrentStateIcon"]];
            viewData.CurrentStateName = (string) resultRow[queryResult.BuiltInPropertyQueryResultAliases["CurrentStateName"]];
            // Each id is read under its built-in name together with the entity name of the table
            // it belongs to: ACTIVITY, IStereoType and IState.
            viewData.ActivityId = queryResult.GetResultEntityId(resultRow, "ActivityId", "ACTIVITY");
            viewData.StereoTypeId = queryResult.GetResultEntityId(resultRow, "StereoTypeId", "IStereoType");
            viewData.CurrentStateId = queryResult.GetResultEntityId(resultRow, "CurrentStateId", "IState");
            // The lookup names carry an "Activity" prefix. They match the BuiltInPropertyName
            // values set in CreateFixedPlannedWorkloadProperty and the two factories after it, not
            // the view attribute names.
            viewData.ActivityFixedPlannedWorkload = (resultRow[queryResult.BuiltInPropertyQueryResultAliases["ActivityFixedPlannedWorkload"]] as long?).GetValueOrDefault();
            viewData.ActivitySchedulingKind = (ActivitySchedulingKind) resultRow[queryResult.BuiltInPropertyQueryResultAliases["ActivitySchedulingKind"]];
            viewData.ActivityWorkloadFromRequirements = (resultRow[queryResult.BuiltInPropertyQueryResultAliases["ActivityWorkloadFromRequirements"]] as long?).GetValueOrDefault();
            // TimeStamp uses a direct cast and so needs a non-null value. ActivityTimeStamp on the
            // next line falls back to DateTime.MinValue.
            viewData.TimeStamp = (DateTime) resultRow[queryResult.BuiltInPropertyQueryResultAliases["TimeStamp"]];
            viewData.ActivityTimeStamp = (resultRow[queryResult.BuiltInPropertyQueryResultAliases["ActivityTimeStamp"]] as DateTime?).GetValueOrDefault();
            // Values of any non-built-in columns selected by the query are gathered here.
            viewData.AdditionalValues = queryResult.GetAdditionalColumnValues(resultRow);
            this.CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, resultRow);
            // Each row starts with an empty lazy collection for additional child rows. LoadSubTree
            // later reads it and passes its items on to the view type extensions.
            viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0L);
            viewDataList.Add(viewData);
          }
          // Runs once after all rows are built and fills the StereoTypeHierarchy value of every
          // view data from its StereoTypeId. The computed property from
          // CreateStereoTypeHierarchyProperty gets its value here.
          new StereoTypeSqlService(session.GetNHibernateSession()).SetStereotypeHierarchy(viewDataList, "StereoTypeId", "StereoTypeHierarchy");
          return viewDataList;
        }

        /// <summary>
        /// Visits the child compositions of viewType. For those whose child view type is a
        /// tree-query view type, it resolves the customized child view and the sub-query key for
        /// this query.
        /// </summary>
        private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, RequirementsHierarchyRealizingActivityViewData viewData, Hashtable viewDataSqlResultRow)
        {
          foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
          {
            if (TreeQueryViewType.IsTreeQueryViewType(viewTypeComposition.ChildViewType))
            {
              CustomizedViewType customizedChildViewFromViewComposition = this.GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
              string queryKey = this.GetQueryKey(queryResult.TreeQuery, viewTypeComposition);
            }
          }
        }
        
        /// <summary>
        /// Runs the base query first, then its sub-queries, then the manual view-composition
        /// sub-queries. All three fill querySqlService.Result, and CreateViewDatas then reads its
        /// top-level rows from it with no parent row.
        /// </summary>
        public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
        {
          TreeQuerySqlService querySqlService = new TreeQuerySqlService(session, query);
          querySqlService.ExecuteSqlBaseQuery(queryContext);
          querySqlService.ExecuteSqlSubQueries();
          this.ExecuteSqlManualViewCompositionSubQueries(session, querySqlService, query, queryContext, viewType, customizedViewType);
          return this.CreateViewDatas(session, viewType, customizedViewType, query.Key, querySqlService.Result, null);
        }
        
        /// <summary>
        /// Resets AdditionalChildRows to a new empty lazy collection and sets
        /// AreLazyChildrenLoaded, whatever the state was before.
        /// </summary>
        public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, RequirementsHierarchyRealizingActivityViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters)
        {
          foreach (ViewTypeComposition childViewTypeComposition in viewType.ChildViewTypeCompositions)
          {
          }
          viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0L);
          viewData.AreLazyChildrenLoaded = true;
        }
        
        /// <summary>
        /// With no sub-tree request, depth decides: 0 stops at once, otherwise the lazy collections
        /// are loaded. With a request, DontRefresh stops at once, and the lazy collections are
        /// reloaded only when the request reports them as loaded. Children and extensions are
        /// always visited with depth - 1; for example, depth 2 passes 1 on.
        /// </summary>
        public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
        {
          RequirementsHierarchyRealizingActivityViewData viewData1 = viewData as RequirementsHierarchyRealizingActivityViewData;
          // Only this service's own view data type is accepted; any other type is rejected with
          // the parameter name "viewData".
          if (viewData1 == null)
            throw new ArgumentException("view data must be of type RequirementsHierarchyRealizingActivityViewData", "viewData");
          if (subTreeRequest == null)
          {
            // A depth of 0 with no explicit request means nothing below this node is loaded.
            if (depth == 0)
              return;
            this.LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, viewData1, subTreeRequest, depth, filters);
          }
          else
          {
            // A request flagged DontRefresh leaves this node and everything under it as it is.
            if (subTreeRequest.DontRefresh)
              return;
            if (subTreeRequest.AreLazyChildrenLoaded)
                this.LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, viewData1, subTreeRequest, depth, filters);
          }
          ViewType viewType1 = null;
          CustomizedViewType customizedViewType1 = null;
          // Serves as the out target of TryGetSubTreeSubRequest when child requests are looked up.
          SubTreeRequest subTreeRequest1 = new SubTreeRequest();
          IEnumerable<ViewData> viewDatas;
          foreach (ViewTypeComposition childViewTypeComposition in viewType.ChildViewTypeCompositions)
          {
            viewType1 = childViewTypeComposition.ChildViewType;
            if (TreeQueryViewType.IsTreeQueryViewType(viewType1))
            {
              customizedViewType1 = this.GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, childViewTypeComposition);
              TreeGridServiceBase treeGridQueryService = this.GetTreeGridQueryService(session, childViewTypeComposition.ChildViewType);
              viewDatas = null;
              if (viewDatas != null)
              {
                foreach (ViewData viewData2 in viewDatas)
                {
                  // Without a request every child is loaded with a null request. With a request,
                  // only children that have a sub-request under their ViewDataId are loaded, each
                  // with its own sub-request.
                  if (subTreeRequest == null)
                    treeGridQueryService.LoadSubTree(session, customizedViewType1, viewType1, viewData2, null, depth - 1, filters);
                  else if (subTreeRequest.TryGetSubTreeSubRequest(viewData2.ViewDataId, out subTreeRequest1))
                    treeGridQueryService.LoadSubTree(session, customizedViewType1, viewType1, viewData2, subTreeRequest1, depth - 1, filters);
                }
              }
            }
          }

          // Recurses into the additional child rows through the view type extensions, passing the
          // original request and depth - 1.
          if (viewData1.AdditionalChildRows != null)
            this.LoadSubTreeForViewTypeExtensions(session, customizedViewType, viewType, viewData1.AdditionalChildRows.Items, subTreeRequest, depth - 1, filters);
        }
        
        /// <summary>
        /// Applies only when the parent query's source entity is IDomainElement and the parent view
        /// type is one of two requirement view data types. Because FullyQualifiedName cannot equal
        /// both names, at most one of the two identical blocks runs. Each block ties this query to
        /// the parent's entity identifier and adds a hidden ServerElementID column from this
        /// query's IDependsRelationship table as the context property. Each dependency row is then
        /// grouped under the parent row whose entity id it matches.
        /// </summary>
        public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
        {
          if (parentQuery.SourceTable.EntityName == "IDomainElement" && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.RequirementsHierarchyRequirementViewData")
          {
            thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
            thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
            thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;
            // The column is added hidden, so the server element id is selected for matching
            // against the parent without being shown as a view attribute.
            TreeQueryColumnValueProperty columnValueProperty1 = new TreeQueryColumnValueProperty(thisQuery.SourceTable.BaseTableByEntityName("IDependsRelationship"), typeof (long), "ServerElementID");
            columnValueProperty1.IsHidden = true;
            thisQuery.TreeQueryProperties.Add(columnValueProperty1);
            thisQuery.ContextProperty = columnValueProperty1;
          }
          // Returns unless the parent is IDomainElement with the contained-requirement-detail view
          // type. That case gets the same context setup as the one above.
          if (!(parentQuery.SourceTable.EntityName == "IDomainElement") || !(viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.RequirementsHierarchyContainedReqDetailViewData"))
            return;
          thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
          thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
          thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;
          TreeQueryColumnValueProperty columnValueProperty2 = new TreeQueryColumnValueProperty(thisQuery.SourceTable.BaseTableByEntityName("IDependsRelationship"), typeof (long), "ServerElementID");
          columnValueProperty2.IsHidden = true;
          thisQuery.TreeQueryProperties.Add(columnValueProperty2);
          thisQuery.ContextProperty = columnValueProperty2;
        }
        
        /// <summary>
        /// Returns true for the same two parent combinations that
        /// SetQueryContextForViewTypeComposition handles, so those child rows are loaded lazily.
        /// Every other combination returns false.
        /// </summary>
        public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
          if (parentQuery.SourceTable.EntityName == "IDomainElement" && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.RequirementsHierarchyRequirementViewData")
            return true;
          return parentQuery.SourceTable.EntityName == "IDomainElement" && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.RequirementsHierarchyContainedReqDetailViewData";
        }
        
        /// <summary>
        /// No composition under this service counts as manual.
        /// </summary>
        public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
          return false;
        }
        
        /// <summary>
        /// Always false: no composition under this service relates entities through a hierarchical
        /// id.
        /// </summary>
        public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
          return false;
        }
        
        /// <summary>
        /// This service returns no tree-grid root view data through this entry point.
        /// </summary>
        public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
        {
          return null;
        }
        
        /// <summary>
        /// The current and revision variants differ in physical table and key fields. The revision
        /// table has its own row id, entity id and revision point id, while the current table uses
        /// one IDomainDependencyID for both. SubtypeName is set in both cases, and the
        /// IDependsRelationship base table gets the alias tableAlias + "_IDependsRelationship".
        /// </summary>
        public TreeQueryTable GetQueryTable_ActivityRealizeReqRship(string tableAlias, bool getRevisionTable)
        {
          TreeQueryTable treeQueryTable1 = new TreeQueryTable(getRevisionTable ? "IDomainDependencyRevision" : "IDomainDependency", "IDomainDependency", tableAlias, getRevisionTable);
          if (getRevisionTable)
          {
            treeQueryTable1.TableIdentifierField = "IDomainDependencyRevisionID";
            treeQueryTable1.EntityIdentifierField = "IDomainDependencyID";
            treeQueryTable1.RevisionPointIdentifierField = "IDomainDependencyRevisionPointID";
            treeQueryTable1.EntityTypeId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.ActivityRealizeReqRshipRevision";
            treeQueryTable1.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            treeQueryTable1.EntitySubTypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ActivityRealizeReqRship";
          }
          else
          {
            treeQueryTable1.TableIdentifierField = "IDomainDependencyID";
            treeQueryTable1.EntityIdentifierField = treeQueryTable1.TableIdentifierField;
            treeQueryTable1.EntityTypeId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ActivityRealizeReqRship";
            treeQueryTable1.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            treeQueryTable1.EntitySubTypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ActivityRealizeReqRship";
          }
          // Names the column that holds the subtype name, set alongside EntitySubTypeName in both
          // branches.
          treeQueryTable1.EntitySubTypeNameField = "SubtypeName";
          treeQueryTable1.BaseTable = this.GetQueryTable_IDependsRelationship(tableAlias + "_IDependsRelationship", getRevisionTable);
          return treeQueryTable1;
        }

        /// <summary>
        /// Middle link of the source chain, with the same current/revision split of key fields. Its
        /// base table is IElement, aliased tableAlias + "_IElement".
        /// </summary>
        public TreeQueryTable GetQueryTable_IDependsRelationship(string tableAlias, bool getRevisionTable)
        {
          TreeQueryTable treeQueryTable1 = new TreeQueryTable(getRevisionTable ? "IDependsRelationshipRevision" : "IDependsRelationship", "IDependsRelationship", tableAlias, getRevisionTable);
          if (getRevisionTable)
          {
            treeQueryTable1.TableIdentifierField = "IDependsRelationshipRevisionID";
            treeQueryTable1.EntityIdentifierField = "IDependsRelationshipID";
            treeQueryTable1.RevisionPointIdentifierField = "IDependsRelationshipRevisionPointID";
            treeQueryTable1.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDependsRelationshipRevision";
            treeQueryTable1.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
          }
          else
          {
            treeQueryTable1.TableIdentifierField = "IDependsRelationshipID";
            treeQueryTable1.EntityIdentifierField = treeQueryTable1.TableIdentifierField;
            treeQueryTable1.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IDependsRelationship";
            treeQueryTable1.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
          }
          treeQueryTable1.BaseTable = this.GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
          return treeQueryTable1;
        }

        /// <summary>
        /// Bottom table of every chain that has a base table. Only the revision variant gets
        /// revision kind and deleted-stub fields. Both variants carry the version field, the
        /// hierarchical owner id path, and ownership of user-defined properties keyed by
        /// StereoTypeID.
        /// </summary>
        public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
        {
          TreeQueryTable treeQueryTable1 = new TreeQueryTable(getRevisionTable ? "IElementRevision" : "IElement", "IElement", tableAlias, getRevisionTable);
          if (getRevisionTable)
          {
            treeQueryTable1.TableIdentifierField = "IElementRevisionID";
            treeQueryTable1.EntityIdentifierField = "IElementID";
            treeQueryTable1.RevisionPointIdentifierField = "IElementRevisionPointID";
            treeQueryTable1.RevisionKindField = "RevisionKind";
            treeQueryTable1.DeletedRevisionStubField = "DeletedRevisionStub";
            treeQueryTable1.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            treeQueryTable1.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            treeQueryTable1.VersionField = "Version";
          }
          else
          {
            treeQueryTable1.TableIdentifierField = "IElementID";
            treeQueryTable1.EntityIdentifierField = treeQueryTable1.TableIdentifierField;
            treeQueryTable1.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            treeQueryTable1.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            treeQueryTable1.VersionField = "Version";
          }
          treeQueryTable1.HierarchyIdPathField = "HierarchicalOwnerId";
          treeQueryTable1.IsElementUserdefinedPropertiesOwner = true;
          treeQueryTable1.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";
          return treeQueryTable1;
        }

        /// <summary>
        /// The current table is "ACTIVITY", keyed by "ID"; the revision table is
        /// "ActivityRevision", keyed by "ActivityID". This is the same split
        /// CreateActivityIdProperty follows.
        /// </summary>
        public TreeQueryTable GetQueryTable_Activity(string tableAlias, bool getRevisionTable)
        {
          TreeQueryTable treeQueryTable1 = new TreeQueryTable(getRevisionTable ? "ActivityRevision" : "ACTIVITY", "ACTIVITY", tableAlias, getRevisionTable);
          if (getRevisionTable)
          {
            treeQueryTable1.TableIdentifierField = "ActivityRevisionID";
            treeQueryTable1.EntityIdentifierField = "ActivityID";
            treeQueryTable1.RevisionPointIdentifierField = "ActivityRevisionPointID";
            treeQueryTable1.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ActivityRevision";
            treeQueryTable1.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
          }
          else
          {
            treeQueryTable1.TableIdentifierField = "ID";
            treeQueryTable1.EntityIdentifierField = treeQueryTable1.TableIdentifierField;
            treeQueryTable1.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity";
            treeQueryTable1.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
          }
          treeQueryTable1.BaseTable = this.GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
          return treeQueryTable1;
        }

        /// <summary>
        /// Stands alone with no base table, and its super type id is the stereotype type itself,
        /// unlike the other tables, which point to IElement or IElementRevision.
        /// </summary>
        public TreeQueryTable GetQueryTable_IStereoType(string tableAlias, bool getRevisionTable)
        {
          TreeQueryTable treeQueryTable1 = new TreeQueryTable(getRevisionTable ? "IStereoTypeRevision" : "IStereoType", "IStereoType", tableAlias, getRevisionTable);
          if (getRevisionTable)
          {
            treeQueryTable1.TableIdentifierField = "IStereoTypeRevisionID";
            treeQueryTable1.EntityIdentifierField = "IStereoTypeID";
            treeQueryTable1.RevisionPointIdentifierField = "IStereoTypeRevisionPointID";
            treeQueryTable1.RevisionKindField = "RevisionKind";
            treeQueryTable1.DeletedRevisionStubField = "DeletedRevisionStub";
            treeQueryTable1.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision";
            treeQueryTable1.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision";
            treeQueryTable1.VersionField = "Version";
          }
          else
          {
            treeQueryTable1.TableIdentifierField = "IStereoTypeID";
            treeQueryTable1.EntityIdentifierField = treeQueryTable1.TableIdentifierField;
            treeQueryTable1.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType";
            treeQueryTable1.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType";
            treeQueryTable1.VersionField = "Version";
          }
          return treeQueryTable1;
        }

        /// <summary>
        /// The state table sits above IStateElement, which in turn sits above IElement, so the
        /// chain is three tables deep.
        /// </summary>
        public TreeQueryTable GetQueryTable_IState(string tableAlias, bool getRevisionTable)
        {
          TreeQueryTable treeQueryTable1 = new TreeQueryTable(getRevisionTable ? "IStateRevision" : "IState", "IState", tableAlias, getRevisionTable);
          if (getRevisionTable)
          {
            treeQueryTable1.TableIdentifierField = "IStateRevisionID";
            treeQueryTable1.EntityIdentifierField = "IStateID";
            treeQueryTable1.RevisionPointIdentifierField = "IStateRevisionPointID";
            treeQueryTable1.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStateRevision";
            treeQueryTable1.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
          }
          else
          {
            treeQueryTable1.TableIdentifierField = "IStateID";
            treeQueryTable1.EntityIdentifierField = treeQueryTable1.TableIdentifierField;
            treeQueryTable1.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IState";
            treeQueryTable1.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
          }
          treeQueryTable1.BaseTable = this.GetQueryTable_IStateElement(tableAlias + "_IStateElement", getRevisionTable);
          return treeQueryTable1;
        }

        /// <summary>
        /// Middle link of the state chain; the aliases grow as, for example, "s_IStateElement" and
        /// "s_IStateElement_IElement".
        /// </summary>
        public TreeQueryTable GetQueryTable_IStateElement(string tableAlias, bool getRevisionTable)
        {
          TreeQueryTable treeQueryTable1 = new TreeQueryTable(getRevisionTable ? "IStateElementRevision" : "IStateElement", "IStateElement", tableAlias, getRevisionTable);
          if (getRevisionTable)
          {
            treeQueryTable1.TableIdentifierField = "IStateElementRevisionID";
            treeQueryTable1.EntityIdentifierField = "IStateElementID";
            treeQueryTable1.RevisionPointIdentifierField = "IStateElementRevisionPointID";
            treeQueryTable1.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStateElementRevision";
            treeQueryTable1.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
          }
          else
          {
            treeQueryTable1.TableIdentifierField = "IStateElementID";
            treeQueryTable1.EntityIdentifierField = treeQueryTable1.TableIdentifierField;
            treeQueryTable1.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IStateElement";
            treeQueryTable1.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
          }
          treeQueryTable1.BaseTable = this.GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
          return treeQueryTable1;
        }
        
        /// <summary>
        /// A custom property with no column name. Its value comes from the stereotype hierarchy
        /// pass at the end of CreateViewDatas, not from SQL.
        /// </summary>
        private TreeQueryProperty CreateStereoTypeHierarchyProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
          TreeQueryTable stereoTypeTable = attributeTable;
          Type valueType = typeof (string);
          string viewAttributeName = viewAttribute.Name;
          var tqp = new TreeQueryCustomProperty(stereoTypeTable, valueType, viewAttributeName, displayName);
          tqp.BuiltInPropertyName = "StereoTypeHierarchy";
          tqp.IsBuiltInProperty = true;
          tqp.IsSelectable = false;
          return tqp;
        }

        /// <summary>
        /// The built-in name is ActivityFixedPlannedWorkload, not the attribute name
        /// "FixedPlannedWorkload", and CreateViewDatas looks it up by that prefixed name.
        /// </summary>
        private TreeQueryProperty CreateFixedPlannedWorkloadProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
          TreeQueryTable activityTable = attributeTable;
          Type valueType = typeof (Int64);
          string viewAttributeName = viewAttribute.Name;
          string columnName = "FIXEDPLANNEDWORKLOAD";
          var tqp = new TreeQueryColumnValueProperty(activityTable, valueType
            , viewAttributeName, displayName, columnName);
          tqp.BuiltInPropertyName = "ActivityFixedPlannedWorkload";
          tqp.IsBuiltInProperty = true;
          return tqp;
        }

        /// <summary>
        /// Typed as the ActivitySchedulingKind enum. CreateViewDatas casts it directly, so the
        /// value must be present.
        /// </summary>
        private TreeQueryProperty CreateSchedulingKindProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
          TreeQueryTable activityTable = attributeTable;
          Type valueType = typeof (ActivitySchedulingKind);
          string viewAttributeName = viewAttribute.Name;
          string columnName = "SCHEDULINGKIND";
          var tqp = new TreeQueryColumnValueProperty(activityTable, valueType
            , viewAttributeName, displayName, columnName);
          tqp.BuiltInPropertyName = "ActivitySchedulingKind";
          tqp.IsBuiltInProperty = true;
          return tqp;
        }

        /// <summary>
        /// Read back as ActivityWorkloadFromRequirements, with a null value mapped to 0.
        /// </summary>
        private TreeQueryProperty CreateWorkloadFromRequirementsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
          TreeQueryTable activityTable = attributeTable;
          Type valueType = typeof (Int64);
          string viewAttributeName = viewAttribute.Name;
          string columnName = "WORKLOADFROMREQUIREMENTS";
          var tqp = new TreeQueryColumnValueProperty(activityTable, valueType
            , viewAttributeName, displayName, columnName);
          tqp.BuiltInPropertyName = "ActivityWorkloadFromRequirements";
          tqp.IsBuiltInProperty = true;
          return tqp;
        }

        /// <summary>
        /// Reads TimeStamp from the IElement base of the given table. CreateViewDatas casts this
        /// value directly, without a default.
        /// </summary>
        private TreeQueryProperty CreateTimeStampProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
          TreeQueryTable iElementTable = attributeTable.BaseTableByEntityName("IElement");
          Type valueType = typeof (DateTime);
          string viewAttributeName = viewAttribute.Name;
          string columnName = "TimeStamp";
          var tqp = new TreeQueryColumnValueProperty(iElementTable, valueType
            , viewAttributeName, displayName, columnName);
          tqp.BuiltInPropertyName = "TimeStamp";
          tqp.IsBuiltInProperty = true;
          return tqp;
        }

        /// <summary>
        /// Same column and lookup as CreateTimeStampProperty. It differs only in
        /// BuiltInPropertyName, so which element's time stamp it yields depends on the table the
        /// caller passes.
        /// </summary>
        private TreeQueryProperty CreateActivityTimeStampProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
          TreeQueryTable iElementTable = attributeTable.BaseTableByEntityName("IElement");
          Type valueType = typeof (DateTime);
          string viewAttributeName = viewAttribute.Name;
          string columnName = "TimeStamp";
          var tqp = new TreeQueryColumnValueProperty(iElementTable, valueType
            , viewAttributeName, displayName, columnName);
          tqp.BuiltInPropertyName = "ActivityTimeStamp";
          tqp.IsBuiltInProperty = true;
          return tqp;
        }
    }
}
