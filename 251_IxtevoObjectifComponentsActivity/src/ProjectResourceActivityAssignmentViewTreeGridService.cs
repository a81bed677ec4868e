/*
 * Builds the tree-grid view data for a project's resource and activity assignment view. The query
 * is rooted on the PROJECT table and its IElement base table, and runs against one context
 * element. QueryTreeGrid resolves the customized view type and builds the query and its context.
 * QueryViewData then runs the base query, the sub-queries and the manual composition hook, in that
 * order, before CreateViewDatas turns each base row into one
 * ProjectResourceActivityAssignmentViewData. The sub-query rows for the ResourceRequests,
 * ProjectGroups and ProjectUsers compositions go to the matching child services, which fill the
 * child collections. LoadSubTree later walks those collections recursively, bounded by a depth or
 * by a SubTreeRequest.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
	/// <summary>
	/// Tree-grid service whose source entity is Project; the stereotype hierarchy and the two units
	/// are set from the customized view type rather than read from result columns.
	/// </summary>
	public class ProjectResourceActivityAssignmentViewTreeGridService : TreeGridServiceBase
	{
		public override Type ViewDataType
		{
			get { return typeof(ProjectResourceActivityAssignmentViewData); }
		}

		/// <summary>
		/// Delegates to GetQueryTable_Project, so the live or revision variant is chosen by the
		/// flag alone.
		/// </summary>
		public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
		{
			return this.GetQueryTable_Project(aliasName, getRevisionTable);
		}

		/// <summary>
		/// These names match the entity type and table that GetQueryTable_Project sets for the
		/// non-revision table.
		/// </summary>
		public override string SourceEntityFullName
		{
			get { return "Ixtevo.Objectif.Components.EntityComponent.Entities.Project"; }
		}

		public override string SourceEntityTableName
		{
			get { return "PROJECT"; }
		}

		public override TreeQueryJoin CreateQueryJoinForViewTypePath
			(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
		{
			// This service adds no join for view type navigation paths.
			return null;
		}

		public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
		{
			// A customized attribute supplies the display name; without one the attribute's own
			// name is used as the label.
			string displayName = customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;

			if (viewAttribute.Name == "StereoTypeHierarchy")
			{
				return this.CreateStereoTypeHierarchyProperty(attributeTable, viewAttribute, displayName);
			}
			else if (viewAttribute.Name == "WorkloadUnit")
			{
				return this.CreateWorkloadUnitProperty(attributeTable, viewAttribute, displayName);
			}
			else if (viewAttribute.Name == "TimeUnit")
			{
				return this.CreateTimeUnitProperty(attributeTable, viewAttribute, displayName);
			}
			else
			{
				// Only the three built-in attribute names are supported, so any other attribute in
				// the view makes query building fail here.
				throw new Exception("Invalid property name");
			}
		}

		public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey,
			TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
		{
			List<ViewData> thisViewDatas = new List<ViewData>();

			IEnumerable<Hashtable> queryResultRows;
			// A top-level call has no parent row and reads the base query rows; a call from a
			// parent service reads only the sub-query rows that belong to that parent row.
			if (parentViewDataResultRow == null)
			{
				queryResultRows = this.GetBaseQueryResultRows(queryResult);
			}
			else
			{
				queryResultRows = this.GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
			}

			// A missing row set yields an empty list, never null.
			if (queryResultRows == null) return thisViewDatas;

			// Create view datas from query results
			foreach (Hashtable viewDataSqlResultRow in queryResultRows)
			{
				// QueryId is the id of the customized view type when present, otherwise of the
				// view type; Name stays empty without customization. Every row gets the same grid
				// columns, derived from the query, and EntityId is built from the row's identifier
				// fields at the query's context revision point.
				var viewData = new ProjectResourceActivityAssignmentViewData
				{
					QueryId = EntityService.GetEntityId(session, customizedViewType ?? (object)viewType),
					Name = customizedViewType != null ? customizedViewType.Name : string.Empty,
					GridColumns = new ViewDataCollection<GridColumnViewData>(this.GetTreeGridColumns(queryResult.TreeQuery)),
					DataServiceKind = DataServiceKind.TreeQueryService,
					EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, viewDataSqlResultRow, queryResult.TreeQuery.ContextRevisionPoint),
					AdditionalValues = queryResult.GetAdditionalColumnValues(viewDataSqlResultRow)
				};

				// Children are attached per row because the child services match sub-query rows
				// against this row.
				CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, viewDataSqlResultRow);

				thisViewDatas.Add(viewData);
			}

			// Second pass over the finished list: settings come from the grid columns, and without
			// customization the units default to ManHours and Day while StereoTypeHierarchy is
			// left unset.
			foreach (ProjectResourceActivityAssignmentViewData viewData in thisViewDatas)
			{
				viewData.Settings = this.GetSettings(session, customizedViewType, viewData.GridColumns.Items);
				if (customizedViewType != null)
				{
					viewData.StereoTypeHierarchy = IStereoTypeExtension.GetStereoTypeHierarchy(customizedViewType.StereoType, session);
				}
				viewData.WorkloadUnit = customizedViewType != null ? customizedViewType.WorkloadUnit : WorkloadUnit.ManHours;
				viewData.TimeUnit = customizedViewType != null ? customizedViewType.TimeUnit : TimeUnit.Day;
			}

			return thisViewDatas;
		}

		/// <summary>
		/// For each tree-query child composition, fetches the sub-query result by the composition's
		/// query key and lets the child's own service create its view data, passing the current row
		/// as the parent row so only that parent's child rows are used. Role names other than the
		/// three handled here are skipped, and a missing sub-query result leaves the collection
		/// untouched.
		/// </summary>
		private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType,
			TreeQuerySqlResult queryResult, ProjectResourceActivityAssignmentViewData viewData, Hashtable viewDataSqlResultRow)
		{
			foreach (ViewTypeComposition viewComposition in viewType.ChildViewTypeCompositions)
			{
				ViewType childViewType = viewComposition.ChildViewType;

				if (!TreeQueryViewType.IsTreeQueryViewType(childViewType))
					continue;

				CustomizedViewType childCustomizedViewType = this.GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewComposition);

				string childQueryKey = this.GetQueryKey(queryResult.TreeQuery, viewComposition);

				if (viewComposition.ChildRoleName == "ResourceRequests")
				{
					var childQueryResult = this.SubQueryResult(queryResult, childQueryKey);
					if (childQueryResult != null)
					{
						// The service returned for the child view type is cast through object to
						// the concrete type; a service of another type would raise
						// InvalidCastException.
						var qService = (ResourceAssignmentResourceRequestTreeViewTreeGridService)(object)this.GetTreeGridQueryService(session, viewComposition.ChildViewType);
						var cResult = qService.InternalCreateViewDatas(session, childViewType, 
								childCustomizedViewType, childQueryKey, 
								childQueryResult, viewDataSqlResultRow);

						// Cast converts each item to the child view data type and would throw on
						// an item of another type.
						viewData.ResourceRequests = new ViewDataCollection<ResourceAssignmentResourceRequestTreeViewData>(cResult.Cast<ResourceAssignmentResourceRequestTreeViewData>().ToList());
					}
				}
				else if (viewComposition.ChildRoleName == "ProjectGroups")
				{
					var childQueryResult = this.SubQueryResult(queryResult, childQueryKey);
					if (childQueryResult != null)
					{
						var qService = (ResourceAssignmentProjectGroupTreeViewTreeGridService)(object)this.GetTreeGridQueryService(session, viewComposition.ChildViewType);
						var cResult = qService.InternalCreateViewDatas(session, childViewType, 
								childCustomizedViewType, childQueryKey, 
								childQueryResult, viewDataSqlResultRow);

						viewData.ProjectGroups = new ViewDataCollection<ResourceAssignmentProjectGroupTreeViewData>(cResult.Cast<ResourceAssignmentProjectGroupTreeViewData>().ToList());
					}
				}
				else if (viewComposition.ChildRoleName == "ProjectUsers")
				{
					var childQueryResult = this.SubQueryResult(queryResult, childQueryKey);
					if (childQueryResult != null)
					{
						var qService = (ResourceAssignmentProjectUserTreeViewTreeGridService)(object)this.GetTreeGridQueryService(session, viewComposition.ChildViewType);
						var cResult = qService.InternalCreateViewDatas(session, childViewType, 
								childCustomizedViewType, childQueryKey, 
								childQueryResult, viewDataSqlResultRow);

						viewData.ProjectUsers = new ViewDataCollection<ResourceAssignmentProjectUserTreeViewData>(cResult.Cast<ResourceAssignmentProjectUserTreeViewData>().ToList());
					}
				}
			}
		}

		public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext,
			ViewType viewType, CustomizedViewType customizedViewType)
		{
			// The base query must run first, because the sub-queries and CreateViewDatas read its
			// result.
			var querySqlService = new TreeQuerySqlService(session, query);

			querySqlService.ExecuteSqlBaseQuery(queryContext);
			querySqlService.ExecuteSqlSubQueries();

			this.ExecuteSqlManualViewCompositionSubQueries(session, querySqlService, query, queryContext, viewType, customizedViewType);

			// A null parent row makes CreateViewDatas read the base rows.
			return this.CreateViewDatas(session, viewType, customizedViewType, query.Key, querySqlService.Result, null);
		}

		public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType,
			ViewType viewType, ProjectResourceActivityAssignmentViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters)
		{
			foreach (ViewTypeComposition viewComposition in viewType.ChildViewTypeCompositions)
			{
			}
			// Only this flag changes here; no child data is queried.
			viewData.AreLazyChildrenLoaded = true;
		}

		public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
		{
			var thisViewData = viewData as ProjectResourceActivityAssignmentViewData;
			// Any other view data type is rejected before the children are walked.
			if (thisViewData == null) throw new ArgumentException("view data must be of type ProjectResourceActivityAssignmentViewData", "viewData");

			// Load the actual view datasubrequest by id

			if (subTreeRequest == null)
			{
				// The view data hierachy is loaded on demand when InnerRows are expanded in the UI.
				// If no subrequest exists, then do not attempt to load deeper
				if (depth == 0) return;
			}
			else
			{
				// With a request, DontRefresh stops the walk at this node, and the depth is not
				// checked on this path.
				if (subTreeRequest.DontRefresh) return;
				if (subTreeRequest.AreLazyChildrenLoaded)
				{
					this.LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, thisViewData, subTreeRequest, depth, filters);
				}
			}

			// Without a request, recursion goes into every child with depth - 1 and stops once a
			// call sees depth 0. For example, depth 2 loads the children (depth 1) and the
			// grandchildren (depth 0), and the grandchildren return at once.
			foreach (ViewTypeComposition viewComposition in viewType.ChildViewTypeCompositions)
			{
				ViewType childViewType = viewComposition.ChildViewType;
				if (!TreeQueryViewType.IsTreeQueryViewType(childViewType))
					continue;

				CustomizedViewType childCustomizedViewType = this.GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewComposition);
				var qService = this.GetTreeGridQueryService(session, viewComposition.ChildViewType);
				IEnumerable<ViewData> childViewDatas = null;
				// Each role name matches only one of these checks, so at most one collection is
				// chosen per composition; a null collection leaves childViewDatas null and the
				// composition is skipped.
				if (viewComposition.ChildRoleName == "ResourceRequests" && thisViewData.ResourceRequests != null)
				{
					childViewDatas = thisViewData.ResourceRequests.Items;
				}
				if (viewComposition.ChildRoleName == "ProjectGroups" && thisViewData.ProjectGroups != null)
				{
					childViewDatas = thisViewData.ProjectGroups.Items;
				}
				if (viewComposition.ChildRoleName == "ProjectUsers" && thisViewData.ProjectUsers != null)
				{
					childViewDatas = thisViewData.ProjectUsers.Items;
				}
				if (viewComposition.ChildRoleName == "Project" && thisViewData.Project != null)
				{
					// The single Project child is wrapped in a one-item list so it is walked like
					// the collections.
					childViewDatas = new List<ViewData> { thisViewData.Project };
				}

				if (childViewDatas != null)
				{
					foreach (ViewData childViewData in childViewDatas)
					{
						if (subTreeRequest == null)
						{
							qService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, null, depth - 1, filters);
						}
						else
						{
							SubTreeRequest childSubTreeRequest;
							// With a request, a child is visited only when the request holds a
							// sub-request for its ViewDataId; the rest are left as they are.
							if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out childSubTreeRequest))
								qService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, childSubTreeRequest, depth - 1, filters);
						}
					}
				}
			}
		}

		/// <summary>
		/// No query context is set for compositions or extensions of this view type.
		/// </summary>
		public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
		{
		}

		public override void SetQueryContextForViewTypeExtension(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeExtension viewTypeExtension)
		{
		}

		/// <summary>
		/// Returning false for every composition reports none as lazy, manual or linked by
		/// hierarchical id.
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
			// The context entity must be a CustomizedViewType; a null context fails immediately.
			if (contextEntity == null)
				throw new ArgumentNullException("contextEntity");

			// ContextEntity is the CustomizedViewType
			var customizedViewType = contextEntity as CustomizedViewType;
			var viewType = customizedViewType.GetViewType(session);
			if (customizedViewType == null)
			{
				throw new ArgumentException("context entity must be of type CustomizedViewType", "contextEntity");
			}

			// Create the query.
			RevisionPoint revisionPoint = this.GetRevisionPoint(session, revisionPointId);
			var query = this.CreateQuery(session, viewType, customizedViewType, this.GetQueryKey(viewType), true, revisionPoint, 0, filter);

			// Create the query context
			// Context object is normally the context element; if it is missing, the Project of the package is used.
			var contextElement = customizedViewType.ContextElement
				?? customizedViewType.GetPackage(session).GetProject();
			if (contextElement == null)
			{
				// The message carries a resource key and the customized view name, separated by
				// pipes.
				throw new Exception(
					$"_MESSAGE_|TreeQueryComponent_Exceptions_CustomizedViewTypeHasNoContextElementSet|{customizedViewType.Name}");
			}
			// Exactly one identifier, the context element's id as a string, goes into the query
			// context.
			var elementIds = new List<string> { contextElement.Id.ToString() };
			var queryContext = new TreeQueryContext
			{
				ElementIdentifiers = elementIds,
				IgnoreWhereCondition = this.IgnoreWhereCondition
			};

			// Only the first view data is returned, or null when the query produced no rows.
			return this.QueryViewData(session, query, queryContext, viewType, customizedViewType).FirstOrDefault();
		}

		#region Query building and sql generation

		/// <summary>
		/// Builds the Project table description. The revision variant reads ProjectRevision, with
		/// its own row id, entity id and revision point fields, while the live variant uses ID as
		/// both the table id and the entity id. The IElement base table gets the alias with
		/// "_IElement" appended, so alias "p" gives "p_IElement", and it uses the same revision
		/// flag.
		/// </summary>
		public TreeQueryTable GetQueryTable_Project(string tableAlias, bool getRevisionTable)
		{
			var table = new TreeQueryTable(
				getRevisionTable ? "ProjectRevision" : "PROJECT", "PROJECT", tableAlias, getRevisionTable);
			if (getRevisionTable)
			{
				table.TableIdentifierField = "ProjectRevisionID";
				table.EntityIdentifierField = "ProjectID";
				table.RevisionPointIdentifierField = "ProjectRevisionPointID";
				table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectRevision";
				table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
			}
			else
			{
				table.TableIdentifierField = "ID";
				table.EntityIdentifierField = table.TableIdentifierField; // Entity and Table has the same Id here
				table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project";
				table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
			}

			table.BaseTable = this.GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);

			return table;
		}

		/// <summary>
		/// Builds the IElement base table. The revision variant also names the revision kind and
		/// deleted-stub fields; both variants share the version field, the hierarchical owner path
		/// and the stereotype field used for user-defined element properties.
		/// </summary>
		public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
		{
			var table = new TreeQueryTable(
				getRevisionTable ? "IElementRevision" : "IElement", "IElement", tableAlias, getRevisionTable);
			if (getRevisionTable)
			{
				table.TableIdentifierField = "IElementRevisionID";
				table.EntityIdentifierField = "IElementID";
				table.RevisionPointIdentifierField = "IElementRevisionPointID";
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
				table.VersionField = $"Version";
			}

			table.HierarchyIdPathField = "HierarchicalOwnerId";
			table.IsElementUserdefinedPropertiesOwner = true;
			table.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";

			return table;
		}

		#endregion

		#region Create Properties

		/// <summary>
		/// Each of these three factories makes a custom property typed as string, WorkloadUnit or
		/// TimeUnit and marks it built-in under the attribute's name; CreateViewDatas sets the
		/// matching values from the customized view type.
		/// </summary>
		private TreeQueryProperty CreateStereoTypeHierarchyProperty(
			TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			var property = new TreeQueryCustomProperty(
				attributeTable, typeof(string), viewAttribute.Name, displayName);
			property.BuiltInPropertyName = "StereoTypeHierarchy";
			property.IsBuiltInProperty = true;
			return property;
		}

		private TreeQueryProperty CreateWorkloadUnitProperty(
			TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			var property = new TreeQueryCustomProperty(
				attributeTable, typeof(WorkloadUnit), viewAttribute.Name, displayName);
			property.BuiltInPropertyName = "WorkloadUnit";
			property.IsBuiltInProperty = true;
			return property;
		}

		private TreeQueryProperty CreateTimeUnitProperty(
			TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			var property = new TreeQueryCustomProperty(
				attributeTable, typeof(TimeUnit), viewAttribute.Name, displayName);
			property.BuiltInPropertyName = "TimeUnit";
			property.IsBuiltInProperty = true;
			return property;
		}

        #endregion

		/// <summary>
		/// No manual composition sub-queries are run; this matches IsManualViewTypeComposition
		/// returning false.
		/// </summary>
		public override void ExecuteSqlManualViewCompositionSubQueries(RiaSession session, TreeQuerySqlService treeQuerySqlService, TreeQuery query,
			TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
		{
		}
    }
}
