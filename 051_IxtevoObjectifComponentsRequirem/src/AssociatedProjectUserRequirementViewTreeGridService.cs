/*
 * Builds tree grid rows for requirements, each with a timestamp and a nested collection of
 * associated-project-user detail rows. The requirement source is mapped onto a two-level table
 * chain, IDomainElement over IElement, or the matching revision tables. QueryViewData runs the
 * base query and its sub-queries through TreeQuerySqlService. CreateViewDatas then turns each
 * result row into a view data and hands the rows for the "AssociatedProjectUserViews" composition
 * to the detail service. LoadSubTree walks the same compositions to recurse into already built
 * children with a decremented depth. TimeStamp is the only attribute that can be turned into a
 * query property.
 */
#region using
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using SortDirection = System.ComponentModel.ListSortDirection;
#endregion
#region using for part File
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Constants = Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
#endregion

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementQueryServices
{
	public class AssociatedProjectUserRequirementViewTreeGridService: TreeGridServiceBase
	{
		/// <summary>
		/// Names the view data class that CreateViewDatas instantiates for every result row.
		/// </summary>
		public override System.Type ViewDataType
		{ 
			get { return typeof(AssociatedProjectUserRequirementViewData); }
		}

		/// <summary>
		/// Delegates to GetQueryTable_Requirement, so current and revision queries share one table
		/// definition that differs only by the flag.
		/// </summary>
		public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
		{
			return GetQueryTable_Requirement(aliasName, getRevisionTable);
		}

		public override string SourceEntityFullName
		{ 
			get { return "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement"; }
		}

		/// <summary>
		/// Matches the entity name given to the table in GetQueryTable_Requirement.
		/// </summary>
		public override string SourceEntityTableName
		{ 
			get { return "IDomainElement"; }
		}

		/// <summary>
		/// No join is contributed for any view type path; callers always receive null.
		/// </summary>
		public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
		{
			return null;
		}

		/// <summary>
		/// The display name comes from the customized attribute when one is given, otherwise from
		/// the attribute name. For example, "TimeStamp" customized as "Last change" yields a
		/// timestamp property displayed as "Last change". Any other attribute name throws.
		/// </summary>
		public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
		{
			var displayName = customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;

			if (viewAttribute.Name == "TimeStamp")
			{
				return CreateTimeStampProperty(attributeTable, viewAttribute, displayName);
			}

			throw new Exception("Invalid property name");
		}

		/// <summary>
		/// A null parent row marks the top-level call from QueryViewData, which reads base query
		/// rows. Otherwise only the rows of sub-query queryKey that belong to the parent row are
		/// read. A null row set gives an empty list.
		/// </summary>
		public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
		{
			var viewDatas = new List<ViewData>();

			IEnumerable<Hashtable> resultRows;

			if (parentViewDataResultRow == null)
			{
				resultRows = GetBaseQueryResultRows(queryResult);
			}
			else
			{
				resultRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
			}

			if (resultRows == null)
			{
				return viewDatas;
			}

			foreach (var queryResultRow in resultRows)
			{
				// QueryId uses the customized view type's entity id when one exists, else the view
				// type's. TimeStamp is read through the alias the query registered for the
				// built-in TimeStamp property and is unboxed directly as DateTime.
				var viewData = new AssociatedProjectUserRequirementViewData
				{
					QueryId = EntityService.GetEntityId(session, customizedViewType ?? (object)viewType),
					DataServiceKind = DataServiceKind.TreeQueryService,
					EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, queryResultRow, queryResult.TreeQuery.ContextRevisionPoint),
					TimeStamp = (System.DateTime)queryResultRow[queryResult.BuiltInPropertyQueryResultAliases["TimeStamp"]],
					AdditionalValues = queryResult.GetAdditionalColumnValues(queryResultRow)
				};

				// Children are attached before the row is added, so every returned view data
				// already carries its nested detail rows.
				CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, queryResultRow);

				viewDatas.Add(viewData);
			}
			return viewDatas;
		}

		/// <summary>
		/// Only compositions whose child is a tree query view type and whose role is
		/// "AssociatedProjectUserViews" produce children. The sub-query result is looked up by the
		/// composition's key, and rows are matched against this parent's result row. If the
		/// sub-query result is missing, the collection is left unset.
		/// </summary>
		private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, AssociatedProjectUserRequirementViewData viewData, Hashtable viewDataSqlResultRow)
		{
			foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
			{
				var childViewType = viewTypeComposition.ChildViewType;
				if (Constants.TreeQueryViewType.IsTreeQueryViewType(childViewType))
				{
					var childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
					var subQueryKey = GetQueryKey(queryResult.TreeQuery, viewTypeComposition);
					if (viewTypeComposition.ChildRoleName == "AssociatedProjectUserViews")
					{
						var subQueryResult = SubQueryResult(queryResult, subQueryKey);
						if (subQueryResult != null)
						{
							// The service returned for this child view type is cast to the detail
							// service; any other service type makes the cast throw
							// InvalidCastException.
							var childViewDatas = ((AssociatedProjectUserDetailViewTreeGridService)GetTreeGridQueryService(session, viewTypeComposition.ChildViewType)).InternalCreateViewDatas(session, childViewType, childCustomizedViewType, subQueryKey, subQueryResult, viewDataSqlResultRow);

							viewData.AssociatedProjectUserViews = new ViewDataCollection<AssociatedProjectUserDetailViewData>(childViewDatas.Cast<AssociatedProjectUserDetailViewData>().ToList());
						}
					}
				}
			}
		}

		/// <summary>
		/// Runs the base query, then the sub-queries, then the manual composition sub-queries, all
		/// into one result. That result is then read without a parent row, so both base rows and
		/// sub-query rows are available to CreateViewDatas.
		/// </summary>
		public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
		{
			var querySvc = new TreeQuerySqlService(session, query);
			querySvc.ExecuteSqlBaseQuery(queryContext);
			querySvc.ExecuteSqlSubQueries();
			ExecuteSqlManualViewCompositionSubQueries(session, querySvc, query, queryContext, viewType, customizedViewType);

			return CreateViewDatas(session, viewType, customizedViewType, query.Key, querySvc.Result, null);
		}

		/// <summary>
		/// Only sets AreLazyChildrenLoaded on the view data; no child collection is queried here.
		/// </summary>
		public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, AssociatedProjectUserRequirementViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters)
		{
			foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
			{
			}

			viewData.AreLazyChildrenLoaded = true;
		}

		/// <summary>
		/// Rejects any view data that is not an AssociatedProjectUserRequirementViewData with
		/// ArgumentException. Without a request, recursion is driven by depth alone. With a
		/// request, DontRefresh stops at once, and the request's own lazy flag decides whether this
		/// row is marked loaded.
		/// </summary>
		public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
		{
			var antivityViewData = viewData as AssociatedProjectUserRequirementViewData;

			if (antivityViewData == null)
			{
				throw new ArgumentException("view data must be of type AssociatedProjectUserRequirementViewData", "viewData");
			}

			if (subTreeRequest == null)
			{
				// Depth counts down by one per level. For example, depth 2 loads children with
				// depth 1, and their children receive 0 and return here.
				if (depth == 0)
				{
					return;
				}
				LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, antivityViewData, subTreeRequest, depth, filters);
			}
			else
			{
				if (subTreeRequest.DontRefresh)
				{
					return;
				}

				if (subTreeRequest.AreLazyChildrenLoaded)
				{
					LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, antivityViewData, subTreeRequest, depth, filters);
				}
			}

			ViewType childViewType;
			CustomizedViewType childCustomizedViewType;
			TreeGridServiceBase childQueryService;
			IEnumerable<ViewData> childViewDatas;

			foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
			{
				childViewType = viewTypeComposition.ChildViewType;
				if (Constants.TreeQueryViewType.IsTreeQueryViewType(childViewType))
				{
					childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
					childQueryService = GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);
					childViewDatas = null;

					// The AssociatedProjectUserViews role is the only one that supplies children.
					// Other compositions, or a collection that was never built, leave
					// childViewDatas null and are skipped.
					if (viewTypeComposition.ChildRoleName == "AssociatedProjectUserViews" && antivityViewData.AssociatedProjectUserViews != null)
					{
						childViewDatas = antivityViewData.AssociatedProjectUserViews.Items;
					}
					if (childViewDatas != null)
					{
						foreach (var childViewData in childViewDatas)
						{
							// Without a request, every child recurses. With one, only children
							// whose ViewDataId has a matching sub-request are visited.
							if (subTreeRequest == null)
							{
								childQueryService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, null, depth - 1, filters);
							}
							else
							{
								SubTreeRequest childSubTreeRequest;
								if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out childSubTreeRequest))
								{
									childQueryService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, childSubTreeRequest, depth - 1, filters);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Applies only when the parent query reads IDomainDependency and the parent view type is
		/// RequirementsBacklogRequirementReferenceViewData; any other parent leaves thisQuery
		/// unchanged. In that case a hidden ServerElementID column is taken from the parent's
		/// IDependsRelationship base table to link child rows to their parent.
		/// </summary>
		public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
		{
			if (parentQuery.SourceTable.EntityName == "IDomainDependency" && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsBacklogRequirementReferenceViewData")
			{
				var queryContextIdentifierProperty = new TreeQueryColumnValueProperty(parentQuery.SourceTable.BaseTableByEntityName("IDependsRelationship"), typeof(long), "ServerElementID")
				{
					IsHidden = true
				};

				// The column must be added to the parent query so it is selected. Its table, alias
				// and field name are then copied so this query can match rows against it as an
				// element id.
				parentQuery.TreeQueryProperties.Add(queryContextIdentifierProperty);
				thisQuery.ParentQueryContextIdentifierTable = queryContextIdentifierProperty.Table;
				thisQuery.ParentQueryContextIdentifierResultAlias = queryContextIdentifierProperty.FieldAlias;
				thisQuery.ParentQueryContextIdentifierFieldName = queryContextIdentifierProperty.FieldName;
				thisQuery.ContextPropertyIsElementId = true;
			}
		}

		public override void SetQueryContextForViewTypeExtension(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeExtension viewTypeExtension)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Compositions are never treated as lazy, manual or linked through hierarchical ids; all
		/// three checks return false.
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

		/// <summary>
		/// Returns null whatever the context entity, revision point or filter.
		/// </summary>
		public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
		{
			return null;
		}

		/// <summary>
		/// The revision variant points at IDomainElementRevision and adds the revision point field.
		/// It also uses the revision entity type with IElementRevision as super type, while the
		/// current variant uses the requirement wrapper over IElement.
		/// </summary>
		public TreeQueryTable GetQueryTable_Requirement(string tableAlias, bool getRevisionTable)
		{
			var table = new TreeQueryTable(getRevisionTable ? "IDomainElementRevision" : "IDomainElement", "IDomainElement", tableAlias, getRevisionTable);
			if (getRevisionTable)
			{
				table.TableIdentifierField = "IDomainElementRevisionID";
				table.EntityIdentifierField = "IDomainElementID";
				table.RevisionPointIdentifierField = "IDomainElementRevisionPointID";
				table.EntityTypeId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementRevision";
				table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
				table.EntitySubTypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";
			}
			else
			{
				table.TableIdentifierField = "IDomainElementID";
				table.EntityIdentifierField = table.TableIdentifierField;
				table.EntityTypeId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";
				table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
				table.EntitySubTypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";
			}
			table.EntitySubTypeNameField = "SubtypeName";
			// The base table alias extends the caller's alias, so alias "r" yields "r_IElement",
			// keeping both tables distinct in one query.
			table.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
			return table;
		}

		/// <summary>
		/// Both variants carry Version, HierarchicalOwnerId and the StereoTypeID user-defined
		/// properties owner field. Only the revision variant adds RevisionKind and
		/// DeletedRevisionStub, and it keys on IElementRevisionID while naming IElementID as the
		/// entity identifier.
		/// </summary>
		public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
		{
			var table = new TreeQueryTable(getRevisionTable ? "IElementRevision" : "IElement", "IElement", tableAlias, getRevisionTable);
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
			table.HierarchyIdPathField = "HierarchicalOwnerId";
			table.IsElementUserdefinedPropertiesOwner = true;
			table.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";
			return table;
		}

		/// <summary>
		/// The column is read from the IElement base table found by entity name, not from
		/// attributeTable itself. It is marked built-in under "TimeStamp" so CreateViewDatas can
		/// find its alias in BuiltInPropertyQueryResultAliases.
		/// </summary>
		private TreeQueryProperty CreateTimeStampProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(DateTime), viewAttribute.Name, displayName, "TimeStamp")
			{
				BuiltInPropertyName = "TimeStamp",
				IsBuiltInProperty = true
			};
		}
	}
}
