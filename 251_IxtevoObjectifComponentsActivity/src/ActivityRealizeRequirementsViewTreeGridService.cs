/*
 * Builds tree grid view data whose root rows come from the PROJECT table or its revision table,
 * which is joined to an IElement base table. QueryTreeGrid resolves the context project from a
 * customized view type, builds the query and calls QueryViewData. QueryViewData runs the base SQL
 * query and its sub queries, then hands the combined result to CreateViewDatas. CreateViewDatas
 * turns each result row into an ActivityRealizeRequirementsViewData and fills its RootActivities
 * collection through the activity tree grid service. LoadSubTree later walks those children again,
 * passing a depth that falls by one per level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
	public class ActivityRealizeRequirementsViewTreeGridService : TreeGridServiceBase
	{
		public override Type ViewDataType
		{
			get
			{
				return typeof(ActivityRealizeRequirementsViewData );
			}
		}

		/// <summary>
		/// Every source table request goes through the project table description, so live and
		/// revision queries share one definition.
		/// </summary>
		public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
		{
			return GetQueryTable_Project(aliasName, getRevisionTable);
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

#region Operations on query definition

		/// <summary>
		/// Adds no join for any view type path, so properties are read only from the project table
		/// chain.
		/// </summary>
		public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery,  TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
		{
			return null;

		}

		/// <summary>
		/// Only four attribute names are known here, and each becomes a built-in property. The
		/// display name comes from the customization when there is one, else the raw attribute
		/// name.
		/// </summary>
		public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
		{
			string displayName = customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;
			if (viewAttribute.Name == "DefaultWorkingTimePerDay") return CreateDefaultWorkingTimePerDayProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "StereoTypeHierarchy") return CreateStereoTypeHierarchyProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "WorkloadUnit") return CreateWorkloadUnitProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "TimeUnit") return CreateTimeUnitProperty(attributeTable, viewAttribute, displayName);
			// Any other attribute name configured on the view type makes query building fail here.
			throw new Exception("Invalid property name");
		}
		
#endregion

#region Operations on query results

		/// <summary>
		/// Builds one view data per result row. When parentViewDataResultRow is null the rows come
		/// from the root query; otherwise only the rows that belong to that parent are read.
		/// </summary>
		public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
		{
			var result = new List<ViewData>();

			//get the root level result rows (these are also the parent rows for the first level child queries)
			IEnumerable<Hashtable> resultRows;
			if (parentViewDataResultRow == null)
			{
				resultRows = GetBaseQueryResultRows(queryResult);
			}
			else
			{
				//for subqueries we only need to read the subset of the sql result rows that correspond to the currently processed parent view data only
				resultRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
			}

			// A missing row set gives an empty list rather than an exception.
			if (resultRows == null) return result;

			//add own view owner data
			foreach (var resultRow in resultRows)
			{
				var viewData = new ActivityRealizeRequirementsViewData();
				// The query id is the entity id of the customized view type when present, else of
				// the plain view type.
				viewData.QueryId = EntityService.GetEntityId(session, ((object)customizedViewType ?? viewType));
				viewData.Name = (customizedViewType != null) ? customizedViewType.Name : string.Empty;
				viewData.GridColumns = new ViewDataCollection<GridColumnViewData>(GetTreeGridColumns(queryResult.TreeQuery));
				viewData.DataServiceKind = DataServiceKind.TreeQueryService;
				viewData.EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, resultRow, queryResult.TreeQuery.ContextRevisionPoint);
				// The built-in column alias is looked up by name, so this relies on
				// CreateDefaultWorkingTimePerDayProperty having been used when the query was
				// built. The unboxing cast needs a boxed long and throws on a null or DBNull
				// value.
				viewData.DefaultWorkingTimePerDay = (long)resultRow[queryResult.BuiltInPropertyQueryResultAliases["DefaultWorkingTimePerDay"]];
				viewData.AdditionalValues = queryResult.GetAdditionalColumnValues(resultRow);
				
				// Children are built per row, while this row is at hand, because the child rows
				// are matched against it.
				CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, resultRow);
				
				result.Add(viewData);
			}
			
			//add additional stuff
			foreach (ActivityRealizeRequirementsViewData viewData in result)
			{
				viewData.Settings = GetSettings(session, customizedViewType, viewData.GridColumns.Items);
				// Without a customization StereoTypeHierarchy keeps its default, while the two
				// unit properties fall back to Second and Tick.
				if (customizedViewType != null) viewData.StereoTypeHierarchy = customizedViewType.StereoType.GetStereoTypeHierarchy(session);
				viewData.WorkloadUnit = customizedViewType != null ? customizedViewType.WorkloadUnit : WorkloadUnit.Second;
				viewData.TimeUnit = customizedViewType != null ? customizedViewType.TimeUnit : TimeUnit.Tick;
			}
			return result;
		}

		/// <summary>
		/// Handles only the composition whose child role is RootActivities, and skips child view
		/// types that are not tree query view types. Its results are stored on the parent view
		/// data.
		/// </summary>
		private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, ActivityRealizeRequirementsViewData viewData, Hashtable viewDataSqlResultRow)
		{
			foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
			{
				ViewType childViewType = viewTypeComposition.ChildViewType;
				if (!TreeQueryViewType.IsTreeQueryViewType(childViewType)) continue;

				CustomizedViewType customizedChildViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);

				// The query key identifies this composition's sub query inside the parent result,
				// so it must be built the same way the query was built.
				string childViewQueryKey = GetQueryKey(queryResult.TreeQuery, viewTypeComposition);

				if (viewTypeComposition.ChildRoleName == "RootActivities")
				{
					// A null sub result, for example when no sub query ran for this key, leaves
					// RootActivities unset.
					TreeQuerySqlResult childSqlResult = SubQueryResult(queryResult, childViewQueryKey);
					if (childSqlResult != null)
					{
						// The service for the child view type must really be an
						// ActivityRealizeActivityViewTreeGridService, or the cast throws. Passing
						// this row as the parent row limits the child to the activities of this
						// project.
						var childViewDataResult = ((ActivityRealizeActivityViewTreeGridService)(object)GetTreeGridQueryService(session, viewTypeComposition.ChildViewType)).InternalCreateViewDatas(session, childViewType, customizedChildViewType, childViewQueryKey, childSqlResult, viewDataSqlResultRow);
						viewData.RootActivities = new ViewDataCollection<ActivityRealizeActivityViewData>(childViewDataResult.Cast<ActivityRealizeActivityViewData >().ToList());
					}
				}
			}
		}

#endregion

#region ViewData Queries

		/// <summary>
		/// Order matters: the base query must run before the sub queries that hang off its rows,
		/// and both before view data is built. Passing null as parent row makes CreateViewDatas
		/// read the root rows.
		/// </summary>
		public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
		{
			var queryService = new TreeQuerySqlService(session, query);
			queryService.ExecuteSqlBaseQuery(queryContext);
			queryService.ExecuteSqlSubQueries();
			ExecuteSqlManualViewCompositionSubQueries(session, queryService, query, queryContext, viewType, customizedViewType);
			return CreateViewDatas(session, viewType, customizedViewType, query.Key, queryService.Result, null);
		}
		
		public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ActivityRealizeRequirementsViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters)
		{
			foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
			{
			}

			//this prevents from querying the same thing twice
			viewData.AreLazyChildrenLoaded = true;
		}

		/// <summary>
		/// Loads children to a given depth. With no sub tree request, depth counts levels; for
		/// example depth 2 loads this level's lazy children and calls each child with depth 1. With
		/// a request, only children that have a matching sub request are visited.
		/// </summary>
		public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
		{
			ActivityRealizeRequirementsViewData typedViewData = viewData as ActivityRealizeRequirementsViewData ;
			if (typedViewData == null) throw new ArgumentException("view data must be of type ActivityRealizeRequirementsViewData", "viewData");
			
			if (subTreeRequest == null)
			{
				// Depth zero ends the recursion when no request steers it.
				if (depth == 0) return;

				LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, typedViewData, subTreeRequest, depth, filters);
			}
			else
			{
				// A request marked DontRefresh leaves this node and its whole subtree untouched.
				if (subTreeRequest.DontRefresh) return;

				if (subTreeRequest.AreLazyChildrenLoaded)
				{
					LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, typedViewData, subTreeRequest, depth, filters);
				}
			}	

			foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
			{
				var childViewType = viewTypeComposition.ChildViewType;
				if (!TreeQueryViewType.IsTreeQueryViewType(childViewType)) continue;

				var customizedChildViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);

				var treeService = GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);

				IEnumerable<ViewData> childViewDatas = null;
				// Only RootActivities supplies children, so other compositions give a null list
				// and are skipped.
				if (viewTypeComposition.ChildRoleName == "RootActivities")
				{
					if (typedViewData.RootActivities != null) childViewDatas = typedViewData.RootActivities.Items;
				}

			
				if (childViewDatas != null)
				{
					foreach (ViewData childViewData in childViewDatas)
					{
						if (subTreeRequest == null)
						{
							treeService.LoadSubTree(session, customizedChildViewType, childViewType, childViewData, null, depth - 1, filters);
						}
						else
						{
							SubTreeRequest childSubTreeRequest;
							// Children whose id has no entry in the request are not reloaded.
							if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out childSubTreeRequest))
							{
								treeService.LoadSubTree(session, customizedChildViewType, childViewType, childViewData, childSubTreeRequest, depth - 1, filters);
							}
						}
						
					}
				}
			}
		}
#endregion

#region Operations on the Settings

		public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
		{
		}

		/// <summary>
		/// No composition is loaded lazily, so the whole tree comes back with the first query.
		/// </summary>
		public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
		{
			return false;
		}

		/// <summary>
		/// No composition is manual, which matches the empty manual sub query step below.
		/// </summary>
		public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
		{
			return false;
		}

		public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
		{
			return false;
		}

		/// <summary>
		/// Needs a CustomizedViewType as context entity, and returns the view data of the first
		/// root row, or null when the query yields no rows.
		/// </summary>
		public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
		{
			if (contextEntity == null) throw new ArgumentNullException("contextEntity");
			
			ViewType viewType;
			var customizedViewType = contextEntity as CustomizedViewType;
			viewType = customizedViewType.GetViewType(session);
			if (customizedViewType == null) throw new ArgumentException("context entity must be of type CustomizedViewType", "contextEntity");

			RevisionPoint revisionPoint = GetRevisionPoint(session, revisionPointId);
			var query = CreateQuery(session, viewType, customizedViewType, GetQueryKey(viewType), true, revisionPoint, 0, filter);
			IElement contextElement = customizedViewType.ContextElement;
			// Without an explicit context element the project of the customization's package is
			// used. The exception below is raised when neither exists.
			if (contextElement == null) contextElement = customizedViewType.GetPackage(session).GetProject();
			if (contextElement == null) throw new Exception(string.Format("_MESSAGE_|TreeQueryComponent_Exceptions_CustomizedViewTypeHasNoContextElementSet|{0}", customizedViewType.Name));
			// The context element id, as a string, is handed to the query context as an element
			// identifier; it is the only identifier added here.
			List<string> elementIdentifiers = new List<string> { contextElement.Id.ToString() };
			var context = new TreeQueryContext();
			context.ElementIdentifiers = elementIdentifiers;
			context.IgnoreWhereCondition = IgnoreWhereCondition;
			return QueryViewData(session, query, context, viewType, customizedViewType).FirstOrDefault();
		}

		/// <summary>
		/// Describes the project table for the query builder. The revision variant uses its own row
		/// id, entity id and revision point columns, while the live table uses ID for both row and
		/// entity id.
		/// </summary>
		public TreeQueryTable GetQueryTable_Project(string tableAlias, bool getRevisionTable)
		{
			var sourceTable = new TreeQueryTable(getRevisionTable ? "ProjectRevision" : "PROJECT", "PROJECT", tableAlias, getRevisionTable);
			if (getRevisionTable)
			{
				sourceTable.TableIdentifierField = "ProjectRevisionID";
				sourceTable.EntityIdentifierField = "ProjectID";
				sourceTable.RevisionPointIdentifierField = "ProjectRevisionPointID";
				sourceTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectRevision";
				sourceTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
			}
			else
			{
				sourceTable.TableIdentifierField = "ID";
				sourceTable.EntityIdentifierField = sourceTable.TableIdentifierField;
				sourceTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project";
				sourceTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
			}
			// The IElement base table gets the alias with "_IElement" appended, for example "p"
			// becomes "p_IElement", so its alias stays distinct from the project table's alias.
			sourceTable.BaseTable = this.GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
			return sourceTable;
		}

		/// <summary>
		/// Describes the shared IElement base table. Only the revision variant carries revision
		/// kind and deleted stub columns; both variants expose the hierarchy path, version and
		/// stereotype columns used for user defined properties.
		/// </summary>
		public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
		{		
			var sourceTable = new TreeQueryTable(getRevisionTable ? "IElementRevision" : "IElement", "IElement", tableAlias, getRevisionTable);
			if (getRevisionTable)
			{
				sourceTable.TableIdentifierField = "IElementRevisionID";
				sourceTable.EntityIdentifierField = "IElementID";
				sourceTable.RevisionPointIdentifierField = "IElementRevisionPointID";
				sourceTable.RevisionKindField = "RevisionKind";
				sourceTable.DeletedRevisionStubField = "DeletedRevisionStub";
				sourceTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
				sourceTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
				sourceTable.VersionField = "Version";
			}
			else
			{
				sourceTable.TableIdentifierField = "IElementID";
				sourceTable.EntityIdentifierField = sourceTable.TableIdentifierField;
				sourceTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
				sourceTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
				sourceTable.VersionField = "Version";
			}
			sourceTable.HierarchyIdPathField = "HierarchicalOwnerId";
			sourceTable.IsElementUserdefinedPropertiesOwner = true;
			sourceTable.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";
			return sourceTable;
		}


		/// <summary>
		/// Maps to the DEFAULTWORKINGTIMEPERDAY column as Int64, which is why CreateViewDatas casts
		/// the value to long.
		/// </summary>
		private TreeQueryProperty CreateDefaultWorkingTimePerDayProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryColumnValueProperty(attributeTable, typeof(Int64), viewAttribute.Name, displayName, "DEFAULTWORKINGTIMEPERDAY") { BuiltInPropertyName = "DefaultWorkingTimePerDay", IsBuiltInProperty = true };
		}

		/// <summary>
		/// A custom property has no column here; CreateViewDatas fills its value from the
		/// customization instead.
		/// </summary>
		private TreeQueryProperty CreateStereoTypeHierarchyProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryCustomProperty(attributeTable, typeof(string), viewAttribute.Name, displayName) { BuiltInPropertyName = "StereoTypeHierarchy", IsBuiltInProperty = true };
		}

		private TreeQueryProperty CreateWorkloadUnitProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryCustomProperty(attributeTable, typeof(WorkloadUnit), viewAttribute.Name, displayName) { BuiltInPropertyName = "WorkloadUnit", IsBuiltInProperty = true };
		}

		private TreeQueryProperty CreateTimeUnitProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryCustomProperty(attributeTable, typeof(TimeUnit), viewAttribute.Name, displayName) { BuiltInPropertyName = "TimeUnit", IsBuiltInProperty = true };
		}

		/// <summary>
		/// Runs no extra queries, so QueryViewData relies on the base query and the sub queries of
		/// TreeQuerySqlService alone.
		/// </summary>
		public override void ExecuteSqlManualViewCompositionSubQueries(RiaSession session, TreeQuerySqlService treeQuerySqlService, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
		{
		}
#endregion
	}
}
