/*
 * Builds the tree-grid rows for an activity-with-cost view and widens its cost columns into one
 * set per scaled time interval. QueryTreeGrid checks the context entity and builds a query limited
 * to the context element. QueryViewData runs the base query, the sub queries and the manual
 * composition sub queries, then hands the result to CreateViewDatas. CreateViewDatas makes one
 * ActivityWithCostViewData per result row, attaches its cost-row child and rebuilds its column
 * list. That last step reads the ScaledCostContext kept in base.Context, which GetTreeQueryContext
 * fills, and it throws unless both interval dates are set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices.Costs;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Calculators.Costs;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using ViewData = Ixtevo.RiaFramework.RiaViewData.ViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
	/// <summary>
	/// Grid service for ActivityWithCostViewData rows. The scaled-cost settings, grid columns and
	/// view settings it shares between calls are stored in base.Context as a ScaledCostContext.
	/// </summary>
	public class ActivityWithCostViewTreeGridService : TreeGridServiceBase
	{
		
		public override Type ViewDataType
		{
			get
			{
				return typeof(ActivityWithCostViewData);
			}
		}
		
		
		
		
		/// <summary>
		/// Passes the alias and the revision flag to GetQueryTable_Activity, so entity and revision
		/// queries use the same table layout with an IElement base table.
		/// </summary>
		public override TreeQueryTable GetSourceTable(
			string aliasName,
			bool getRevisionTable)
		{
			return this.GetQueryTable_Activity(aliasName, getRevisionTable);
		}
		
		
		
		
		
		
		public override string SourceEntityFullName
		{
			get
			{
				return "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity";
			}
		}
		
		
		
		
		
		
		public override string SourceEntityTableName
		{
			get
			{
				return "ACTIVITY";
			}
		}
		
		
		
		
		
		
		/// <summary>
		/// This view type has no view type paths to join, so every call returns null and no join is
		/// added.
		/// </summary>
		public override TreeQueryJoin CreateQueryJoinForViewTypePath(
			TreeQuery treeQuery,
			TreeQueryTable parentTable,
			ViewTypePath viewTypePath,
			CustomizedViewTypePath customizedViewTypePath,
			string viewTypeNavigationPath)
		{
			// no view type paths in this activity with costs.
            return null;
		}
		
		
		
		
		
		/// <summary>
		/// Maps each of four supported attribute names to a built-in custom property. Any other
		/// name throws. The display name comes from the customized attribute when one is given,
		/// otherwise from the attribute name.
		/// </summary>
		public override TreeQueryProperty CreateProperty(
			TreeQueryTable attributeTable,
			ViewAttribute viewAttribute,
			CustomizedViewAttribute customizedViewAttribute)
		{
			string displayName = customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;

			if (viewAttribute.Name == "DefinedColumnCount")
			{
				return this.CreateDefinedColumnCountProperty(attributeTable, viewAttribute, displayName);
			}
			else if (viewAttribute.Name == "ProjectEndDate")
			{
				return this.CreateProjectEndDateProperty(attributeTable, viewAttribute, displayName);
			}
			else if (viewAttribute.Name == "ProjectStartDate")
			{
				return this.CreateProjectStartDateProperty(attributeTable, viewAttribute, displayName);
			}
			else if (viewAttribute.Name == "StereoTypeHierarchy")
			{
				return this.CreateStereoTypeHierarchyProperty(attributeTable, viewAttribute, displayName);
			}
			else
			{
				throw new Exception("Invalid property name");
			}
		}
		
		
		
		
		
		
		
		/// <summary>
		/// Fills the shared ScaledCostContext. It does nothing if treeQuery or customizedViewType
		/// is null. Values from contextViewData take priority. Missing values are then refreshed or
		/// computed, and values kept from earlier calls stay if nothing replaces them.
		/// </summary>
		public override void GetTreeQueryContext(
			RiaSession session,
			CustomizedViewType customizedViewType,
			TreeQuery treeQuery,
			ViewData contextViewData = null)
		{
			if (treeQuery == null || customizedViewType == null)
			{
				return;
			}

			// Reuses an existing ScaledCostContext so settings from earlier calls survive. A
			// Context of any other type is replaced with a fresh one.
			var context = base.Context as ScaledCostContext;
			if (context == null)
			{
				context = new ScaledCostContext();
				base.Context = context;
			}

			var activityWithCostViewData = contextViewData as ActivityWithCostViewData; 
			if (activityWithCostViewData != null && activityWithCostViewData.ScaledCostSettings != null)
			{
				context.CurrentSetting = activityWithCostViewData.ScaledCostSettings;
			}

			// Settings that came from contextViewData are also replaced when either interval date
			// is missing. This is because CreateViewDatas needs both dates.
			if (context.CurrentSetting == null || (!context.CurrentSetting.IntervalStartDate.HasValue || !context.CurrentSetting.IntervalEndDate.HasValue))
			{
				context.CurrentSetting = ActivityCostQueryUtil.RefreshScaledCostSettings(session, customizedViewType);
			}

			// Grid columns are computed only once, while the list is null or empty. They must
			// exist before the view-settings fallback below uses them.
			if (context.GridColumns == null || context.GridColumns.Count == 0)
			{
				context.GridColumns = base.GetTreeGridColumns(treeQuery);
			}

			if (activityWithCostViewData != null && activityWithCostViewData.Settings != null)
			{
				context.CurrentViewSettings = activityWithCostViewData.Settings;
			}

			if (context.CurrentViewSettings == null)
			{
				context.CurrentViewSettings = base.GetSettings(session, customizedViewType, context.GridColumns);
			}
		}
		
		
		
		
		/// <summary>
		/// Works in two passes. The first builds one view data per result row, using the base rows
		/// when there is no parent row or the parent's sub query rows otherwise. The second applies
		/// the shared scaled-cost settings to each view data and expands its cost columns per
		/// interval.
		/// </summary>
		public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
		{
			var viewDatas = new List<ViewData>();

			IEnumerable<Hashtable> resultRows;

			// Get result rows for current query / parent view data result row
			if (parentViewDataResultRow == null)
			{
				// Get base query result rows
				resultRows = base.GetBaseQueryResultRows(queryResult);
			}
			else
			{
				// Get result rows for query key related to parent view data result row
				resultRows = base.GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
			}

			// May happen for subqueries where there are no children for a certain row in the parent result set.
			if (resultRows == null)
			{
				// A null row set returns an empty list before the context check. An empty but
				// non-null row set still reaches the check below.
				return viewDatas;
			}

			foreach (var resultRow in resultRows)
			{
				var viewData = new ActivityWithCostViewData();
				// The query id comes from the customized view type when there is one, otherwise
				// from the view type itself.
				viewData.QueryId = EntityService.GetEntityId(session, customizedViewType ?? (object)viewType);
				viewData.Name = customizedViewType != null ? customizedViewType.Name : string.Empty;
				// Each view data gets its own column collection. The second pass clears and
				// refills it for that view data only.
				viewData.GridColumns = new ViewDataCollection<GridColumnViewData>(base.GetTreeGridColumns(queryResult.TreeQuery));
				viewData.DataServiceKind = DataServiceKind.TreeQueryService;
				viewData.EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, resultRow, queryResult.TreeQuery.ContextRevisionPoint);
				viewData.AdditionalValues = queryResult.GetAdditionalColumnValues(resultRow);

				// Populate view data with view data for view compositions
				CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, resultRow);

				viewDatas.Add(viewData);
			}

			// Both interval dates must be present. Otherwise the columns below cannot be scaled,
			// so this throws instead of returning rows.
			var context = base.Context as ScaledCostContext;
			if (context == null || context.CurrentSetting == null || (!context.CurrentSetting.IntervalStartDate.HasValue || !context.CurrentSetting.IntervalEndDate.HasValue))
			{
				throw new Exception("internal error: Missing currentSettings");
			}

			DateTime scaledIntervalStartDate = context.CurrentSetting.IntervalStartDate.Value;
			DateTime scaledIntervalEndDate = context.CurrentSetting.IntervalEndDate.Value;
			TimeScaleUnit scaledTimeScaleUnit = (TimeScaleUnit)context.CurrentSetting.TimeScaleUnit;
			// Cost columns are found in the context's column list, but the columns that get
			// rebuilt are each view data's own list.
			List<GridColumnViewData> originalColumns = context.GridColumns;

			foreach (ActivityWithCostViewData viewData in viewDatas)
			{
				// Shared view settings from the context win. Without them, settings are computed
				// from this view data's columns.
				viewData.Settings = context.CurrentViewSettings ?? base.GetSettings(session, customizedViewType, viewData.GridColumns.Items);
				viewData.ScaledCostSettings = context.CurrentSetting;

				bool excludeStartDateCost, excludeFinishDateCost, addRowTotal, addRowTotalPct, addColTotal, addColTotalPct;
				// Returns the keys of the cost columns among the context columns. Membership is
				// tested later with Contains on each column key.
				var costColumns = ActivityCostQueryUtil.GetCostColumns(originalColumns, out excludeStartDateCost, out excludeFinishDateCost, out addRowTotal, out addRowTotalPct, out addColTotal, out addColTotalPct);
				// The same fixed de-DE culture is passed to interval creation for every row,
				// whatever the session uses.
				var isoCultureInfo = new CultureInfo("de-DE");
				// Each returned interval carries ScaledColKeysByColKey. This maps an original cost
				// column key to the key of its copy for that interval.
				var scaledColumns = ActivityCostCalculator.CreateScaledCostIntervals(scaledIntervalStartDate, scaledIntervalEndDate, scaledTimeScaleUnit, costColumns, isoCultureInfo);

				// Recorded before the expansion, so it counts the columns as defined in the view,
				// not the scaled copies.
				viewData.DefinedColumnCount = viewData.GridColumns.Items.Count;

				// The project is used only when the context element is not an Activity. In that
				// case the dates span the earliest start and latest end of the project's root
				// activities.
				var project = customizedViewType.GetElementContext(session) as Project; 
				var activity = customizedViewType.ContextElement as Activity;
				if (activity != null)
				{
					viewData.ProjectStartDate = activity.StartDate;
					viewData.ProjectEndDate = activity.EndDate;
				}
				else
				{
					viewData.ProjectStartDate = project.RootActivities.Min(activity1 => activity1.StartDate);
					viewData.ProjectEndDate = project.RootActivities.Max(activity1 => activity1.EndDate);
				}
			

				// Add needed columns for scaled costs
				var originalCoulmnsCopy = viewData.GridColumns.Items.ToList();
				viewData.GridColumns.Items.Clear();
				// Every output column is renumbered from zero in output order, so Index always
				// matches its position in the rebuilt list.
				int index = 0;
				for (int i = 0; i < originalCoulmnsCopy.Count;i++)
				{
					var column = originalCoulmnsCopy[i];
					// A non-cost column keeps its place in the sequence and only gets its new
					// index.
					if (!costColumns.Contains(column.Key))
					{
						// not a cost column - ignore any scaling mojo
						column.Index = index;
						viewData.GridColumns.Items.Add(column);
						index++;
						continue;
					}

					// cost columns - add for each scale interval
					var partOfOriginalSegment = new List<GridColumnViewData>() { column }; 
					for (int j = i + 1; j < originalCoulmnsCopy.Count;j++)
					{
						var colCandidate = originalCoulmnsCopy[j];
						if (!costColumns.Contains(colCandidate.Key))
						{
							// not a cost column - exit check inner
							break;
						}
						partOfOriginalSegment.Add(colCandidate);
						i++;
					}

					foreach (var scaledInterval in scaledColumns)
					{
						foreach (var partialColumn in partOfOriginalSegment)
						{
							string newColKey;
							// A cost column with no key mapped in an interval gets no copy for
							// that interval. A cost column that no interval maps disappears from
							// the output.
							if (scaledInterval.ScaledColKeysByColKey.TryGetValue(partialColumn.Key, out newColKey))
							{
								viewData.GridColumns.Items.Add(ActivityCostCalculator.CreateScaleGridColumn(partialColumn, newColKey, index));
								index++;
							}
						}
					}
				}
			}
			return viewDatas;
		}

		/// <summary>
		/// Creates child view datas for view data.
		/// </summary>
		/// <param name="session"></param>
		/// <param name="viewType"></param>
		/// <param name="customizedViewType"></param>
		/// <param name="queryResult"></param>
		/// <param name="viewData"></param>
		/// <param name="viewDataSqlResultRow"></param>
		private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, ActivityWithCostViewData viewData, Hashtable viewDataSqlResultRow)
		{
			// Only child view types that are tree query view types, with the role
			// ActivityCostRowView, produce a child. Every other composition is passed over.
			foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
			{
				var childViewType = viewTypeComposition.ChildViewType;

				if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
				{
					var childCustomizedViewType = this.GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
					var childQueryKey = base.GetQueryKey(queryResult.TreeQuery, viewTypeComposition);

					if (viewTypeComposition.ChildRoleName == "ActivityCostRowView")
					{
						#region ActivityCostRowView

						// A null sub query result means no cost-row sub query ran, so
						// ActivityCostRowView stays unset.
						var childSqlResult = this.SubQueryResult(queryResult, childQueryKey); 
						if (childSqlResult != null)
						{
							// This is a direct cast, so the service registered for this child view
							// type must be an ActivityCostRowViewTreeGridService or an
							// InvalidCastException is thrown.
							var gridQueryService = (ActivityCostRowViewTreeGridService)this.GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);
							var childViewDatas = gridQueryService.InternalCreateViewDatas(session, childViewType, childCustomizedViewType, childQueryKey, childSqlResult, viewDataSqlResultRow);
							// Only the first cost-row view data is kept. It is null when the
							// parent row has no matching child rows.
							viewData.ActivityCostRowView = childViewDatas.Cast<ActivityCostRowViewData>().ToList().FirstOrDefault();
						}
						#endregion ActivityCostRowView
					}
				}
			}
		}

		/// <summary>
		/// Queries the given tree query using the supplied session and returns the resulting view datas
		/// </summary>
		/// <param name="session">Active session to use for data access and security check</param>
		/// <param name="query">Query that specifies the requested view data</param>
		/// <param name="queryContext">Query context specifying context to use when executing query</param>
		/// <param name="viewType">Root view type</param>
		/// <param name="customizedViewType">The customized view type representing the root view data</param>
		/// <returns>List of queried view datas</returns>
		public override IEnumerable<ViewData> QueryViewData(
			RiaSession session, 
			TreeQuery query, 
			TreeQueryContext queryContext, 
			ViewType viewType, 
			CustomizedViewType customizedViewType)
		{
			// Runs in order: base query, metadata sub queries, then manual composition sub
			// queries. Building the view datas with a null parent row makes CreateViewDatas read
			// the base rows.
			var service = new TreeQuerySqlService(session, query);

			service.ExecuteSqlBaseQuery(queryContext);

			// Now run sub queries in metadata
			service.ExecuteSqlSubQueries();

			this.ExecuteSqlManualViewCompositionSubQueries(session, service, query, queryContext, viewType, customizedViewType);

			return this.CreateViewDatas(session, viewType, customizedViewType, query.Key, service.Result, null);
		}

		/// <summary>
		/// Loads lazy children in view data.
		/// </summary>
		/// <param name="session"></param>
		/// <param name="customizedViewType"></param>
		/// <param name="viewType"></param>
		/// <param name="viewData"></param>
		/// <param name="subTreeRequest"></param>
		/// <param name="queryDepth"></param>
		/// <param name="filters"></param>
		public void LoadViewDataForLazyChildCollections(
			RiaSession session, 
			CustomizedViewType customizedViewType, 
			ViewType viewType, 
			ActivityWithCostViewData viewData, 
			SubTreeRequest subTreeRequest, 
			int queryDepth,
			IEnumerable<Filter> filters)
		{
			foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
			{
			}
			// The only change this method makes is marking the view data's lazy children as
			// loaded.
			viewData.AreLazyChildrenLoaded = true;
		}

		/// <summary>
		/// Loads the sub tree of view data with the given depth and using the given filters.
		/// </summary>
		/// <param name="session"></param>
		/// <param name="customizedViewType"></param>
		/// <param name="viewType"></param>
		/// <param name="viewData"></param>
		/// <param name="subTreeRequest">The request specifying which view data in the sub tree that needs to be loaded.</param>
		/// <param name="depth"></param>
		/// <param name="filters"></param>
		public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
		{
			// Throws for any view data that is not an ActivityWithCostViewData. It then loads lazy
			// children and recurses into the cost-row child with depth reduced by one.
			var activityWithCostViewData = viewData as ActivityWithCostViewData;
			if(activityWithCostViewData == null)
				throw new ArgumentException("view data must be of type ActivityWithCostViewData", "viewData");

			// Load lazy children
			if(subTreeRequest == null)
			{
				// Running each client time. View optimization is possible (not valid outside of given query / depth). 
				if (depth == 0)
				{
					return;
				}

				this.LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, activityWithCostViewData, subTreeRequest, depth, filters);
			}
			else
			{
				// With a request, DontRefresh stops this node and its whole subtree. Otherwise
				// lazy children load only when the request asks for them.
				if(subTreeRequest.DontRefresh)
				{
					return;
				}

				// Load lazy children when the request asks for them
				if (subTreeRequest.AreLazyChildrenLoaded)
				{
					this.LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, activityWithCostViewData, subTreeRequest, depth, filters);
				}	
			}

			foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
			{
				var childViewType = viewTypeComposition.ChildViewType;

				if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
				{
					var childCustomizedViewType = this.GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);

					var gridQueryService = this.GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);

					IEnumerable<ViewData> childViewDatas = null; 
					// Only the ActivityCostRowView child is held on this view data, so
					// compositions with other roles yield no children to load.
					if (viewTypeComposition.ChildRoleName == "ActivityCostRowView" && activityWithCostViewData.ActivityCostRowView != null)
					{
						childViewDatas = new List<ViewData>()
						{
							activityWithCostViewData.ActivityCostRowView
						};
					}

					if (childViewDatas != null)
					{
						foreach (var childViewData in childViewDatas)
						{
							if(subTreeRequest == null)
							{
								// The child is loaded without a request, so its own service
								// applies the depth check with the reduced depth.
								gridQueryService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, null, depth - 1, filters);
							}
							else
							{
								SubTreeRequest subTreeSubRequest;
								// A child is loaded only when the request has a sub request for
								// that child's view data id. Other children are left as they are.
								if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out subTreeSubRequest))
								{
									gridQueryService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, subTreeSubRequest, depth - 1, filters);	
								}
							}
						}
					}
				}
			}
		}
		
		
		
		
		
		
		
		
		
		
		/// <summary>
		/// Parent and child queries need no extra context for their compositions, so this does
		/// nothing.
		/// </summary>
		public override void SetQueryContextForViewTypeComposition(
			TreeQuery parentQuery,
			TreeQuery thisQuery,
			ViewTypeComposition viewTypeComposition)
		{
		}
		
		
		
		
		
		
		/// <summary>
		/// No composition is loaded lazily. Children are always part of the query that runs
		/// immediately.
		/// </summary>
		public override bool IsLazyLoadViewTypeComposition(
			TreeQuery parentQuery,
			ViewType parentViewType,
			ViewTypeComposition viewTypeComposition)
		{
			return false;
		}
		
		
		
		
		
		
		/// <summary>
		/// No composition is treated as manual here.
		/// </summary>
		public override bool IsManualViewTypeComposition(
			TreeQuery parentQuery,
			ViewType parentViewType,
			ViewTypeComposition viewTypeComposition)
		{
			return false;
		}
		
		
		
		
		
		
		
		
		/// <summary>
		/// Compositions are not resolved through hierarchical ids here.
		/// </summary>
		public override bool IsEntityRelationshipUsingHierarchicalId(
			TreeQuery parentQuery,
			ViewType parentViewType,
			ViewTypeComposition viewTypeComposition)
		{
			return false;
		}
		
		
		
		
		
		
		
		
		
		
		
		
		/// <summary>
		/// The context entity must be a non-null CustomizedViewType with a context element, or this
		/// throws. The query is built for the given revision point and limited to that element's
		/// id. The result is the first view data, or null when nothing matches.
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

			var customizedViewType = contextEntity as CustomizedViewType;
			if (customizedViewType == null)
			{
				throw new ArgumentException("context entity must be of type CustomizedViewType", "contextEntity");
			}
			var viewType = customizedViewType.GetViewType(session);

			var revisionPoint = this.GetRevisionPoint(session, revisionPointId);
            var query = this.CreateQuery(session, viewType, customizedViewType, this.GetQueryKey(viewType), true, revisionPoint, 0, filter);

			// Create query context from context entity - this case an element
			var contextElement = customizedViewType.ContextElement;

			if (contextElement == null)
			{
				// The message uses a pipe-separated layout: a marker, a resource key, then the
				// customized view type's name as the argument.
				throw new Exception(string.Format("_MESSAGE_|TreeQueryComponent_Exceptions_CustomizedViewTypeHasNoContextElementSet|{0}", customizedViewType.Name));
			}

            List<string> identifiers = new List<string>()
            {
                contextElement.Id.ToString()
            };

            // Limits the query to the single context element. The service's IgnoreWhereCondition
            // setting is passed through.
            TreeQueryContext queryContext = new TreeQueryContext();
            queryContext.ElementIdentifiers = identifiers;
            queryContext.IgnoreWhereCondition = this.IgnoreWhereCondition;

			return this.QueryViewData(session, query, queryContext, viewType, customizedViewType).FirstOrDefault();
		}
		
		
		/// <summary>
		/// Describes the activity table for a query. The revision variant uses its own identifier,
		/// entity and revision-point fields, and the plain variant uses ID for both identifiers.
		/// Either way the IElement table is attached as the base table, with the alias extended by
		/// a suffix, so "a" becomes "a_IElement".
		/// </summary>
		public TreeQueryTable GetQueryTable_Activity(
			string tableAlias,
			bool getRevisionTable)
		{
			var table = new TreeQueryTable(
				getRevisionTable ? "ActivityRevision" : "ACTIVITY",
				"ACTIVITY",
				tableAlias,
				getRevisionTable);
			
			if (getRevisionTable)
			{
				table.TableIdentifierField = "ActivityRevisionID";
				table.EntityIdentifierField = "ActivityID";
				table.RevisionPointIdentifierField = "ActivityRevisionPointID";
				table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ActivityRevision";
				table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
			}
			else
			{
				table.TableIdentifierField = "ID";
				table.EntityIdentifierField = table.TableIdentifierField;
				table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity";
				table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
			}
			
			// Create super type tables

            //---- IElement ----
            table.BaseTable = this.GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);

			return table;
		}

        /// <summary>
        /// Describes the IElement table. The revision variant adds revision-kind and deleted-stub
        /// fields. Both variants set Version, the hierarchy path field and the stereotype field
        /// used to link user-defined properties.
        /// </summary>
        public TreeQueryTable GetQueryTable_IElement(
			string tableAlias,
			bool getRevisionTable)
		{
			var table = new TreeQueryTable(
				getRevisionTable ? "IElementRevision" : "IElement",
				"IElement",
				tableAlias,
				getRevisionTable);
			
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
				table.VersionField = "Version";
			}
			
            #region IsElementUserdefinedPropertiesOwner
            #region Implement IElement.HierarchyId

            table.HierarchyIdPathField = "HierarchicalOwnerId";

            #endregion Implement IElement.HierarchyId
			#region Implement IHasStereotype

			table.IsElementUserdefinedPropertiesOwner = true;
			table.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";
			#endregion Implement IHasStereotype
			
			#endregion IsElementUserdefinedPropertiesOwner
			
			return table;
		}
		
		/// <summary>
		/// Each of the four helpers makes a built-in custom property with the same name as its
		/// attribute. They differ only in value type: long for the column count, DateTime for the
		/// two dates, string for the stereotype hierarchy.
		/// </summary>
		private TreeQueryProperty CreateDefinedColumnCountProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryCustomProperty(attributeTable, typeof(long), viewAttribute.Name, displayName) { BuiltInPropertyName = "DefinedColumnCount", IsBuiltInProperty = true };
		}
		
		private TreeQueryProperty CreateProjectEndDateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryCustomProperty(attributeTable, typeof(DateTime), viewAttribute.Name, displayName) { BuiltInPropertyName = "ProjectEndDate", IsBuiltInProperty = true };
		}
		
		private TreeQueryProperty CreateProjectStartDateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryCustomProperty(attributeTable, typeof(DateTime), viewAttribute.Name, displayName) { BuiltInPropertyName = "ProjectStartDate", IsBuiltInProperty = true };
		}
		
		private TreeQueryProperty CreateStereoTypeHierarchyProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryCustomProperty(attributeTable, typeof(string), viewAttribute.Name, displayName) { BuiltInPropertyName = "StereoTypeHierarchy", IsBuiltInProperty = true };
		}
	}
}
