/*
 * Serves resource requests to a tree grid as workload rows, each holding a work time and an
 * optional date range, with activity resource rows nested below each one. QueryViewData runs the
 * SQL for a tree query and turns each result row into a ResourceRequestWorkloadCalculationViewData
 * through CreateViewDatas. CreateViewDatas attaches ActivityResources children by handing the
 * matching sub-query result to ResourceActivityCalculationViewTreeGridService. LoadSubTree later
 * walks those children again, down to a given depth or following a sub-tree request. The query
 * tables describe RESOURCEREQUEST with IElement as its base table, and CreateProperty accepts only
 * the three attributes that CreateViewDatas reads back.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
    public class ResourceRequestWorkloadCalculationViewTreeGridService : TreeQueryComponent.TreeQueryServices.TreeGridServiceBase
    {
        /// <summary>
        /// Maps the WorkTime attribute onto the WORKTIME column as a long. It is marked built-in
        /// under the name "WorkTime", and CreateViewDatas uses that same key in
        /// BuiltInPropertyQueryResultAliases to find the column in each result row.
        /// </summary>
        private TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryProperty CreateWorkTimeProperty(TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable attributeTable, EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
        {
            var attribute =
                    new TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryColumnValueProperty(
                        attributeTable,
                        typeof(long),
                        viewAttribute.Name,
                        displayName,
                        "WORKTIME")
                    {
                        BuiltInPropertyName = "WorkTime",
                        IsBuiltInProperty = true,
                    };
            return attribute;
        }

        /// <summary>
        /// The view data type matches the object CreateViewDatas builds, so callers and LoadSubTree
        /// can expect ResourceRequestWorkloadCalculationViewData.
        /// </summary>
        public override System.Type ViewDataType { get { return typeof(ActivityViewDatas.ResourceRequestWorkloadCalculationViewData); } }

        /// <summary>
        /// Delegates to GetQueryTable_ResourceRequest, so the source table always comes with the
        /// IElement base table attached.
        /// </summary>
        public override TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
        {
            return GetQueryTable_ResourceRequest(aliasName, getRevisionTable);
        }

        /// <summary>
        /// These names agree with the non-revision table and entity type ids set in
        /// GetQueryTable_ResourceRequest.
        /// </summary>
        public override string SourceEntityFullName { get { return "Ixtevo.Objectif.Components.EntityComponent.Entities.ResourceRequest"; } }
        public override string SourceEntityTableName { get { return "RESOURCEREQUEST"; } }

        public override TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryJoin CreateQueryJoinForViewTypePath(
            TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQuery treeQuery,
            TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable parentTable,
            EntityComponent.Entities.ViewTypePath viewTypePath,
            EntityComponent.Entities.CustomizedViewTypePath customizedViewTypePath,
            string viewTypeNavigationPath)
        {
            // No join is built for any view type path; every call returns null.
            return null;
        } 

        public override TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryProperty CreateProperty(TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable attributeTable, EntityComponent.Entities.ViewAttribute viewAttribute, EntityComponent.Entities.CustomizedViewAttribute customizedViewAttribute)
        {
            // A customization's display name wins when one exists; otherwise the raw attribute
            // name is shown, e.g. "DateFrom".
            string displayName = ((customizedViewAttribute != null) ? customizedViewAttribute.DisplayName : viewAttribute.Name);

            // Dispatch is by exact, case-sensitive attribute name, so "worktime" would fall
            // through to the exception.
            if (viewAttribute.Name == "WorkTime")
            {
                return CreateWorkTimeProperty(attributeTable, viewAttribute, displayName);
            }

            if (viewAttribute.Name == "DateFrom")
            {
                return CreateDateFromProperty(attributeTable, viewAttribute, displayName);
            }

            if (viewAttribute.Name == "DateTo")
            {
                return CreateDateToProperty(attributeTable, viewAttribute, displayName);
            }

            // Any attribute other than WorkTime, DateFrom or DateTo is rejected, because
            // CreateViewDatas has no slot to read it into.
            throw new System.Exception("Invalid property name");
        }

        public override List<ViewData> CreateViewDatas(
            RiaSession session,
            EntityComponent.Entities.ViewType viewType,
            EntityComponent.Entities.CustomizedViewType customizedViewType,
            string queryKey,
            TreeQueryComponent.TreeQueryServices.SqlService.SqlResults.TreeQuerySqlResult queryResult,
            System.Collections.Hashtable parentViewDataResultRow)
        {
            // The list is returned as is when there are no rows, so callers get an empty list
            // rather than null.
            var viewDatas = new List<ViewData>();

            // Get results for top query or sub query
            System.Collections.Generic.IEnumerable<System.Collections.Hashtable> dataRows;
            // A null parent row means top-level rows from the base query. Otherwise only the
            // sub-query rows belonging to that parent are taken, which is how this method is
            // reused for nested results.
            if (parentViewDataResultRow == null)
            {
                dataRows = GetBaseQueryResultRows(queryResult);
            }
            else
            {
                dataRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
            }

            // A missing row set (for example, no sub-query result for this key) yields the empty
            // list.
            if (dataRows == null)
            {
                return viewDatas;
            }

            foreach (var dataRow in dataRows)
            {
                // QueryId refers to the customized view type when there is one, and to the plain
                // view type otherwise, through the null-coalescing operator.
                var viewData = new ActivityViewDatas.ResourceRequestWorkloadCalculationViewData
                {
                    QueryId = EntityService.GetEntityId(session, (object)customizedViewType ?? viewType),
                    DataServiceKind = DataServiceKind.TreeQueryService,
                    EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, dataRow, queryResult.TreeQuery.ContextRevisionPoint),

                    WorkTime = ((long)dataRow[queryResult.BuiltInPropertyQueryResultAliases["WorkTime"]]),
                    DateFrom = ((System.Nullable<System.DateTime>)dataRow[queryResult.BuiltInPropertyQueryResultAliases["DateFrom"]]),
                    DateTo = ((System.Nullable<System.DateTime>)dataRow[queryResult.BuiltInPropertyQueryResultAliases["DateTo"]]),
                    AdditionalValues = queryResult.GetAdditionalColumnValues(dataRow)
                };
                // The current SQL row is passed along so the child service can pick out only the
                // sub-query rows that belong to this resource request.
                CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, dataRow);
                // AdditionalChildRows is set to a new LazyViewDataCollection built with 0L, the
                // same value LoadViewDataForLazyChildCollections assigns, so LoadSubTree finds it
                // non-null.
                viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0L);
                viewDatas.Add(viewData);
            }
            return viewDatas;
        }

        /// <summary>
        /// Fills viewData.ActivityResources from the already executed sub-query results.
        /// Compositions whose child is not a tree query view type, or whose role is not
        /// "ActivityResources", add nothing.
        /// </summary>
        private void CreateChildViewDatasForViewCompositions(
            RiaSession session,
            EntityComponent.Entities.ViewType viewType,
            EntityComponent.Entities.CustomizedViewType customizedViewType,
            TreeQueryComponent.TreeQueryServices.SqlService.SqlResults.TreeQuerySqlResult queryResult,
            ActivityViewDatas.ResourceRequestWorkloadCalculationViewData viewData,
            System.Collections.Hashtable viewDataSqlResultRow)
        {
            foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                var childViewType = viewTypeComposition.ChildViewType;
                if (!TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    continue;
                }

                // Resolves the child's customization from the parent's, so a customized parent
                // view carries its customized child into the child service.
                var childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                var queryKey = GetQueryKey(queryResult.TreeQuery, viewTypeComposition);
                if (viewTypeComposition.ChildRoleName == "ActivityResources")
                {
                    // When no sub-query result exists for this key, ActivityResources is left as
                    // it was.
                    var subQueryResult = SubQueryResult(queryResult, queryKey);
                    if (subQueryResult != null)
                    {
                        // The service registered for the child view type must be a
                        // ResourceActivityCalculationViewTreeGridService, or the cast throws. The
                        // parent row limits the children to this resource request.
                        var subViewData = ((ResourceActivityCalculationViewTreeGridService)(object)GetTreeGridQueryService(session, viewTypeComposition.ChildViewType)).InternalCreateViewDatas(session, childViewType, childCustomizedViewType, queryKey, subQueryResult, viewDataSqlResultRow);
                        // Cast requires every child view data to be a
                        // ResourceActivityCalculationViewData, and ToList materializes them at
                        // once into the typed collection.
                        viewData.ActivityResources = new ViewDataCollection<ActivityViewDatas.ResourceActivityCalculationViewData>(subViewData.Cast<ActivityViewDatas.ResourceActivityCalculationViewData>().ToList());

                    }
                }
            }
        }

        public override System.Collections.Generic.IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQuery query, TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryContext queryContext, EntityComponent.Entities.ViewType viewType, EntityComponent.Entities.CustomizedViewType customizedViewType)
        {
            // A new SQL service is created for each call, so results are not shared between
            // queries.
            var sqlService = new TreeQueryComponent.TreeQueryServices.SqlService.TreeQuerySqlService(session, query);

            // Order matters: the base query must run first, because the sub-queries and the manual
            // composition sub-queries are built from its result, and CreateViewDatas reads all of
            // them from sqlService.Result.
            sqlService.ExecuteSqlBaseQuery(queryContext);

            sqlService.ExecuteSqlSubQueries();

            ExecuteSqlManualViewCompositionSubQueries(session, sqlService, query, queryContext, viewType, customizedViewType);

            // Passing null as the parent row makes CreateViewDatas take the base query rows,
            // yielding one top-level view data per resource request.
            var viewDatas = CreateViewDatas(session, viewType, customizedViewType, query.Key, sqlService.Result, null);
            return viewDatas;
        }

        /// <summary>
        /// Resets AdditionalChildRows to a new LazyViewDataCollection built with 0L and marks the
        /// lazy children as loaded; none of the compositions or request arguments change the
        /// outcome.
        /// </summary>
        public void LoadViewDataForLazyChildCollections(
            RiaSession session,
            EntityComponent.Entities.CustomizedViewType customizedViewType,
            EntityComponent.Entities.ViewType viewType,
            ActivityViewDatas.ResourceRequestWorkloadCalculationViewData viewData,
            RiaFramework.RiaServiceInterface.SubTreeRequest subTreeRequest,
            int queryDepth,
            IEnumerable<RiaFramework.RiaFilter.Filter> filters)
        {
            foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
            }

            viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0L);
            viewData.AreLazyChildrenLoaded = true;
        }

        public override void LoadSubTree(
            RiaSession session,
            EntityComponent.Entities.CustomizedViewType customizedViewType,
            EntityComponent.Entities.ViewType viewType,
            ViewData viewData,
            RiaFramework.RiaServiceInterface.SubTreeRequest subTreeRequest,
            int depth,
            IEnumerable<RiaFramework.RiaFilter.Filter> filters)
        {
            // Only this service's own view data type is accepted; anything else, including null,
            // throws ArgumentException.
            var thisViewData = viewData as ActivityViewDatas.ResourceRequestWorkloadCalculationViewData;
            if (thisViewData == null)
            {
                throw new System.ArgumentException("view data must be of type ResourceRequestWorkloadCalculationViewData", "viewData");
            }
            // A null request means load everything down to the given depth; at depth 0 the method
            // returns before touching any children.
            if (subTreeRequest == null)
            {
                if (depth == 0)
                {
                    return;
                }
                LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, thisViewData, subTreeRequest, depth, filters);
            }
            else
            {
                // DontRefresh stops the whole sub-tree here, including the recursion into children
                // and extensions.
                if (subTreeRequest.DontRefresh)
                {
                    return;
                }
                // The lazy children are reset only when the request asks for them; otherwise the
                // existing AdditionalChildRows are kept.
                if (subTreeRequest.AreLazyChildrenLoaded)
                {
                    LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, thisViewData, subTreeRequest, depth, filters);
                }
            }

            // Recurses into the child rows already built by CreateViewDatas; no new query is run
            // for them here.
            foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                var childViewType = viewTypeComposition.ChildViewType;

                if (!TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    continue;
                }

                var childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                var childTreeQueryService = GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);
                System.Collections.Generic.IEnumerable<ViewData> childViewDatas = null;
                // ActivityResources is the only role with children here; a null collection, e.g.
                // when no sub-query result was found, skips the composition.
                if (viewTypeComposition.ChildRoleName == "ActivityResources" && (thisViewData.ActivityResources != null))
                {
                    childViewDatas = thisViewData.ActivityResources.Items;
                }

                if (childViewDatas != null)
                {
                    foreach (var childViewData in childViewDatas)
                    {
                        // Request all child rows
                        if (subTreeRequest == null)
                        {
                            // Each level passes depth - 1, so a call with depth 2 loads these
                            // children with depth 1.
                            childTreeQueryService.LoadSubTree(
                                session,
                                childCustomizedViewType,
                                childViewType,
                                childViewData,
                                null,
                                depth - 1,
                                filters);
                        }
                        // Request specific child rows
                        else
                        {
                            RiaFramework.RiaServiceInterface.SubTreeRequest childSubTreeRequest;
                            // With a specific request, only the children whose ViewDataId appears
                            // in it are descended into, each with its own sub-request.
                            if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out childSubTreeRequest))
                            {
                                childTreeQueryService.LoadSubTree(
                                    session,
                                    childCustomizedViewType,
                                    childViewType,
                                    childViewData,
                                    childSubTreeRequest,
                                    depth - 1,
                                    filters);
                            }
                        }
                    }
                }
            }

            // Handle child collection view type extensions.
            if (thisViewData.AdditionalChildRows != null)
            {
                // View type extensions are loaded one level down as well, with the same request
                // and filters.
                LoadSubTreeForViewTypeExtensions(session, customizedViewType, viewType, thisViewData.AdditionalChildRows.Items, subTreeRequest, depth - 1, filters);
            }
        }

        /// <summary>
        /// Compositions need no context from the parent query, so the child query keeps its own.
        /// </summary>
        public override void SetQueryContextForViewTypeComposition(
            TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQuery parentQuery,
            TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQuery thisQuery,
            EntityComponent.Entities.ViewTypeComposition viewTypeComposition)
        {
            // Do nothing
        }

        public override void SetQueryContextForViewTypeExtension(
            TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQuery parentQuery,
            TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQuery thisQuery,
            EntityComponent.Entities.ViewTypeExtension viewTypeExtension)
        {
            // View type extensions are rejected when setting query context, with
            // NotSupportedException.
            throw new System.NotSupportedException();
        }

        public override bool IsLazyLoadViewTypeComposition(TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQuery parentQuery, EntityComponent.Entities.ViewType parentViewType, EntityComponent.Entities.ViewTypeComposition viewTypeComposition)
        {
            // No composition is lazy, so its children are built at query time by
            // CreateChildViewDatasForViewCompositions.
            return false;
        }

        public override bool IsManualViewTypeComposition(TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQuery parentQuery, EntityComponent.Entities.ViewType parentViewType, EntityComponent.Entities.ViewTypeComposition viewTypeComposition)
        {
            // No composition is treated as manual here.
            return false;
        }


        public override bool IsEntityRelationshipUsingHierarchicalId(TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQuery parentQuery, EntityComponent.Entities.ViewType parentViewType, EntityComponent.Entities.ViewTypeComposition viewTypeComposition)
        {
            // Parent and child are not related through the hierarchical id for any composition.
            return false;
        }

        public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
        {
            // No tree grid is returned for a context entity; every call yields null.
            return null;
        }

        /// <summary>
        /// Maps DateFrom onto the DATEFROM column as a nullable DateTime, so an open start date
        /// comes back as null. The built-in name is the key that CreateViewDatas looks up.
        /// </summary>
        private TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryProperty CreateDateFromProperty(TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable attributeTable, EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
        {
            var attribute =
                    new TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryColumnValueProperty(
                        attributeTable,
                        typeof(System.Nullable<System.DateTime>),
                        viewAttribute.Name,
                        displayName,
                        "DATEFROM")
                    {
                        BuiltInPropertyName = "DateFrom",
                        IsBuiltInProperty = true,
                    };
            return attribute;
        }

        /// <summary>
        /// Builds table metadata either for the revision table ResourceRequestRevision or for the
        /// current RESOURCEREQUEST table. Both use the logical name RESOURCEREQUEST, and only the
        /// revision variant has a revision point field.
        /// </summary>
        public TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable GetQueryTable_ResourceRequest(string tableAlias, bool getRevisionTable)
        {
            var table = new TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable(
                getRevisionTable ? "ResourceRequestRevision" : "RESOURCEREQUEST",
                "RESOURCEREQUEST",
                tableAlias,
                getRevisionTable);

            if (getRevisionTable)
            {
                // Revision rows carry their own id, the id of the entity they belong to and the
                // revision point, so the entity id differs from the table key.
                table.TableIdentifierField = "ResourceRequestRevisionID";
                table.EntityIdentifierField = "ResourceRequestID";
                table.RevisionPointIdentifierField = "ResourceRequestRevisionPointID";

                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ResourceRequestRevision";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                // In the current table the row id is the entity id, so both fields use the ID
                // column.
                table.TableIdentifierField = "ID";
                table.EntityIdentifierField = table.TableIdentifierField;

                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.ResourceRequest";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }

            // The base table's alias is derived from this one, e.g. alias "rr" gives
            // "rr_IElement", and it uses the same revision choice so both sides match.
            table.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);


            return table;
        }

        /// <summary>
        /// Maps DateTo onto the DATETO column as a nullable DateTime; like DateFrom, it is built-in
        /// so CreateViewDatas can read it by the key "DateTo".
        /// </summary>
        private TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryProperty CreateDateToProperty(TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable attributeTable, EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
        {
            var attribute =
                    new TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryColumnValueProperty(
                        attributeTable,
                        typeof(System.Nullable<System.DateTime>),
                        viewAttribute.Name,
                        displayName,
                        "DATETO")
                    {
                        BuiltInPropertyName = "DateTo",
                        IsBuiltInProperty = true,
                    };
            return attribute;
        }

        /// <summary>
        /// Describes the IElement base table in its revision or current form; only the revision
        /// form sets a revision point, a revision kind and a deleted-stub field.
        /// </summary>
        public TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
        {
            var table = new TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable(
                getRevisionTable ? "IElementRevision" : "IElement",
                "IElement",
                tableAlias,
                getRevisionTable);

            if (getRevisionTable)
            {
                table.TableIdentifierField = "IElementRevisionID";
                table.EntityIdentifierField = "IElementID";
                table.RevisionPointIdentifierField = "IElementRevisionPointID";
                // Revision kind and deleted stub are set only for revision rows, since only those
                // record how each revision came about.
                table.RevisionKindField = "RevisionKind";
                table.DeletedRevisionStubField = "DeletedRevisionStub";

                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";

                table.VersionField = "Version";
            }
            else
            {
                table.TableIdentifierField = "IElementID";
                table.EntityIdentifierField = table.TableIdentifierField;

                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";

                // Both branches use the Version column as the version field.
                table.VersionField = "Version";
            }

            // Set for both variants: the hierarchy path comes from HierarchicalOwnerId, and the
            // element owns user-defined properties identified by StereoTypeID.
            table.HierarchyIdPathField = "HierarchicalOwnerId";
            table.IsElementUserdefinedPropertiesOwner = true;
            table.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField =
                "StereoTypeID";

            return table;
        }
    }
}
