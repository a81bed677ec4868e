/*
 * Builds the requirements backlog tree grid: it queries package rows through the tree query
 * framework and turns each result row into a RequirementsBacklogViewData whose child collection
 * lists the backlog packages. QueryTreeGrid checks the customized view and resolves its context
 * element, then calls QueryViewData, which runs the base SQL query, then the sub-queries, then the
 * manual composition sub-queries, and only then reads results in CreateViewDatas. CreateViewDatas
 * builds one view data per row, fills its backlog children through
 * RequirementsBacklogPackageViewTreeGridService, and attaches the stereotype hierarchy and
 * per-user settings. LoadSubTree later walks the same backlog children to load deeper levels.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementServices;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementQueryServices
{
	public class RequirementsBacklogViewTreeGridService : TreeGridServiceBase
	{
		/// <summary>
		/// Every view data this service returns is a RequirementsBacklogViewData; CreateViewDatas
		/// only ever instantiates that type.
		/// </summary>
		public override Type ViewDataType { get { return typeof(RequirementsBacklogViewData); } }
		/// <summary>
		/// The source table is always the package table, with its IElement base table attached; see
		/// GetQueryTable_IPackage.
		/// </summary>
		public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
		{
			return GetQueryTable_IPackage(aliasName, getRevisionTable);
		}

		/// <summary>
		/// Must name the same entity as GetSourceTable and SourceEntityTableName, because all three
		/// describe the package table the query starts from.
		/// </summary>
		public override string SourceEntityFullName { get { return "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"; } }

		public override string SourceEntityTableName { get { return "IPackage"; } }

		/// <summary>
		/// View type paths add no join to this query, so the result is always null.
		/// </summary>
		public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
		{
			return null;
		}


		/// <summary>
		/// Only the StereoTypeHierarchy attribute is supported; any other attribute name throws.
		/// The customized display name replaces the attribute name when a customization exists,
		/// e.g. attribute "StereoTypeHierarchy" with customized name "Type" is shown as "Type".
		/// </summary>
		public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
		{
			var displayName = customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;

			switch (viewAttribute.Name)
			{
				case "StereoTypeHierarchy":
					return CreateStereoTypeHierarchyProperty(attributeTable, viewAttribute, displayName);

				default:
					throw new Exception("Invalid property name");
			}
		}

		/// <summary>
		/// A null parent row marks the top-level call from QueryViewData, which reads the base
		/// query rows. A non-null row marks a nested call, which reads only the sub-query rows for
		/// that parent. Each row becomes one view data, and its backlog children are filled in
		/// before it is added to the list.
		/// </summary>
		public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
		{
			var list = new List<ViewData>();

			IEnumerable<Hashtable> queryResultRows;
			if (parentViewDataResultRow == null)
			{
				queryResultRows = GetBaseQueryResultRows(queryResult);

			}
			else
			{
				queryResultRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
			}

			// When no rows come back, the empty list is returned and the stereotype and settings
			// steps are skipped.
			if (queryResultRows == null)
				return list;

			foreach (Hashtable queryResultRow in queryResultRows)
			{
				var viewData = new RequirementsBacklogViewData();
				// The cast to object gives both operands of ?? a common type, so the id of the
				// customized view is used when there is one and the id of the plain view type
				// otherwise.
				viewData.QueryId = session.GetEntityId(customizedViewType ?? (object)viewType);
				viewData.Name = customizedViewType != null ? customizedViewType.Name : string.Empty;
				viewData.GridColumns = new RiaFramework.RiaViewData.ViewDataCollection<GridColumnViewData>(GetTreeGridColumns(queryResult.TreeQuery));
				viewData.DataServiceKind = DataServiceKind.TreeQueryService;
				// The entity id is built from the source table's identifier columns and the
				// query's revision point, so rows read at a revision point produce revision ids,
				// which LoadSettings later skips.
				viewData.EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, queryResultRow, queryResult.TreeQuery.ContextRevisionPoint);
				viewData.AdditionalValues = queryResult.GetAdditionalColumnValues(queryResultRow);

				CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, queryResultRow);

				list.Add(viewData);
			}
			// The stereotype hierarchy is looked up once per call and the same value is shared by
			// every view data in the list; if no global stereotype is found, the property is left
			// unset.
			var requirementsBacklogStereotype = session.GetGlobalStereoTypeByType(typeof(CustomizedViewType));
			var stereoTypeHierarchy = requirementsBacklogStereotype == null ? null : requirementsBacklogStereotype.GetStereoTypeHierarchy(session);
			if (requirementsBacklogStereotype != null)
			{
				foreach (var requirementsBacklogViewData in list.OfType<RequirementsBacklogViewData>())
				{
					requirementsBacklogViewData.StereoTypeHierarchy = stereoTypeHierarchy;
				}
			}

			// The cast succeeds because this method only adds RequirementsBacklogViewData
			// instances to the list.
			LoadSettings(session, customizedViewType, list.Cast<RequirementsBacklogViewData>());
			return list;
		}

		/// <summary>
		/// Settings are attached only when the view is customized and the session's user can be
		/// loaded; otherwise every view data keeps its ViewSettings unchanged. The user's backlog
		/// settings are read once and handed to each view data.
		/// </summary>
		private void LoadSettings(RiaSession session, CustomizedViewType customizedViewType, IEnumerable<RequirementsBacklogViewData> viewDatas)
		{
			if (customizedViewType == null)
				return;

			var customerSession = (ObjectifSessionInfo)session.SessionInfo;
			var user = session.QueryEntity<User>(customerSession.UserEntityId);
			if (user == null)
				return;

			var allCustomBacklogSettings = user.GetUserActivityBacklogSettings(session);

			foreach (var viewData in viewDatas)
			{
				// Revision view data are snapshots of earlier states, so they get no view
				// settings.
				if (viewData.EntityId is RevisionEntityId)
				{
					continue;
				}

				viewData.ViewSettings =
					ActivityQuerySettingsService.CreateActivityBacklogSettings(
						session,
						customizedViewType,
						user,
						viewData.Id,
						allCustomBacklogSettings);
			}
		}



		/// <summary>
		/// Fills viewData.RequirementsBacklogs for the composition whose role is
		/// "RequirementsBacklogs". Child view data come from the package service for the same
		/// parent row. They are then ordered by the child view's context elements: source contexts
		/// first, then by element position. Stereotype filters restrict hierarchical contexts, and
		/// a source backlog is picked if none was marked.
		/// </summary>
		private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, RequirementsBacklogViewData viewData, Hashtable viewDataSqlResultRow)
		{
			#region TreeQueryViewTypes als lazy load Kinder bereits hier vormerken für spätere Verarbeitung

			foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
			{
				if (TreeQueryViewType.IsTreeQueryViewType(viewTypeComposition.ChildViewType))
				{
					GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
					GetQueryKey(queryResult.TreeQuery, viewTypeComposition);
				}
			}

			#endregion

			foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
			{
				var viewTypeChild = viewTypeComposition.ChildViewType;

				if (TreeQueryViewType.IsTreeQueryViewType(viewTypeChild))
				{
					var customizedChildView = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
					var queryKey = GetQueryKey(queryResult.TreeQuery, viewTypeComposition);
					
					// Compositions with any other role name are skipped, so no other child
					// collections are filled here.
					if (viewTypeComposition.ChildRoleName == "RequirementsBacklogs")
					{
						// A null sub-query result means nothing was queried for this key, and
						// RequirementsBacklogs stays untouched.
						var subQueryResult = SubQueryResult(queryResult, queryKey);

						if (subQueryResult != null)
						{
							// The child service must be the package backlog service; the cast
							// throws for any other service type.
							var service = (RequirementsBacklogPackageViewTreeGridService)GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);
							var childViewDatas = service.CreateViewDatas(session, viewTypeChild, customizedChildView, queryKey, subQueryResult, viewDataSqlResultRow);
							var result = new List<ViewData>();
							// These are the distinct element contexts of the child view's context
							// elements. Each stereotype lookup below runs once per context,
							// because the stereotypes available can differ between contexts.
							var contextElementIds = customizedChildView.ContextElements.Select(ce => ce.ContextElement.GetElementContext()).ToHashSet<IElement>();

							HashSet<long>
							sourceStereoTypeFilterCollection = null,
							targetnStereoTypeFilterCollection = null;

							// For each context, the configured source stereotype is found by name,
							// ignoring case, inside its root's subtree. Its id and all its
							// sub-stereotype ids are then collected. If no stereotype is
							// configured, the set stays null and hierarchical source contexts are
							// not filtered.
							if (customizedViewType.SourceContextElementStereoType != null)
							{
								sourceStereoTypeFilterCollection = new HashSet<long>();
								var sourceStereotype = customizedViewType.SourceContextElementStereoType.GetRootStereoType(session);
								foreach (var c in contextElementIds)
								{
									var matchingStereoType = sourceStereotype
										.GetStereoTypeWithAllSubStereoTypes(session, c)
										.FirstOrDefault(s => s.Name.Equals(customizedViewType.SourceContextElementStereoType.Name, StringComparison.InvariantCultureIgnoreCase));
									if (matchingStereoType != null)
										sourceStereoTypeFilterCollection.UnionWith(matchingStereoType.GetStereoTypeWithAllSubStereoTypes(session, c).Select(s => s.Id));

								}
							}

							// Same lookup as above, for the target stereotype, which filters the
							// hierarchical target contexts.
							if (customizedViewType.TargetContextElementStereoType != null)
							{
								targetnStereoTypeFilterCollection = new HashSet<long>();
								var targetStereType = customizedViewType.TargetContextElementStereoType.GetRootStereoType(session);
								foreach (var c in contextElementIds)
								{
									var matchingStereoType = targetStereType
										.GetStereoTypeWithAllSubStereoTypes(session, c)
										.FirstOrDefault(s => s.Name.Equals(customizedViewType.TargetContextElementStereoType.Name, StringComparison.InvariantCultureIgnoreCase));
									if (matchingStereoType != null)
										targetnStereoTypeFilterCollection.UnionWith(matchingStereoType.GetStereoTypeWithAllSubStereoTypes(session, c).Select(s => s.Id));
								}
							}

							// Positions count slots in the ordered context list, starting at 1,
							// including slots that produce no view data.
							var backlogPosition = 1L;

							// Sources come first because true sorts above false in descending
							// order. Contexts without an element position sort last, using 32767.
							// E.g. a source at position 2, a target at position 1 and a source
							// without a position give the order: source 2, source without
							// position, target 1.
							foreach (var customizedViewTypeContext in customizedChildView.ContextElements.OrderByDescending(ce => ce.IsSource).ThenBy(ce => ce.ElementPosition?.Position ?? 32767))
							{
								// Contexts whose element context is an Organization never produce
								// backlog entries, matching the same skip in
								// ExecuteSqlManualViewCompositionSubQueries.
								if (customizedViewTypeContext.ContextElement.GetElementContext() is Organization)
									continue;

								var viewTypeContextPackages = new List<IElement>();
								// A hierarchical context expands to the package and its child
								// packages, and is then narrowed by the source or target
								// stereotype set that matches the context's side. A
								// non-hierarchical context contributes only its own element, with
								// no stereotype filter.
								if (customizedViewTypeContext.Hierarchical)
								{
									var parent = customizedViewTypeContext.ContextElement as IPackage;
									if (parent != null)
										viewTypeContextPackages.AddRange(parent.WithChildren(p => p.Packages));

									var testFilter = customizedViewTypeContext.IsSource ? sourceStereoTypeFilterCollection : targetnStereoTypeFilterCollection;
									if (testFilter != null)
										viewTypeContextPackages = viewTypeContextPackages.Where(p => testFilter.Contains(p.StereoType.Id)).ToList();

								}
								else
									viewTypeContextPackages.Add(customizedViewTypeContext.ContextElement);

								// Ordering by HierarchicalOwnerId keeps the packages expanded from
								// one hierarchy in owner order before positions are handed out.
								foreach (var viewTypeContextPackage in viewTypeContextPackages.OrderBy(p => p.HierarchicalOwnerId))
								{
									var backlogViewData = childViewDatas.FirstOrDefault(vd => vd.EntityId.Id == viewTypeContextPackage.Id.ToString()) as RequirementsBacklogPackageViewData;

									// A package with no matching child view data still uses up a
									// position. E.g. with contexts A, B, C where B has no data, A
									// gets 1 and C gets 3.
									if (backlogViewData == null)
									{
										backlogPosition += 1;
										continue;
									}

									// A package reached through two contexts is added only once,
									// but its source flag and position are overwritten by the
									// later context.
									if (!(result.FirstOrDefault(vd => vd.EntityId.Id == viewTypeContextPackage.Id.ToString()) is RequirementsBacklogPackageViewData))
									{
										result.Add(backlogViewData);
									}
									backlogViewData.IsSourceBacklog = customizedViewTypeContext.IsSource;
									backlogViewData.Position = backlogPosition;
									backlogPosition += 1;
								}

							}

							// With no context elements at all, the loop above adds nothing, so the
							// first child view data is used instead. Nothing is added if the
							// sub-query returned no rows.
							if (!customizedChildView.ContextElements.Any() && childViewDatas.Any())
							{
								result.Add(childViewDatas.First());
							}

							// The collection is replaced as a whole, so each call sets the
							// complete backlog list for this view data.
							viewData.RequirementsBacklogs = new RiaFramework.RiaViewData.ViewDataCollection<RequirementsBacklogPackageViewData>(
									result.Cast<RequirementsBacklogPackageViewData>().ToList());

							var backlogs = result.OfType<RequirementsBacklogPackageViewData>().ToList();


							// When no context marked a backlog as the source, the backlog matching
							// the customized view's own context element becomes the source, if it
							// is in the list. If that element has no id or no matching backlog, no
							// backlog is the source.
							if (!backlogs.Any(b => b.IsSourceBacklog) && customizedViewType.ContextElement != null)
							{

								var defaultBacklogEntityId = session.GetEntityId(customizedViewType.ContextElement);
								if (defaultBacklogEntityId != null)
								{
									var defaultBacklog = backlogs.FirstOrDefault(b => b.EntityId.Id == defaultBacklogEntityId.Id);
									if (defaultBacklog != null)
									{
										defaultBacklog.IsSourceBacklog = true;
									}
								}
							}
						}
					}
				}
			}
		}


		/// <summary>
		/// The steps must run in this order: the sub-queries depend on the base query's results,
		/// and CreateViewDatas reads everything from treeQuerySqlService.Result. The null parent
		/// row makes CreateViewDatas take the base rows.
		/// </summary>
		public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
		{
			#region TreeQuerySqlService erzeugen

			var treeQuerySqlService = new TreeQuerySqlService(session, query);

			#endregion

			#region Base-TreeQuery ausführen

			treeQuerySqlService.ExecuteSqlBaseQuery(queryContext);

			#endregion

			#region Sub-TreeQueries ausführen

			treeQuerySqlService.ExecuteSqlSubQueries();
			ExecuteSqlManualViewCompositionSubQueries(session, treeQuerySqlService, query, queryContext, viewType, customizedViewType);

			#endregion

			#region Lesen der Ergebnisse

			var viewDatas = CreateViewDatas(session, viewType, customizedViewType, query.Key, treeQuerySqlService.Result, null);

			return viewDatas;

			#endregion
		}

		/// <summary>
		/// Only sets AreLazyChildrenLoaded to true on the given view data; no child view data are
		/// changed here.
		/// </summary>
		public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, RequirementsBacklogViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters)
		{
			foreach (var subViewNavigation in viewType.ChildViewTypeCompositions)
			{
			}
			viewData.AreLazyChildrenLoaded = true;
		}

		/// <summary>
		/// Loads deeper levels below each backlog child. With no request, depth 0 stops
		/// immediately; otherwise each child is loaded with depth - 1. With a request, DontRefresh
		/// stops everything, and only children named in the request's sub-requests are loaded. Any
		/// view data that is not a RequirementsBacklogViewData is rejected.
		/// </summary>
		public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
		{

			var backlogViewData = viewData as RequirementsBacklogViewData;

			if ((backlogViewData) == null)
			{
				throw new ArgumentException("view data must be of type RequirementsBacklogViewData", "viewData");
			}

			if (subTreeRequest == null)
			{
				if (depth == 0)
					return;
				LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, backlogViewData, subTreeRequest, 0, filters);
			}
			else
			{
				if (subTreeRequest.DontRefresh)
					return;

				if (subTreeRequest.AreLazyChildrenLoaded)
					LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, backlogViewData, subTreeRequest, -1, filters);
			}


			foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
			{
				var viewTypeChild = viewTypeComposition.ChildViewType;

				if (TreeQueryViewType.IsTreeQueryViewType(viewTypeChild))
				{
					var customizedChildView = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
					var treeGridQueryService = GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);

					var childViewDatas = new List<ViewData>();
					IEnumerable<ViewData> tmpViewDatas = null;

					// Only the RequirementsBacklogs collection filled by
					// CreateChildViewDatasForViewCompositions is walked. If it is null, no child
					// of that composition is loaded.
					if (viewTypeComposition.ChildRoleName == "RequirementsBacklogs" &&
							backlogViewData.RequirementsBacklogs != null)
					{
						tmpViewDatas = backlogViewData.RequirementsBacklogs.Items;
					}
					
					if (tmpViewDatas != null)
					{
						foreach (var childViewData in tmpViewDatas)
						{
							if (subTreeRequest == null)
							{
								treeGridQueryService.LoadSubTree(session, customizedChildView, viewTypeChild, childViewData, null, depth - 1, filters);
							}
							else
							{
								SubTreeRequest subSubTreeRequest;
								// Children missing from the request's sub-requests are left as
								// they are.
								if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out subSubTreeRequest))
								{
									treeGridQueryService.LoadSubTree(session, customizedChildView, viewTypeChild, childViewData, subSubTreeRequest, depth - 1, filters);
								}
							}
						}
					}
				}
			}
		}

		#region Methods TreeQueryViewTypes

		/// <summary>
		/// No query context is set up for compositions; the manual sub-queries get theirs in
		/// ExecuteSqlManualViewCompositionSubQueries instead.
		/// </summary>
		public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
		{
		}

		/// <summary>
		/// Extensions of this view type are not supported and always throw.
		/// </summary>
		public override void SetQueryContextForViewTypeExtension(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeExtension viewTypeExtension)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Compositions are never loaded lazily, so their children are queried together with the
		/// base query.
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
		/// Runs only eager sub-queries whose source is the package table and whose query entity is
		/// a customized view. Each one is tied to the parent query's identifier column and a
		/// constant ConstParentId column, and receives the distinct ids of the source and target
		/// packages. These packages come from the child view's context elements.
		/// </summary>
		public override void ExecuteSqlManualViewCompositionSubQueries(RiaSession session, TreeQuerySqlService treeQuerySqlService, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
		{
			#region Query Subtrees für ViewCompositions ohne Lazyloading


			foreach (var subQuery in query.ManualViewCompositionSubQueries)
			{
				if (!subQuery.IsLazyLoaded && subQuery.SourceTable.EntityName == "IPackage")
				{
					subQuery.ParentQueryContextIdentifierTable = query.SourceTable;
					subQuery.ParentQueryContextIdentifierResultAlias = query.SourceTable.EntityIdentifierAlias;
					subQuery.ParentQueryContextIdentifierFieldName = query.SourceTable.EntityIdentifierField;
					subQuery.ManuellViewCompositionContextFieldName = "ConstParentId";

					var contextPackage = customizedViewType.ContextElement as IPackage;
					if (subQuery.QueryEntity is not CustomizedViewType childCustomizeView)
						continue;

					var contextElements = childCustomizeView.ContextElements;

					List<IPackage>
						sourceBacklogContexts = new List<IPackage>(),
						targetBacklogContexts = new List<IPackage>();

					// Context elements that are not packages, or whose element context is an
					// Organization, are ignored. Hierarchical ones contribute the package with its
					// child packages; the others contribute only the package itself.
					foreach (var contextElement in contextElements)
					{
						if (contextElement.ContextElement is not IPackage p)
							continue;

						if (contextElement.ContextElement.GetElementContext() is Organization)
						{
							continue;
						}

						if (contextElement.Hierarchical)
						{
							if (contextElement.IsSource)
							{
								sourceBacklogContexts.AddRange(p.WithChildren(x => x.Packages));
							}
							else
							{
								targetBacklogContexts.AddRange(p.WithChildren(x => x.Packages));
							}
						}
						else
						{
							if (contextElement.IsSource)
							{
								sourceBacklogContexts.Add(p);
							}
							else
							{
								targetBacklogContexts.Add(p);
							}
						}
					}

					//Für den Falls das der User doof ist also ein BL ohne Context liefert den einfach irgendwie ohne fehler zurück
					if (!sourceBacklogContexts.Any() && contextPackage != null)
						sourceBacklogContexts.Add(contextPackage);

					// Distinct removes packages listed as both source and target, or reached
					// through overlapping hierarchies, so each id is queried once.
					var packageIds = sourceBacklogContexts.Select(p => p.Id.ToString())
						.Concat(targetBacklogContexts.Select(p => p.Id.ToString()))
						.Distinct();

					// The constant column carries the customized view's context package id, or 0
					// without one. E.g. id 42 gives "42 as ConstParentId".
					var contextIds = new List<string> { string.Format("{0} as ConstParentId", (contextPackage != null ? contextPackage.Id : 0)) };
					treeQuerySqlService.ExecuteSqlManualViewCompositionSubQueries(subQuery, packageIds, contextIds);
				}
			}

			#endregion
		}

		/// <summary>
		/// Relationships are never matched through the hierarchical id path for this view.
		/// </summary>
		public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
		{
			return false;
		}

		#endregion

		#region Methods TreeQueryController
		/// <summary>
		/// Requires a CustomizedViewType as the context entity. Its context element is used, or
		/// else its package, and it becomes the single element identifier of the base query. Only
		/// the first resulting view data is returned, or null when the query yields no rows.
		/// </summary>
		public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
		{
			if (contextEntity == null)
				throw new ArgumentNullException("contextEntity");

			var customizedViewType = contextEntity as CustomizedViewType;
			if (customizedViewType == null)
				throw new ArgumentException("context entity must be of type CustomizedViewType", "contextEntity");

			var viewType = customizedViewType.GetViewType(session);
			var revisionPoint = GetRevisionPoint(session, revisionPointId);
			var query = CreateQuery(session, viewType, customizedViewType, GetQueryKey(viewType), true, revisionPoint, 0, filter);

			var element = customizedViewType.ContextElement;
			if (element == null)
				element = customizedViewType.GetPackage(session);
			if (element == null)
			{
				// The pipe-separated message carries the customized view's name as its argument.
				throw new Exception(string.Format("_MESSAGE_|TreeQueryComponent_Exceptions_CustomizedViewTypeHasNoContextElementSet|{0}", customizedViewType.Name));
			}

			List<string> contextIds;
			
			contextIds = new List<string> { element.Id.ToString() };

			var contextQuery = new TreeQueryContext();
			contextQuery.ElementIdentifiers = contextIds;
			contextQuery.IgnoreWhereCondition = IgnoreWhereCondition;

			return QueryViewData(session, query, contextQuery, viewType, customizedViewType).FirstOrDefault();
		}
		#endregion

		#region IElement
		/// <summary>
		/// Describes the IElement table for the query builder. The revision variant has its own row
		/// id, which is separate from the entity id, plus revision point, revision kind and
		/// deleted-stub columns. In the live table, the row id is the entity id.
		/// </summary>
		public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
		{
			TreeQueryTable queryTable;

			queryTable =
					new TreeQueryTable(
							getRevisionTable ? "IElementRevision" : "IElement",
							"IElement", tableAlias, getRevisionTable);

			if (getRevisionTable)
			{
				queryTable.TableIdentifierField = "IElementRevisionID";
				queryTable.EntityIdentifierField = "IElementID";
				queryTable.RevisionPointIdentifierField = "IElementRevisionPointID";
				queryTable.RevisionKindField = "RevisionKind";
				queryTable.DeletedRevisionStubField = "DeletedRevisionStub";
				queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
				queryTable.EntitySuperTypeId = queryTable.EntityTypeId;
				queryTable.VersionField = "Version";
			}
			else
			{
				queryTable.TableIdentifierField = "IElementID";
				queryTable.EntityIdentifierField = queryTable.TableIdentifierField;
				queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
				queryTable.EntitySuperTypeId = queryTable.EntityTypeId;
				queryTable.VersionField = "Version";
			}

			// HierarchicalOwnerId gives hierarchy paths for both variants; it is the same value
			// CreateChildViewDatasForViewCompositions sorts packages by.
			queryTable.HierarchyIdPathField = "HierarchicalOwnerId";

			#region Support für UserDefinedProperties

			// Elements own user-defined properties, which are resolved through each row's
			// StereoTypeID.
			queryTable.IsElementUserdefinedPropertiesOwner = true;
			queryTable.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";

			#endregion

			return queryTable;
		}
		#endregion

		#region IPackage
		/// <summary>
		/// Describes the package table and chains the IElement table as its base table, so
		/// inherited element columns are reached through that base. Revision kind, deleted stub and
		/// version columns are set only on the IElement base.
		/// </summary>
		public TreeQueryTable GetQueryTable_IPackage(string tableAlias, bool getRevisionTable)
		{
			TreeQueryTable queryTable;

			queryTable =
					new TreeQueryTable(getRevisionTable ? "IPackageRevision" : "IPackage", 
					"IPackage", tableAlias, getRevisionTable);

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
				queryTable.EntityIdentifierField = queryTable.TableIdentifierField;
				queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage";
				queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
			}

			// The base table alias is derived from the package alias, e.g. "p" gives "p_IElement",
			// so several package tables in one query keep distinct base aliases.
			queryTable.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);

			return queryTable;
		}
		#endregion

		#region TreeQueryTable SetSubQueryPropertyValues

		#region StereoTypeHierarchy

		/// <summary>
		/// Creates a string-valued custom property and marks it as the built-in
		/// "StereoTypeHierarchy" property, under the same name that CreateViewDatas fills on each
		/// view data.
		/// </summary>
		private TreeQueryProperty CreateStereoTypeHierarchyProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			var property = new TreeQueryCustomProperty(attributeTable, typeof(string), viewAttribute.Name, displayName);

			property.BuiltInPropertyName = "StereoTypeHierarchy";
			property.IsBuiltInProperty = true;

			return property;
		}
		#endregion
		#endregion
	}
}
