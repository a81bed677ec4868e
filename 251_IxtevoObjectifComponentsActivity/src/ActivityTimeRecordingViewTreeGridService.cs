/*
 * Builds the tree-grid rows for activity time recording. It declares the activity, element and
 * stereotype tables and the built-in columns a query may use. It turns each SQL result row into an
 * ActivityTimeRecordingViewData and fills its resource, working-time and child-activity
 * collections through the services of the child view types. Child activities may arrive without
 * data and are filled later: LoadSubTree calls LoadViewDataForLazyChildCollections, which runs a
 * child query keyed on the parent's OwnerID. CreateAdditionalQueryFilter adds a date window as
 * StartDate and EndDate conditions, and CreateViewDatas reads that window back from the where
 * condition to hand it to ActivityWorkingTimesService.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using NHibernate;
using NHibernate.Criterion;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;


namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
	/// <summary>
	/// Tree-grid query service whose source is the ACTIVITY table and whose rows are
	/// ActivityTimeRecordingViewData. The overrides below decide joins, columns, how child
	/// compositions are linked and how result rows become view data.
	/// </summary>
	public class ActivityTimeRecordingViewTreeGridService : TreeGridServiceBase
	{
		/// <summary>
		/// Each Create...Property factory maps one built-in attribute to a column of the given
		/// table. BuiltInPropertyName is the key CreateViewDatas later looks up in
		/// BuiltInPropertyQueryResultAliases, so renaming it here needs the same change there. The
		/// CLR type passed in must match the unboxing cast used for that column in CreateViewDatas.
		/// </summary>
		private TreeQueryProperty CreatePercentageDoneProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "PERCENTAGEDONE") { BuiltInPropertyName = "PercentageDone", IsBuiltInProperty = true };
		}

		private TreeQueryProperty CreateIsStartedProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryColumnValueProperty(attributeTable, typeof(bool), viewAttribute.Name, displayName, "ISSTARTED") { BuiltInPropertyName = "IsStarted", IsBuiltInProperty = true };
		}

		private TreeQueryProperty CreateIsFinishedProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryColumnValueProperty(attributeTable, typeof(bool), viewAttribute.Name, displayName, "ISFINISHED") { BuiltInPropertyName = "IsFinished", IsBuiltInProperty = true };
		}

		private TreeQueryProperty CreateIgnoreChildrenProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryColumnValueProperty(attributeTable, typeof(bool), viewAttribute.Name, displayName, "IGNORECHILDREN") { BuiltInPropertyName = "IgnoreChildren", IsBuiltInProperty = true, IsSelectable = false };
		}

		private TreeQueryProperty CreateRemainingWorkTimeProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "REMAININGWORKTIME") { BuiltInPropertyName = "RemainingWorkTime", IsBuiltInProperty = true, IsSelectable = false };
		}

		private TreeQueryProperty CreatePositionProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "POSITION") { BuiltInPropertyName = "Position", IsBuiltInProperty = true, IsSelectable = false };
		}

		private TreeQueryProperty CreateStartDateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryColumnValueProperty(attributeTable, typeof(DateTime), viewAttribute.Name, displayName, "STARTDATE") { BuiltInPropertyName = "StartDate", IsBuiltInProperty = true };
		}

		private TreeQueryProperty CreateEndDateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryColumnValueProperty(attributeTable, typeof(DateTime), viewAttribute.Name, displayName, "ENDDATE") { BuiltInPropertyName = "EndDate", IsBuiltInProperty = true };
		}

		private TreeQueryProperty CreateDurationUnitProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			// Typed as TimeUnit because CreateViewDatas unboxes this column straight to the
			// TimeUnit enum.
			return new TreeQueryColumnValueProperty(attributeTable, typeof(TimeUnit), viewAttribute.Name, displayName, "DURATIONUNIT") { BuiltInPropertyName = "DurationUnit", IsBuiltInProperty = true, IsSelectable = false };
		}

		private TreeQueryProperty CreateDurationInTicksProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			// The DURATION column feeds DurationInTicks and is read back as a long.
			return new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "DURATION") { BuiltInPropertyName = "DurationInTicks", IsBuiltInProperty = true, IsSelectable = false };
		}

		private TreeQueryProperty CreateNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			// The Name column is read from the IElement base table rather than the given table.
			// BaseTableByEntityName finds it through the BaseTable chain that
			// GetQueryTable_Activity sets up.
			return new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(string), viewAttribute.Name, displayName, "Name") { BuiltInPropertyName = "Name", IsBuiltInProperty = true, IsSelectable = false };
		}

		public override Type ViewDataType
		{
			get { return typeof(ActivityTimeRecordingViewData); }
		}

		public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
		{
			// Only the StereoType navigation from a table that has an IElement base is handled. It
			// joins IElement.StereoTypeID to IStereoType.IStereoTypeID, and it uses the stereotype
			// revision table whenever the parent table is a revision table, so both sides read
			// from the same kind of table.
			if (parentTable.BaseTableByEntityName("IElement") != null &&
				viewTypePath.NavigationProperty == "StereoType" &&
				viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType")
			{
				return new TreeQueryJoin(
					viewTypeNavigationPath,
					parentTable,
					"IElement",
					"StereoTypeID",
					GetQueryTable_IStereoType(treeQuery.CreateTableAlias("IStereoType"), parentTable.IsRevisionTable),
					null,
					"IStereoTypeID") { IsBuiltIn = true };
			}
			// Any other navigation path gets no join from this service.
			return null;
		}

		public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
		{
			// Without a customized attribute, the raw attribute name is used as the display name.
			string displayName = customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;

			//Built in properties
			if (viewAttribute.Name == "PercentageDone")
				return CreatePercentageDoneProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "IsStarted")
				return CreateIsStartedProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "IsFinished")
				return CreateIsFinishedProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "IgnoreChildren")
				return CreateIgnoreChildrenProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "RemainingWorkTime")
				return CreateRemainingWorkTimeProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "Position")
				return CreatePositionProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "StartDate")
				return CreateStartDateProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "EndDate")
				return CreateEndDateProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "DurationUnit")
				return CreateDurationUnitProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "DurationInTicks")
				return CreateDurationInTicksProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "Name")
				return CreateNameProperty(attributeTable, viewAttribute, displayName);

			//Hierarchy property
			if (viewAttribute.Name == "StereoType Name")
				return CreateStereoTypeNameProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "StereoType Id")
				return CreateStereoTypeIdProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "StereoTypeHierarchy")
				return CreateStereoTypeHierarchyProperty(attributeTable, viewAttribute, displayName);

			// Any attribute name not matched above stops query construction with an exception.
			throw new Exception("Invalid property name");
		}

		/// <summary>
		/// Fills the child collections of one activity row from the sub-query results that were
		/// already run. For each tree-query composition it picks the sub-result by query key, then
		/// lets the child view type's own service build the child rows restricted to this parent's
		/// result row. The service is cast to the concrete type that the role name implies.
		/// </summary>
		private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType,
			TreeQuerySqlResult queryResult, ActivityTimeRecordingViewData viewData, Hashtable viewDataSqlResultRow)
		{
			foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
			{
				var childViewType = viewTypeComposition.ChildViewType;
				// Compositions whose child is not a tree-query view type are skipped and leave the
				// collection unset.
				if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
				{
					CustomizedViewType childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);

					string childQueryKey = this.GetQueryKey(queryResult.TreeQuery, viewTypeComposition);

					// If no sub-result exists for this key, ActivityResources and
					// ActivityWorkingTimes stay null. LoadSubTree then skips them because it
					// checks for null.
					if (viewTypeComposition.ChildRoleName == "ActivityResources")
					{
						var childQueryResult = SubQueryResult(queryResult, childQueryKey);
						if (childQueryResult != null)
						{
							var service = (ActivityResourceTimeRecordingViewTreeGridService)this.GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);
							List<ViewData> childViewDatas = service.InternalCreateViewDatas(session, childViewType, childCustomizedViewType, childQueryKey, childQueryResult, viewDataSqlResultRow);
							viewData.ActivityResources = new ViewDataCollection<ActivityResourceTimeRecordingViewData>(childViewDatas.Cast<ActivityResourceTimeRecordingViewData>().ToList());
						}
					}
					else if (viewTypeComposition.ChildRoleName == "ActivityWorkingTimes")
					{
						var childQueryResult = SubQueryResult(queryResult, childQueryKey);
						if (childQueryResult != null)
						{
							var service = (ActivityWorkingTimeRecordingViewTreeGridService)this.GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);
							List<ViewData> childViewDatas = service.InternalCreateViewDatas(session, childViewType, childCustomizedViewType, childQueryKey, childQueryResult, viewDataSqlResultRow);
							viewData.ActivityWorkingTimes = new ViewDataCollection<ActivityWorkingTimeRecordingViewData>(childViewDatas.Cast<ActivityWorkingTimeRecordingViewData>().ToList());
						}
					}
					else if (viewTypeComposition.ChildRoleName == "ChildActivities")
					{
						// An eager sub-result for child activities is used directly, so the
						// children are already present.
						TreeQuerySqlResult childQueryResult = SubQueryResult(queryResult, childQueryKey);
						if (childQueryResult != null)
						{
							var service = (ActivityTimeRecordingViewTreeGridService)this.GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);
							List<ViewData> childViewDatas = service.InternalCreateViewDatas(session, childViewType, childCustomizedViewType, childQueryKey, childQueryResult, viewDataSqlResultRow);
							viewData.ChildActivities = new LazyViewDataCollection<ActivityTimeRecordingViewData>(childViewDatas.Cast<ActivityTimeRecordingViewData>().ToList());
						}
						else
						{
							// Otherwise the lazy sub-result decides which collection is created:
							// one built with 1 when it reports lazy-load children for this
							// entity's original id, and one built with 0 when it does not.
							// LoadViewDataForLazyChildCollections later replaces the collection
							// with real rows.
							LazyTreeQuerySqlResult lazyChildQueryResult = LazySubQueryResult(queryResult, childQueryKey);
							if (lazyChildQueryResult != null)
							{
								if (lazyChildQueryResult.HasLazyLoadChildren(GetOriginalId(viewData.EntityId)))
								{
									viewData.ChildActivities = new LazyViewDataCollection<ActivityTimeRecordingViewData>(1);
								}
								else
								{
									viewData.ChildActivities = new LazyViewDataCollection<ActivityTimeRecordingViewData>(0);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// The steps run in a fixed order: the base query first, then the SQL sub-queries that use
		/// its results, then the manual composition hook. CreateViewDatas runs only once all
		/// results are present. Passing a null parent row makes it read base rows.
		/// </summary>
		public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
		{
			TreeQuerySqlService treeQuerySqlService = new TreeQuerySqlService(session, query);
			treeQuerySqlService.ExecuteSqlBaseQuery(queryContext);
			treeQuerySqlService.ExecuteSqlSubQueries();
			ExecuteSqlManualViewCompositionSubQueries(session, treeQuerySqlService, query, queryContext, viewType, customizedViewType);
			return CreateViewDatas(session, viewType, customizedViewType, query.Key, treeQuerySqlService.Result, null);
		}

		/// <summary>
		/// Runs a separate child-activity query for one activity when its ChildActivities
		/// collection is missing or not yet loaded. Children are matched by the OwnerID column of
		/// their IElement table equal to the parent's original id, and they are read at the
		/// revision point encoded in the parent's EntityId.
		/// </summary>
		public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType,
			ActivityTimeRecordingViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters)
		{
			foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
			{
				var childViewType = viewTypeComposition.ChildViewType;
				if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
				{
					CustomizedViewType childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);

					if (viewTypeComposition.ChildRoleName == "ChildActivities")
					{
						// An already loaded collection is kept, so repeated calls do not query
						// again.
						if (viewData.ChildActivities == null || !viewData.ChildActivities.IsLoaded)
						{
							var service = (ActivityTimeRecordingViewTreeGridService)this.GetTreeGridQueryService(session, childViewType);
							var parentEntityId = GetOriginalId(viewData.EntityId);
							var contextRevisionPoint = GetRevisionPoint(session, TreeGridServiceBase.GetRevisionPointId(viewData.EntityId));
							// The boolean argument and queryDepth are passed through to the child
							// service's query builder, together with the caller's filters.
							var childQuery = service.CreateQuery(session, childViewType, childCustomizedViewType, GetQueryKey(childViewType), true, contextRevisionPoint, queryDepth, filters);

							var childQueryContext = new TreeQueryContext();
							// The context property compares the child IElement OwnerID with the
							// identifiers listed next, which restricts the query to direct
							// children of this activity.
							childQueryContext.ContextProperty = new TreeQueryColumnValueProperty(childQuery.SourceTable.BaseTableByEntityName("IElement"), typeof(long), "OwnerID");
							childQueryContext.ContextConditionIdentifiers = new List<string>() { parentEntityId };
							childQueryContext.IgnoreWhereCondition = IgnoreWhereCondition;
							// When a request names specific sub-rows and does not ask to refresh
							// all lazy children, only those entity ids are queried. The ids are
							// converted to original ids first. With no request, or an empty id
							// list, every child is queried.
							if (subTreeRequest != null && !subTreeRequest.RefreshAllLazyChildren)
							{
								var requestedEntityIds = TreeGridServiceBase.GetRequestedEntityIds(subTreeRequest.SubViewDataInstanceIds, service.ViewDataType.FullName);
								if (requestedEntityIds != null && requestedEntityIds.Count() > 0)
								{
									childQueryContext.ElementIdentifiers = requestedEntityIds.Select(TreeGridServiceBase.GetOriginalId).ToList();
								}
							}

							List<ActivityTimeRecordingViewData> childViewDatas = service.QueryViewData(session, childQuery, childQueryContext, childViewType, childCustomizedViewType).Cast<ActivityTimeRecordingViewData>().ToList();
							viewData.ChildActivities = new LazyViewDataCollection<ActivityTimeRecordingViewData>(childViewDatas);
						}
					}
				}
			}

			// These two steps run even when ChildActivities was already loaded, so
			// AdditionalChildRows is always reset to an empty collection and the row is always
			// marked as having its lazy children loaded.
			viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
			viewData.AreLazyChildrenLoaded = true;
		}

		/// <summary>
		/// Loads children recursively down to a depth. With no request, depth 0 stops and any other
		/// depth loads lazy children, then recurses with depth minus 1. With a request, DontRefresh
		/// stops at once and AreLazyChildrenLoaded triggers a reload. After that, only children
		/// that have their own sub-request are visited. For example, depth 2 with no request loads
		/// this row's children, their children, and stops at the grandchildren.
		/// </summary>
		public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType,
			ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
		{
			var viewDataConvert = viewData as ActivityTimeRecordingViewData;
			if (viewDataConvert == null)
			{
				throw new ArgumentException("view data must be of type ActivityTimeRecordingViewData", "viewData");
			}

			// A null request is the plain depth-driven walk.
			if (subTreeRequest == null)
			{
				if (depth == 0)
					return;

				LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, viewDataConvert, subTreeRequest, depth, filters);
			}
			else
			{
				if (subTreeRequest.DontRefresh)
					return;

				// When the request does not ask for lazy children, the existing collections are
				// walked without querying again.
				if (subTreeRequest.AreLazyChildrenLoaded)
				{
					LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, viewDataConvert, subTreeRequest, depth, filters);
				}
			}

			// Each composition hands its child rows to the service of the child view type, which
			// may be a different tree-grid service.
			foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
			{
				var childViewType = viewTypeComposition.ChildViewType;
				if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
				{
					var childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
					var treeGridService = GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);
					IEnumerable<ViewData> childViewDatas = null;

					if (viewTypeComposition.ChildRoleName == "ActivityResources" && viewDataConvert.ActivityResources != null)
						childViewDatas = viewDataConvert.ActivityResources.Items;
					if (viewTypeComposition.ChildRoleName == "ActivityWorkingTimes" && viewDataConvert.ActivityWorkingTimes != null)
						childViewDatas = viewDataConvert.ActivityWorkingTimes.Items;
					if (viewTypeComposition.ChildRoleName == "ChildActivities" && viewDataConvert.ChildActivities != null)
						childViewDatas = viewDataConvert.ChildActivities.Items;

					if (childViewDatas != null)
					{
						foreach (var childViewData in childViewDatas)
						{
							// Without a request, every child is visited with one level less depth.
							if (subTreeRequest == null)
							{
								treeGridService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, null, depth - 1, filters);
							}
							else
							{
								SubTreeRequest childSubtreeRequest;
								// With a request, a child is visited only when the request holds a
								// sub-request for that child's ViewDataId.
								if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out childSubtreeRequest))
								{
									treeGridService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, childSubtreeRequest, depth - 1, filters);
								}
							}
						}
					}
				}
			}

			// Extension rows are walked at the same reduced depth as the child rows.
			if (viewDataConvert.AdditionalChildRows != null)
			{
				LoadSubTreeForViewTypeExtensions(session, customizedViewType, viewType, viewDataConvert.AdditionalChildRows.Items, subTreeRequest, depth - 1, filters);
			}
		}

		/// <summary>
		/// Links a child query to its parent for three parent shapes: two project view types over
		/// PROJECT and the activity view type over ACTIVITY. In each case the parent's entity
		/// identifier is the key, and a hidden OwnerID column on the child's IElement table is the
		/// matching context property. Any other composition leaves the query unchanged.
		/// </summary>
		public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
		{
			if (parentQuery.SourceTable.EntityName == "PROJECT" &&
				viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectTimeRecordingViewData")
			{
				thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
				thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
				thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;
				// The property is both added to the selected columns and set as the context
				// property, because it must be selected for result rows to be matched to their
				// parent.
				var contextProperty = new TreeQueryColumnValueProperty(thisQuery.SourceTable.BaseTableByEntityName("IElement"), typeof(long), "OwnerID") { IsHidden = true };
				thisQuery.TreeQueryProperties.Add(contextProperty);
				thisQuery.ContextProperty = contextProperty;
			}
			if (parentQuery.SourceTable.EntityName == "ACTIVITY" &&
				viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityTimeRecordingViewData")
			{
				thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
				thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
				thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;
				var contextProperty = new TreeQueryColumnValueProperty(thisQuery.SourceTable.BaseTableByEntityName("IElement"), typeof(long), "OwnerID") { IsHidden = true };
				thisQuery.TreeQueryProperties.Add(contextProperty);
				thisQuery.ContextProperty = contextProperty;
			}
			if (parentQuery.SourceTable.EntityName == "PROJECT" &&
				viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectTimeRecordingRowViewData")
			{
				thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
				thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
				thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;
				var contextProperty = new TreeQueryColumnValueProperty(thisQuery.SourceTable.BaseTableByEntityName("IElement"), typeof(long), "OwnerID") { IsHidden = true };
				thisQuery.TreeQueryProperties.Add(contextProperty);
				thisQuery.ContextProperty = contextProperty;
			}
		}

		/// <summary>
		/// Every composition under an activity row over the ACTIVITY table is marked lazy, whatever
		/// its child role; every other composition is not.
		/// </summary>
		public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
		{
			if (parentQuery.SourceTable.EntityName == "ACTIVITY" &&
				viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityTimeRecordingViewData")
			{
				return true;
			}
			return false;
		}

		public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
		{
			return null;
		}

		/// <summary>
		/// Describes the ACTIVITY table in either its live or its revision form. The revision form
		/// adds separate row, entity and revision-point identifier fields, while the live form uses
		/// ID for both row and entity identifier. Its BaseTable is the matching IElement table,
		/// aliased with an _IElement suffix, so an alias "a" gives "a_IElement".
		/// </summary>
		public TreeQueryTable GetQueryTable_Activity(string tableAlias, bool getRevisionTable)
		{
			var queryTable = new TreeQueryTable(getRevisionTable ? "ActivityRevision" : "ACTIVITY", "ACTIVITY", tableAlias, getRevisionTable);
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
			// Properties on element columns, such as Name, OwnerID and StereoTypeID, are found
			// through this base table.
			queryTable.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
			return queryTable;
		}

		/// <summary>
		/// The source table of every query this service builds is an activity table.
		/// </summary>
		public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
		{
			return GetQueryTable_Activity(aliasName, getRevisionTable);
		}


		/// <summary>
		/// Describes the IElement table that activities extend, in live or revision form. The
		/// revision form adds revision kind and deleted-stub fields. Both forms set the version
		/// field, the hierarchical owner path and StereoTypeID as the owner of user-defined
		/// properties.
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
			// HierarchicalOwnerId is the path field used where a composition relies on
			// hierarchical ids, as IsEntityRelationshipUsingHierarchicalId allows for
			// ChildActivities.
			queryTable.HierarchyIdPathField = "HierarchicalOwnerId";
			queryTable.IsElementUserdefinedPropertiesOwner = true;
			queryTable.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";
			return queryTable;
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
		/// Builds one view data per result row: base rows when there is no parent row, or the rows
		/// of the given sub-query that belong to the parent row. It then adds stereotype
		/// hierarchies, lets ActivityWorkingTimesService fill resource data for the filtered date
		/// window, and sorts the rows by Position.
		/// </summary>
		public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey,
			TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
		{
			List<ViewData> viewDatas = new List<ViewData>();

			IEnumerable<Hashtable> queryResultRows;
			if (parentViewDataResultRow == null)
			{
				queryResultRows = GetBaseQueryResultRows(queryResult);
			}
			else
			{
				queryResultRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
			}

			// A missing row set gives an empty list and skips the steps below.
			if (queryResultRows == null)
				return viewDatas;

			foreach (Hashtable row in queryResultRows)
			{
				var viewData = new ActivityTimeRecordingViewData();
				viewData.QueryId = EntityService.GetEntityId(session, customizedViewType ?? (object)viewType);
				viewData.DataServiceKind = DataServiceKind.TreeQueryService;
				viewData.EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, row, queryResult.TreeQuery.ContextRevisionPoint);
				// These unboxing casts need each column to hold exactly the cast type. For
				// example, a DBNull, or an int where long is expected, throws
				// InvalidCastException.
				viewData.PercentageDone = (long)row[queryResult.BuiltInPropertyQueryResultAliases["PercentageDone"]];
				viewData.IsStarted = (bool)row[queryResult.BuiltInPropertyQueryResultAliases["IsStarted"]];
				viewData.IsFinished = (bool)row[queryResult.BuiltInPropertyQueryResultAliases["IsFinished"]];
				viewData.IgnoreChildren = (bool)row[queryResult.BuiltInPropertyQueryResultAliases["IgnoreChildren"]];
				viewData.RemainingWorkTime = (long)row[queryResult.BuiltInPropertyQueryResultAliases["RemainingWorkTime"]];
				viewData.Position = (long)row[queryResult.BuiltInPropertyQueryResultAliases["Position"]];
				viewData.StartDate = (DateTime)row[queryResult.BuiltInPropertyQueryResultAliases["StartDate"]];
				viewData.EndDate = (DateTime)row[queryResult.BuiltInPropertyQueryResultAliases["EndDate"]];
				viewData.DurationUnit = (TimeUnit)row[queryResult.BuiltInPropertyQueryResultAliases["DurationUnit"]];
				viewData.DurationInTicks = (long)row[queryResult.BuiltInPropertyQueryResultAliases["DurationInTicks"]];
				viewData.Name = (string)row[queryResult.BuiltInPropertyQueryResultAliases["Name"]];

				viewData.StereoTypeName = (string)row[queryResult.BuiltInPropertyQueryResultAliases["StereoTypeName"]];
				// The stereotype id is taken through the IStereoType join that
				// CreateQueryJoinForViewTypePath adds.
				viewData.StereoTypeId = queryResult.GetResultEntityId(row, "StereoTypeId", "IStereoType");

				// Columns that are not built in, such as user-defined attributes, go into
				// AdditionalValues.
				viewData.AdditionalValues = queryResult.GetAdditionalColumnValues(row);

				// Child collections are built per row from the same query result, so each row's
				// children are limited to that row.
				this.CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, row);
				viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);

				viewDatas.Add(viewData);
			}

			// Stereotype hierarchies are set in one pass over all rows, after every StereoTypeId
			// is known.
			StereoTypeSqlService service = new StereoTypeSqlService(session.GetNHibernateSession());
			service.SetStereotypeHierarchy(viewDatas, "StereoTypeId", "StereoTypeHierarchy");

			// The where condition is expected to be a CombinedCondition. Its StartDate and EndDate
			// sub-conditions are the ones CreateAdditionalQueryFilter adds.
			CombinedCondition queryCondition = queryResult.TreeQuery.WhereCondition as CombinedCondition;
			var startDateCondition = queryCondition.SubConditions.FirstOrDefault(c => c is SimpleCondition && (c as SimpleCondition).PropertyName == "StartDate") as SimpleCondition;
			var endDateCondition = queryCondition.SubConditions.FirstOrDefault(c => c is SimpleCondition && (c as SimpleCondition).PropertyName == "EndDate") as SimpleCondition;
			var filterStartDate = DateTime.MinValue;
			var filterEndDate = DateTime.MaxValue;
			// The interval start is read back from the EndDate condition, since that condition
			// holds the start date. Without it the start stays at DateTime.MinValue and the window
			// is open on that side.
			if (endDateCondition != null)
			{
				filterStartDate = DateTime.Parse(endDateCondition.Param, CultureInfo.InvariantCulture).Date;
			}
			// The StartDate condition holds the day after the interval end, so one day is
			// subtracted. If its parameter is the Monday after a Sunday end, the result is that
			// Sunday. Without it the end stays at DateTime.MaxValue.
			if (startDateCondition != null)
			{
				filterEndDate = DateTime.Parse(startDateCondition.Param, CultureInfo.InvariantCulture).Date.AddDays(-1);
			}
			// Each row is passed to this service together with the date window.
			var service1 = new ActivityWorkingTimesService(session);

			foreach (ActivityTimeRecordingViewData atrvd in viewDatas)
			{
				service1.CreateActivityTimeRecViewDataForResource(session, atrvd, filterStartDate, filterEndDate);
			}

			// OrderBy is stable, so rows with equal Position keep their query order.
			viewDatas = viewDatas.Cast<ActivityTimeRecordingViewData>().OrderBy(vd => vd.Position).ToList<ViewData>();

			return viewDatas;
		}

		/// <summary>
		/// Extends the factory's condition with an overlap test against a date interval, but only
		/// when the caller's filters mention neither StartDate nor EndDate. Each filter's Condition
		/// is cast to SimpleCondition for this check. If the factory returns no combined condition,
		/// null is returned and no date window is added.
		/// </summary>
		protected override ConditionBase CreateAdditionalQueryFilter(RiaSession session, TreeQuery query, IEnumerable<Filter> filters)
		{
			TimeRecordingConditionFactory factory = new TimeRecordingConditionFactory(session);
			CombinedCondition additionalFilter = factory.CreateAdditionalQueryConditionForTreeGridService(this) as CombinedCondition;
			if (additionalFilter != null)
			{
				if ((filters == null || filters.Count(f => ((SimpleCondition)f.Condition).PropertyName == "StartDate") == 0) &&
					(filters == null || filters.Count(f => ((SimpleCondition)f.Condition).PropertyName == "EndDate") == 0))
				{
					// The interval settings belong to the root customized view, so the chain of
					// parent compositions is climbed to the top before its Uuid is read.
					CustomizedViewType currentCustomizedViewType = query.QueryEntity as CustomizedViewType;
					if (currentCustomizedViewType != null)
					{
						while (currentCustomizedViewType.ParentAsCustomizedViewTypeComposition != null)
							currentCustomizedViewType = currentCustomizedViewType.ParentAsCustomizedViewTypeComposition.ParentCustomizedViewType;
					}
					string uuid = null;
					if (currentCustomizedViewType != null)
						uuid = currentCustomizedViewType.Uuid.ToString();

					var sessionInfo = (ObjectifSessionInfo)session.SessionInfo;
					var user = EntityService.QueryEntity<User>(session, sessionInfo.UserEntityId);
					TimeRecordingInstanceSettings instanceSettings = null;
					// Settings are looked up only when both the user and a root view Uuid exist,
					// and the first setting whose ViewUuid matches is used.
					if (user != null && !string.IsNullOrEmpty(uuid))
					{
						instanceSettings = ActivityEntityWrappersUserExt.GetTimeRecordingInstanceSettings(user, session).FirstOrDefault(s => s.ViewUuid == uuid);
					}

					CombinedCondition combinedCondition = new CombinedCondition();
					combinedCondition.AddSubCondition(additionalFilter);

					DateTime filterStartDate;
					DateTime filterEndDate;
					// Without stored settings, or if either interval date is missing, the window
					// is the Monday-to-Sunday week that contains today.
					if (instanceSettings == null || instanceSettings.IntervalStartDate == null || instanceSettings.IntervalEndDate == null)
					{
						var now = DateTime.Now.Date;
						// The start is Monday of this week. On Wednesday, DayOfWeek is 3, so this
						// adds -2 and gives Monday. On Sunday, DayOfWeek is 0, so this adds +1,
						// lands after today, and is moved back 7 days to the previous Monday.
						filterStartDate = now.AddDays(1 - (int)now.DayOfWeek);
						if (filterStartDate > now)
							filterStartDate = filterStartDate.AddDays(-7);
						// The end is the Sunday that closes this week. On Wednesday this adds -3,
						// which is before today, so 7 days are added and it becomes the coming
						// Sunday. On Sunday it stays on today.
						filterEndDate = now.AddDays(0 - (int)now.DayOfWeek);
						if (filterEndDate < now)
							filterEndDate = filterEndDate.AddDays(7);
					}
					else
					{
						filterStartDate = instanceSettings.IntervalStartDate.Value;
						filterEndDate = instanceSettings.IntervalEndDate.Value;
					}
					// An activity is kept when it starts before the day after the interval end.
					// Together with the EndDate condition below, this keeps every activity that
					// overlaps the interval, including one that begins before the interval and
					// ends inside it.
					QueryCondition additionalStartDateQueryCondition = new QueryCondition
					{
						PropertyKind = ViewAttributeKind.BUILD_IN_PROPERTY.ToString(),
						PropertyTypeKind = TreeQueryPropertyTypeKind.DateTime.ToString(),
						SqlOperator = "<",
						PropertyName = "StartDate",
						NavigationPath = "Activity",
						Param = filterEndDate.Date.AddDays(1).ToString(CultureInfo.InvariantCulture),
						CombinationOperatorToPreviousCondition = Operator.AND
					};
					combinedCondition.AddSubCondition(additionalStartDateQueryCondition);
					// An activity is kept when it ends on or after the interval start. The
					// invariant-culture strings used here are what CreateViewDatas parses back
					// with the invariant culture.
					QueryCondition additionalEndDateQueryCondition = new QueryCondition
					{
						PropertyKind = ViewAttributeKind.BUILD_IN_PROPERTY.ToString(),
						PropertyTypeKind = TreeQueryPropertyTypeKind.DateTime.ToString(),
						SqlOperator = ">=",
						PropertyName = "EndDate",
						NavigationPath = "Activity",
						Param = filterStartDate.Date.ToString(CultureInfo.InvariantCulture),
						CombinationOperatorToPreviousCondition = Operator.AND
					};
					combinedCondition.AddSubCondition(additionalEndDateQueryCondition);
					// The factory condition comes first, and both date conditions are joined to it
					// with AND.
					additionalFilter = combinedCondition;
				}
			}
			return additionalFilter;
		}

		/// <summary>
		/// No composition of this view type is treated as a manual one.
		/// </summary>
		public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
		{
			return false;
		}

		/// <summary>
		/// Only ChildActivities under an activity row over the ACTIVITY table are related through
		/// the hierarchical id path.
		/// </summary>
		public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
		{
			if (parentQuery.SourceTable.EntityName == "ACTIVITY" &&
				viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityTimeRecordingViewData" &&
				viewTypeComposition.ChildRoleName == "ChildActivities")
			{
				return true;
			}
			return false;
		}

		private TreeQueryProperty CreateStereoTypeHierarchyProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryCustomProperty(attributeTable,  typeof(string), viewAttribute.Name, displayName) { BuiltInPropertyName = "StereoTypeHierarchy", IsBuiltInProperty = true, IsSelectable = false };
		}

		private TreeQueryProperty CreateStereoTypeNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryColumnValueProperty(attributeTable, typeof(string), viewAttribute.Name, displayName, "Name") { BuiltInPropertyName = "StereoTypeName", IsBuiltInProperty = true };
		}

		private TreeQueryProperty CreateStereoTypeIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "IStereoTypeID") { BuiltInPropertyName = "StereoTypeId", IsBuiltInProperty = true, IsSelectable = false };
		}

		/// <summary>
		/// Describes the stereotype table joined for StereoType navigation, in live or revision
		/// form. Both forms use IStereoTypeID as the entity identifier, which the join and
		/// CreateStereoTypeIdProperty read.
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

		public override void ExecuteSqlManualViewCompositionSubQueries(RiaSession session, TreeQuerySqlService treeQuerySqlService,
			TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
		{
		}
	}
}
