/*
 * Answers a tree-grid query for activity view data tied to one context element, from request down
 * to view data objects. QueryTreeGrid takes a customized view type, builds a tree query from it
 * and passes the context element's id to QueryViewData. QueryViewData runs the base SQL query and
 * then its sub-queries, and CreateViewDatas turns each result row into a view data object. The
 * "Activity" child composition is filled from its sub-query result by the activity view's
 * tree-grid service. CreateProperty, the table builders and the Project join describe the columns
 * and tables the query reads. LoadSubTree later walks the same child to load deeper levels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
    /// <summary>
    /// Tree-grid service whose source is the activity table, joined to the project table and backed
    /// by the element base table, and whose view data type is
    /// ActivityRealizeRequirementsWithContextViewData.
    /// </summary>
    public class ActivityRealizeRequirementsWithContextViewTreeGridService : TreeGridServiceBase
    {
        #region Create Property Methods

        /// <summary>
        /// Reads the DEFAULTWORKINGTIMEPERDAY column of the attribute table as a long. The built-in
        /// name set here is the key CreateViewDatas uses in BuiltInPropertyQueryResultAliases to
        /// find this value in each result row.
        /// </summary>
        private TreeQueryProperty CreateDefaultWorkingTimePerDayProperty(
        TreeQueryTable attributeTable,
        ViewAttribute viewAttribute,
        string displayName)
        {
            var property = new TreeQueryColumnValueProperty(
                attributeTable: attributeTable,
                resultType: typeof(long),
                name: viewAttribute.Name,
                displayName: displayName,
                columnName: "DEFAULTWORKINGTIMEPERDAY");
            property.BuiltInPropertyName = "DefaultWorkingTimePerDay";
            property.IsBuiltInProperty = true;
            return property;
        }
        /// <summary>
        /// The column follows the same rule as the key of the Project join: a revision table is
        /// read through ProjectID and a current-state table through ID.
        /// </summary>
        private TreeQueryProperty CreateProjectIdProperty(
        TreeQueryTable attributeTable,
        ViewAttribute viewAttribute,
        string displayName)
        {
            var property = new TreeQueryColumnValueProperty(
                attributeTable: attributeTable,
                resultType: typeof(long),
                name: viewAttribute.Name,
                displayName: displayName,
                columnName: attributeTable.IsRevisionTable ? "ProjectID" : "ID");
            // "ProjectId" is the built-in name that CreateViewDatas passes to GetResultEntityId
            // when it fills ProjectId.
            property.BuiltInPropertyName = "ProjectId";
            property.IsBuiltInProperty = true;
            return property;
        }

        #endregion

        /// <summary>
        /// Names the type that CreateViewDatas creates for each result row.
        /// </summary>
        public override Type ViewDataType
        {
            get
            {
                return typeof(ActivityRealizeRequirementsWithContextViewData);
            }
        }

        /// <summary>
        /// Passes the alias and the revision flag straight on, so the source table is either the
        /// ACTIVITY table or the ActivityRevision table. Either way it has an element base table.
        /// </summary>
        public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
        {
            return GetQueryTable_Activity(aliasName, getRevisionTable);
        }

        public override string SourceEntityFullName
        {
            get { return "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity"; }
        }

        public override string SourceEntityTableName
        {
            get { return "ACTIVITY"; }
        }

        /// <summary>
        /// Builds a join only for the Project navigation from an ACTIVITY table whose target is the
        /// Project entity. All three checks must match exactly.
        /// </summary>
        public override TreeQueryJoin CreateQueryJoinForViewTypePath(
        TreeQuery treeQuery,
        TreeQueryTable parentTable,
        ViewTypePath viewTypePath,
        CustomizedViewTypePath customizedViewTypePath,
        string viewTypeNavigationPath)
        {
            // Customized Paths are not supported at the moment
            if (parentTable.EntityName == "ACTIVITY" &&
                viewTypePath.NavigationProperty == "Project" &&
                viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.Project")
            {
                // The target table takes its revision flag from the parent table, so a revision
                // query joins revision tables throughout. The intermediate key is ProjectID on
                // revisions and ID otherwise. The alias comes from the tree query, so it does not
                // clash with other tables in the same query.
                return new TreeQueryJoin(
                    displayName: viewTypeNavigationPath,
                    sourceTable: parentTable,
                    sourceKeyField: null,
                    targetKeyField: "PROJECT",
                    targetTable: GetQueryTable_Project(treeQuery.CreateTableAlias("Project"), parentTable.IsRevisionTable),
                    intermediateTable: null,
                    intermediateSourceKeyField: parentTable.IsRevisionTable ? "ProjectID" : "ID") {IsBuiltIn = true};
            }
            // Any other navigation gets no join from this service.
            return null;
        }

        /// <summary>
        /// The display name comes from the customized attribute when one is given, and from the
        /// attribute name otherwise. Attribute names are matched exactly and case-sensitively. For
        /// example, the project attribute must be named "Project Id" with a space, even though its
        /// built-in name is "ProjectId".
        /// </summary>
        public override TreeQueryProperty CreateProperty(
        TreeQueryTable attributeTable,
        ViewAttribute viewAttribute,
        CustomizedViewAttribute customizedViewAttribute)
        {
            string propertyDisplayName = customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;

            if (viewAttribute.Name == "DefaultWorkingTimePerDay")
            {
                return CreateDefaultWorkingTimePerDayProperty(attributeTable, viewAttribute, propertyDisplayName);
            }

            if (viewAttribute.Name == "Project Id")
            {
                return CreateProjectIdProperty(attributeTable, viewAttribute, propertyDisplayName);
            }

            if (viewAttribute.Name == "StereoTypeHierarchy")
            {
                return CreateStereoTypeHierarchyProperty(attributeTable, viewAttribute, propertyDisplayName);
            }

            if (viewAttribute.Name == "WorkloadUnit")
            {
                return CreateWorkloadUnitProperty(attributeTable, viewAttribute, propertyDisplayName);
            }

            if (viewAttribute.Name == "TimeUnit")
            {
                return CreateTimeUnitProperty(attributeTable, viewAttribute, propertyDisplayName);
            }

            // Any attribute name besides the five above throws, so a new view attribute needs its
            // own branch here.
            throw new Exception("Invalid property name");
        }

        /// <summary>
        /// Builds one view data per result row. With no parent row it reads the base query rows.
        /// With a parent row it reads only the sub-query rows under queryKey that belong to that
        /// parent. A null row set yields an empty list, not null.
        /// </summary>
        public override List<ViewData> CreateViewDatas(
        RiaSession session,
        ViewType viewType,
        CustomizedViewType customizedViewType,
        string queryKey,
        TreeQuerySqlResult queryResult,
        Hashtable parentViewDataResultRow)
        {
            var viewDatas = new List<ViewData>();

            IEnumerable<Hashtable> viewDataSqlResultRows;
            if (parentViewDataResultRow == null)
            {
                viewDataSqlResultRows = GetBaseQueryResultRows(queryResult);
            }
            else
            {
                viewDataSqlResultRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
            }

            if (viewDataSqlResultRows == null)
            {
                return viewDatas;
            }
            // Each row becomes exactly one view data, in the order the rows come.
            foreach (Hashtable viewDataResultRow in viewDataSqlResultRows)
            {
                var viewData = new ActivityRealizeRequirementsWithContextViewData
                {
                    QueryId = EntityService.GetEntityId(session, (object)customizedViewType ?? viewType),
                    Name = customizedViewType != null ? customizedViewType.Name : string.Empty,
                    GridColumns = new ViewDataCollection<GridColumnViewData>(GetTreeGridColumns(queryResult.TreeQuery)),
                    DataServiceKind = DataServiceKind.TreeQueryService,
                    EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, viewDataResultRow, queryResult.TreeQuery.ContextRevisionPoint),
                    DefaultWorkingTimePerDay = (viewDataResultRow[queryResult.BuiltInPropertyQueryResultAliases["DefaultWorkingTimePerDay"]] as long?).GetValueOrDefault(),
                    ProjectId = queryResult.GetResultEntityId(viewDataResultRow, "ProjectId", "PROJECT"),
                    AdditionalValues = queryResult.GetAdditionalColumnValues(viewDataResultRow)
                };

                // Children are built from this row before the next row is read. Passing the row
                // lets the child sub-query rows be matched to this parent.
                CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, viewDataResultRow);
                viewDatas.Add(viewData);
            }

            // The second pass sets settings and units once every row has been turned into view
            // data. Without a customized view type the stereotype hierarchy is left unset and the
            // units fall back to ManDays and Day.
            foreach (ActivityRealizeRequirementsWithContextViewData viewData in viewDatas)
            {
                viewData.Settings = GetSettings(session, customizedViewType, viewData.GridColumns.Items);
                if (customizedViewType != null)
                {
                    viewData.StereoTypeHierarchy = customizedViewType.StereoType.GetStereoTypeHierarchy(session);
                }

                // These two units, like the stereotype hierarchy, come from the customized view
                // type and not from a SQL column, which fits the column-less custom properties
                // created for them.
                viewData.WorkloadUnit = customizedViewType != null ? customizedViewType.WorkloadUnit : WorkloadUnit.ManDays;
                viewData.TimeUnit = customizedViewType != null ? customizedViewType.TimeUnit : TimeUnit.Day;
            }

            return viewDatas;
        }

        /// <summary>
        /// Fills the children of one view data from sub-query results. Compositions whose child is
        /// not a tree-query view type are skipped, and among the rest only the "Activity" role is
        /// handled.
        /// </summary>
        private void CreateChildViewDatasForViewCompositions(
        RiaSession session,
        ViewType viewType,
        CustomizedViewType customizedViewType,
        TreeQuerySqlResult queryResult,
        ActivityRealizeRequirementsWithContextViewData viewData,
        Hashtable viewDataSqlResultRow)
        {
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                var childViewType = viewTypeComposition.ChildViewType;

                if (!TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    continue;
                }

                var childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                // The key ties this composition to its sub-query result inside queryResult. The
                // same key is passed on so the child service can select its rows.
                string childQueryKey = GetQueryKey(queryResult.TreeQuery, viewTypeComposition);

                if (viewTypeComposition.ChildRoleName == "Activity")
                {
                    // When no sub-query result exists for the key, the child stays null and the
                    // loop moves on.
                    var childQueryResult = SubQueryResult(queryResult, childQueryKey);
                    if (childQueryResult == null)
                    {
                        continue;
                    }

                    // The child service is cast to the activity view's service type, so a
                    // different service registered for this child view type raises
                    // InvalidCastException. Passing the parent row limits the child rows to those
                    // under this row.
                    var childViewDatas = ((ActivityRealizeActivityViewTreeGridService)GetTreeGridQueryService(session, viewTypeComposition.ChildViewType)).InternalCreateViewDatas(session, childViewType, childCustomizedViewType, childQueryKey, childQueryResult, viewDataSqlResultRow);
                    // Only the first child view data is kept, and it is null when the parent row
                    // has no child rows. The Cast throws if any element is not an
                    // ActivityRealizeActivityViewData.
                    viewData.Activity = childViewDatas.ToList().Cast<ActivityRealizeActivityViewData>().ToList().FirstOrDefault();
                }
            }
        }

        /// <summary>
        /// Runs the queries in a fixed order: first the base query with the context, then the
        /// sub-queries, then the manual composition sub-queries. Only after that does it build view
        /// data from the combined result, with no parent row, so the base rows become the roots.
        /// </summary>
        public override IEnumerable<ViewData> QueryViewData(
        RiaSession session,
        TreeQuery query,
        TreeQueryContext queryContext,
        ViewType viewType,
        CustomizedViewType customizedViewType)
        {
            var sqlQueryService = new TreeQuerySqlService(session, query);
            sqlQueryService.ExecuteSqlBaseQuery(queryContext);
            sqlQueryService.ExecuteSqlSubQueries();
            ExecuteSqlManualViewCompositionSubQueries(session, sqlQueryService, query, queryContext, viewType, customizedViewType);

            return CreateViewDatas(session, viewType, customizedViewType, query.Key, sqlQueryService.Result, null);
        }

        public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ActivityRealizeRequirementsWithContextViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters)
        {
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
            }

            // The flag is set whatever the compositions hold. LoadSubTree calls this when no
            // request is given and depth is above zero, or when the request says lazy children are
            // loaded.
            viewData.AreLazyChildrenLoaded = true;
        }

        /// <summary>
        /// Loads deeper levels below an existing view data, which must be an
        /// ActivityRealizeRequirementsWithContextViewData. Without a request, depth 0 stops at
        /// once. With a request, DontRefresh stops at once. After those checks the Activity child
        /// is passed to its own service with depth reduced by one. For example, depth 2 without a
        /// request reaches the child with depth 1 and the grandchildren with depth 0.
        /// </summary>
        public override void LoadSubTree(
        RiaSession session,
        CustomizedViewType customizedViewType,
        ViewType viewType,
        ViewData viewData,
        SubTreeRequest subTreeRequest,
        int depth,
        IEnumerable<Filter> filters)
        {
            var actualViewData = viewData as ActivityRealizeRequirementsWithContextViewData;
            if (actualViewData == null)
            {
                throw new ArgumentException("view data must be of type ActivityRealizeRequirementsWithContextViewData", "viewData");
            }

            if (subTreeRequest == null)
            {
                if (depth == 0)
                {
                    return;
                }

                LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, actualViewData, subTreeRequest, depth, filters);
            }
            else
            {
                if(subTreeRequest.DontRefresh)
                {
                    return;
                }

                if (subTreeRequest.AreLazyChildrenLoaded)
                {
                    LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, actualViewData, subTreeRequest, depth, filters);
                }
            }

            // Only tree-query child view types are followed, matching the filter used when the
            // children were first built.
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                var childViewType = viewTypeComposition.ChildViewType;

                if (!TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    continue;
                }

                var childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                TreeGridServiceBase treeGridQueryService = GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);

                IEnumerable<ViewData> childViewDatas = null;

                // Only the Activity child is walked, and only if CreateViewDatas found one for
                // this row.
                if (viewTypeComposition.ChildRoleName == "Activity" && actualViewData.Activity != null)
                {
                    childViewDatas = new List<ViewData>{actualViewData.Activity}
                    ;                }

                if (childViewDatas != null)
                {
                    foreach (ViewData childViewData in childViewDatas)
                    {
                        // Without a request every child is loaded further.
                        if (subTreeRequest == null)
                        {
                            treeGridQueryService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, null, depth - 1, filters);
                        }
                        else
                        {
                            SubTreeRequest childSubTreeRequest;
                            // With a request, a child is loaded only when the request has a
                            // sub-request under that child's ViewDataId. Children the request does
                            // not name are left as they are.
                            if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out childSubTreeRequest))
                            {
                                treeGridQueryService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, childSubTreeRequest, depth - 1, filters);
                            }
                        }
                    }
                }
            }
        }

        public override void SetQueryContextForViewTypeComposition(
        TreeQuery parentQuery,
        TreeQuery thisQuery,
        ViewTypeComposition viewTypeComposition)
        {
        }

        public override void SetQueryContextForViewTypeExtension(
        TreeQuery parentQuery,
        TreeQuery thisQuery,
        ViewTypeExtension viewTypeExtension)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns false for every composition, so none is reported as lazily loaded.
        /// </summary>
        public override bool IsLazyLoadViewTypeComposition(
        TreeQuery parentQuery,
        ViewType parentViewType,
        ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        /// <summary>
        /// Returns false for every composition, so none is reported as manual.
        /// </summary>
        public override bool IsManualViewTypeComposition(
        TreeQuery parentQuery,
        ViewType parentViewType,
        ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        /// <summary>
        /// Returns false for every composition, so no relationship is reported as using the
        /// hierarchical id.
        /// </summary>
        public override bool IsEntityRelationshipUsingHierarchicalId(
        TreeQuery parentQuery,
        ViewType parentViewType,
        ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        /// <summary>
        /// Entry point for a tree-grid request. contextEntity must be a non-null
        /// CustomizedViewType, and its view type and context element drive the query. The result is
        /// the first root view data, or null when the query returns no rows.
        /// </summary>
        public override ViewData QueryTreeGrid(
        RiaSession session,
        object contextEntity,
        long revisionPointId,
        ViewData contextViewData,
        IEnumerable<Filter> filter)
        {
            if (contextEntity == null)
            {
                throw new ArgumentNullException("contextEntity");
            }

            ViewType viewType;
            var customizedViewType = contextEntity as CustomizedViewType;
            if (customizedViewType == null)
            {
                throw new ArgumentException("context entity must be of type CustomizedViewType", "contextEntity");
            }
            // The plain view type is resolved from the customized one, and both go on to
            // CreateQuery and QueryViewData.
            viewType = customizedViewType.GetViewType(session);

            // The revision point id is turned into a revision point before the query is built, so
            // the query is created for that point.
            var revisionPoint = GetRevisionPoint(session, revisionPointId);
            TreeQuery query = CreateQuery(session, viewType, customizedViewType, GetQueryKey(viewType), true, revisionPoint,0, filter);

            var contextElementIdentifiers = new List<string>();
            var contextElement = customizedViewType.ContextElement;
            // The error text is a message key with the customized view type's name after the last
            // separator, not plain prose.
            if (contextElement == null)
            {
                throw new Exception(string.Format("_MESSAGE_|TreeQueryComponent_Exceptions_CustomizedViewTypeHasNoContextElementSet|{0}", customizedViewType.Name));
            }

            // The context element's id, as a string, is the only element identifier, so the base
            // query is restricted to that one element.
            contextElementIdentifiers.Add(contextElement.Id.ToString());
            var context = new TreeQueryContext();
            context.ElementIdentifiers = contextElementIdentifiers;
            // The context takes this service's IgnoreWhereCondition setting as it stands when the
            // call is made.
            context.IgnoreWhereCondition = IgnoreWhereCondition;

            // Only the first root view data is returned, even if the base query yields more than
            // one row.
            return QueryViewData(session, query, context, viewType, customizedViewType).FirstOrDefault();
        }

        #region Create TreeQuery Table Methods

        /// <summary>
        /// Describes the activity table in its current-state form or its ActivityRevision form. The
        /// second constructor argument is ACTIVITY either way. The element base table gets the
        /// alias with "_IElement" appended, so alias "A" gives "A_IElement".
        /// </summary>
        public TreeQueryTable GetQueryTable_Activity(string tableAlias, bool getRevisionTable)
        {
            var queryTable = new TreeQueryTable(getRevisionTable ? "ActivityRevision" : "ACTIVITY", "ACTIVITY", tableAlias, getRevisionTable);

            // A revision table keeps its own row id, the activity id and the revision point id in
            // separate columns. A current-state table uses ID for both the table and entity
            // identifier.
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

            queryTable.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);

            return queryTable;
        }

        /// <summary>
        /// Describes the element base table shared by activity and project. Only the revision form
        /// names the revision kind and deleted-stub columns. Both forms have a Version column and
        /// the HierarchicalOwnerId path, and both own user-defined properties keyed by
        /// StereoTypeID.
        /// </summary>
        public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
        {
            var queryTable = new TreeQueryTable(getRevisionTable ? "IElementRevision" : "IElement", "IElement", tableAlias, getRevisionTable);

            if (getRevisionTable)
            {
                queryTable.TableIdentifierField = "IElementRevisionID";
                queryTable.EntityIdentifierField = "IElementID";
                queryTable.RevisionPointIdentifierField = "IElementRevisionPointID";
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

            queryTable.HierarchyIdPathField = "HierarchicalOwnerId";
            queryTable.IsElementUserdefinedPropertiesOwner = true;
            queryTable.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";

            return queryTable;
        }

        /// <summary>
        /// Describes the project table in the same way as the activity table, with ProjectRevision
        /// as its revision form and an element base table whose alias ends in "_IElement".
        /// </summary>
        public TreeQueryTable GetQueryTable_Project(string tableAlias, bool getRevisionTable)
        {
            var queryTable = new TreeQueryTable(getRevisionTable ? "ProjectRevision" : "PROJECT", "PROJECT", tableAlias, getRevisionTable);

            if (getRevisionTable)
            {
                queryTable.TableIdentifierField = "ProjectRevisionID";
                queryTable.EntityIdentifierField = "ProjectID";
                queryTable.RevisionPointIdentifierField = "ProjectRevisionPointID";
                queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectRevision";
                queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                queryTable.TableIdentifierField = "ID";
                queryTable.EntityIdentifierField = queryTable.TableIdentifierField;
                queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project";
                queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }

            queryTable.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);

            return queryTable;
        }

        #endregion

        #region Create Property Methods

        /// <summary>
        /// Builds a string-typed property with no column. CreateViewDatas fills StereoTypeHierarchy
        /// from the customized view type's stereotype, not from a result row.
        /// </summary>
        private TreeQueryProperty CreateStereoTypeHierarchyProperty(
        TreeQueryTable attributeTable,
        ViewAttribute viewAttribute,
        string displayName)
        {
            var property = new TreeQueryCustomProperty(
                attributeTable: attributeTable,
                resultType: typeof(string),
                name: viewAttribute.Name,
                displayName: displayName);
            property.BuiltInPropertyName = "StereoTypeHierarchy";
            property.IsBuiltInProperty = true;
            return property;
        }
        /// <summary>
        /// Builds a WorkloadUnit-typed property with no column. The view data value comes from the
        /// customized view type, or is ManDays when there is none.
        /// </summary>
        private TreeQueryProperty CreateWorkloadUnitProperty(
        TreeQueryTable attributeTable,
        ViewAttribute viewAttribute,
        string displayName)
        {
            var property = new TreeQueryCustomProperty(
                attributeTable: attributeTable,
                resultType: typeof(WorkloadUnit),
                name: viewAttribute.Name,
                displayName: displayName);
            property.BuiltInPropertyName = "WorkloadUnit";
            property.IsBuiltInProperty = true;
            return property;
        }
        /// <summary>
        /// Builds a TimeUnit-typed property with no column. The view data value comes from the
        /// customized view type, or is Day when there is none.
        /// </summary>
        private TreeQueryProperty CreateTimeUnitProperty(
        TreeQueryTable attributeTable,
        ViewAttribute viewAttribute,
        string displayName)
        {
            var property = new TreeQueryCustomProperty(
                attributeTable: attributeTable,
                resultType: typeof(TimeUnit),
                name: viewAttribute.Name,
                displayName: displayName);
            property.BuiltInPropertyName = "TimeUnit";
            property.IsBuiltInProperty = true;
            return property;
        }

        #endregion

        public override void ExecuteSqlManualViewCompositionSubQueries(
        RiaSession session,
        TreeQuerySqlService treeQuerySqlService,
        TreeQuery query,
        TreeQueryContext queryContext,
        ViewType viewType,
        CustomizedViewType customizedViewType)
        {
        }
    }
}
