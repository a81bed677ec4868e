/*
 * Builds tree-grid view data for resource requests: it defines the query tables, joins and columns
 * the tree query engine uses, then turns the SQL result rows into
 * ResourceAssignmentResourceRequestTreeViewData objects. QueryViewData drives one load: it runs
 * the base query and its sub-queries, and CreateViewDatas then maps each base row to a view data.
 * For each row, the ActivityResources child rows are built by delegating to the activity-resource
 * service with that row. After all rows exist, per-day workloads are computed in one batch when
 * the session context is a project. LoadSubTree later walks the same ActivityResources collections
 * to load deeper levels, passing a depth reduced by one at each step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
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

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
    public class ResourceAssignmentResourceRequestTreeViewTreeGridService : TreeGridServiceBase
    {
        /// <summary>
        /// Tells the tree-grid framework which concrete view data type this service produces;
        /// CreateViewDatas and LoadSubTree both work with this same type.
        /// </summary>
        public override Type ViewDataType
        {
            get
            {
                return typeof(ResourceAssignmentResourceRequestTreeViewData);
            }
        }

        /// <summary>
        /// Delegates to GetQueryTable_ResourceRequest, so the source table always carries an
        /// IElement base table that the Name and TimeStamp properties read from.
        /// </summary>
        public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
        {
            return GetQueryTable_ResourceRequest(aliasName, getRevisionTable);
        }

        public override string SourceEntityFullName
        {
            get
            {
                return "Ixtevo.Objectif.Components.EntityComponent.Entities.ResourceRequest";
            }
        }

        /// <summary>
        /// Matches the entity name tested in CreateQueryJoinForViewTypePath and given to every
        /// table built by GetQueryTable_ResourceRequest, whether or not it is a revision table.
        /// </summary>
        public override string SourceEntityTableName
        {
            get
            {
                return "RESOURCEREQUEST";
            }
        }

        /// <summary>
        /// Supplies the only built-in join this service knows, from a resource request to its
        /// resource pool; any other navigation path yields null.
        /// </summary>
        public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath,
            CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
        {
            // All three conditions must hold: the parent table's entity name, the navigation
            // property name and the target entity type. A pool reached by any other route gets no
            // join from here.
            if ((parentTable.EntityName == "RESOURCEREQUEST") && (viewTypePath.NavigationProperty == "ResourcePool")
                                                       && (viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.ResourcePool"))
            {
                // The pool table gets a fresh alias from the tree query and follows the parent's
                // revision flag, so a revision query joins revision tables on both sides. The join
                // column is "ResourcePoolID" on a revision parent and "ID" otherwise.
                return
                    new TreeQueryJoin(viewTypeNavigationPath, parentTable, null, "RESOURCEPOOL",
                                      GetQueryTable_ResourcePool(treeQuery.CreateTableAlias("ResourcePool"), parentTable.IsRevisionTable),
                                      null, parentTable.IsRevisionTable ? "ResourcePoolID" : "ID") { IsBuiltIn = true };
            }
            return null;
        }

        public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
        {
            // A customized attribute's display name takes precedence; without one, the attribute's
            // own name doubles as the caption.
            var displayName = (customizedViewAttribute != null) ? customizedViewAttribute.DisplayName : viewAttribute.Name;

            // Dispatch is by exact, case-sensitive attribute name, so "ResourcePool Id" must keep
            // its space to match.
            if (viewAttribute.Name == "Name")
            {
                return CreateNameProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "ResourcePool Id")
            {
                return CreateResourcePoolIdProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "TimeStamp")
            {
                return CreateTimeStampProperty(attributeTable, viewAttribute, displayName);
            }

            // Any attribute name other than the three handled above stops query construction with
            // an exception.
            throw new Exception("Invalid property name");
        }

        /// <summary>
        /// A null parentViewDataResultRow means a top-level call reading the base query rows. A
        /// non-null row means the call reads only the sub-query rows belonging to that parent row
        /// under queryKey.
        /// </summary>
        public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey,
                                                       TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
        {
            var result = new List<ViewData>();
            IEnumerable<Hashtable> resultRows;
            if (parentViewDataResultRow == null)
            {
                resultRows = GetBaseQueryResultRows(queryResult);
            }
            else
            {
                resultRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
            }
            // No matching rows gives an empty list instead of null, and skips the workload
            // calculation below.
            if (resultRows == null)
            {
                return result;
            }

            foreach (Hashtable resultRow in resultRows)
            {
                // QueryId identifies the customized view type when there is one and the plain view
                // type otherwise. EntityId is built from the row at the query's context revision
                // point.
                var resourceAssignmentResourceRequestTreeViewData = new ResourceAssignmentResourceRequestTreeViewData
                                                                        {
                                                                            QueryId = EntityService.GetEntityId(session, customizedViewType ?? (object)viewType),
                                                                            DataServiceKind = DataServiceKind.TreeQueryService,
                                                                            EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, resultRow, queryResult.TreeQuery.ContextRevisionPoint)
                                                                        };

                // The builtin alias map turns the logical property name into the column alias
                // chosen when the query was built; CreateNameProperty registers "Name" under that
                // builtin name.
                resourceAssignmentResourceRequestTreeViewData.Name = (string)(resultRow[queryResult.BuiltInPropertyQueryResultAliases["Name"]]);

                // ResourcePoolId is read through the result's entity-id helper with the
                // RESOURCEPOOL entity name, not through a plain cast like Name and TimeStamp.
                resourceAssignmentResourceRequestTreeViewData.ResourcePoolId = queryResult.GetResultEntityId(resultRow, "ResourcePoolId", "RESOURCEPOOL");

                // This is an unboxing cast, so a row without a TimeStamp value throws instead of
                // producing a default date.
                resourceAssignmentResourceRequestTreeViewData.TimeStamp = (DateTime)(resultRow[queryResult.BuiltInPropertyQueryResultAliases["TimeStamp"]]);
                resourceAssignmentResourceRequestTreeViewData.AdditionalValues = queryResult.GetAdditionalColumnValues(resultRow);
                // This fills ActivityResources from the child sub-query; it must run before
                // CalculateResourceWorkloads, which reads those collections.
                CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, resourceAssignmentResourceRequestTreeViewData, resultRow);
                // Extensions start each load with a new LazyViewDataCollection constructed with 0;
                // LoadSubTree hands its items to the view type extensions.
                resourceAssignmentResourceRequestTreeViewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);

                result.Add(resourceAssignmentResourceRequestTreeViewData);
            }

            // Workloads are computed once for the whole batch, after every row is built, so the
            // calculation service is called a single time per CreateViewDatas call.
            CalculateResourceWorkloads(session, result.OfType<ResourceAssignmentResourceRequestTreeViewData>());
            
            return result;
        }

        /// <summary>
        /// Does nothing unless the session context is a Project and at least one request row
        /// exists; otherwise no row gets WorkloadsPerDay.
        /// </summary>
        private void CalculateResourceWorkloads(RiaSession session, IEnumerable<ResourceAssignmentResourceRequestTreeViewData> resourceRequestViewDatas)
        {
            if (!(session.GetContext() is Project) || resourceRequestViewDatas.Count() == 0)
                return;

            var projectId = EntityService.GetEntityId(session, session.GetContext());
            // Every request id is sent to the calculation, including requests with no activity
            // resources, though only rows with ActivityResources receive values afterwards.
            var resourceRequestIds = resourceRequestViewDatas.Select(cur => cur.EntityId).ToList();
            // This sequence is lazy and is enumerated again by Count, Min and Max; each pass walks
            // every request's ActivityResources afresh. Rows whose ActivityResources was not
            // filled by CreateChildViewDatasForViewCompositions are skipped.
            IEnumerable<ResourceAssignmentActivityResourceTreeViewData> activityResources =
                resourceRequestViewDatas.Where(ru => ru.ActivityResources != null).SelectMany(ru => ru.ActivityResources.Items.Select(items => items));

            // Returning here when no activity resources exist means Min and Max below never run on
            // an empty sequence.
            if (activityResources.Count() == 0)
            {
                return;
            }
            // The calculation window covers every activity of every request. For example,
            // activities spanning days 5–9 and 7–12 give a window from day 5 to day 12.
            var minWorkloadDate = activityResources.Min(resource => resource.ActivityStartDate);
            var maxWorkloadDate = activityResources.Max(resource => resource.ActivityEndDate);
            // A single project-wide calculation in day units serves all requests;
            // SetResourceWorkloads then splits it per request.
            ProjectResourcesWorkloadViewData workloads =
                new ProjectResourceCalculationService().CalculateProjectResourceWorkloads(session, projectId, resourceRequestIds, minWorkloadDate,
                                                                                          maxWorkloadDate, TimeUnit.Day);
            SetResourceWorkloads(session, resourceRequestViewDatas, workloads);
        }

        /// <summary>
        /// Gives each request row its own per-day workload values, cut from the shared calculation
        /// by the row's EntityId and its activity resources.
        /// </summary>
        private void SetResourceWorkloads(RiaSession session, IEnumerable<ResourceAssignmentResourceRequestTreeViewData> resultViewDatas
            , ProjectResourcesWorkloadViewData workloads)
        {
            foreach (ResourceAssignmentResourceRequestTreeViewData resourceData in resultViewDatas)
            {
                // Rows without an ActivityResources collection are skipped and keep whatever
                // WorkloadsPerDay they had.
                if (resourceData.ActivityResources == null)
                {
                    continue;
                }
                resourceData.WorkloadsPerDay = new ViewDataCollection<ActivityResourceWorkloadPerDayViewData>
                    (ActivityResourceWorkloadPerDayService.CreateWorkloadPerDayValues(session, workloads,
                                                                              resourceData.EntityId, resourceData.ActivityResources.Items));
            }
        }

        /// <summary>
        /// Fills viewData.ActivityResources for one parent row. It reuses the already executed
        /// sub-query result instead of running a new query.
        /// </summary>
        private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult,
                                                             ResourceAssignmentResourceRequestTreeViewData viewData, Hashtable viewDataSqlResultRow)
        {
            foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                var registeredChildView = viewTypeComposition.ChildViewType;
                {
                    // Compositions whose child view type is not a tree-query view type are ignored
                    // here.
                    if (TreeQueryViewType.IsTreeQueryViewType(registeredChildView))
                    {
                        var customizedChildType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                        var registeredChildQueryKey = GetQueryKey(queryResult.TreeQuery, viewTypeComposition);

                        // Only the "ActivityResources" role is materialized; other tree-query
                        // compositions produce no child data on this view data.
                        if (viewTypeComposition.ChildRoleName == "ActivityResources")
                        {
                            var childSqlResult = SubQueryResult(queryResult, registeredChildQueryKey);
                            // A missing sub-query result for this key leaves ActivityResources
                            // null, and later steps test for that null.
                            if (childSqlResult != null)
                            {
                                // The cast assumes the registered child service is
                                // ResourceAssignmentActivityResourceTreeViewTreeGridService; any
                                // other service type makes it throw InvalidCastException. Passing
                                // the parent row lets the child select only the rows that belong
                                // to this request.
                                var queryService = GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);
                                var childViewDatas = ((ResourceAssignmentActivityResourceTreeViewTreeGridService)queryService).InternalCreateViewDatas(session, registeredChildView, customizedChildType, registeredChildQueryKey, childSqlResult, viewDataSqlResultRow);
                                // Cast throws if any child view data is of another type. A second
                                // composition with the same role would replace this collection.
                                viewData.ActivityResources = new ViewDataCollection<ResourceAssignmentActivityResourceTreeViewData>(childViewDatas.Cast<ResourceAssignmentActivityResourceTreeViewData>().ToList());
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The order matters: the base query must run first, its sub-queries second, and
        /// CreateViewDatas last, because CreateViewDatas reads both the base rows and the sub-query
        /// results from treeQuerySqlService.Result.
        /// </summary>
        public override IEnumerable<RiaFramework.RiaViewData.ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
        {
            var treeQuerySqlService = new TreeQuerySqlService(session, query);
            treeQuerySqlService.ExecuteSqlBaseQuery(queryContext);
            treeQuerySqlService.ExecuteSqlSubQueries();
            ExecuteSqlManualViewCompositionSubQueries(session, treeQuerySqlService, query, queryContext, viewType, customizedViewType);
            // Passing null as the parent row makes CreateViewDatas read the base query rows.
            return CreateViewDatas(session, viewType, customizedViewType, query.Key, treeQuerySqlService.Result, null);
        }

        public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType,
                                                               ResourceAssignmentResourceRequestTreeViewData viewData, SubTreeRequest subTreeRequest,
                                                               int queryDepth, IEnumerable<Filter> filters)
        {
            foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
            {

            }

            // clear collections to avoid duplicate colection items
            viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);

            // Marks the row so later requests can report that its lazy children are loaded.
            viewData.AreLazyChildrenLoaded = true;
        }

        /// <summary>
        /// Loads deeper tree levels below an already built request row, descending through its
        /// ActivityResources children with the depth reduced by one per level.
        /// </summary>
        public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest,
            int depth, IEnumerable<Filter> filters)
        {
            var currentViewData = viewData as ResourceAssignmentResourceRequestTreeViewData;
            // Any view data of another type is rejected before anything is loaded.
            if (currentViewData == null)
            {
                throw new ArgumentException("view data must be of type ResourceAssignmentResourceRequestTreeViewData", "viewData");
            }

            // begin load lazy collections
            if (subTreeRequest == null)
            {
                // Without a sub-tree request, a depth of zero means the caller wants nothing below
                // this row; nothing runs, not even the extension rows.
                if (depth == 0)
                {
                    return;// don't load subtree for non sub tree request
                }
                LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, currentViewData, subTreeRequest, depth, filters);
            }
            else
            {
                // DontRefresh ends the call before lazy collections, children or extensions are
                // touched.
                if (subTreeRequest.DontRefresh)
                {
                    return;// don't refresh this subtree
                }
                if (subTreeRequest.AreLazyChildrenLoaded)
                {
                    LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, currentViewData, subTreeRequest, depth, filters);
                }
            }
            // end load lazy collections

            foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                // Only tree-query child view types are handled. The child service is fetched for
                // each one, even when the row has no children to pass to it.
                var childViewType = viewTypeComposition.ChildViewType;
                if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    var customizedChildViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                    var treeGridQueryService = GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);

                    IEnumerable<ViewData> childViewDatas = null;
                    // Only the ActivityResources role has children to descend into, and only when
                    // CreateViewDatas filled that collection.
                    if (viewTypeComposition.ChildRoleName == "ActivityResources" && (currentViewData.ActivityResources != null))
                    {
                        childViewDatas = currentViewData.ActivityResources.Items;
                    }

                    if (childViewDatas != null)
                    {
                        foreach (var childViewData in childViewDatas)
                        {
                            // Without a request, every child is visited with depth minus one. For
                            // example, depth 2 reaches the children at 1 and their children at 0,
                            // where the recursion stops.
                            if (subTreeRequest == null)
                            {
                                treeGridQueryService.LoadSubTree(session, customizedChildViewType, childViewType, childViewData, null, depth - 1, filters);
                            }
                            else
                            {
                                SubTreeRequest childSubTreeRequest;
                                // With a request, only children that have their own sub-request
                                // under their ViewDataId are visited; the rest are left as they
                                // are.
                                if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out childSubTreeRequest))
                                {
                                    treeGridQueryService.LoadSubTree(session, customizedChildViewType, childViewType, childViewData, childSubTreeRequest, depth - 1, filters);
                                }
                            }
                        }
                    }
                }
            }
            // Extensions
            if (currentViewData.AdditionalChildRows != null)
            {
                // Extension rows receive the parent's request unchanged and the same reduced depth
                // as the ActivityResources children.
                LoadSubTreeForViewTypeExtensions(session, customizedViewType, viewType, currentViewData.AdditionalChildRows.Items, subTreeRequest, depth - 1, filters);
            }
        }

        /// <summary>
        /// Links this query to a parent project query, but only for the project resource activity
        /// assignment view type; other parents leave the query context untouched.
        /// </summary>
        public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
        {
            if ((parentQuery.SourceTable.EntityName == "PROJECT") && (viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectResourceActivityAssignmentViewData"))
            {
                // The child query records the parent's source table and its entity identifier
                // alias and field, taken from the parent query.
                thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
                thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;

                // A hidden long column OwnerID from the IElement base table becomes this query's
                // context property; being hidden, it is added to the query without showing as a
                // visible column.
                var contextProperty = new TreeQueryColumnValueProperty(thisQuery.SourceTable.BaseTableByEntityName("IElement"), typeof(long), "OwnerID");
                contextProperty.IsHidden = true;
                thisQuery.TreeQueryProperties.Add(contextProperty);
                thisQuery.ContextProperty = contextProperty;
            }
        }

        /// <summary>
        /// Returning false means no composition below this view type is treated as lazy.
        /// </summary>
        public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        /// <summary>
        /// No composition is treated as manual, consistent with the empty
        /// ExecuteSqlManualViewCompositionSubQueries below.
        /// </summary>
        public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        /// <summary>
        /// Returning false means no composition here is marked as using a hierarchical id for its
        /// relationship.
        /// </summary>
        public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType,
                                                                     ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
        {
            return null;
        }
        /// <summary>
        /// The physical table name follows the revision flag, while the entity name stays
        /// RESOURCEREQUEST, which is the name CreateQueryJoinForViewTypePath tests.
        /// </summary>
        public TreeQueryTable GetQueryTable_ResourceRequest(string tableAlias, bool getRevisionTable)
        {
            var result = new TreeQueryTable((getRevisionTable ? "ResourceRequestRevision" : "RESOURCEREQUEST"), "RESOURCEREQUEST", tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                // Revision rows have their own row id, the entity id they belong to and a revision
                // point column; the live table uses one ID column for both identities.
                result.TableIdentifierField = "ResourceRequestRevisionID";
                result.EntityIdentifierField = "ResourceRequestID";
                result.RevisionPointIdentifierField = "ResourceRequestRevisionPointID";
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ResourceRequestRevision";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                result.TableIdentifierField = "ID";
                result.EntityIdentifierField = result.TableIdentifierField;
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.ResourceRequest";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }
            // The IElement base table is aliased from this table's alias, so an alias "RR1" gives
            // "RR1_IElement" and each request table gets its own base alias.
            result.BaseTable = GetQueryTable_IElement(string.Concat(tableAlias, "_IElement"), getRevisionTable);
            return result;
        }

        /// <summary>
        /// Name is read from the IElement base table, found by entity name, not from the request
        /// table itself; the builtin name "Name" is the key CreateViewDatas looks up.
        /// </summary>
        private TreeQueryProperty CreateNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var contextProperty = new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(string), viewAttribute.Name, displayName, "Name");
            contextProperty.BuiltInPropertyName = "Name";
            contextProperty.IsBuiltInProperty = true;
            return contextProperty;
        }

        private TreeQueryProperty CreateResourcePoolIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            // The column is taken from the attribute table itself, "ResourcePoolID" on a revision
            // table and "ID" otherwise, like the join column chosen in
            // CreateQueryJoinForViewTypePath.
            var queryProperty = new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName,
                                                                               attributeTable.IsRevisionTable ? "ResourcePoolID" : "ID");
            queryProperty.BuiltInPropertyName = "ResourcePoolId";
            queryProperty.IsBuiltInProperty = true;
            // Marked not selectable, so the column is still read for CreateViewDatas but is
            // flagged as not selectable for the grid.
            queryProperty.IsSelectable = false;
            return queryProperty;
        }

        /// <summary>
        /// Builds the pool table with the same layout as the request table: revision or live
        /// identifiers, plus an IElement base table aliased with the "_IElement" suffix.
        /// </summary>
        public TreeQueryTable GetQueryTable_ResourcePool(string tableAlias, bool getRevisionTable)
        {
            var result = new TreeQueryTable((getRevisionTable ? "ResourcePoolRevision" : "RESOURCEPOOL"), "RESOURCEPOOL", tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                result.TableIdentifierField = "ResourcePoolRevisionID";
                result.EntityIdentifierField = "ResourcePoolID";
                result.RevisionPointIdentifierField = "ResourcePoolRevisionPointID";
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ResourcePoolRevision";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                result.TableIdentifierField = "ID";
                result.EntityIdentifierField = result.TableIdentifierField;
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.ResourcePool";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }
            result.BaseTable = GetQueryTable_IElement(string.Concat(tableAlias, "_IElement"), getRevisionTable);
            return result;
        }

        /// <summary>
        /// The shared base table for both requests and pools. Revision tables also expose
        /// RevisionKind and DeletedRevisionStub fields; both variants use the Version column.
        /// </summary>
        public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
        {
            var result = new TreeQueryTable((getRevisionTable ? "IElementRevision" : "IElement"), "IElement", tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                result.TableIdentifierField = "IElementRevisionID";
                result.EntityIdentifierField = "IElementID";
                result.RevisionPointIdentifierField = "IElementRevisionPointID";
                result.RevisionKindField = "RevisionKind";
                result.DeletedRevisionStubField = "DeletedRevisionStub";
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
                result.VersionField = "Version";
            }
            else
            {
                result.TableIdentifierField = "IElementID";
                result.EntityIdentifierField = result.TableIdentifierField;
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
                result.VersionField = "Version";
            }
            // Both variants record the hierarchical owner path and mark the table as owner of
            // user-defined element properties, keyed by StereoTypeID.
            result.HierarchyIdPathField = "HierarchicalOwnerId";
            result.IsElementUserdefinedPropertiesOwner = true;
            result.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";
            return result;
        }

        public override void ExecuteSqlManualViewCompositionSubQueries(RiaSession session, TreeQuerySqlService treeQuerySqlService, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
        {
            // no manual view compositions
        }

        /// <summary>
        /// TimeStamp mirrors the Name property, reading a DateTime column from the IElement base
        /// table; CreateViewDatas unboxes it by the builtin name "TimeStamp".
        /// </summary>
        private TreeQueryProperty CreateTimeStampProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var contextProperty = new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(DateTime), viewAttribute.Name, displayName, "TimeStamp");
            contextProperty.BuiltInPropertyName = "TimeStamp";
            contextProperty.IsBuiltInProperty = true;
            return contextProperty;
        }
    }
}
