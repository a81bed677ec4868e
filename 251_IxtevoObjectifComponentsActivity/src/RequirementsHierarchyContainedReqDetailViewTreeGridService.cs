/*
 * Builds the tree-grid rows for requirements in a requirements-hierarchy detail view, on top of
 * TreeGridServiceBase. Query setup supplies the source table chain, which is the requirement table
 * over an element base table, each with a revision variant. It also adds joins to the stereotype
 * and state tables and maps each view attribute name to a query property. QueryViewData runs the
 * base query, then the subqueries, then the manual composition subqueries, and CreateViewDatas
 * turns each result row into a view data object, handing child compositions to the child services.
 * LoadSubTree and LoadViewDataForLazyChildCollections later fill child collections on demand with
 * one child query per parent element, then recurse into the children with depth reduced by one.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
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
	/// <summary>
	/// Helpers called without a definition here, such as SubQueryResult, GetQueryKey, GetOriginalId
	/// and GetTreeGridQueryService, are inherited from TreeGridServiceBase.
	/// </summary>
	public class RequirementsHierarchyContainedReqDetailViewTreeGridService:TreeGridServiceBase
	{
		/// <summary>
		/// Other services compare against this type's FullName. In this class, child services'
		/// ViewDataType.FullName is what GetRequestedEntityIds filters the requested sub view data
		/// ids by.
		/// </summary>
		public override Type ViewDataType
		{
			get { return typeof(RequirementsHierarchyContainedReqDetailViewData); }
		}
			
	/// <summary>
	/// The alias is passed through unchanged, so the nested base tables get suffixed aliases; for
	/// example, alias "r" produces a base element table aliased "r_IElement".
	/// </summary>
	public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
		{
			return GetQueryTable_Requirement(aliasName, getRevisionTable);
		}
			
		public override string SourceEntityFullName
		{
			get { return "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement"; ; }
		}
		
		/// <summary>
		/// Matches the logical entity name that GetQueryTable_Requirement gives the source table,
		/// whether or not the revision table is requested.
		/// </summary>
		public override string SourceEntityTableName
		{
			get { return "IDomainElement"; }
		}			

	/// <summary>
	/// Supplies the two joins that need no generic handling: StereoType and CurrentState from an
	/// element. Any other navigation path, or a parent table without an IElement base, yields null.
	/// </summary>
	public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath,
				string viewTypeNavigationPath)
		{
			// StereoTypeID lives on the IElement base table, so the parent must have one. The join
			// matches IElement.StereoTypeID to IStereoType.IStereoTypeID. The alias comes from the
			// query so repeated joins don't collide, and the revision flag is copied from the
			// parent so revision queries join revision tables.
			if( parentTable.BaseTableByEntityName("IElement") != null && viewTypePath.NavigationProperty == "StereoType" && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType")
			{
				return new TreeQueryJoin(viewTypeNavigationPath, parentTable, "IElement", "StereoTypeID", GetQueryTable_IStereoType(treeQuery.CreateTableAlias("IStereoType"), parentTable.IsRevisionTable), null, "IStereoTypeID") { IsBuiltIn = true };
			}

			// Same pattern as the stereotype join: IElement.CurrentStateID matched to
			// IState.IStateID, with a fresh alias and the parent's revision flag.
			if( parentTable.BaseTableByEntityName("IElement") != null && viewTypePath.NavigationProperty == "CurrentState" && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.IState")
			{
				return new TreeQueryJoin(viewTypeNavigationPath, parentTable, "IElement", "CurrentStateID", GetQueryTable_IState(treeQuery.CreateTableAlias("IState"), parentTable.IsRevisionTable), null, "IStateID") { IsBuiltIn = true };
			}

			return null;
		}

		/// <summary>
		/// Dispatches on the exact attribute name, spaces included. Every attribute added to the
		/// view type needs a branch here and a matching Create method, or the final throw fires
		/// when the query is built.
		/// </summary>
		public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
		{
			// A customized display name wins over the attribute name. For example, an Identifier
			// attribute customized with DisplayName "Req ID" yields a property shown as "Req ID";
			// without customization it is shown as "Identifier".
			string displayName = customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;

			if(viewAttribute.Name == "Identifier")
			{
				return CreateIdentifierProperty(attributeTable, viewAttribute, displayName);
			}
			if(viewAttribute.Name == "Content")
			{
				return CreateContentProperty(attributeTable, viewAttribute, displayName);
			}
			if(viewAttribute.Name == "SourceOther")
			{
				return CreateSourceOtherProperty(attributeTable, viewAttribute, displayName);
			}
			if(viewAttribute.Name == "ApproachAndReason")
			{
				return CreateApproachAndReasonProperty(attributeTable, viewAttribute, displayName);
			}
			if(viewAttribute.Name == "RiskDescription")
			{
				return CreateRiskDescriptionProperty(attributeTable, viewAttribute, displayName);
			}
			if(viewAttribute.Name == "RiskEstimation")
			{
				return CreateRiskEstimationProperty(attributeTable, viewAttribute, displayName);
			}
			if(viewAttribute.Name == "Procedures")
			{
				return CreateProceduresProperty(attributeTable, viewAttribute, displayName);
			}
			if(viewAttribute.Name == "OtherAcceptanceCriteria")
			{
				return CreateOtherAcceptanceCriteriaProperty(attributeTable, viewAttribute, displayName);
			}
			if(viewAttribute.Name == "RemarksToAcceptance")
			{
				return CreateRemarksToAcceptanceProperty(attributeTable, viewAttribute, displayName);
			}
			if(viewAttribute.Name == "PlannedWorkload")
			{
				return CreatePlannedWorkloadProperty(attributeTable, viewAttribute, displayName);
			}
			// Names with a space combine a navigation path and an attribute. The Create methods
			// for these read columns from attributeTable or its IElement base, so attributeTable
			// is the table reached by that path.
			if(viewAttribute.Name == "TargetRequirement Name")
			{
				return CreateTargetRequirementNameProperty(attributeTable, viewAttribute, displayName);
			}
			if(viewAttribute.Name == "StereoType Name")
			{
				return CreateStereoTypeNameProperty(attributeTable, viewAttribute, displayName);
			}
			if(viewAttribute.Name == "CurrentState Icon")
			{
				return CreateCurrentStateIconProperty(attributeTable, viewAttribute, displayName);
			}
			if(viewAttribute.Name == "CurrentState Name")
			{
				return CreateCurrentStateNameProperty(attributeTable, viewAttribute, displayName);
			}
			if(viewAttribute.Name == "StereoType Id")
			{
				return CreateStereoTypeIdProperty(attributeTable, viewAttribute, displayName);
			}
			if(viewAttribute.Name == "CurrentState Id")
			{
				return CreateCurrentStateIdProperty(attributeTable, viewAttribute, displayName);
			}
			if(viewAttribute.Name == "TimeStamp")
			{
				return CreateTimeStampProperty(attributeTable, viewAttribute, displayName);
			}
			
			// Reached for any attribute name not listed above.
			throw new Exception("Invalid property name");
		}
			
		/// <summary>
		/// A root call (null parent row) reads the base query rows. A nested call reads only the
		/// subquery rows tied to the given parent row under queryKey. A null row set gives an empty
		/// list rather than null.
		/// </summary>
		public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
		{
			List<ViewData> viewDatas = new List<ViewData>();

			IEnumerable<Hashtable> viewDataSqlResultRows;

			if(parentViewDataResultRow == null)
			{
				viewDataSqlResultRows = GetBaseQueryResultRows(queryResult);
			}
			else
			{
				viewDataSqlResultRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
			}
			

			// An empty list, not null, is returned here, so callers can always iterate the result.
			if(viewDataSqlResultRows == null)
			{
				return viewDatas;
			}

			foreach(Hashtable viewDataSqlResultRow in viewDataSqlResultRows)
			{
				RequirementsHierarchyContainedReqDetailViewData viewData = new RequirementsHierarchyContainedReqDetailViewData();

				// The cast to object is needed for the ?? operator because the customized and
				// plain view types differ. The query id comes from the customization when one
				// exists.
				viewData.QueryId = EntityService.GetEntityId(session, customizedViewType ?? (object)viewType);
				viewData.DataServiceKind = DataServiceKind.TreeQueryService;
				// The entity id is built from the source table's row together with the query's
				// context revision point, so the same element read at different revision points
				// yields different ids.
				viewData.EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, viewDataSqlResultRow, queryResult.TreeQuery.ContextRevisionPoint);
				// Domain-element values are fetched by the BuiltInPropertyName strings set in the
				// Create*Property methods below, so renaming one side without the other breaks the
				// lookup.
				viewData.Identifier = queryResult.BuiltInDomainElementPropertyValue<string>(viewDataSqlResultRow, "Identifier");
				viewData.Content = queryResult.BuiltInDomainElementPropertyValue<string>(viewDataSqlResultRow, "Content");
				viewData.SourceOther = queryResult.BuiltInDomainElementPropertyValue<string>(viewDataSqlResultRow, "SourceOther");
				viewData.ApproachAndReason = queryResult.BuiltInDomainElementPropertyValue<string>(viewDataSqlResultRow, "ApproachAndReason");
				viewData.RiskDescription = queryResult.BuiltInDomainElementPropertyValue<string>(viewDataSqlResultRow, "RiskDescription");
				viewData.RiskEstimation = queryResult.BuiltInDomainElementPropertyValue<string>(viewDataSqlResultRow, "RiskEstimation");
				viewData.Procedures = queryResult.BuiltInDomainElementPropertyValue<string>(viewDataSqlResultRow, "Procedures");
				viewData.OtherAcceptanceCriteria = queryResult.BuiltInDomainElementPropertyValue<string>(viewDataSqlResultRow, "OtherAcceptanceCriteria");
				viewData.RemarksToAcceptance = queryResult.BuiltInDomainElementPropertyValue<string>(viewDataSqlResultRow, "RemarksToAcceptance");
				viewData.PlannedWorkload = queryResult.BuiltInDomainElementPropertyValue<long>(viewDataSqlResultRow, "PlannedWorkload");
				// Column-value properties are read through the alias map keyed by
				// BuiltInPropertyName and cast directly, so the row value must match the cast
				// type.
				viewData.TargetRequirementName = (string)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["TargetRequirementName"]];
				viewData.StereoTypeName = (string)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["StereoTypeName"]];
				viewData.CurrentStateIcon = (byte[])viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["CurrentStateIcon"]];
				viewData.CurrentStateName = (string)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["CurrentStateName"]];
				// Ids are built with the target entity name, so a stereotype id and a state id
				// with the same numeric value stay distinct.
				viewData.StereoTypeId = queryResult.GetResultEntityId(viewDataSqlResultRow, "StereoTypeId", "IStereoType");
				viewData.CurrentStateId = queryResult.GetResultEntityId(viewDataSqlResultRow, "CurrentStateId", "IState");
				// A direct cast to the non-nullable DateTime means the row must hold a timestamp
				// value.
				viewData.TimeStamp = (DateTime)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["TimeStamp"]];
				// Any result columns not mapped to a named field above are carried along in
				// AdditionalValues.
				viewData.AdditionalValues = queryResult.GetAdditionalColumnValues(viewDataSqlResultRow);
				// Children are attached before the row is added, so each returned view data
				// already carries whatever child collections the result contains.
				CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, viewDataSqlResultRow);
				viewDatas.Add(viewData);
			}
			return viewDatas;
		}

		/// <summary>
		/// Handles three child roles. If an eager subquery result exists, the matching child
		/// service builds the children from rows of this parent. Otherwise, for
		/// ContainedRequirements and RealizingActivities, a lazy result yields an empty collection
		/// marked 1 or 0 from HasLazyLoadChildren. AssociatedProjectUserViews has no lazy branch
		/// and stays unset when there is no subquery result.
		/// </summary>
		private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, RequirementsHierarchyContainedReqDetailViewData viewData, Hashtable viewDataSqlResultRow)
		{
			foreach(ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
			{
				ViewType childViewType = viewTypeComposition.ChildViewType;
				if(TreeQueryViewType.IsTreeQueryViewType(childViewType))
				{
					CustomizedViewType childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
					// The key names this composition's subquery inside the parent result; the same
					// key is passed to the child so it picks its rows.
					string queryKey = GetQueryKey(queryResult.TreeQuery, viewTypeComposition);
					if(viewTypeComposition.ChildRoleName == "ContainedRequirements")
					{
						TreeQuerySqlResult subQueryResult = SubQueryResult(queryResult, queryKey);
						if(subQueryResult != null)
						{
							// The cast to the concrete child service gives access to
							// InternalCreateViewDatas; a differently typed service registered for
							// the child view type would make this cast throw InvalidCastException.
							List<ViewData> retrievedViewDatas = ((RequirementsHierarchyContainedRequirementViewTreeGridService)GetTreeGridQueryService(session, viewTypeComposition.ChildViewType)).InternalCreateViewDatas(session, childViewType, childCustomizedViewType, queryKey, subQueryResult, viewDataSqlResultRow);
							// Cast requires every child view data returned to be of the
							// contained-requirement type.
							viewData.ContainedRequirements = new LazyViewDataCollection<RequirementsHierarchyContainedRequirementViewData>(retrievedViewDatas.Cast<RequirementsHierarchyContainedRequirementViewData>().ToList());
						}
						else
						{
							LazyTreeQuerySqlResult lazySqlResult = LazySubQueryResult(queryResult, queryKey);

							if(lazySqlResult != null)
							{
								// The lazy result is checked by the element's original id, the
								// same form LoadViewDataForLazyChildCollections later uses as the
								// context condition for the child query.
								if(lazySqlResult.HasLazyLoadChildren(GetOriginalId(viewData.EntityId)))
								{
									viewData.ContainedRequirements = new LazyViewDataCollection<RequirementsHierarchyContainedRequirementViewData>(1);
								}
								else
								{
									viewData.ContainedRequirements = new LazyViewDataCollection<RequirementsHierarchyContainedRequirementViewData>(0);
								}
							}
						}
					}
					else if(viewTypeComposition.ChildRoleName == "RealizingActivities")
					{
						TreeQuerySqlResult subQueryResult = SubQueryResult(queryResult, queryKey);
						if(subQueryResult != null)
						{
							List<ViewData> retrievedViewDatas = ((RequirementsHierarchyRealizingActivityViewTreeGridService)GetTreeGridQueryService(session, viewTypeComposition.ChildViewType)).InternalCreateViewDatas(session, childViewType, childCustomizedViewType, queryKey, subQueryResult, viewDataSqlResultRow);
							viewData.RealizingActivities = new LazyViewDataCollection<RequirementsHierarchyRealizingActivityViewData>(retrievedViewDatas.Cast<RequirementsHierarchyRealizingActivityViewData>().ToList());
						}
						else
						{
							LazyTreeQuerySqlResult lazySqlResult = LazySubQueryResult(queryResult, queryKey);

							if(lazySqlResult != null)
							{
								// Same 1 or 0 marker as for ContainedRequirements, checked against
								// this element's original id.
								if(lazySqlResult.HasLazyLoadChildren(GetOriginalId(viewData.EntityId)))
								{
									viewData.RealizingActivities = new LazyViewDataCollection<RequirementsHierarchyRealizingActivityViewData>(1);
								}
								else
								{
									viewData.RealizingActivities = new LazyViewDataCollection<RequirementsHierarchyRealizingActivityViewData>(0);
								}
							}
						}
					}
					else if(viewTypeComposition.ChildRoleName == "AssociatedProjectUserViews")
					{
						TreeQuerySqlResult subQueryResult = SubQueryResult(queryResult, queryKey);
						if(subQueryResult != null)
						{
							List<ViewData> retrievedViewDatas = ((AssociatedProjectUserViewTreeGridService)GetTreeGridQueryService(session, viewTypeComposition.ChildViewType)).InternalCreateViewDatas(session, childViewType, childCustomizedViewType, queryKey, subQueryResult, viewDataSqlResultRow);
							// A plain ViewDataCollection is used here, not a lazy one, so
							// LoadViewDataForLazyChildCollections never reloads this role.
							viewData.AssociatedProjectUserViews = new ViewDataCollection<AssociatedProjectUserViewData>(retrievedViewDatas.Cast<AssociatedProjectUserViewData>().ToList());
						}
					}
				}
			}
		}

		/// <summary>
		/// The order matters: the base query must run before the subqueries, which attach to its
		/// rows, and manual composition subqueries run last. The view datas are then built from the
		/// root with a null parent row.
		/// </summary>
		public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
		{
			TreeQuerySqlService sqlService = new TreeQuerySqlService(session, query);
			sqlService.ExecuteSqlBaseQuery(queryContext);
			sqlService.ExecuteSqlSubQueries();
			ExecuteSqlManualViewCompositionSubQueries(session, sqlService, query, queryContext, viewType, customizedViewType);
			return CreateViewDatas(session, viewType, customizedViewType, query.Key, sqlService.Result, null);
		}

		/// <summary>
		/// Reloads the ContainedRequirements and RealizingActivities collections that aren't
		/// loaded, each with its own child query. The query runs at the parent's revision point and
		/// is restricted to children related to the parent's original id. AreLazyChildrenLoaded is
		/// set at the end even if every composition was skipped as already loaded.
		/// </summary>
		public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, RequirementsHierarchyContainedReqDetailViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters)
		{
			foreach(ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
			{
				ViewType childViewType = viewTypeComposition.ChildViewType;
				if(TreeQueryViewType.IsTreeQueryViewType(childViewType))
				{
					CustomizedViewType childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
					if(viewTypeComposition.ChildRoleName == "ContainedRequirements")
					{
						// An already loaded collection is kept, so a repeated call does not query
						// the same children again.
						if(viewData.ContainedRequirements != null && viewData.ContainedRequirements.IsLoaded)
						{
							continue;
						}
						RequirementsHierarchyContainedRequirementViewTreeGridService childTreeGridQueryService = ((RequirementsHierarchyContainedRequirementViewTreeGridService)GetTreeGridQueryService(session, childViewType));
						// The original id is the value matched against the relationship column,
						// and the entity id's revision point id selects the revision the children
						// are read at. This keeps children consistent with the parent's revision.
						string viewDataOriginalId = GetOriginalId(viewData.EntityId);
						RevisionPoint contextRevisionPoint = GetRevisionPoint(session, GetRevisionPointId(viewData.EntityId));
						TreeQuery childQuery = childTreeGridQueryService.CreateQuery(session, childViewType, childCustomizedViewType, GetQueryKey(childViewType), true, contextRevisionPoint, queryDepth, filters);
						TreeQueryContext childQueryContext = new TreeQueryContext();
						// ContainedRequirements matches on ClientElementID and RealizingActivities
						// on ServerElementID. For example, a parent whose original id is "42"
						// loads the child rows whose IDependsRelationship.ClientElementID is 42.
						childQueryContext.ContextProperty = new TreeQueryColumnValueProperty(childQuery.SourceTable.BaseTableByEntityName("IDependsRelationship"), typeof(Int64), "ClientElementID");
						childQueryContext.ContextConditionIdentifiers = new List<string>() { viewDataOriginalId };
						childQueryContext.IgnoreWhereCondition = IgnoreWhereCondition;
						// For a partial refresh, only the requested sub view data ids of the child
						// view data type are reloaded. If none of the requested ids match that
						// type, no ElementIdentifiers restriction is set and every child is
						// loaded.
						if(subTreeRequest != null && !subTreeRequest.RefreshAllLazyChildren)
						{
							List<EntityId> requestedSubViewDataEntityIds = GetRequestedEntityIds(subTreeRequest.SubViewDataInstanceIds, childTreeGridQueryService.ViewDataType.FullName);
							if( requestedSubViewDataEntityIds  != null && requestedSubViewDataEntityIds.Count>0)
							{
								childQueryContext.ElementIdentifiers = requestedSubViewDataEntityIds.Select(GetOriginalId).ToList();
							}							
						}
						// The child service runs the full QueryViewData pipeline, so grandchildren
						// contained in that query's result are built as well.
						List<RequirementsHierarchyContainedRequirementViewData> childViewDatas = childTreeGridQueryService.QueryViewData(session, childQuery, childQueryContext, childViewType, childCustomizedViewType).Cast<RequirementsHierarchyContainedRequirementViewData>().ToList();
						// The placeholder collection created in
						// CreateChildViewDatasForViewCompositions is replaced by one holding the
						// loaded items.
						viewData.ContainedRequirements = new LazyViewDataCollection<RequirementsHierarchyContainedRequirementViewData>(childViewDatas);
					}

					if(viewTypeComposition.ChildRoleName == "RealizingActivities")
					{
						if(viewData.RealizingActivities != null && viewData.RealizingActivities.IsLoaded)
						{
							continue;
						}
						RequirementsHierarchyRealizingActivityViewTreeGridService childTreeGridQueryService = ((RequirementsHierarchyRealizingActivityViewTreeGridService)GetTreeGridQueryService(session, childViewType));
						string viewDataOriginalId = GetOriginalId(viewData.EntityId);
						RevisionPoint contextRevisionPoint = GetRevisionPoint(session, GetRevisionPointId(viewData.EntityId));
						TreeQuery childQuery = childTreeGridQueryService.CreateQuery(session, childViewType, childCustomizedViewType, GetQueryKey(childViewType), true, contextRevisionPoint, queryDepth, filters);
						TreeQueryContext childQueryContext = new TreeQueryContext();
						// RealizingActivities matches the parent's original id against
						// ServerElementID, the opposite end of the relationship from
						// ContainedRequirements.
						childQueryContext.ContextProperty = new TreeQueryColumnValueProperty(childQuery.SourceTable.BaseTableByEntityName("IDependsRelationship"), typeof(Int64), "ServerElementID");
						childQueryContext.ContextConditionIdentifiers = new List<string>() { viewDataOriginalId };
						childQueryContext.IgnoreWhereCondition = IgnoreWhereCondition;
						if(subTreeRequest != null && !subTreeRequest.RefreshAllLazyChildren)
						{
							List<EntityId> requestedSubViewDataEntityIds = GetRequestedEntityIds(subTreeRequest.SubViewDataInstanceIds, childTreeGridQueryService.ViewDataType.FullName);
							if( requestedSubViewDataEntityIds  != null && requestedSubViewDataEntityIds.Count>0)
							{
								childQueryContext.ElementIdentifiers = requestedSubViewDataEntityIds.Select(GetOriginalId).ToList();
							}							
						}
						List<RequirementsHierarchyRealizingActivityViewData> childViewDatas = childTreeGridQueryService.QueryViewData(session, childQuery, childQueryContext, childViewType, childCustomizedViewType).Cast<RequirementsHierarchyRealizingActivityViewData>().ToList();
						viewData.RealizingActivities = new LazyViewDataCollection<RequirementsHierarchyRealizingActivityViewData>(childViewDatas);
					}
				}
			}

			viewData.AreLazyChildrenLoaded = true;
		}	
		
		/// <summary>
		/// Without a request, depth 0 stops at once; otherwise the lazy collections are loaded, and
		/// each child is called with depth minus one. For example, depth 2 loads this node's and
		/// its children's collections, and the grandchildren get depth 0 and return. With a
		/// request, DontRefresh stops everything, and depth is not checked.
		/// </summary>
		public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
		{
			RequirementsHierarchyContainedReqDetailViewData requirementsHierarchyContainedReqDetailViewData = viewData as RequirementsHierarchyContainedReqDetailViewData;
			if(requirementsHierarchyContainedReqDetailViewData == null)
			{
				throw new ArgumentException("view data must be of type RequirementsHierarchyContainedReqDetailViewData", "viewData");
			}
			// A null request is the path where the depth argument limits the recursion.
			if(subTreeRequest == null)
			{
				if(depth == 0)
				{
					return;
				}
				LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, requirementsHierarchyContainedReqDetailViewData, subTreeRequest, depth, filters);
			}
			else
			{
				// DontRefresh returns before the child loop, so nothing under this node is visited
				// either.
				if(subTreeRequest.DontRefresh)
				{
					return;
				}
				// Collections are reloaded only when the request says lazy children were loaded;
				// in either case the recursion below still runs.
				if(subTreeRequest.AreLazyChildrenLoaded)
				{
					LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, requirementsHierarchyContainedReqDetailViewData, subTreeRequest, depth, filters);
				}
			}			

			// The three role checks test different names, so at most one assigns subViewDatas; an
			// unhandled role or an unset collection leaves it null and the composition is skipped.
			foreach(ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
			{
				ViewType childViewType = viewTypeComposition.ChildViewType;
				if(TreeQueryViewType.IsTreeQueryViewType(childViewType))
				{
					CustomizedViewType childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
					TreeGridServiceBase childTreeGridServiceBase = GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);
					IEnumerable<ViewData> subViewDatas = null;  
					if(viewTypeComposition.ChildRoleName == "ContainedRequirements" && requirementsHierarchyContainedReqDetailViewData.ContainedRequirements != null)
					{
						subViewDatas = requirementsHierarchyContainedReqDetailViewData.ContainedRequirements.Items;
					}
					if(viewTypeComposition.ChildRoleName == "RealizingActivities" && requirementsHierarchyContainedReqDetailViewData.RealizingActivities != null)
					{
						subViewDatas = requirementsHierarchyContainedReqDetailViewData.RealizingActivities.Items;
					}
					if(viewTypeComposition.ChildRoleName == "AssociatedProjectUserViews" && requirementsHierarchyContainedReqDetailViewData.AssociatedProjectUserViews != null)
					{
						subViewDatas = requirementsHierarchyContainedReqDetailViewData.AssociatedProjectUserViews.Items;
					}
					if(subViewDatas != null)
					{
						foreach(ViewData subViewData in subViewDatas)
						{
							// Without a request every child is visited. With a request, only
							// children that have their own sub-request are visited, and that
							// sub-request is passed down.
							if(subTreeRequest == null)
							{
								childTreeGridServiceBase.LoadSubTree(session, childCustomizedViewType, childViewType, subViewData, null, depth - 1, filters);
							}
							else if(subTreeRequest.TryGetSubTreeSubRequest(subViewData.ViewDataId, out var subTreeSubRequest))
							{
								childTreeGridServiceBase.LoadSubTree(session, childCustomizedViewType, childViewType, subViewData, subTreeSubRequest, depth - 1, filters);
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Applies only when this query is a child of a contained-requirement view whose source is
		/// IDomainDependency. It adds a hidden ServerElementID column to the parent query and
		/// points this query's context identifier at it. That lets each row of this query be
		/// matched to its parent row by element id. Any other parent leaves both queries unchanged.
		/// </summary>
		public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery,
				ViewTypeComposition viewTypeComposition)
		{
			if(parentQuery.SourceTable.EntityName == "IDomainDependency" && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.RequirementsHierarchyContainedRequirementViewData" )
			{
				TreeQueryColumnValueProperty clientElementIDProperty = new TreeQueryColumnValueProperty(parentQuery.SourceTable.BaseTableByEntityName("IDependsRelationship"), typeof(Int64), "ServerElementID") { IsHidden = true };
				// The column has to be added to the parent's properties so that the parent's
				// result actually contains the value this query reads through the alias set below.
				parentQuery.TreeQueryProperties.Add(clientElementIDProperty);
				thisQuery.ParentQueryContextIdentifierTable = clientElementIDProperty.Table;
				thisQuery.ParentQueryContextIdentifierResultAlias = clientElementIDProperty.FieldAlias;
				thisQuery.ParentQueryContextIdentifierFieldName = clientElementIDProperty.FieldName;
				thisQuery.ContextPropertyIsElementId = true;
			}
		}

		/// <summary>
		/// Returns false for every composition, whatever the parent query or view type.
		/// </summary>
		public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType,
				ViewTypeComposition viewTypeComposition)
		{
			return false;
		}

		/// <summary>
		/// Returns false for every composition.
		/// </summary>
		public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
		{
			return false;
		}

		/// <summary>
		/// Returns false for every composition.
		/// </summary>
		public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
		{
			return false;
		}

		public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
		{
			return null;
		}

		/// <summary>
		/// The source table is the requirement row in IDomainElement, or in IDomainElementRevision
		/// for revision queries, with an IElement table as its base. In the revision table the row
		/// id, the entity id and the revision point id are separate fields. In the plain table the
		/// row id is the entity id.
		/// </summary>
		public TreeQueryTable GetQueryTable_Requirement(string tableAlias, bool getRevisionTable)
		{
			TreeQueryTable queryTable = new TreeQueryTable(getRevisionTable ? "IDomainElementRevision" : "IDomainElement", "IDomainElement", tableAlias, getRevisionTable);

			if( getRevisionTable )
			{
				queryTable.TableIdentifierField = "IDomainElementRevisionID";
				queryTable.EntityIdentifierField = "IDomainElementID";
				queryTable.RevisionPointIdentifierField = "IDomainElementRevisionPointID";
				queryTable.EntityTypeId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementRevision";
				queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
				queryTable.EntitySubTypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";
			}
			else
			{
				queryTable.TableIdentifierField = "IDomainElementID";
				queryTable.EntityIdentifierField = queryTable.TableIdentifierField;
				queryTable.EntityTypeId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";
				queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
				queryTable.EntitySubTypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";
			}
			// Set for both variants: the column holding the subtype name of each row.
			queryTable.EntitySubTypeNameField = "SubtypeName";
			// The base alias is derived from this alias, so one alias per source table is enough
			// to keep the nested base table names unique.
			queryTable.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
			return queryTable;
		}

		/// <summary>
		/// The element base table carries the fields shared by element types: version, the
		/// hierarchical owner path and the stereotype id used for user-defined properties. Its
		/// revision variant also names the revision kind and deleted-stub fields.
		/// </summary>
		public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
		{
			TreeQueryTable queryTable = new TreeQueryTable(getRevisionTable ? "IElementRevision" : "IElement", "IElement", tableAlias, getRevisionTable);

			if( getRevisionTable )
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
			// The table is marked as the owner of user-defined element properties, with
			// StereoTypeID as the column that selects their stereotype.
			queryTable.IsElementUserdefinedPropertiesOwner = true;
			queryTable.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";
			return queryTable;
		}
		
		/// <summary>
		/// Domain-element properties are addressed by name rather than by column.
		/// BuiltInPropertyName is the key CreateViewDatas uses to read the value back.
		/// </summary>
		private TreeQueryProperty CreateIdentifierProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute , string displayName)
		{
			TreeQueryDomainElementProperty property = new TreeQueryDomainElementProperty(attributeTable, TreeQueryDomainElementPropertyTypeKind.Text, typeof(string), viewAttribute.Name, displayName, "Identifier")
			{
				BuiltInPropertyName = "Identifier",
				IsBuiltInProperty = true
			};
			return property;
		}

		/// <summary>
		/// The content and the other long-text attributes below use LargeText with plain-text
		/// format and differ only in the attribute they read.
		/// </summary>
		private TreeQueryProperty CreateContentProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute , string displayName)
		{
			TreeQueryDomainElementProperty property = new TreeQueryDomainElementProperty(attributeTable, TreeQueryDomainElementPropertyTypeKind.LargeText, typeof(string), viewAttribute.Name, displayName, "Content")
			{
				LargeTextFormat = LargeTextFormat.PlainText,
				BuiltInPropertyName = "Content",
				IsBuiltInProperty = true
			};
			return property;
		}

		private TreeQueryProperty CreateSourceOtherProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute , string displayName)
		{
			TreeQueryDomainElementProperty property = new TreeQueryDomainElementProperty(attributeTable, TreeQueryDomainElementPropertyTypeKind.LargeText, typeof(string), viewAttribute.Name, displayName, "SourceOther")
			{
				LargeTextFormat = LargeTextFormat.PlainText,
				BuiltInPropertyName = "SourceOther",
				IsBuiltInProperty = true
			};
			return property;
		}

		private TreeQueryProperty CreateApproachAndReasonProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute , string displayName)
		{
			TreeQueryDomainElementProperty property = new TreeQueryDomainElementProperty(attributeTable, TreeQueryDomainElementPropertyTypeKind.LargeText, typeof(string), viewAttribute.Name, displayName, "ApproachAndReason")
			{
				LargeTextFormat = LargeTextFormat.PlainText,
				BuiltInPropertyName = "ApproachAndReason",
				IsBuiltInProperty = true
			};
			return property;
		}

		private TreeQueryProperty CreateRiskDescriptionProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute , string displayName)
		{
			TreeQueryDomainElementProperty property = new TreeQueryDomainElementProperty(attributeTable, TreeQueryDomainElementPropertyTypeKind.LargeText, typeof(string), viewAttribute.Name, displayName, "RiskDescription")
			{
				LargeTextFormat = LargeTextFormat.PlainText,
				BuiltInPropertyName = "RiskDescription",
				IsBuiltInProperty = true
			};
			return property;
		}

		private TreeQueryProperty CreateRiskEstimationProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute , string displayName)
		{
			TreeQueryDomainElementProperty property = new TreeQueryDomainElementProperty(attributeTable, TreeQueryDomainElementPropertyTypeKind.LargeText, typeof(string), viewAttribute.Name, displayName, "RiskEstimation")
			{
				LargeTextFormat = LargeTextFormat.PlainText,
				BuiltInPropertyName = "RiskEstimation",
				IsBuiltInProperty = true
			};
			return property;
		}

		private TreeQueryProperty CreateProceduresProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute , string displayName)
		{
			TreeQueryDomainElementProperty property = new TreeQueryDomainElementProperty(attributeTable, TreeQueryDomainElementPropertyTypeKind.LargeText, typeof(string), viewAttribute.Name, displayName, "Procedures")
			{
				LargeTextFormat = LargeTextFormat.PlainText,
				BuiltInPropertyName = "Procedures",
				IsBuiltInProperty = true
			};
			return property;
		}

		private TreeQueryProperty CreateOtherAcceptanceCriteriaProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute , string displayName)
		{
			TreeQueryDomainElementProperty property = new TreeQueryDomainElementProperty(attributeTable, TreeQueryDomainElementPropertyTypeKind.LargeText, typeof(string), viewAttribute.Name, displayName, "OtherAcceptanceCriteria")
			{
				LargeTextFormat = LargeTextFormat.PlainText,
				BuiltInPropertyName = "OtherAcceptanceCriteria",
				IsBuiltInProperty = true
			};
			return property;
		}

		private TreeQueryProperty CreateRemarksToAcceptanceProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute , string displayName)
		{
			TreeQueryDomainElementProperty property = new TreeQueryDomainElementProperty(attributeTable, TreeQueryDomainElementPropertyTypeKind.LargeText, typeof(string), viewAttribute.Name, displayName, "RemarksToAcceptance")
			{
				LargeTextFormat = LargeTextFormat.PlainText,
				BuiltInPropertyName = "RemarksToAcceptance",
				IsBuiltInProperty = true
			};
			return property;
		}

		/// <summary>
		/// The long kind and type match the BuiltInDomainElementPropertyValue&lt;long&gt; read in
		/// CreateViewDatas.
		/// </summary>
		private TreeQueryProperty CreatePlannedWorkloadProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute , string displayName)
		{
			TreeQueryDomainElementProperty property = new TreeQueryDomainElementProperty(attributeTable, TreeQueryDomainElementPropertyTypeKind.Long, typeof(long), viewAttribute.Name, displayName, "PlannedWorkload")
			{
				BuiltInPropertyName = "PlannedWorkload",
				IsBuiltInProperty = true
			};
			return property;
		}

		/// <summary>
		/// Name is read from the IElement base of attributeTable, not from attributeTable itself.
		/// </summary>
		private TreeQueryProperty CreateTargetRequirementNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute , string displayName)
		{
			TreeQueryColumnValueProperty property = new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(string), viewAttribute.Name, displayName, "Name")
			{
				BuiltInPropertyName = "TargetRequirementName",
				IsBuiltInProperty = true
			};
			return property;
		}

		/// <summary>
		/// Reads Name directly from attributeTable, which for this attribute is the joined
		/// stereotype table; that table has no base table.
		/// </summary>
		private TreeQueryProperty CreateStereoTypeNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute , string displayName)
		{
			TreeQueryColumnValueProperty property = new TreeQueryColumnValueProperty(attributeTable, typeof(string), viewAttribute.Name, displayName, "Name")
			{
				BuiltInPropertyName = "StereoTypeName",
				IsBuiltInProperty = true
			};
			return property;
		}

		/// <summary>
		/// The icon column is read as a byte array and tagged with the icon format; CreateViewDatas
		/// casts it to byte[].
		/// </summary>
		private TreeQueryProperty CreateCurrentStateIconProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute , string displayName)
		{
			TreeQueryColumnValueProperty property = new TreeQueryColumnValueProperty(attributeTable, typeof(byte[]), viewAttribute.Name, displayName, "Icon")
			{
				ByteArrayFormat = ByteArrayFormat.Icon,
				BuiltInPropertyName = "CurrentStateIcon",
				IsBuiltInProperty = true
			};
			return property;
		}

		/// <summary>
		/// Resolved through BaseTableByEntityName("IElement"). The state table built by
		/// GetQueryTable_IState reaches IElement only through IStateElement.
		/// </summary>
		private TreeQueryProperty CreateCurrentStateNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute , string displayName)
		{
			TreeQueryColumnValueProperty property = new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(string), viewAttribute.Name, displayName, "Name")
			{
				BuiltInPropertyName = "CurrentStateName",
				IsBuiltInProperty = true
			};
			return property;
		}

		/// <summary>
		/// Reads the stereotype table's own identifier column. CreateViewDatas turns the value into
		/// an entity id for IStereoType.
		/// </summary>
		private TreeQueryProperty CreateStereoTypeIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute , string displayName)
		{
			TreeQueryColumnValueProperty property = new TreeQueryColumnValueProperty(attributeTable, typeof(Int64), viewAttribute.Name, displayName, "IStereoTypeID")
			{
				BuiltInPropertyName = "StereoTypeId",
				IsBuiltInProperty = true
			};
			return property;
		}

		/// <summary>
		/// Reads the state table's own identifier column. CreateViewDatas turns the value into an
		/// entity id for IState.
		/// </summary>
		private TreeQueryProperty CreateCurrentStateIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute , string displayName)
		{
			TreeQueryColumnValueProperty property = new TreeQueryColumnValueProperty(attributeTable, typeof(Int64), viewAttribute.Name, displayName, "IStateID")
			{
				BuiltInPropertyName = "CurrentStateId",
				IsBuiltInProperty = true
			};
			return property;
		}

		/// <summary>
		/// The timestamp comes from the IElement base table and must be present, because
		/// CreateViewDatas casts it to a non-nullable DateTime.
		/// </summary>
		private TreeQueryProperty CreateTimeStampProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute , string displayName)
		{
			TreeQueryColumnValueProperty property = new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(DateTime), viewAttribute.Name, displayName, "TimeStamp")
			{
				BuiltInPropertyName = "TimeStamp",
				IsBuiltInProperty = true
			};
			return property;
		}

		
		/// <summary>
		/// The stereotype table has no base table. Its revision variant names the revision kind and
		/// deleted-stub fields, like the element table.
		/// </summary>
		public TreeQueryTable GetQueryTable_IStereoType(string tableAlias, bool getRevisionTable)
		{
			TreeQueryTable queryTable = new TreeQueryTable(getRevisionTable ? "IStereoTypeRevision" : "IStereoType", "IStereoType", tableAlias, getRevisionTable);

			if( getRevisionTable )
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
		
		/// <summary>
		/// The state table chains two base tables. Alias "s" gives "s_IStateElement" and then
		/// "s_IStateElement_IElement", so the element columns of a state resolve through that
		/// chain.
		/// </summary>
		public TreeQueryTable GetQueryTable_IState(string tableAlias, bool getRevisionTable)
		{
			TreeQueryTable queryTable = new TreeQueryTable(getRevisionTable ? "IStateRevision" : "IState", "IState", tableAlias, getRevisionTable);

			if( getRevisionTable )
			{
				queryTable.TableIdentifierField = "IStateRevisionID";
				queryTable.EntityIdentifierField = "IStateID";
				queryTable.RevisionPointIdentifierField = "IStateRevisionPointID";
				queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStateRevision";
				queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
			}
			else
			{
				queryTable.TableIdentifierField = "IStateID";
				queryTable.EntityIdentifierField = queryTable.TableIdentifierField;
				queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IState";
				queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
			}
			queryTable.BaseTable = GetQueryTable_IStateElement(tableAlias + "_IStateElement", getRevisionTable);
			return queryTable;
		}

		/// <summary>
		/// The middle link of the state chain. Its IElement base is created with the same revision
		/// flag, so the whole chain reads either revision tables or plain tables.
		/// </summary>
		public TreeQueryTable GetQueryTable_IStateElement(string tableAlias, bool getRevisionTable)
		{
			TreeQueryTable queryTable = new TreeQueryTable(getRevisionTable ? "IStateElementRevision" : "IStateElement", "IStateElement", tableAlias, getRevisionTable);

			if( getRevisionTable )
			{
				queryTable.TableIdentifierField = "IStateElementRevisionID";
				queryTable.EntityIdentifierField = "IStateElementID";
				queryTable.RevisionPointIdentifierField = "IStateElementRevisionPointID";
				queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStateElementRevision";
				queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
			}
			else
			{
				queryTable.TableIdentifierField = "IStateElementID";
				queryTable.EntityIdentifierField = queryTable.TableIdentifierField;
				queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IStateElement";
				queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
			}
			queryTable.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
			return queryTable;
		}
		
}

}
