/*
 * Builds earned-value cost rows for a tree grid: it reads the ACTIVITYCOST table, or its revision
 * table, and turns each row into an EarnedValueActivityCostDataViewData that holds planned costs,
 * actual costs and a registration date. QueryViewData drives the flow. One TreeQuerySqlService
 * runs the base query, the sub-queries and the manual composition sub-queries, and CreateViewDatas
 * then reads every row through the result aliases of the built-in properties that CreateProperty
 * defined. SetQueryContextForViewTypeComposition ties this query to a parent ACTIVITY query
 * through a hidden ACTIVITY column, so cost rows can be grouped under their activity. LoadSubTree
 * handles refresh requests by setting the lazy-children flag on an existing cost row.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
    public class EarnedValueActivityCostDataViewTreeGridService : TreeGridServiceBase
    {
        public EarnedValueActivityCostDataViewTreeGridService()
        {
        }

        public override Type ViewDataType
        {
            get { return typeof(EarnedValueActivityCostDataViewData); }
        }

        public override string SourceEntityFullName
        {
            get { return "Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityCost"; }
        }

        public override string SourceEntityTableName
        {
            get { return "ACTIVITYCOST"; }
        }

        private TreeQueryProperty CreatePlannedCostsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            // The value is read as double from the PLANNEDCOSTS column. The BuiltInPropertyName
            // set below must stay equal to the key CreateViewDatas uses in
            // BuiltInPropertyQueryResultAliases, or that lookup fails.
            TreeQueryColumnValueProperty property = new TreeQueryColumnValueProperty(attributeTable, typeof(double), viewAttribute.Name, displayName, "PLANNEDCOSTS");
            property.BuiltInPropertyName = "PlannedCosts";
            property.IsBuiltInProperty = true;
            return property;
        }

        private TreeQueryProperty CreateActualCostsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            // The ACTUALCOSTS column is read as double. "ActualCosts" is the key CreateViewDatas
            // later looks up, so the two names must change together.
            TreeQueryColumnValueProperty property = new TreeQueryColumnValueProperty(attributeTable, typeof(double), viewAttribute.Name, displayName, "ACTUALCOSTS");
            property.BuiltInPropertyName = "ActualCosts";
            property.IsBuiltInProperty = true;
            return property;
        }

        private TreeQueryProperty CreateRegistrationDateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            // The column type is nullable DateTime, which matches the (DateTime?) cast in
            // CreateViewDatas, so a row without a registration date is read as null instead of
            // failing.
            TreeQueryColumnValueProperty property = new TreeQueryColumnValueProperty(attributeTable, typeof(DateTime?), viewAttribute.Name, displayName, "REGISTRATIONDATE");
            property.BuiltInPropertyName = "RegistrationDate";
            property.IsBuiltInProperty = true;
            return property;
        }

        public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
        {
            return GetQueryTable_ActivityCost(aliasName, getRevisionTable);
        }

        public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
        {
            return null;
        }

        public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
        {
            // A customization's display name wins when one is supplied. For example, with no
            // customization the "ActualCosts" attribute is shown as "ActualCosts".
            string displayName = customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;
            // Names are compared with string ==, which is ordinal and case-sensitive, so
            // "plannedcosts" would not match.
            if (viewAttribute.Name == "PlannedCosts")
            {
                return CreatePlannedCostsProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "ActualCosts")
            {
                return CreateActualCostsProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "RegistrationDate")
            {
                return CreateRegistrationDateProperty(attributeTable, viewAttribute, displayName);
            }
            // Any view attribute other than the three built-in names is rejected, so new columns
            // need their own branch here.
            throw new Exception("Invalid property name");
        }

        /// <summary>
        /// With no parent row, the top-level rows come from the base query. With a parent row, only
        /// the sub-query rows under queryKey that belong to that parent are used. If neither yields
        /// rows, an empty list is returned rather than null.
        /// </summary>
        public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
        {
            List<ViewData> viewDatas = new List<ViewData>();
            IEnumerable<Hashtable> resultRows;
            if (parentViewDataResultRow == null)
            {
                resultRows = GetBaseQueryResultRows(queryResult);
            }
            else
            {
                resultRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
            }
            if (resultRows == null)
            {
                return viewDatas;
            }
            foreach (Hashtable resultRow in resultRows)
            {
                EarnedValueActivityCostDataViewData viewData = new EarnedValueActivityCostDataViewData();
                // The query id comes from the customized view type when there is one, and from the
                // plain view type otherwise.
                object queryEntity = customizedViewType;
                if (customizedViewType == null)
                {
                    queryEntity = viewType;
                }
                viewData.QueryId = EntityService.GetEntityId(session, queryEntity);
                viewData.DataServiceKind = DataServiceKind.TreeQueryService;
                // The entity id is built from the source table's identifier fields together with
                // the query's context revision point, so it points at the row as of that revision.
                viewData.EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, resultRow, queryResult.TreeQuery.ContextRevisionPoint);
                // These are unboxing casts. The stored value must be a boxed double, and a null or
                // a boxed value of another numeric type would throw here.
                viewData.PlannedCosts = (double)resultRow[queryResult.BuiltInPropertyQueryResultAliases["PlannedCosts"]];
                viewData.ActualCosts = (double)resultRow[queryResult.BuiltInPropertyQueryResultAliases["ActualCosts"]];
                // The cast to a nullable DateTime accepts a null column value.
                viewData.RegistrationDate = (DateTime?)resultRow[queryResult.BuiltInPropertyQueryResultAliases["RegistrationDate"]];
                viewData.AdditionalValues = queryResult.GetAdditionalColumnValues(resultRow);
                // Child compositions are handled after the scalar values are set and before the
                // row is added to the result list.
                CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, resultRow);
                viewDatas.Add(viewData);
            }
            return viewDatas;
        }

        private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, EarnedValueActivityCostDataViewData viewData, Hashtable viewDataSqlResultRow)
        {
            // Only compositions whose child view type is a tree-query view type are visited;
            // others are skipped.
            foreach (ViewTypeComposition composition in viewType.ChildViewTypeCompositions)
            {
                if (TreeQueryViewType.IsTreeQueryViewType(composition.ChildViewType))
                {
                    GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, composition);
                    GetQueryKey(queryResult.TreeQuery, composition);
                }
            }
        }

        public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
        {
            // The base query, its sub-queries and the manual composition sub-queries all run on
            // this one sqlService. Its Result is then turned into view datas with no parent row,
            // so the returned list holds only top-level rows.
            TreeQuerySqlService sqlService = new TreeQuerySqlService(session, query);
            sqlService.ExecuteSqlBaseQuery(queryContext);
            sqlService.ExecuteSqlSubQueries();
            ExecuteSqlManualViewCompositionSubQueries(session, sqlService, query, queryContext, viewType, customizedViewType);
            return CreateViewDatas(session, viewType, customizedViewType, query.Key, sqlService.Result, null);
        }

        public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, EarnedValueActivityCostDataViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters)
        {
            // This only sets the flag; no child data is queried for cost rows.
            viewData.AreLazyChildrenLoaded = true;
        }

        public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
        {
            // Any view data that is not an EarnedValueActivityCostDataViewData is rejected with an
            // ArgumentException.
            EarnedValueActivityCostDataViewData costViewData = viewData as EarnedValueActivityCostDataViewData;
            if (costViewData == null)
            {
                throw new ArgumentException("view data must be of type EarnedValueActivityCostDataViewData", "viewData");
            }
            // With no request, depth 0 returns at once, leaving the flag and the child
            // compositions alone. Any other depth marks the lazy children as loaded.
            if (subTreeRequest == null)
            {
                if (depth == 0)
                {
                    return;
                }
                LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, costViewData, subTreeRequest, depth, filters);
            }
            else
            {
                // With a request, DontRefresh ends the call before anything is touched. Otherwise
                // the flag is set only when the request itself reports lazy children as loaded.
                if (subTreeRequest.DontRefresh)
                {
                    return;
                }
                if (subTreeRequest.AreLazyChildrenLoaded)
                {
                    LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, costViewData, subTreeRequest, depth, filters);
                }
            }
            foreach (ViewTypeComposition composition in viewType.ChildViewTypeCompositions)
            {
                ViewType childViewType = composition.ChildViewType;
                // For each tree-query child composition, the customized child view and the child's
                // tree-grid service are resolved.
                if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, composition);
                    GetTreeGridQueryService(session, composition.ChildViewType);
                }
            }
        }

        public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
        {
            // The link is made only when the parent query reads ACTIVITY and the parent view type
            // is EarnedValueActivityDataViewData. In every other case thisQuery is left unchanged.
            if (parentQuery.SourceTable.EntityName == "ACTIVITY" && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.EarnedValueActivityDataViewData")
            {
                // The parent's table, result alias and identifier field become the context
                // identifier, so each cost row can be matched to the parent row that has the same
                // activity id.
                thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
                thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;
                // A long-typed column named ACTIVITY on the cost table holds each cost row's
                // activity. It is hidden so it does not show as a grid column, and it serves as
                // the query's context property.
                TreeQueryColumnValueProperty contextProperty = new TreeQueryColumnValueProperty(thisQuery.SourceTable, typeof(long), "ACTIVITY");
                contextProperty.IsHidden = true;
                thisQuery.TreeQueryProperties.Add(contextProperty);
                thisQuery.ContextProperty = contextProperty;
            }
        }

        public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            // No composition under this view type is loaded lazily.
            return false;
        }

        public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
        {
            return null;
        }

        public TreeQueryTable GetQueryTable_ActivityCost(string tableAlias, bool getRevisionTable)
        {
            // Either way the entity name stays ACTIVITYCOST; only the physical table changes, to
            // ActivityCostRevision when a revision table is requested.
            TreeQueryTable table = new TreeQueryTable(getRevisionTable ? "ActivityCostRevision" : "ACTIVITYCOST", "ACTIVITYCOST", tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                // In the revision table, the row id (ActivityCostRevisionID) differs from the
                // entity id (ActivityCostID). Extra fields carry the revision point, the revision
                // kind and a stub marking a deleted revision.
                table.TableIdentifierField = "ActivityCostRevisionID";
                table.EntityIdentifierField = "ActivityCostID";
                table.RevisionPointIdentifierField = "ActivityCostRevisionPointID";
                table.RevisionKindField = "RevisionKind";
                table.DeletedRevisionStubField = "DeletedRevisionStub";
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ActivityCostRevision";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ActivityCostRevision";
                table.VersionField = "Version";
            }
            else
            {
                // In the plain table, ID is both the row id and the entity id.
                table.TableIdentifierField = "ID";
                table.EntityIdentifierField = table.TableIdentifierField;
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityCost";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityCost";
                table.VersionField = "Version";
            }
            return table;
        }

        public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            // No composition under this view type is treated as manual.
            return false;
        }

        public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            // Relationships under this view type are never treated as using a hierarchical id.
            return false;
        }
    }
}
