// SYSTEM
using System.Collections.Generic;
using System.Linq;
// RIA
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
// Objectif.Core
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
// Activity
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
	/// <summary>
	/// Turns project rows from a tree query into ProjectResourceWorkloadCalculationViewData objects
	/// and fills each one's root activities, resource requests, project groups and project users
	/// from sub-query results. Each child collection is built by handing the work to the tree grid
	/// service of the child view type. QueryViewData runs the SQL base query, then its sub-queries,
	/// then the manual composition sub-queries, and only then calls CreateViewDatas, so every
	/// result is ready before rows are read. LoadSubTree walks the same four collections and the
	/// extension rows, calling the child services with depth reduced by one. GetQueryTable_Project
	/// and GetQueryTable_IElement describe the source tables, picking either the revision tables or
	/// the live tables.
	/// </summary>
	public class ProjectResourceWorkloadCalculationViewTreeGridService : TreeQueryComponent.TreeQueryServices.TreeGridServiceBase
    {
        public override System.Type ViewDataType
        {
            get
            {
                return typeof(ProjectResourceWorkloadCalculationViewData);
            }
        }

        /// <summary>
        /// Delegates to GetQueryTable_Project, so the PROJECT table and its IElement base table are
        /// described in one place; getRevisionTable picks the revision variants.
        /// </summary>
        public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
        {
            return this.GetQueryTable_Project(aliasName, getRevisionTable);
        }

        public override string SourceEntityFullName
        {
            get
            {
                return "Ixtevo.Objectif.Components.EntityComponent.Entities.Project";
            }
        }

        public override string SourceEntityTableName
        {
            get
            {
                return "PROJECT";
            }
        }

        public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, Objectif.Components.EntityComponent.Entities.ViewTypePath viewTypePath, Objectif.Components.EntityComponent.Entities.CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
        {
            return null;
        }

        public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, Objectif.Components.EntityComponent.Entities.CustomizedViewAttribute customizedViewAttribute)
        {
            string propertyName = customizedViewAttribute == null ? viewAttribute.Name : customizedViewAttribute.DisplayName;
            throw new System.Exception("Invalid property name");
        }

        public override List<ViewData> CreateViewDatas(RiaSession session, Objectif.Components.EntityComponent.Entities.ViewType viewType, Objectif.Components.EntityComponent.Entities.CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult, System.Collections.Hashtable parentViewDataResultRow)
        {
            // An empty list, never null, comes back when there are no rows.
            List<ViewData> viewDatas = new List<ViewData>();

            IEnumerable<System.Collections.Hashtable> queryResultRows;

            // A null parent row marks the top-level call from QueryViewData, which reads the base
            // query rows. Otherwise only the sub-query rows under queryKey that belong to
            // parentViewDataResultRow are taken.
            if (parentViewDataResultRow == null)
            {
                queryResultRows = this.GetBaseQueryResultRows(queryResult);
            }
            else
            {
                queryResultRows = this.GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
            }

            // Null rows give the empty list rather than an exception in the loop.
            if (queryResultRows == null)
            {
                return viewDatas;
            }

            foreach (System.Collections.Hashtable queryResultRow in queryResultRows)
            {
                var viewData = new ProjectResourceWorkloadCalculationViewData();
			    // QueryId is the entity id of the customized view type when one is given, and of
			    // the plain view type otherwise.
			    viewData.QueryId = EntityService.GetEntityId(session, customizedViewType == null ? viewType : customizedViewType);
			    viewData.DataServiceKind = RiaFramework.RiaViewData.DataServiceKind.TreeQueryService;
			    // The source table builds the entity id from the row, using the query's context
			    // revision point so that revision rows resolve to their entity.
			    viewData.EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, queryResultRow, queryResult.TreeQuery.ContextRevisionPoint);
			    viewData.AdditionalValues = queryResult.GetAdditionalColumnValues(queryResultRow);

			    // Children are built from this same row, because each child service uses it to
			    // pick only the sub-query rows of this project.
			    this.CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, queryResultRow);

			    // Extension rows start as an empty lazy collection whose count is 0.
			    viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0L);
			    
			    viewDatas.Add(viewData);
            }

            return viewDatas;
        }

        /// <summary>
        /// Handles every composition whose child is a tree-query view type and compares its
        /// ChildRoleName against four role names; any other role is ignored. Each branch looks up
        /// the sub-query result for the composition's query key. When there is no result, the
        /// collection keeps its unset value, and LoadSubTree checks for that later. The child
        /// service is cast to the concrete service type for that role, so a view type handled by a
        /// different service would raise InvalidCastException.
        /// </summary>
        private void CreateChildViewDatasForViewCompositions(RiaSession session, Objectif.Components.EntityComponent.Entities.ViewType viewType, Objectif.Components.EntityComponent.Entities.CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, ProjectResourceWorkloadCalculationViewData viewData, System.Collections.Hashtable viewDataSqlResultRow)
        {
            foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                var childViewType = viewTypeComposition.ChildViewType;

                if (TreeQueryComponent.TreeQueryServices.Constants.TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
					// Resolves the child's customization from the parent's customized view type,
					// if there is one, so that the children follow it.
					var customizedChildViewType = this.GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);

                    // The query key names this composition's sub-query inside the tree query. It
                    // is used both to fetch the sub-result here and by the child service to select
                    // rows.
                    var queryKey = this.GetQueryKey(queryResult.TreeQuery, viewTypeComposition);

                    if (viewTypeComposition.ChildRoleName == "RootActivities")
                    {
                        var subQueryResult = this.SubQueryResult(queryResult, queryKey);
                        if (subQueryResult != null)
                        {
                            // Passing viewDataSqlResultRow as the parent row makes the child
                            // service return only the activities of this project.
                            var subViews = ((ActivityWorkloadCalculationViewTreeGridService)this.GetTreeGridQueryService(session, viewTypeComposition.ChildViewType)).InternalCreateViewDatas(session, childViewType, customizedChildViewType, queryKey, subQueryResult, viewDataSqlResultRow);
                            // Cast throws InvalidCastException if the child service returns an
                            // item of another view data type.
                            viewData.RootActivities = new ViewDataCollection<ActivityWorkloadCalculationViewData>((subViews).Cast<ActivityWorkloadCalculationViewData>().ToList());
                        }
                    }

                    if (viewTypeComposition.ChildRoleName == "ResourceRequests")
                    {
                        var subQueryResult = this.SubQueryResult(queryResult, queryKey);
                        if (subQueryResult != null)
                        {
                            var subViews = ((ResourceRequestCalculationViewTreeGridService)this.GetTreeGridQueryService(session, viewTypeComposition.ChildViewType)).InternalCreateViewDatas(session, childViewType, customizedChildViewType, queryKey, subQueryResult, viewDataSqlResultRow);
                            viewData.ResourceRequests = new ViewDataCollection<ResourceRequestCalculationViewData>((subViews).Cast<ResourceRequestCalculationViewData>().ToList());
                        }
                    }

                    if (viewTypeComposition.ChildRoleName == "ProjectGroups")
                    {
                        var subQueryResult = this.SubQueryResult(queryResult, queryKey);
                        if (subQueryResult != null)
                        {
                            var subViews = ((ProjectGroupCalculationViewTreeGridService)this.GetTreeGridQueryService(session, viewTypeComposition.ChildViewType)).InternalCreateViewDatas(session, childViewType, customizedChildViewType, queryKey, subQueryResult, viewDataSqlResultRow);
                            viewData.ProjectGroups = new ViewDataCollection<ProjectGroupCalculationViewData>((subViews).Cast<ProjectGroupCalculationViewData>().ToList());
                        }
                    }

                    if (viewTypeComposition.ChildRoleName == "ProjectUsers")
                    {
                        var subQueryResult = this.SubQueryResult(queryResult, queryKey);
                        if (subQueryResult != null)
                        {
                            var subViews = ((ProjectUserCalculationViewTreeGridService)this.GetTreeGridQueryService(session, viewTypeComposition.ChildViewType)).InternalCreateViewDatas(session, childViewType, customizedChildViewType, queryKey, subQueryResult, viewDataSqlResultRow);
                            viewData.ProjectUsers = new ViewDataCollection<ProjectUserCalculationViewData>((subViews).Cast<ProjectUserCalculationViewData>().ToList());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the SQL service for this query and fills its Result. The order of the three
        /// execute calls is kept so that base rows and all sub-query rows are present before view
        /// data creation reads them.
        /// </summary>
        public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryContext queryContext, Objectif.Components.EntityComponent.Entities.ViewType viewType, Objectif.Components.EntityComponent.Entities.CustomizedViewType customizedViewType)
        {
            var queryService = new TreeQueryComponent.TreeQueryServices.SqlService.TreeQuerySqlService(session, query);
            queryService.ExecuteSqlBaseQuery(queryContext);
            queryService.ExecuteSqlSubQueries();

            this.ExecuteSqlManualViewCompositionSubQueries(session, queryService, query, queryContext, viewType, customizedViewType);

            // A null parent row makes CreateViewDatas read the base rows, giving one view data per
            // project.
            return this.CreateViewDatas(session, viewType, customizedViewType, query.Key, queryService.Result, null);
        }

        /// <summary>
        /// The composition loop takes no action for any composition. The children were already
        /// filled in CreateViewDatas, because IsLazyLoadViewTypeComposition answers false. So only
        /// the extension rows are reset to an empty lazy collection, and the loaded flag is set.
        /// </summary>
        public void LoadViewDataForLazyChildCollections(RiaSession session, Objectif.Components.EntityComponent.Entities.CustomizedViewType customizedViewType, Objectif.Components.EntityComponent.Entities.ViewType viewType, ProjectResourceWorkloadCalculationViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters)
        {
            foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                // do nothing
            }

            viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0L);

            viewData.AreLazyChildrenLoaded = true;
        }

        /// <summary>
        /// Refreshes the subtree below one project view data and recurses into its child
        /// collections and extension rows with depth minus one. For example, called with depth 2
        /// and no request, each activity, request, group and user is passed depth 1, and so are the
        /// extension rows.
        /// </summary>
        public override void LoadSubTree(RiaSession session, Objectif.Components.EntityComponent.Entities.CustomizedViewType customizedViewType, Objectif.Components.EntityComponent.Entities.ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
        {
            var typedViewData = viewData as ProjectResourceWorkloadCalculationViewData;

            // Only this view data type is accepted; any other type, or null, throws an
            // ArgumentException naming viewData.
            if (typedViewData == null)
            {
                throw new System.ArgumentException("view data must be of type ProjectResourceWorkloadCalculationViewData", "viewData");
            }

            // Without a request, depth 0 ends the walk right here, before lazy data, children or
            // extensions are touched. Any other depth reloads the lazy data first.
            if (subTreeRequest == null)
            {
                if (depth == 0)
                {
                    return;
                }

                this.LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, typedViewData, subTreeRequest, depth, filters);
            }
            else
            {
                // DontRefresh skips the whole subtree, child collections and extensions included.
                if (subTreeRequest.DontRefresh)
                {
                    return;
                }

                // With a request, lazy data is reloaded only when the request says lazy children
                // were loaded; the children are walked either way.
                if (subTreeRequest.AreLazyChildrenLoaded)
                {
                    this.LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, typedViewData, subTreeRequest, depth, filters);
                }
            }
    
            foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                var childViewType = viewTypeComposition.ChildViewType;

                if (Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants.TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
					var customizedChildViewType = this.GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);

					var subService = this.GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);

					// At most one role name matches, so this ends up as that role's items, or null
					// when its collection was never filled, in which case the composition is
					// skipped.
					IEnumerable<ViewData> relatedViewDatas = null;

					if (viewTypeComposition.ChildRoleName == "RootActivities" && typedViewData.RootActivities != null)
						relatedViewDatas = typedViewData.RootActivities.Items;

					if (viewTypeComposition.ChildRoleName == "ResourceRequests" && typedViewData.ResourceRequests != null)
						relatedViewDatas = typedViewData.ResourceRequests.Items;

					if (viewTypeComposition.ChildRoleName == "ProjectGroups" && typedViewData.ProjectGroups != null)
						relatedViewDatas = typedViewData.ProjectGroups.Items;

					if (viewTypeComposition.ChildRoleName == "ProjectUsers" && typedViewData.ProjectUsers != null)
						relatedViewDatas = typedViewData.ProjectUsers.Items;

					if (relatedViewDatas != null)
					{
						foreach (ViewData item in relatedViewDatas)
						{
							// Without a request every child is visited. With one, only children
							// whose ViewDataId has a sub-request are refreshed, and the others are
							// left as they are.
							if (subTreeRequest == null)
							{
								subService.LoadSubTree(session, customizedChildViewType, childViewType, item, null, depth - 1, filters);
							}
							else
							{
								SubTreeRequest subTreeSubRequest;
								if (subTreeRequest.TryGetSubTreeSubRequest(item.ViewDataId, out subTreeSubRequest))
								{
									subService.LoadSubTree(session, customizedChildViewType, childViewType, item, subTreeSubRequest, depth - 1, filters);
								}
							}
						}
					}
                }
            }

            // Extension rows get the same request and the same depth minus one as the
            // compositions.
            if (typedViewData.AdditionalChildRows != null)
            {
                this.LoadSubTreeForViewTypeExtensions(session, customizedViewType, viewType, typedViewData.AdditionalChildRows.Items, subTreeRequest, depth - 1, filters);
            }
        }

        public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, Objectif.Components.EntityComponent.Entities.ViewTypeComposition viewTypeComposition)
        {
            // do nothing
        }

        public override void SetQueryContextForViewTypeExtension(TreeQuery parentQuery, TreeQuery thisQuery, Objectif.Components.EntityComponent.Entities.ViewTypeExtension viewTypeExtension)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// No composition is reported as lazy, and the next method reports none as manual either.
        /// This matches CreateViewDatas, which fills all four child collections at once from the
        /// sub-query results.
        /// </summary>
        public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, Objectif.Components.EntityComponent.Entities.ViewType parentViewType, Objectif.Components.EntityComponent.Entities.ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        public override bool IsManualViewTypeComposition(TreeQuery parentQuery, Objectif.Components.EntityComponent.Entities.ViewType parentViewType, Objectif.Components.EntityComponent.Entities.ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, Objectif.Components.EntityComponent.Entities.ViewType parentViewType, Objectif.Components.EntityComponent.Entities.ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        public override Ixtevo.RiaFramework.RiaViewData.ViewData QueryTreeGrid(Ixtevo.RiaFramework.RiaServices.RiaSession session, object contextEntity, long revisionPointId, Ixtevo.RiaFramework.RiaViewData.ViewData contextViewData, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
        {
            return null;
        }

        /// <summary>
        /// Describes the PROJECT table. The revision variant reads ProjectRevision with its own row
        /// id, entity id and revision point fields, while the live variant uses ID. The IElement
        /// base table gets the alias plus "_IElement", so alias "p" gives "p_IElement".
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
                // In the live table each row is the entity itself, so the entity id field is the
                // same as the table id field.
                queryTable.EntityIdentifierField = queryTable.TableIdentifierField;
                queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project";
                queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }

            // parent tables
            queryTable.BaseTable = this.GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);

            return queryTable;
        }

        /// <summary>
        /// Describes the IElement base table. Only the revision variant adds the revision kind and
        /// deleted-stub fields. Both variants share the Version field and the HierarchicalOwnerId
        /// hierarchy path, and both mark the table as the owner of user-defined properties keyed by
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
                // Revision kind and deleted-stub fields exist only on the revision variant, where
                // rows stand for revisions rather than live entities.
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
	}
}
