/*
 * Builds the domain backlog tree grid over packages. QueryTreeGrid turns a customized view type
 * into a query rooted at one context element. QueryViewData runs the base SQL, then the generic
 * sub-queries, then the manual package sub-queries, and CreateViewDatas maps each result row to a
 * DomainBacklogViewData. For the DomainBacklogs child role, rows from the requirements backlog
 * package service are filtered by context element and stereotype, then ordered and numbered.
 * LoadSubTree walks the same backlog collections recursively with a shrinking depth, and
 * GetQueryTable_IPackage lays the package table, current or revision, over the element table.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementQueryServices
{
	public partial class DomainBacklogViewTreeGridService : TreeGridServiceBase
	{
		#region Properties

		/// <summary>
		/// Tells the base class which view data type this service produces; CreateViewDatas creates
		/// only this type, which the casts in LoadSettings and LoadSubTree rely on.
		/// </summary>
		public override Type ViewDataType
		{
			get
			{
				return typeof(DomainBacklogViewData);
			}
		}

		#endregion

		#region TreeGridServiceBase overrides

		/// <summary>
		/// Every query of this service starts from the package table; getRevisionTable switches to
		/// the revision tables laid out in GetQueryTable_IPackage.
		/// </summary>
		public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
		{
			return GetQueryTable_IPackage(aliasName, getRevisionTable);
		}

		/// <summary>
		/// These name the same entity and table as GetQueryTable_IPackage builds for the current,
		/// non-revision case.
		/// </summary>
		public override string SourceEntityFullName { get { return "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"; } }
		public override string SourceEntityTableName { get { return "IPackage"; } }

		/// <summary>
		/// No join is built for any view type path; null is returned for all of them.
		/// </summary>
		public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
		{
	
			return null;
		}

		/// <summary>
		/// Only the StereoTypeHierarchy attribute is supported and any other attribute name throws.
		/// The display name comes from the customized attribute when one is given, else from the
		/// attribute name.
		/// </summary>
		public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
		{
			var displayName = (customizedViewAttribute != null) ? customizedViewAttribute.DisplayName : viewAttribute.Name;

			if (viewAttribute.Name == "StereoTypeHierarchy")
			{
				return CreateStereoTypeHierarchyProperty(attributeTable, viewAttribute, displayName);
			}

			throw new Exception("Invalid property name");
		}

		/// <summary>
		/// With no parent row the base query rows are used, otherwise only the sub-query rows
		/// belonging to that parent. Each row becomes one DomainBacklogViewData with query id,
		/// columns and entity id, and its backlog children are built before it is added. A null row
		/// set gives an empty list.
		/// </summary>
		public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
		{
			var resultViewDatas = new List<ViewData>();

			IEnumerable<Hashtable> queryResultRows;

			if (parentViewDataResultRow == null)
			{
				queryResultRows = GetBaseQueryResultRows(queryResult);
			}
			else
			{
				queryResultRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
			}

			if (queryResultRows == null)
			{
				return resultViewDatas;
			}

			foreach (var sqlResultRow in queryResultRows)
			{
				var viewData = new DomainBacklogViewData();

				// The query id comes from the customized view type when present, else from the
				// plain view type; the name is empty without a customized view type.
				viewData.QueryId = EntityService.GetEntityId(session, ((object)customizedViewType ?? viewType));
				viewData.Name = (customizedViewType != null) ? customizedViewType.Name : String.Empty;
				viewData.GridColumns = new ViewDataCollection<GridColumnViewData>(GetTreeGridColumns(queryResult.TreeQuery));
				viewData.DataServiceKind = DataServiceKind.TreeQueryService;
				viewData.EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, sqlResultRow, queryResult.TreeQuery.ContextRevisionPoint);
				viewData.AdditionalValues = queryResult.GetAdditionalColumnValues(sqlResultRow);

				// The current row is passed on as the parent row, so each backlog list holds only
				// child rows under this row.
				CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, sqlResultRow);

				resultViewDatas.Add(viewData);
			}

			// One global stereotype hierarchy, looked up for the CustomizedViewType type, is
			// shared by every row; when no such stereotype exists the rows keep
			// StereoTypeHierarchy unset.
			var stereoType = session.GetGlobalStereoTypeByType(typeof(CustomizedViewType));
			var hierarchy = stereoType?.GetStereoTypeHierarchy(session);

			if (stereoType != null)
			{
				foreach (var dbwv in resultViewDatas.OfType<DomainBacklogViewData>())
				{
					dbwv.StereoTypeHierarchy = hierarchy;
				}
			}
			
			// The cast holds because every item was created as DomainBacklogViewData above.
			LoadSettings(session, customizedViewType, resultViewDatas.Cast<DomainBacklogViewData>());

			return resultViewDatas;
		}
		
		/// <summary>
		/// Attaches per-user backlog settings to each row. Nothing happens without a customized
		/// view type or when the session user cannot be found. The user's backlog settings are read
		/// once and reused for every row.
		/// </summary>
		private void LoadSettings(RiaSession session, CustomizedViewType customizedViewType, IEnumerable<DomainBacklogViewData> viewDatas)
		{
			if (customizedViewType == null)
			{
				return;
			}
			
			var sessionInfo = (ObjectifSessionInfo)session.SessionInfo;
			var user = EntityService.QueryEntity<User>(session, sessionInfo.UserEntityId);

			if (user == null)
			{
				return;
			}
			
			var userBacklogSettings = user.GetUserActivityBacklogSettings(session);

			foreach (var viewData in viewDatas)
			{
				// Rows that carry a revision entity id get no settings.
				if (viewData.EntityId is RevisionEntityId)
				{
					continue;
				}

				viewData.ViewSettings = ActivityQuerySettingsService.CreateActivityBacklogSettings(session, customizedViewType, user, viewData.Id, userBacklogSettings);
			}
		}

		/// <summary>
		/// Fills viewData.DomainBacklogs for the DomainBacklogs child role. Child rows are created
		/// by the requirements backlog package service, then picked per configured context element,
		/// filtered by stereotype, ordered and numbered. Children that are not tree-query view
		/// types are skipped, and other roles get no collection.
		/// </summary>
		private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, DomainBacklogViewData viewData, Hashtable viewDataSqlResultRow)
		{
			#region Setup CustomizedViewType children

			foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
			{
				if (!TreeQueryViewType.IsTreeQueryViewType(viewTypeComposition.ChildViewType))
				{
					continue;
				}

				var childViewTypeCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
				var queryKey = GetQueryKey(queryResult.TreeQuery, viewTypeComposition);
			}

			#endregion

			#region Create child ViewDatas

			foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
			{
				var childViewType = viewTypeComposition.ChildViewType;

				if (!TreeQueryViewType.IsTreeQueryViewType(childViewType))
				{
					continue;
				}

				// child viewType may have a certain CustomizedViewType assigned
				// so we need to try to get it here as well
				var childViewTypeCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);

				var queryKey = GetQueryKey(queryResult.TreeQuery, viewTypeComposition);

				if (viewTypeComposition.ChildRoleName == "DomainBacklogs")
				{
					var childQueryResult = SubQueryResult(queryResult, queryKey);

					// No sub-query result for this key leaves DomainBacklogs unset for this row.
					if (childQueryResult == null) continue;

					// The child service builds the backlog package rows for this parent row; the
					// cast expects the DomainBacklogs child view type to be served by
					// RequirementsBacklogPackageViewTreeGridService.
					var childResults = ((RequirementsBacklogPackageViewTreeGridService)GetTreeGridQueryService(session, viewTypeComposition.ChildViewType)).CreateViewDatas(session, childViewType, childViewTypeCustomizedViewType, queryKey, childQueryResult, viewDataSqlResultRow);
					var viewDatas = new List<ViewData>();

				
					// Element contexts of all configured context elements; the stereotype lookups
					// below run once for each of them.
					var rootElements =
						childViewTypeCustomizedViewType.ContextElements.Select(ce => ce.ContextElement.GetElementContext())?.ToHashSet();

					// Stays null when no source stereotype is configured, which later means source
					// packages are not filtered. Otherwise, for each element context, it collects
					// the id of the stereotype under the root stereotype whose name matches the
					// configured one case-insensitively, plus the ids of all its sub-stereotypes.
					HashSet<long> sourceStereoTypeIds = null;

					if (customizedViewType.SourceContextElementStereoType != null)
					{
						sourceStereoTypeIds = new HashSet<long>();
						var rootStereotype = customizedViewType.SourceContextElementStereoType.GetRootStereoType(session);

						foreach (var element in rootElements)
						{
							var stereotypeHierarchy = rootStereotype.GetStereoTypeWithAllSubStereoTypes(session, element)
								.FirstOrDefault(s =>
									s.Name.Equals(customizedViewType.SourceContextElementStereoType.Name,
										StringComparison.InvariantCultureIgnoreCase));
							
							// A context with no stereotype of that name adds nothing to the set.
							if (stereotypeHierarchy != null)
							{
								sourceStereoTypeIds.UnionWith(
									stereotypeHierarchy.GetStereoTypeWithAllSubStereoTypes(session, element).Select(s => s.Id));
							}
						}

					}

					// Built the same way as the source set, from the target stereotype; target
					// packages are filtered against it.
					HashSet<long> targetStereoTypeIds = null;

					if (customizedViewType.TargetContextElementStereoType != null)
					{
						targetStereoTypeIds = new HashSet<long>();
						var rootStereotype = customizedViewType.TargetContextElementStereoType.GetRootStereoType(session);

						foreach (var element in rootElements)
						{
							var stereotypeHierarchy = rootStereotype.GetStereoTypeWithAllSubStereoTypes(session, element)
								.FirstOrDefault(s =>
									s.Name.Equals(customizedViewType.TargetContextElementStereoType.Name,
										StringComparison.InvariantCultureIgnoreCase));
							
							if (stereotypeHierarchy != null)
							{
								targetStereoTypeIds.UnionWith(
									stereotypeHierarchy.GetStereoTypeWithAllSubStereoTypes(session, element).Select(s => s.Id));
							}
						}

					}

					// Positions start at 1 and advance for every context element considered,
					// including those without a matching child row, so gaps can appear. Example:
					// contexts A (no row), B and C give A skipped with the counter moving from 1
					// to 2, B position 2 and C position 3.
					var contextElementCounter = 1L;

					// Source contexts come first because true sorts above false in descending
					// order, then by element position; contexts without a position get
					// Int16.MaxValue and so go last.
					foreach (var backlogContext in childViewTypeCustomizedViewType.ContextElements.OrderByDescending(ce => ce.IsSource).ThenBy(ce => ce.ElementPosition == null ? Int16.MaxValue : ce.ElementPosition.Position))
					{
						var contextElements = new List<IElement>();

						// A hierarchical context expands a package into the package tree reached
						// through Packages and is filtered by the source or target stereotype set.
						// A non-hierarchical context contributes its element alone, without
						// stereotype filtering.
						if (backlogContext.Hierarchical)
						{
							var parentPackage = backlogContext.ContextElement as IPackage;

							if (parentPackage != null)
								contextElements.AddRange(parentPackage.WithChildren((IPackage p) => p.Packages));

							var stereotypeFilterCollection = backlogContext.IsSource ? sourceStereoTypeIds : targetStereoTypeIds;

							if (stereotypeFilterCollection != null)
							{
								// Only packages whose stereotype id is in the set stay; an empty
								// set removes all of them.
								contextElements = contextElements.Where(p => stereotypeFilterCollection.Contains(p.StereoType.Id)).ToList();
							}
						}
						else
						{
							contextElements.Add(backlogContext.ContextElement);
						}

						// Within one context, elements are handled in HierarchicalOwnerId order.
						foreach (var contextElement in contextElements.OrderBy(p => p.HierarchicalOwnerId))
						{
							// Matching is by entity id string; an element with no child row still
							// uses up a position number.
							var backlogPackageForContextElement = 
								childResults.FirstOrDefault(vd => vd.EntityId.Id == contextElement.Id.ToString()) as RequirementsBacklogPackageViewData;

							if (backlogPackageForContextElement == null)
							{
								contextElementCounter++;
								continue;
							}

							// An element reached by several contexts is added only once, but its
							// IsSourceBacklog and Position are overwritten by the last context
							// that reaches it. Because source contexts come first, a package in
							// both a source and a target context ends up marked as target.
							if (!(viewDatas.FirstOrDefault(vd => vd.EntityId.Id == contextElement.Id.ToString()) is
								RequirementsBacklogPackageViewData))
							{
								viewDatas.Add(backlogPackageForContextElement);
							}

							backlogPackageForContextElement.IsSourceBacklog = backlogContext.IsSource;
							backlogPackageForContextElement.Position = contextElementCounter;
							contextElementCounter++;
						}
					}

					// Without any configured context element, the first child row alone becomes
					// the backlog; with no child rows there is no backlog.
					if (!childViewTypeCustomizedViewType.ContextElements.Any() && childResults.Any())
					{
						viewDatas.Add(childResults.First());
					}

					// The list keeps the order in which elements were first added, not the order
					// of their Position values.
					viewData.DomainBacklogs =
						new ViewDataCollection<RequirementsBacklogPackageViewData>(
							viewDatas.Cast<RequirementsBacklogPackageViewData>().ToList());
				}
			}

			#endregion
		}
		#endregion

		#region Queries

		/// <summary>
		/// Runs the base query, then the generic composition sub-queries, then the manual package
		/// sub-queries on the same SQL service, and builds view data from the combined result; the
		/// null parent row selects the base rows.
		/// </summary>
		public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
		{
			var treeQuerySqlService = new TreeQuerySqlService(session, query);

			// SQL Query ausführen
			treeQuerySqlService.ExecuteSqlBaseQuery(queryContext);

			// execute generic child queries (ViewTypeCompositions) recursively
			treeQuerySqlService.ExecuteSqlSubQueries();

			// execute manual ViewCompositionSubQueryOnCustomViewTypePath here
			ExecuteSqlManualViewCompositionSubQueries(session, treeQuerySqlService, query, queryContext, viewType, customizedViewType);

			return CreateViewDatas(session, viewType, customizedViewType, query.Key, treeQuerySqlService.Result, null);
		}

		/// <summary>
		/// Only sets AreLazyChildrenLoaded; LoadSubTree calls it for a full load and for requests
		/// whose target had lazy children loaded.
		/// </summary>
		public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, DomainBacklogViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters)
		{
			foreach (var childType in viewType.ChildViewTypeCompositions)
			{

			}

			viewData.AreLazyChildrenLoaded = true;
		}

		/// <summary>
		/// Walks the DomainBacklogs collection built by CreateViewDatas and hands each backlog to
		/// the child service with depth reduced by one. Without a sub-tree request, depth 0 stops
		/// the walk. With a request, DontRefresh stops it, and only children with a matching
		/// sub-request are visited. Throws when the view data is not a DomainBacklogViewData.
		/// </summary>
		public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
		{
			var typedViewData = viewData as DomainBacklogViewData;

			if (typedViewData == null)
			{
				throw new ArgumentException("view data must be of type DomainBacklogViewData", "viewData");
			}

			if (subTreeRequest == null)
			{
				if (depth == 0)
				{
					return;
				}

				// full load root is requested
				LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, typedViewData, subTreeRequest, depth, filters);
			}
			else
			{
				// target sub tree item is found
				// in client there has probably been something moved from here to somewhere else
				// this is probably still a valid sub tree, the client should be getting the moved item by other subtreerequest

				if (subTreeRequest.DontRefresh)
				{
					return;
				}

				if (subTreeRequest.AreLazyChildrenLoaded)
				{
					// the target sub tree item has loaded lazy items so let's load them here and get rid of request
					LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, typedViewData, subTreeRequest, depth, filters);
				}
			}

			foreach (var childType in viewType.ChildViewTypeCompositions)
			{
				var childViewType = childType.ChildViewType;

				if (!TreeQueryViewType.IsTreeQueryViewType(childViewType))
				{
					continue;
				}

				var childViewTypeCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, childType);
				var childTreeGridService = GetTreeGridQueryService(session, childType.ChildViewType);
				IEnumerable<ViewData> viewDataCollection = null;

				// Only the DomainBacklogs role has a collection here; other roles, and backlogs
				// that were never built, are skipped.
				if (childType.ChildRoleName == "DomainBacklogs" && typedViewData.DomainBacklogs != null)
				{
					viewDataCollection = typedViewData.DomainBacklogs.Items;
				}
				
				if (viewDataCollection == null)
				{
					// child viewdata collection has not been queried so skip it
					continue;
				}

				foreach (var childViewData in viewDataCollection)
				{
					// A full load passes no sub-request, so every backlog is loaded, one depth
					// level lower.
					if (subTreeRequest == null)
					{
						// full load root is requested
						childTreeGridService.LoadSubTree(session, childViewTypeCustomizedViewType, childViewType, childViewData, null, depth - 1, filters);
					}
					else
					{
						SubTreeRequest childSubTreeRequest;

						if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out childSubTreeRequest))
						{
							childTreeGridService.LoadSubTree(session, childViewTypeCustomizedViewType, childViewType, childViewData, childSubTreeRequest, depth - 1, filters);
						}
					}
				}
			}
		}

		#endregion

		#region Query Context

		/// <summary>
		/// Adds nothing to the child query context.
		/// </summary>
		public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
		{
		}

		/// <summary>
		/// View type extensions are not supported by this service and throw.
		/// </summary>
		public override void SetQueryContextForViewTypeExtension(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeExtension viewTypeExtension)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// No composition of this view is reported as lazy-loaded.
		/// </summary>
		public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
		{
			return false;
		}

		public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
		{
			return false;
		}

		/// <summary>
		/// Runs each non-lazy manual sub-query over IPackage for the packages named by the
		/// sub-query's customized view type, linked to the parent query's entity id column. Source
		/// and target contexts are gathered separately, and hierarchical ones add the whole package
		/// tree. With no source package the root package is used. The ids of both lists are merged
		/// without duplicates.
		/// </summary>
		public override void ExecuteSqlManualViewCompositionSubQueries(RiaSession session, TreeQuerySqlService treeQuerySqlService, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
		{
			foreach (var subQuery in query.ManualViewCompositionSubQueries)
			{
				if (subQuery.IsLazyLoaded)
				{
					continue;
				}

				// all child IPackages
				if (subQuery.SourceTable.EntityName == "IPackage")
				{
					// Ties the sub-query to the parent's entity identifier; the context field is
					// the constant ConstParentId column added below.
					subQuery.ParentQueryContextIdentifierTable = query.SourceTable;
					subQuery.ParentQueryContextIdentifierResultAlias = query.SourceTable.EntityIdentifierAlias;
					subQuery.ParentQueryContextIdentifierFieldName = query.SourceTable.EntityIdentifierField;
					subQuery.ManuellViewCompositionContextFieldName = "ConstParentId";

					// The IPackage (root Package)
					var rootPackage = customizedViewType.ContextElement as IPackage;

					// ChildIds are either direct children of ConstParentId (if Hierarchic = false)
					// or: in addition to above, all children of the children (if Hierarchic = true)
					var customizedViewTypeForQueryContext = subQuery.QueryEntity as CustomizedViewType;

					// Sub-queries not keyed by a customized view type are not executed.
					if (customizedViewTypeForQueryContext == null)
					{
						continue;
					}

					var contextElements = customizedViewTypeForQueryContext.ContextElements;
					var sourcePackages = new List<IPackage>();
					var targetPackages = new List<IPackage>();

					foreach (CustomizedViewTypeContext context in contextElements)
					{
						// Context elements that are not packages are ignored.
						if (!(context.ContextElement is IPackage package))
						{
							continue;
						}

						if (context.Hierarchical)
						{
							if (context.IsSource)
							{
								sourcePackages.AddRange(package.WithChildren((IPackage p) => p.Packages));
							}
							else
							{
								targetPackages.AddRange(package.WithChildren((IPackage p) => p.Packages));
							}
						}
						else
						{
							if (context.IsSource)
							{
								sourcePackages.Add(package);
							}
							else
							{
								targetPackages.Add(package);
							}
						}
					}

					// With no source package, the customized view type's own element is used when
					// it is a package.
					if (!sourcePackages.Any() && rootPackage != null)
					{
						sourcePackages.Add(rootPackage);
					}

					// Example: sources 5 and 7 and target 7 give the ids 5 and 7.
					var packageIds = sourcePackages.Select(p => p.Id.ToString())
						.Concat(targetPackages.Select(p => p.Id.ToString())).Distinct();


					var contextIdentifierFieldNames = new List<string>();
					// Adds a constant column carrying the root package id, or 0 without one; for
					// example, root id 42 yields the select text 42 as ConstParentId, so every
					// sub-query row carries the same parent id.
					contextIdentifierFieldNames.Add(String.Format(@"{0} as ConstParentId", rootPackage != null ? rootPackage.Id : 0));

					treeQuerySqlService.ExecuteSqlManualViewCompositionSubQueries(subQuery, packageIds, contextIdentifierFieldNames);
				}
			}
		}

		public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
		{
			return false;
		}

		#endregion

		#region Context Query

		/// <summary>
		/// Resolves the context entity to its view type, builds the query, and runs it for exactly
		/// one context element: the customized view type's own element, or else its package.
		/// Returns the first root view data, or null when there are no rows.
		/// </summary>
		public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
		{
			if (contextEntity == null)
			{
				throw new ArgumentNullException("contextEntity");
			}
			var typedContextEntity = contextEntity as CustomizedViewType;
			var viewType = typedContextEntity.GetViewType(session);
			if (typedContextEntity == null)
			{
				throw new ArgumentException("context entity must be of type CustomizedViewType", "contextEntity");
			}

			// create query
			var revisionPoint = GetRevisionPoint(session, revisionPointId);
			var query = CreateQuery(session, viewType, typedContextEntity, GetQueryKey(viewType), true, revisionPoint, 0, filter);
			var contextElement = typedContextEntity.ContextElement ?? typedContextEntity.GetPackage(session);

			if (contextElement == null)
			{
				// The message has the form _MESSAGE_|key|argument, with the view name as the
				// argument.
				throw new Exception(String.Format(
					@"_MESSAGE_|TreeQueryComponent_Exceptions_CustomizedViewTypeHasNoContextElementSet|{0}",
					typedContextEntity.Name));
			}

			var contextElementIds = new List<string>() { contextElement.Id.ToString() };

			var queryContext = new TreeQueryContext();
			queryContext.ElementIdentifiers = contextElementIds;
			// IgnoreWhereCondition is taken from the service and passed through unchanged.
			queryContext.IgnoreWhereCondition = IgnoreWhereCondition;

			return QueryViewData(session, query, queryContext, viewType, typedContextEntity).FirstOrDefault();
		}

		#endregion

		#region Public Query Table Setup

		/// <summary>
		/// Describes the package table, current or revision, with its key, entity and revision
		/// point columns, and layers it on the element table through BaseTable. The base alias is
		/// this alias plus _IElement; for example, t0 gives t0_IElement.
		/// </summary>
		public TreeQueryTable GetQueryTable_IPackage(string tableAlias, bool getRevisionTable)
		{
			var queryTable = new TreeQueryTable(getRevisionTable ? "IPackageRevision" : "IPackage", "IPackage", tableAlias, getRevisionTable);
			
			if (getRevisionTable)
			{
				queryTable.TableIdentifierField = "IPackageRevisionID";
				queryTable.EntityIdentifierField = "IPackageID";
				queryTable.RevisionPointIdentifierField = "IPackageRevisionPointID";
				queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPackageRevision";
				queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
				
			}
			else
			{
				queryTable.TableIdentifierField = "IPackageID";
				// In the current table the row key is the entity id itself; only the revision
				// table has separate row and entity keys.
				queryTable.EntityIdentifierField = queryTable.TableIdentifierField;
				queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage";
				queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
			}			

			queryTable.BaseTable = GetQueryTable_IElement(tableAlias + @"_IElement", getRevisionTable);

			return queryTable;
		}

		/// <summary>
		/// Describes the element table that packages build on. Both variants share the Version
		/// column, the HierarchicalOwnerId hierarchy path, and user-defined properties owned
		/// through the StereoTypeID column. Only the revision variant has revision kind and
		/// deleted-stub columns.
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
		#endregion
	}
}
