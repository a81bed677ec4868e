/*
 * Builds tree-grid rows for project groups in a resource assignment view from SQL tree queries
 * over the PROJECTGROUP table and its IElement base table. QueryViewData runs the SQL queries,
 * then CreateViewDatas turns each result row into a view data and fills its activity-resource
 * children through the child tree-grid service. When the session context is a Project, it then
 * computes per-day resource workloads for all groups at once. LoadSubTree walks the children that
 * were already built, passing each child one less level of depth and the sub-request that matches
 * it. SetQueryContextForViewTypeComposition ties this query to a parent project query through a
 * hidden OwnerID column.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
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
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
    /// <summary>
    /// Only the Name and TimeStamp attributes are supported, and the only child role turned into
    /// children is ActivityResources.
    /// </summary>
    public class ResourceAssignmentProjectGroupTreeViewTreeGridService : TreeGridServiceBase
    {
        public override Type ViewDataType { get { return typeof(ResourceAssignmentProjectGroupTreeViewData); } }
        
        /// <summary>
        /// The returned table always has an IElement base table attached, which is where
        /// CreateNameProperty and CreateTimeStampProperty find their columns.
        /// </summary>
        public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
        {
            return GetQueryTable_ProjectGroup(aliasName, getRevisionTable);
        }
        
        public override string SourceEntityFullName { get {return "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroup";}}
        public override string SourceEntityTableName { get {return "PROJECTGROUP";}}
        
        /// <summary>
        /// Returning null means no extra joins are added for view type paths.
        /// </summary>
        public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
        {
            return null;
        }
        
        /// <summary>
        /// The display name comes from the customized attribute when one is given, otherwise from
        /// the attribute name. For example, Name customized as "Group" shows "Group", while an
        /// uncustomized TimeStamp shows "TimeStamp". Any attribute other than these two throws.
        /// </summary>
        public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
        {
            var displayName = customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;

            if (viewAttribute.Name == "Name")
            {
                return CreateNameProperty(attributeTable, viewAttribute, displayName);
            }
            
            if (viewAttribute.Name == "TimeStamp")
            {
                return CreateTimeStampProperty(attributeTable, viewAttribute, displayName);
            }
            throw new Exception("Invalid property name");
        }

        /// <summary>
        /// A null parent row means this is the root level, so all base query rows are used.
        /// Otherwise only the subquery rows under queryKey that belong to the parent row are used.
        /// If no rows are found, the result is an empty list rather than null.
        /// </summary>
        public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
        {
            var resultViewDatas = new List<ViewData>();

            IEnumerable<Hashtable> rowsForViewData;
            if (parentViewDataResultRow == null)
            {
                rowsForViewData = GetBaseQueryResultRows(queryResult);
            }
            else
            {
                rowsForViewData = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
            }
            if (rowsForViewData == null)
            {
                return resultViewDatas;
            }

            foreach (var resultRow in rowsForViewData)
            {
                // QueryId is taken from the customized view type when present, else from the view
                // type. EntityId is built from the row at the query's context revision point.
                var baseViewData = new ResourceAssignmentProjectGroupTreeViewData
                {
                    QueryId = EntityService.GetEntityId(session, customizedViewType ?? (object) viewType),
                    DataServiceKind = DataServiceKind.TreeQueryService,
                    EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, resultRow, queryResult.TreeQuery.ContextRevisionPoint),
                };

                // The aliases are looked up by built-in name, so the Name and TimeStamp properties
                // must have been registered as built-in. The TimeStamp cell must hold a DateTime
                // for the unboxing cast to succeed.
                baseViewData.Name = (string)resultRow[queryResult.BuiltInPropertyQueryResultAliases["Name"]];
                baseViewData.TimeStamp = (DateTime)resultRow[queryResult.BuiltInPropertyQueryResultAliases["TimeStamp"]];
                baseViewData.AdditionalValues = queryResult.GetAdditionalColumnValues(resultRow);

                // This must run before CalculateResourceWorkloads, which reads the
                // ActivityResources collection that this call fills in.
                CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, baseViewData, resultRow);

                // A new lazy collection is assigned so that LoadSubTree later finds
                // AdditionalChildRows non-null and forwards it to the view type extensions.
                baseViewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);

                resultViewDatas.Add(baseViewData);
            }

            // Runs once after the loop, so one workload calculation covers every group in this
            // result.
            CalculateResourceWorkloads(session, resultViewDatas.OfType<ResourceAssignmentProjectGroupTreeViewData>());

            return resultViewDatas;
        }

        /// <summary>
        /// Returns without changes unless the session context is a Project and there is at least
        /// one group with at least one resource. The date range is widened to cover both the
        /// resources and the project's root activities. For example, resources spanning day 5 to
        /// day 12 and root activities spanning day 2 to day 20 give a range of day 2 to day 20.
        /// </summary>
        private void CalculateResourceWorkloads(RiaSession session, IEnumerable<ResourceAssignmentProjectGroupTreeViewData> projectGroupViewDatas)
        {
            if (!(session.GetContext() is Project) ||  projectGroupViewDatas.Count() == 0) 
            {
                return;
            }

            var context = session.GetContext();
            var projectId = EntityService.GetEntityId(session, context);
            var project = EntityService.QueryEntity<Project>(session, projectId);
            var projectGroupIds = projectGroupViewDatas.Select(cur => cur.EntityId).ToList();

            // This is a deferred query, so Count, Min and Max below each enumerate it again.
            // Groups with a null ActivityResources contribute nothing.
            var resources = projectGroupViewDatas.Where(pu => pu.ActivityResources != null).SelectMany(pu => pu.ActivityResources.Items.Select(cur => cur));

            if (resources.Count() == 0)
            {
                return;
            }

            var resourceAssignmentStartDate = resources.Min(resource => resource.ActivityStartDate);
            var resourceAssignmentEndDate = resources.Max(resource => resource.ActivityEndDate);

            var rootActivityStartDatesMin = project.RootActivities.Min(act => act.StartDate);
            var rootActivityEndDatesMax = project.RootActivities.Max(act => act.EndDate);

            if (rootActivityStartDatesMin < resourceAssignmentStartDate)
            {
                resourceAssignmentStartDate = rootActivityStartDatesMin;
            }

            if (rootActivityEndDatesMax > resourceAssignmentEndDate)
            {
                resourceAssignmentEndDate = rootActivityEndDatesMax;
            }

            // Workloads are calculated per day over the widened range, for all collected group ids
            // in a single call.
            var workloads = new ProjectResourceCalculationService().CalculateProjectResourceWorkloads(session, projectId, projectGroupIds, resourceAssignmentStartDate, resourceAssignmentEndDate, TimeUnit.Day);

            SetResourceWorkloads(session, projectGroupViewDatas, workloads);
        }

        /// <summary>
        /// Groups with a null ActivityResources keep WorkloadsPerDay unset. Every other group gets
        /// values built from the shared workload result, filtered by its own entity id and
        /// resources.
        /// </summary>
        private void SetResourceWorkloads(RiaSession session, IEnumerable<ResourceAssignmentProjectGroupTreeViewData> resultViewDatas, ProjectResourcesWorkloadViewData workloads)
        {
            foreach (var entity in resultViewDatas)
            {                
                if (entity.ActivityResources == null)
                {
                    continue;
                }
                entity.WorkloadsPerDay = new ViewDataCollection<ActivityResourceWorkloadPerDayViewData>(
                    ActivityResourceWorkloadPerDayService.CreateWorkloadPerDayValues(
                        session, workloads, entity.EntityId, entity.ActivityResources.Items
                    )
                );
            }
        }

        /// <summary>
        /// Child view types that are not TreeQuery types are skipped, as are roles other than
        /// ActivityResources. If the subquery result is missing, ActivityResources stays null, and
        /// the workload steps then skip that group.
        /// </summary>
        private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, ResourceAssignmentProjectGroupTreeViewData viewData, Hashtable viewDataSqlResultRow)
        {
            foreach (var cvtc in viewType.ChildViewTypeCompositions)
            {
                var childViewType = cvtc.ChildViewType;
                
                if (!TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    // only TreeQuery view types can be handled
                    continue;
                }
                
                var customizedChildViewType =GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, cvtc);
                var subQueryKey = GetQueryKey(queryResult.TreeQuery, cvtc);
                
                if (cvtc.ChildRoleName == ResourceAssignmentProjectGroupTreeViewData.ViewModelPropertyNames.ActivityResources)
                {
                    var subQueryResult = SubQueryResult(queryResult, subQueryKey);

                    if (subQueryResult == null)
                    {
                        continue;
                    }

                    // The cast requires the service registered for this child view type to be the
                    // activity resource service; any other service type throws
                    // InvalidCastException.
                    var service = (ResourceAssignmentActivityResourceTreeViewTreeGridService)GetTreeGridQueryService(session, cvtc.ChildViewType);
                    // This group's SQL row is passed as the parent row, so the child service picks
                    // only the resource rows belonging to this group.
                    var childViewDatas = service.InternalCreateViewDatas(session, childViewType, customizedChildViewType, subQueryKey, subQueryResult, viewDataSqlResultRow);

                    viewData.ActivityResources = new ViewDataCollection<ResourceAssignmentActivityResourceTreeViewData>(childViewDatas.Cast<ResourceAssignmentActivityResourceTreeViewData>().ToList());
                    
                }
            }
        }

        /// <summary>
        /// Runs the base query, then the subqueries, then the manual composition subqueries (empty
        /// in this class). It then builds the views from the root with no parent row.
        /// </summary>
        public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
        {
            var queryService = new TreeQuerySqlService(session, query);
            queryService.ExecuteSqlBaseQuery(queryContext);
            queryService.ExecuteSqlSubQueries();
            ExecuteSqlManualViewCompositionSubQueries(session, queryService, query, queryContext, viewType, customizedViewType);
            
            return CreateViewDatas(session, viewType, customizedViewType, query.Key, queryService.Result, null);
        }

        /// <summary>
        /// Whatever the request, this replaces AdditionalChildRows with a new lazy collection and
        /// marks the lazy children as loaded.
        /// </summary>
        public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ResourceAssignmentProjectGroupTreeViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters)
        {
            foreach (var cvtc in viewType.ChildViewTypeCompositions)
            {
            }
            viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
            viewData.AreLazyChildrenLoaded = true;
        }

        /// <summary>
        /// Rejects any view data other than a project group view data. With no request, depth 0
        /// stops at once; otherwise the lazy collections are reloaded and the children are visited.
        /// With a request, DontRefresh stops; lazy collections are reloaded only when the request
        /// says so. Children always receive depth minus one, so depth 2 passes 1 to each activity
        /// resource child.
        /// </summary>
        public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
        {
            var projectGroupViewData = viewData as ResourceAssignmentProjectGroupTreeViewData;
            if (projectGroupViewData == null)
            {
                throw new ArgumentException("view data must be of type ResourceAssignmentProjectGroupTreeViewData", nameof(viewData));
            }

            if (subTreeRequest == null)
            {
                if (depth == 0)
                {
                    return;
                }
                else
                {
                    // just load all lazy child collections
                    LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, projectGroupViewData, subTreeRequest, depth, filters);
                }
            }
            else
            {
                if (subTreeRequest.DontRefresh)
                {
                    return;
                }

                if (subTreeRequest.AreLazyChildrenLoaded)
                {
                    LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, projectGroupViewData, subTreeRequest, depth, filters);
                }
            }

            foreach (var cvtc in viewType.ChildViewTypeCompositions)
            {
                var childViewType = cvtc.ChildViewType;

                if (!TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    continue;
                }

                var customizedChildViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, cvtc);
                var service = GetTreeGridQueryService(session, cvtc.ChildViewType);

                IEnumerable<ViewData> childViewDatas = null;

                // Only the ActivityResources role yields children here. Other roles leave
                // childViewDatas null and are passed over.
                if (cvtc.ChildRoleName == ResourceAssignmentProjectGroupTreeViewData.ViewModelPropertyNames.ActivityResources)
                {
                    if (projectGroupViewData.ActivityResources != null)
                    {
                        childViewDatas = projectGroupViewData.ActivityResources.Items;
                    }
                }

                if (childViewDatas != null)
                {
                    foreach (var childViewData in childViewDatas)
                    {
                        if (subTreeRequest == null)
                        {
                            service.LoadSubTree(session, customizedChildViewType, childViewType, childViewData, null, depth - 1, filters);
                        }
                        else
                        {
                            // only sub tree requests that match the child view data will be loaded
                            if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out SubTreeRequest childViewDataSubRequest))
                            {
                                // The child's sub-request is looked up by its ViewDataId. Children
                                // with no matching entry are not loaded at all.
                                service.LoadSubTree(session, customizedChildViewType, childViewType, childViewData, childViewDataSubRequest, depth - 1, filters);
                            }
                        }
                    }
                }
            }

            // The view type extensions receive the same request and the reduced depth as the
            // composed children.
            if (projectGroupViewData.AdditionalChildRows != null)
            {
                LoadSubTreeForViewTypeExtensions(session, customizedViewType, viewType, projectGroupViewData.AdditionalChildRows.Items, subTreeRequest, depth - 1, filters);
            }
        }


        /// <summary>
        /// This applies only when the parent query's source is PROJECT and the parent view type is
        /// the project resource activity assignment view. The parent's entity identifier table,
        /// alias and field become this query's context identifier. A hidden long OwnerID column on
        /// the IElement base table becomes this query's context property.
        /// </summary>
        public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
        {
            if (parentQuery.SourceTable.EntityName == "PROJECT" && viewTypeComposition.ParentViewType.FullyQualifiedName == $"Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectResourceActivityAssignmentViewData")
            {
                thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
                thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;

                var property = new TreeQueryColumnValueProperty(thisQuery.SourceTable.BaseTableByEntityName("IElement"), typeof(long), "OwnerID")
                {
                    IsHidden = true
                };
                thisQuery.TreeQueryProperties.Add(property);

                thisQuery.ContextProperty = property;
            }
        }
        
        public override void SetQueryContextForViewTypeExtension(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeExtension viewTypeExtension)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// All three checks return false, so compositions from this view are loaded eagerly, are
        /// not manual and are not based on hierarchical ids.
        /// </summary>
        public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }
        
        public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
        {
            return null;
        }

        /// <summary>
        /// The revision variant reads IElementRevision, with a separate row id, entity id, revision
        /// point, revision kind and deleted-stub field. The live variant uses IElementID as both
        /// the row id and the entity id. Both variants share the HierarchicalOwnerId path field and
        /// StereoTypeID for user-defined properties.
        /// </summary>
        public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
        {
            var result = new TreeQueryTable(getRevisionTable ? "IElementRevision" : "IElement", "IElement", tableAlias, getRevisionTable);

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
            result.HierarchyIdPathField = "HierarchicalOwnerId";

            result.IsElementUserdefinedPropertiesOwner = true;
            result.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";

            return result;
        }
        
        /// <summary>
        /// Reads the Name column from the IElement base table. It is flagged as built-in so that
        /// CreateViewDatas can find it by the built-in alias "Name".
        /// </summary>
        private TreeQueryProperty CreateNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(string), viewAttribute.Name, displayName, "Name")
            {
                BuiltInPropertyName = "Name",
                IsBuiltInProperty = true,
            };
        }
        
        /// <summary>
        /// Picks the revision or live ProjectGroup table and attaches an IElement base table of the
        /// same variant. The base table's alias gets a suffix, so "pg" becomes "pg_IElement".
        /// </summary>
        public TreeQueryTable GetQueryTable_ProjectGroup(string tableAlias, bool getRevisionTable)
        {
            var result = new TreeQueryTable(getRevisionTable ? "ProjectGroupRevision" : "PROJECTGROUP", "PROJECTGROUP", tableAlias, getRevisionTable);

            if (getRevisionTable)
            {
                result.TableIdentifierField = "ProjectGroupRevisionID";
                result.EntityIdentifierField = "ProjectGroupID";
                result.RevisionPointIdentifierField = "ProjectGroupRevisionPointID";
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectGroupRevision";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                result.TableIdentifierField = "ID";
                result.EntityIdentifierField = result.TableIdentifierField;
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroup";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }

            result.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);

            return result;
        }
        
        /// <summary>
        /// Left empty, which matches IsManualViewTypeComposition always returning false in this
        /// class.
        /// </summary>
        public override void ExecuteSqlManualViewCompositionSubQueries(RiaSession session, TreeQuerySqlService treeQuerySqlService, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
        {
        }

        /// <summary>
        /// Typed as DateTime to match the unboxing cast on TimeStamp in CreateViewDatas. Like Name,
        /// it is read from the IElement base table as a built-in property.
        /// </summary>
        private TreeQueryProperty CreateTimeStampProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(DateTime), viewAttribute.Name, displayName, "TimeStamp")
            {
                BuiltInPropertyName = "TimeStamp",
                IsBuiltInProperty = true,
            };
        }
    }
}
