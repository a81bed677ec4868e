/*
 * Builds tree-grid view datas for project group members from SQL tree queries. QueryViewData runs
 * the base query and its sub-queries, then CreateViewDatas turns each result row into one view
 * data. Each view data gets the member's project user id, its relative availability and at most
 * one MemberGroup child, which ProjectGroupCalculationViewTreeGridService builds. LoadSubTree then
 * walks that child and any extension rows, lowering the depth by one at each level. The built-in
 * table builders describe the live and revision tables for ProjectGroupMember and ProjectUser,
 * with ProjectUser layered on an IElement base table. The context and lazy-load hooks attach this
 * query under a ProjectGroup parent of the ProjectGroupCalculation view.
 */
#pragma warning disable 0618
#pragma warning disable 1591

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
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
using RiaViewData = Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
	/// <summary>
	/// Implements the TreeGridServiceBase hooks for one view data type, so the generic tree-query
	/// machinery can build joins, columns and view datas for it. Most hooks decide by comparing
	/// fixed entity names and type names.
	/// </summary>
	public class ProjectGroupMemberCalculationViewTreeGridService : TreeGridServiceBase
	{
        #region TreeGridServiceBase Members

        /// <summary>
        /// The type that CreateViewDatas instantiates for every row.
        /// </summary>
        public override Type ViewDataType
        {
			get
			{
				return typeof(ProjectGroupMemberCalculationViewData);
			}
		}

		/// <summary>
		/// getRevisionTable selects the revision table, with its revision point and revision kind
		/// columns, instead of the live PROJECTGROUPMEMBER table.
		/// </summary>
		public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
		{
            return GetQueryTable_ProjectGroupMember(aliasName, getRevisionTable);
		}

		public override string SourceEntityFullName
		{
			get
			{
				return "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupMember";
			}
		}

		public override string SourceEntityTableName
		{
			get
			{
				// Must equal the EntityName set by GetQueryTable_ProjectGroupMember, which
				// CreateQueryJoinForViewTypePath compares against.
				return "PROJECTGROUPMEMBER";
			}
		}

		/// <summary>
		/// Supplies one built-in join, the MemberProjectUser navigation from a ProjectGroupMember
		/// table to ProjectUser. Any other combination of parent table, navigation property and
		/// target type returns null.
		/// </summary>
		public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
		{
			if (parentTable.EntityName == "PROJECTGROUPMEMBER" && viewTypePath.NavigationProperty == "MemberProjectUser" && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser")
			{
                // The ProjectUser table takes the parent's revision flag, so both sides of the
                // join are live or both are revision tables, and it gets a fresh alias from the
                // tree query. The last argument is ProjectUserID for revision tables and ID for
                // live ones, the same column CreateMemberProjectUserIdProperty reads.
                return new TreeQueryJoin(viewTypeNavigationPath, parentTable, null, "MEMBERPROJECTUSER", GetQueryTable_ProjectUser(treeQuery.CreateTableAlias("ProjectUser"), parentTable.IsRevisionTable), null, parentTable.IsRevisionTable ? "ProjectUserID" : "ID") { IsBuiltIn = true };
			}

			return null;
		}

		public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, EntityComponent.Entities.ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
		{
			// A customized attribute's display name takes precedence, but the branch below still
			// matches on viewAttribute.Name.
			var displayName = customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;

			if (viewAttribute.Name == "MemberProjectUserId")
			{
				return CreateMemberProjectUserIdProperty(attributeTable, viewAttribute, displayName);
			}
			else if (viewAttribute.Name == "RelativeAvailability")
			{
				return CreateRelativeAvailabilityProperty(attributeTable, viewAttribute, displayName);
			}
			else
			{
				// Only the two attributes above are supported. Any other attribute name on the
				// view type throws here until it gets a branch and a builder.
				throw new Exception("Invalid property name");
			}
		}


		/// <summary>
		/// Turns SQL result rows into view datas. Without a parent row it reads the base query
		/// rows. With a parent row it reads only the rows of sub-query queryKey that belong to that
		/// parent row.
		/// </summary>
		public override List<RiaViewData.ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult, System.Collections.Hashtable parentViewDataResultRow)
		{
			var viewDatas = new List<RiaViewData.ViewData>();

			IEnumerable<Hashtable> queryResultRows;
			if (parentViewDataResultRow == null)
			{
				queryResultRows = GetBaseQueryResultRows(queryResult);
			}
			else
			{
				queryResultRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
			}

			// A missing row set produces an empty list, not null.
			if (queryResultRows == null)
			{
				return viewDatas;
			}

			foreach (var row in queryResultRows)
			{
				var viewData = new ProjectGroupMemberCalculationViewData();
				// The query id comes from the customized view type when one is given, otherwise
				// from the view type.
				viewData.QueryId = EntityService.GetEntityId(session, (customizedViewType ?? (object)viewType));
				viewData.DataServiceKind = DataServiceKind.QueryDataService;
				// The entity id is built from the source table's identifier columns in this row,
				// using the query's context revision point.
				viewData.EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, row, queryResult.TreeQuery.ContextRevisionPoint);
				// Reads the column registered by CreateMemberProjectUserIdProperty and resolves it
				// as a PROJECTUSER entity id.
				viewData.MemberProjectUserId = queryResult.GetResultEntityId(row, "MemberProjectUserId", "PROJECTUSER");
				// Built-in properties are read through their result alias rather than their name.
				// The value is unboxed straight to double, so the column must come back as a boxed
				// double.
				viewData.RelativeAvailability = (double)row[queryResult.BuiltInPropertyQueryResultAliases["RelativeAvailability"]];
				// Holds the remaining result columns that are not built-in properties.
				viewData.AdditionalValues = queryResult.GetAdditionalColumnValues(row);

				// Children are attached before the view data is added to the list, so callers
				// receive it with MemberGroup already set.
				CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, row);

				// Starts with an empty lazy collection; LoadSubTree later passes its items on as
				// extension rows.
				viewData.AdditionalChildRows = new LazyViewDataCollection<RiaViewData.ViewData>(0);
				viewDatas.Add(viewData);
			}

			return viewDatas;
		}

		/// <summary>
		/// Fills MemberGroup for one member row. Only tree-query child compositions with role
		/// MemberGroup are handled. Their rows come from the sub-query result for that
		/// composition's key, restricted to this member's SQL row because it is passed as the
		/// parent row. When that sub-query has no result, MemberGroup stays null.
		/// </summary>
		private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, ProjectGroupMemberCalculationViewData viewData, Hashtable viewDataSqlResultRow)
		{
			foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
			{
				var childViewType = viewTypeComposition.ChildViewType;
				if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
				{
					var childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
					var childQueryKey = GetQueryKey(queryResult.TreeQuery, viewTypeComposition);

					if (viewTypeComposition.ChildRoleName == "MemberGroup")
					{
						var childQueryResult = SubQueryResult(queryResult, childQueryKey);
						if (childQueryResult != null)
						{
							var childViewDatas = ((ProjectGroupCalculationViewTreeGridService)GetTreeGridQueryService(session, viewTypeComposition.ChildViewType)).InternalCreateViewDatas(session, childViewType, childCustomizedViewType, childQueryKey, childQueryResult, viewDataSqlResultRow);
							// Only the first child view data is kept; any further group rows for
							// this member are dropped.
							viewData.MemberGroup = childViewDatas.Cast<ProjectGroupCalculationViewData>().ToList().FirstOrDefault();
						}
					}
				}
			}
		}

		/// <summary>
		/// The base query runs first, then the sub-queries, then the manual composition
		/// sub-queries, all on the same SQL service. View datas are built only after every result
		/// is collected in treeQuerySqlService.Result, starting from the base rows because no
		/// parent row is passed.
		/// </summary>
		public override IEnumerable<RiaViewData.ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
		{
			var treeQuerySqlService = new TreeQuerySqlService(session, query);
			treeQuerySqlService.ExecuteSqlBaseQuery(queryContext);
			treeQuerySqlService.ExecuteSqlSubQueries();
			ExecuteSqlManualViewCompositionSubQueries(session, treeQuerySqlService, query, queryContext, viewType, customizedViewType);

			return CreateViewDatas(session, viewType, customizedViewType, query.Key, treeQuerySqlService.Result, null);
		}

		/// <summary>
		/// Marks this view data's lazy children as loaded and leaves it with an empty collection of
		/// extension rows.
		/// </summary>
		public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ProjectGroupMemberCalculationViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters)
		{
			foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
			{
			}
			viewData.AdditionalChildRows = new LazyViewDataCollection<RiaViewData.ViewData>(0);
			viewData.AreLazyChildrenLoaded = true;
		}

		/// <summary>
		/// Loads the subtree under one view data to a given depth and descends into the MemberGroup
		/// child through that child's own service. Without a request, depth 0 returns at once;
		/// otherwise lazy children are marked loaded first. With a request, DontRefresh returns at
		/// once, and lazy children load only when the request flags them as loaded.
		/// </summary>
		public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, RiaViewData.ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
		{
			var ownViewData = viewData as ProjectGroupMemberCalculationViewData;
			if (ownViewData == null)
				throw new ArgumentException("view data must be of type ProjectGroupMemberCalculationViewData", "viewData");

			if (subTreeRequest == null)
			{
				if (depth == 0)
				{
					return;
				}

				LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, ownViewData, subTreeRequest, depth, filters);
			}
			else
			{
				if (subTreeRequest.DontRefresh)
					return;
				if (subTreeRequest.AreLazyChildrenLoaded)
					LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, ownViewData, subTreeRequest, depth, filters);
			}

			SubTreeRequest subViewDataRequest;

			foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
			{
				var childViewType = viewTypeComposition.ChildViewType;
				if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
				{
					var childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
					var childTreeGridService = GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);
					IEnumerable<RiaViewData.ViewData> childViewDatas = null;

					// Only the MemberGroup role is followed, and only when
					// CreateChildViewDatasForViewCompositions set it. Other compositions leave
					// childViewDatas null and are skipped.
					if (viewTypeComposition.ChildRoleName == "MemberGroup" && ownViewData.MemberGroup != null)
					{
						childViewDatas = new List<RiaViewData.ViewData>() { ownViewData.MemberGroup };
					}

					if (childViewDatas != null)
					{
						foreach (var childViewData in childViewDatas)
						{
							// Without a request every child is descended. With a request, only
							// children that have a sub-request under their ViewDataId are
							// descended.
							if (subTreeRequest == null)
							{
								// Each level passes depth - 1. For example, a call with depth 2
								// asks the MemberGroup child for depth 1.
								childTreeGridService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, null, depth - 1, filters);
							}
							else
							{
								if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out subViewDataRequest))
								{
									childTreeGridService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, subViewDataRequest, depth - 1, filters);
								}
							}
						}
					}
				}
			}

			if (ownViewData.AdditionalChildRows != null)
			{
				// Extension rows get the same request and the same depth - 1 as the composition
				// children.
				LoadSubTreeForViewTypeExtensions(session, customizedViewType, viewType, ownViewData.AdditionalChildRows.Items, subTreeRequest, depth - 1, filters);
			}
		}

		/// <summary>
		/// Under a ProjectGroup parent of the ProjectGroupCalculation view, links this query to the
		/// parent's entity id. The parent source table, its identifier alias and its identifier
		/// field become the context identifier, and a hidden long PROJECTGROUP column on this
		/// query's table carries each row's parent id. Any other parent leaves the query unchanged.
		/// </summary>
		public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
		{
			if (parentQuery.SourceTable.EntityName == "PROJECTGROUP" && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectGroupCalculationViewData")
			{
				thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
				thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
				thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;

				TreeQueryColumnValueProperty contextProperty = new TreeQueryColumnValueProperty(thisQuery.SourceTable, typeof(long), "PROJECTGROUP");
				contextProperty.IsHidden = true;
				thisQuery.TreeQueryProperties.Add(contextProperty);
				thisQuery.ContextProperty = contextProperty;
			}
		}

		public override void SetQueryContextForViewTypeExtension(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeExtension viewTypeExtension)
		{
			// Extensions of this view type always throw here.
			throw new NotSupportedException();
		}

		public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
		{
			// Uses the same parent condition as SetQueryContextForViewTypeComposition, so this
			// composition is lazy exactly when it is context-linked to a ProjectGroup parent.
			if (parentQuery.SourceTable.EntityName == "PROJECTGROUP" && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectGroupCalculationViewData")
			{
				return true;
			}

			return false;
		}

		public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
		{
			// No composition under this service is treated as manual.
			return false;
		}

		public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
		{
			return false;
		}

		public override RiaViewData.ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, RiaViewData.ViewData contextViewData, IEnumerable<Filter> filter)
		{
			return null;
		}

		#endregion

		#region Private

		private TreeQueryProperty CreateMemberProjectUserIdProperty(TreeQueryTable attributeTable, EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
		{
			// Live ProjectUser tables keep the id in ID and revision tables in ProjectUserID,
			// which matches the join column chosen in CreateQueryJoinForViewTypePath.
			return new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, attributeTable.IsRevisionTable ? "ProjectUserID" : "ID")
			{
				BuiltInPropertyName = "MemberProjectUserId",
				IsBuiltInProperty = true
			};
		}

		#endregion Private



		#region Built-in tables

		/// <summary>
		/// Base table for ProjectUser. Revision mode uses IElementRevision and keeps the table,
		/// entity and revision point identifiers in separate columns. Live mode uses IElementID as
		/// both table and entity identifier. In both modes HierarchicalOwnerId gives the hierarchy
		/// path and StereoTypeID identifies the owner of user-defined properties.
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
		/// Live mode uses ID as both the table and the entity identifier. Revision mode keeps the
		/// revision row id apart from ProjectGroupMemberID and adds the revision point, kind,
		/// deleted-stub and version columns.
		/// </summary>
		public TreeQueryTable GetQueryTable_ProjectGroupMember(string tableAlias, bool getRevisionTable)
		{
			var table = new TreeQueryTable(getRevisionTable ? "ProjectGroupMemberRevision" : "PROJECTGROUPMEMBER", "PROJECTGROUPMEMBER", tableAlias, getRevisionTable);

			if (getRevisionTable)
			{
				table.TableIdentifierField = "ProjectGroupMemberRevisionID";
				table.EntityIdentifierField = "ProjectGroupMemberID";
				table.RevisionPointIdentifierField = "ProjectGroupMemberRevisionPointID";
				table.RevisionKindField = "RevisionKind";
				table.DeletedRevisionStubField = "DeletedRevisionStub";
				table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectGroupMemberRevision";
				table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectGroupMemberRevision";
                table.VersionField = "Version";
            }
            else
			{
				table.TableIdentifierField = "ID";
				table.EntityIdentifierField = table.TableIdentifierField;
				table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupMember";
				table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupMember";
                table.VersionField = "Version";
            }
			return table;
		}

		/// <summary>
		/// Sets no revision kind, deleted-stub or version fields and records IElement as the super
		/// type. Its IElement columns come from a base table joined under a derived alias.
		/// </summary>
		public TreeQueryTable GetQueryTable_ProjectUser(string tableAlias, bool getRevisionTable)
		{
			var table = new TreeQueryTable(getRevisionTable ? "ProjectUserRevision" : "PROJECTUSER", "PROJECTUSER", tableAlias, getRevisionTable);

			if (getRevisionTable)
			{
				table.TableIdentifierField = "ProjectUserRevisionID";
				table.EntityIdentifierField = "ProjectUserID";
				table.RevisionPointIdentifierField = "ProjectUserRevisionPointID";
				table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectUserRevision";
				table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
			}
			else
			{
				table.TableIdentifierField = "ID";
				table.EntityIdentifierField = table.TableIdentifierField;
				table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser";
				table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
			}
			// The base alias is this alias plus a suffix; for example, alias pu gives pu_IElement.
			table.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
			return table;
		}


		/// <summary>
		/// Maps RelativeAvailability to the RELATIVEAVAILABILITY column as a double, which
		/// CreateViewDatas reads back through the built-in alias of that name.
		/// </summary>
		private TreeQueryProperty CreateRelativeAvailabilityProperty(TreeQueryTable attributeTable, EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryColumnValueProperty(attributeTable, typeof(double), viewAttribute.Name, displayName, "RELATIVEAVAILABILITY")
			{
				BuiltInPropertyName = "RelativeAvailability",
				IsBuiltInProperty = true
			};
		}

		#endregion

	}
}
