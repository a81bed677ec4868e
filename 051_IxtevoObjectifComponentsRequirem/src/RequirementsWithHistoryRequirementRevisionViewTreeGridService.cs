using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServiceInterface;

using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;

#pragma warning restore 1591

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementQueryServices
{
	/// <summary>
	/// Contains methods for listing an entity and its contained requirementRevisions.
	/// </summary>
	public partial class RequirementsWithHistoryRequirementRevisionViewTreeGridService : TreeGridServiceBase
	{
		/// <summary>
		/// <![CDATA[Gets the type of the view data that this service creates i.e. RequirementsWithHistoryRequirementRevisionViewData.]]>
		/// </summary>
		public override Type ViewDataType
		{
			get
			{
				return typeof(RequirementsWithHistoryRequirementRevisionViewData);
			}
		}

		/// <summary>
		/// Gets the source query table of the TreeQuery whose results are converted to view data.
		/// </summary>
		/// <param name="aliasName">The alias name to use when creating the source query table.</param>
		/// <param name="getRevisionTable">The 'get revision table' flag that will be set on the returned table.</param>
		/// <returns>The source query table for this tree grid service.</returns>
		public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
		{
			// The source table is always the Requirement table. Whether it reads current rows or
			// revision rows depends on getRevisionTable.
			return this.GetQueryTable_Requirement(aliasName, getRevisionTable);
		}

		/// <summary>
		/// Gets the full name of the source entity of this TreeQuery generator.
		/// </summary>
		public override string SourceEntityFullName
		{
			get { return "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement"; }
		}

		/// <summary>
		/// Gets the root table name of the source entity of this tree query generator.
		/// </summary>
		public override string SourceEntityTableName
		{
			get { return "IDomainElement"; }
		}

		/// <summary>
		/// Only two navigations are joined: StereoType and CurrentState, both from a table that has
		/// an IElement base. Each join goes from an IElement foreign key to the target's ID column.
		/// The joined table follows the parent's revision mode, so revision rows join only revision
		/// rows. Any other path returns null.
		/// </summary>
		public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
		{
			if (parentTable.BaseTableByEntityName("IElement") != null && viewTypePath.NavigationProperty == "StereoType" && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType")
			{
				return new TreeQueryJoin(viewTypeNavigationPath, parentTable, "IElement", "StereoTypeID", this.GetQueryTable_IStereoType(treeQuery.CreateTableAlias("IStereoType"), parentTable.IsRevisionTable), null, "IStereoTypeID") { IsBuiltIn = true };
			}
			if (parentTable.BaseTableByEntityName("IElement") != null && viewTypePath.NavigationProperty == "CurrentState" && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.IState")
			{
				return new TreeQueryJoin(viewTypeNavigationPath, parentTable, "IElement", "CurrentStateID", this.GetQueryTable_IState(treeQuery.CreateTableAlias("IState"), parentTable.IsRevisionTable), null, "IStateID") { IsBuiltIn = true };
			}

			return null;
		}

		/// <summary>
		/// Creates a new TreeQueryProperty based on the given ViewAttribute.
		/// </summary>
		/// <param name="attributeTable">The table that is the source of the attribute value.</param>
		/// <param name="viewAttribute">The view type attribute.</param>
		/// <param name="customizedViewAttribute">The customized view type attribute.</param>
		/// <returns>The created TreeQueryProperty.</returns>
		public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
		{
			// A customized attribute overrides only the display name. Dispatch below always uses
			// the original viewAttribute.Name.
			var displayName = customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;
			if (viewAttribute.Name == "Date")
			{
				return this.CreateDateProperty(attributeTable, viewAttribute, displayName);
			}
			else if (viewAttribute.Name == "UserName")
			{
				return this.CreateUserNameProperty(attributeTable, viewAttribute, displayName);
			}
			else if (viewAttribute.Name == "Description")
			{
				return this.CreateDescriptionProperty(attributeTable, viewAttribute, displayName);
			}
			else if (viewAttribute.Name == "StereoTypeHierarchy")
			{
				return this.CreateStereoTypeHierarchyProperty(attributeTable, viewAttribute, displayName);
			}
			else if (viewAttribute.Name == "EntityVersion")
			{
				return this.CreateEntityVersionProperty(attributeTable, viewAttribute, displayName);
			}
			else if (viewAttribute.Name == "Identifier")
			{
				return this.CreateIdentifierProperty(attributeTable, viewAttribute, displayName);
			}
			else if (viewAttribute.Name == "Content")
			{
				return this.CreateContentProperty(attributeTable, viewAttribute, displayName);
			}
			else if (viewAttribute.Name == "SourceOther")
			{
				return this.CreateSourceOtherProperty(attributeTable, viewAttribute, displayName);
			}
			else if (viewAttribute.Name == "ApproachAndReason")
			{
				return this.CreateApproachAndReasonProperty(attributeTable, viewAttribute, displayName);
			}
			else if (viewAttribute.Name == "RiskDescription")
			{
				return this.CreateRiskDescriptionProperty(attributeTable, viewAttribute, displayName);
			}
			else if (viewAttribute.Name == "RiskEstimation")
			{
				return this.CreateRiskEstimationProperty(attributeTable, viewAttribute, displayName);
			}
			else if (viewAttribute.Name == "Procedures")
			{
				return this.CreateProceduresProperty(attributeTable, viewAttribute, displayName);
			}
			else if (viewAttribute.Name == "OtherAcceptanceCriteria")
			{
				return this.CreateOtherAcceptanceCriteriaProperty(attributeTable, viewAttribute, displayName);
			}
			else if (viewAttribute.Name == "RemarksToAcceptance")
			{
				return this.CreateRemarksToAcceptanceProperty(attributeTable, viewAttribute, displayName);
			}
			else if (viewAttribute.Name == "PlannedWorkload")
			{
				return this.CreatePlannedWorkloadProperty(attributeTable, viewAttribute, displayName);
			}
			else if (viewAttribute.Name == "Name")
			{
				return this.CreateNameProperty(attributeTable, viewAttribute, displayName);
			}
			else if (viewAttribute.Name == "StereoType Name")
			{
				return this.CreateStereoTypeNameProperty(attributeTable, viewAttribute, displayName);
			}
			else if (viewAttribute.Name == "CurrentState Icon")
			{
				return this.CreateCurrentStateIconProperty(attributeTable, viewAttribute, displayName);
			}
			else if (viewAttribute.Name == "CurrentState Name")
			{
				return this.CreateCurrentStateNameProperty(attributeTable, viewAttribute, displayName);
			}
			else if (viewAttribute.Name == "StereoType Id")
			{
				return this.CreateStereoTypeIdProperty(attributeTable, viewAttribute, displayName);
			}
			else if (viewAttribute.Name == "CurrentState Id")
			{
				return this.CreateCurrentStateIdProperty(attributeTable, viewAttribute, displayName);
			}
			else if (viewAttribute.Name == "TimeStamp")
			{
				return this.CreateTimeStampProperty(attributeTable, viewAttribute, displayName);
			}
			else
			{
				// Any attribute name not listed above throws. Adding a column to the view type
				// therefore also needs a branch here.
				throw new Exception("Invalid property name");
			}
		}

		/// <summary>
		/// Creates view data from the results of a
		/// TreeQuery
		/// and returns them in a list.
		/// </summary>
		/// <param name="session">The session.</param>
		/// <param name="viewType">The view type that was used by the query.</param>
		/// <param name="customizedViewType">The customized view type that was used by the query.</param>
		/// <param name="queryKey">The key of the query for which to create view datas.</param>
		/// <param name="queryResult">The results of the query.</param>
		/// <param name="parentViewDataResultRow">The parent result row or null.</param>
		/// <returns>A enumerable of view data.</returns>
		public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
		{
			var result = new List<ViewData>();
			IEnumerable<Hashtable> resultRows;
			// A null parent row means top-level rows. Otherwise only the sub-query rows that
			// belong to that parent are taken.
			if (parentViewDataResultRow == null) 
			{
				resultRows = this.GetBaseQueryResultRows(queryResult);
			}
			else 
			{
				resultRows = this.GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
			}
			
			// A null row set gives an empty list, never null.
			if (resultRows == null)
			{
				return result;
			}

			foreach (Hashtable resultRow in resultRows)
			{
				var viewData = new RequirementsWithHistoryRequirementRevisionViewData();
				// The customized view type, when present, takes precedence over the base view type
				// for the query id.
				viewData.QueryId = EntityService.GetEntityId(session, (object) customizedViewType ?? viewType);
				viewData.DataServiceKind = Ixtevo.RiaFramework.RiaViewData.DataServiceKind.TreeQueryService;
				// The entity id is built at the query's context revision point, so rows from
				// revision tables identify a specific revision.
				viewData.EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, resultRow, queryResult.TreeQuery.ContextRevisionPoint);
				viewData.Identifier = queryResult.BuiltInDomainElementPropertyValue<System.String>(resultRow, "Identifier");
				// A direct cast on each aliased column. A missing alias throws a
				// KeyNotFoundException, and a value of a different type throws an
				// InvalidCastException, because these built-in properties are expected in every
				// query.
				viewData.Name = (System.String)resultRow[queryResult.BuiltInPropertyQueryResultAliases["Name"]];
				viewData.StereoTypeName = (System.String)resultRow[queryResult.BuiltInPropertyQueryResultAliases["StereoTypeName"]];
				viewData.CurrentStateIcon = (System.Byte[])resultRow[queryResult.BuiltInPropertyQueryResultAliases["CurrentStateIcon"]];
				viewData.CurrentStateName = (System.String)resultRow[queryResult.BuiltInPropertyQueryResultAliases["CurrentStateName"]];
				viewData.StereoTypeId = queryResult.GetResultEntityId(resultRow, "StereoTypeId", "IStereoType");
				viewData.CurrentStateId = queryResult.GetResultEntityId(resultRow, "CurrentStateId", "IState");
				// TimeStamp is cast to a non-nullable DateTime, so a DBNull value here throws.
				viewData.TimeStamp = (System.DateTime)resultRow[queryResult.BuiltInPropertyQueryResultAliases["TimeStamp"]];
				viewData.AdditionalValues = queryResult.GetAdditionalColumnValues(resultRow);
				this.CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, resultRow);
				viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
					//By default set empty LazyViewDataCollection. This is done so that client knows that this Additional rows has been initialized. Caching of view data on client makes this necessary. 
				result.Add(viewData);
			}

			return result;
		}

		/// <summary>
		/// Resolves the customized child view type and the query key for each tree query child view type composition
		/// of the given view type.
		/// </summary>
		/// <param name="session">The session.</param>
		/// <param name="viewType">The view type currently being created.</param>
		/// <param name="customizedViewType">The custom view type associated with the current view type.</param>
		/// <param name="queryResult">The query result.</param>
		/// <param name="viewData">The view data currently being created.</param>
		/// <param name="viewDataSqlResultRow">The data row containing the child view data information.</param>
		private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType,
			CustomizedViewType customizedViewType,
			TreeQuerySqlResult queryResult,
			RequirementsWithHistoryRequirementRevisionViewData viewData,
			Hashtable viewDataSqlResultRow)
		{
			// For each child composition handled by a tree query, this only resolves the
			// customized child view type and the query key. Both results are discarded and no
			// child view data is attached.
			foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
			{
				if (TreeQueryViewType.IsTreeQueryViewType(viewTypeComposition.ChildViewType))
				{
					var customizedChildViewType = this.GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
					var queryKey = this.GetQueryKey(queryResult.TreeQuery, viewTypeComposition);
				}
			}
		}

		/// <summary>
		/// Retrieves the data to be shown in the tree grid from the database.
		/// </summary>
		/// <param name="session">The session.</param>
		/// <param name="query">The TreeQuery.</param>
		/// <param name="queryContext">Query parameters.</param>
		/// <param name="viewType">The view type currently being created.</param>
		/// <param name="customizedViewType">The customized view type.</param>
		/// <returns>View data that represents an entity.</returns>
		public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query,
			TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
		{
			var querySqlService = new TreeQuerySqlService(session, query);
			// The base query must run before the sub-queries and the manual composition
			// sub-queries, because those are matched to base rows when view data is built.
			querySqlService.ExecuteSqlBaseQuery(queryContext);
			querySqlService.ExecuteSqlSubQueries();
			this.ExecuteSqlManualViewCompositionSubQueries(session, querySqlService, query, queryContext, viewType, customizedViewType);
  
			var viewDatas = this.CreateViewDatas(session, viewType, customizedViewType, query.Key, querySqlService.Result, null);
			return viewDatas;
		}

		/// <summary>
		/// Resets the additional child rows of the given view data and marks its lazy children as loaded.
		/// </summary>
		/// <param name="session">The session.</param>
		/// <param name="customizedViewType">The customized view type.</param>
		/// <param name="viewType">The view type.</param>
		/// <param name="viewData">The view data.</param>
		/// <param name="subTreeRequest">The sub tree request.</param>
		/// <param name="queryDepth">The relative depth of tree queries starting from 0</param>
		/// <param name="filters">The filters.</param>
		public void LoadViewDataForLazyChildCollections(RiaSession session,
			CustomizedViewType customizedViewType,
			ViewType viewType,
			RequirementsWithHistoryRequirementRevisionViewData viewData,
			SubTreeRequest subTreeRequest,
			int queryDepth,
			IEnumerable<Filter> filters)
		{
			// Marks lazy children as loaded, with an empty collection, so the client stops
			// requesting them.
			viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
			viewData.AreLazyChildrenLoaded = true;
		}

		/// <summary>
		/// Loads child nodes as well as prunes the nodes that can be identified
		/// to be not part of the subtree from session cache.
		/// </summary>
		/// <param name="session">The session.</param>
		/// <param name="customizedViewType">Used customized view type.</param>
		/// <param name="viewType">The view type to use in the tree.</param>
		/// <param name="viewData">The view data of the sub node to load sub tree for.</param>
		/// <param name="subTreeRequest">Loading information for the subTree.</param>
		/// <param name="depth">Used depth of tree.</param>
		/// <param name="filters">Filtering of request.</param>
		public override void LoadSubTree(
			RiaSession session,
			CustomizedViewType customizedViewType,
			ViewType viewType,
			ViewData viewData,
			SubTreeRequest subTreeRequest,
			int depth,
			IEnumerable<Filter> filters)
		{
			var requirementRevision = viewData as RequirementsWithHistoryRequirementRevisionViewData;
			if (requirementRevision == null)
			{
				throw new ArgumentException("view data must be of type RequirementsWithHistoryRequirementRevisionViewData", "viewData");
			}

			if (subTreeRequest == null)
			{
				// Without a request, depth 0 stops the recursion. Any positive depth loads this
				// node and goes on to its children at depth - 1.
				if (depth == 0)
				{
					return;
				}
				
				this.LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, requirementRevision, subTreeRequest, depth, filters);
			}
			else
			{
				// DontRefresh leaves the node and its subtree exactly as they are.
				if (subTreeRequest.DontRefresh)
				{
					return;
				}

				if (subTreeRequest.AreLazyChildrenLoaded)
				{
					this.LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, requirementRevision, subTreeRequest, depth, filters);
				}
			}

			foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
			{
				var childViewType = viewTypeComposition.ChildViewType;
				if (!TreeQueryViewType.IsTreeQueryViewType(childViewType))
				{
					continue;
				}

				var childCustomizedViewType = this.GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
				var childTreeGridQueryService = this.GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);
				// childViewDatas is always null here, so the loop below never recurses into
				// children.
				IEnumerable<ViewData> childViewDatas = null;
				if (childViewDatas != null)
				{
					foreach (var childViewData in childViewDatas)
					{
						SubTreeRequest childSubTreeRequest;
						if (subTreeRequest == null)
						{
							childTreeGridQueryService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, null, depth - 1, filters);
						}
						else if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out childSubTreeRequest))
						{
							childTreeGridQueryService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, childSubTreeRequest, depth - 1, filters);
						}
					}
				}
			}
			if (requirementRevision.AdditionalChildRows != null)
			{
				// Extension rows are loaded one level deeper than this node, at depth - 1.
				LoadSubTreeForViewTypeExtensions(session, customizedViewType, viewType, requirementRevision.AdditionalChildRows.Items, subTreeRequest, depth - 1, filters);
			}
		}

		/// <summary>
		/// Sets the QueryContext of the <paramref name="thisQuery"/> as needed for the ViewTypeComposition given as a parameter.
		/// </summary>
		/// <param name="parentQuery">The parent query of the query to be set up.</param>
		/// <param name="thisQuery">The query to be set up.</param>
		/// <param name="viewTypeComposition">The view type composition associated with the query.</param>
		public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
		{
		}

		/// <summary>
		/// Determines if the view type composition given as parameter is to be
		/// lazy loaded.
		/// </summary>
		/// <param name="parentQuery">The parent query of the view type composition query to be set up.</param>
		/// <param name="parentViewType">The view type associated with the parent query</param>
		/// <param name="viewTypeComposition">The view type composition associated with the query.</param>
		/// <returns>True if lazy loaded; false otherwise.</returns>
		public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
		{
			// Compositions whose parent is the requirement view are loaded lazily. This is the
			// history child list, filled only on demand.
			if (parentQuery.SourceTable.EntityName == "IDomainElement" &&
				viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsWithHistoryRequirementViewData")
			{
				return true;
			}

			// Default is false
			return false;
		}

		/// <summary>
		/// Determines if the view type composition given as parameter is manual to the form
		/// of: ParentViewType.ChildRoleName ManyToOne ChildEntityType
		/// </summary>
		/// <param name="parentQuery">The parent query of the view type composition query to be set up.</param>
		/// <param name="parentViewType">The view type associated with the parent query.</param>
		/// <param name="viewTypeComposition">The view type composition associated with the query.</param>
		/// <returns>True if manual; false otherwise.</returns>
		public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
		{
			// The requirement's "Revisions" composition is manual. Its sub-query is run by
			// ExecuteSqlManualViewCompositionSubQueries, not by the standard join.
			if (parentQuery.SourceTable.EntityName == "IDomainElement" &&
				viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsWithHistoryRequirementViewData" &&
				viewTypeComposition.ChildRoleName == "Revisions")
			{
				return true;
			}

			// Default is false
			return false;
		}

		/// <summary>
		/// Determines if the view type composition given as parameter IS to be
		/// using entity relationship based on hierarchical id column.
		/// </summary>
		/// <param name="parentQuery">The parent query of the view type composition to be queried.</param>
		/// <param name="parentViewType">The view type associated with the parent query</param>
		/// <param name="viewTypeComposition">The view type composition associated with the query.</param>
		/// <returns>True if is entity relationship using hierarchical ID; false otherwise.</returns>
		public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
		{
			// Default is false
			return false;
		}

		/// <summary>
		/// This function queries the TreeGrid of given ViewData
		/// </summary>
		/// <param name="session">The session.</param>
		/// <param name="contextEntity">Context entity</param>
		/// <param name="revisionPointId">Context revison point</param>
		/// <param name="contextViewData">Context viewData</param>
		/// <param name="filter">Filter to use when fetching data</param>
		/// <returns>New viewdata</returns>
		public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
		{
			// Does nothing. Required but this functionality is not supported
			return null;
		}

		/// <summary>
		/// Gets the query table for the specified Entity.
		/// </summary>
		/// <param name="tableAlias">The table alias.</param>
		/// <param name="getRevisionTable">The 'get revision query table' flag.</param>
		/// <returns>Created query data of Table for the specified entity.</returns>
		public TreeQueryTable GetQueryTable_Requirement(string tableAlias, bool getRevisionTable)
		{
			// The revision table carries both a per-revision row id and the stable entity id, plus
			// a revision point column. The current table uses one id for both.
			var queryTable = new TreeQueryTable(getRevisionTable ? "IDomainElementRevision" : "IDomainElement", "IDomainElement", tableAlias, getRevisionTable);
			if (getRevisionTable)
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
			queryTable.EntitySubTypeNameField = "SubtypeName";

			// Requirement data is split across the IDomainElement table and its IElement base. The
			// base alias is derived from the parent alias with the suffix "_IElement", so aliases
			// stay unique per join.
			queryTable.BaseTable = this.GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);

			return queryTable;
		}

		/// <summary>
		/// Gets the query table for the specified Entity.
		/// </summary>
		/// <param name="tableAlias">The table alias.</param>
		/// <param name="getRevisionTable">The 'get revision query table' flag.</param>
		/// <returns>Created query data of Table for the specified entity.</returns>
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
			// IElement is where hierarchy paths and user-defined properties live. User-defined
			// properties are keyed by the element's stereotype through StereoTypeID.
			queryTable.HierarchyIdPathField = "HierarchicalOwnerId";
			queryTable.IsElementUserdefinedPropertiesOwner = true;
			queryTable.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";

			return queryTable;
		}

		/// <summary>
		/// Gets the query table for the specified Entity.
		/// </summary>
		/// <param name="tableAlias">The table alias.</param>
		/// <param name="getRevisionTable">The 'get revision query table' flag.</param>
		/// <returns>Created query data of Table for the specified entity.</returns>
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

		/// <summary>
		/// Gets the query table for the specified Entity.
		/// </summary>
		/// <param name="tableAlias">The table alias.</param>
		/// <param name="getRevisionTable">The 'get revision query table' flag.</param>
		/// <returns>Created query data of Table for the specified entity.</returns>
		public TreeQueryTable GetQueryTable_IState(string tableAlias, bool getRevisionTable)
		{
			var queryTable = new TreeQueryTable(getRevisionTable ? "IStateRevision" : "IState", "IState", tableAlias, getRevisionTable);
			if (getRevisionTable)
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

			// IState reaches IElement through IStateElement, so the aliases chain as
			// alias_IStateElement_IElement.
			queryTable.BaseTable = this.GetQueryTable_IStateElement(tableAlias + "_IStateElement", getRevisionTable);

			return queryTable;
		}

		/// <summary>
		/// Gets the query table for the specified Entity.
		/// </summary>
		/// <param name="tableAlias">The table alias.</param>
		/// <param name="getRevisionTable">The 'get revision query table' flag.</param>
		/// <returns>Created query data of Table for the specified entity.</returns>
		public TreeQueryTable GetQueryTable_IStateElement(string tableAlias, bool getRevisionTable)
		{
			var queryTable = new TreeQueryTable(getRevisionTable ? "IStateElementRevision" : "IStateElement", "IStateElement", tableAlias, getRevisionTable);
			if (getRevisionTable)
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

			queryTable.BaseTable = this.GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);

			return queryTable;
		}
		/// <summary>
		/// TimeStamp is read from the IElement base table. If that base is missing, the table
		/// argument passed here may be null.
		/// </summary>
		private TreeQueryProperty CreateTimeStampProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			var property = new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(System.DateTime), viewAttribute.Name, displayName, "TimeStamp");
			property.BuiltInPropertyName = "TimeStamp";
			property.IsBuiltInProperty = true;
			return property;
		}
	}
}
