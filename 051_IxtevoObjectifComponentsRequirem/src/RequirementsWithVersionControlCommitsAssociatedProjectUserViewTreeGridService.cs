/*
 * Builds the tree-query metadata and grid rows for the project users associated with an element
 * through a dependency relationship. The source table is a chain of three tables:
 * IDomainDependency, then IDependsRelationship, then IElement. CreateQueryJoinForViewTypePath
 * joins that chain to ProjectUser, then User, then DatabaseUser. CreateProperty maps four
 * attribute names to built-in properties on those joined tables. QueryViewData runs the SQL
 * queries, and CreateViewDatas turns each result row into a
 * RequirementsWithVersionControlCommitsAssociatedProjectUserViewData, reading the built-in values
 * back by the same names the property creators registered. SetQueryContextForViewTypeComposition
 * links this query to a parent requirement query through the relationship's ClientElementID
 * column.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementQueryServices
{  
	/// <summary>
	/// Tree-grid service whose rows are AssociatedProjectUser entities; the table builders at the
	/// end of the class decide which physical tables and identifier columns the generated SQL uses.
	/// </summary>
	public class RequirementsWithVersionControlCommitsAssociatedProjectUserViewTreeGridService : TreeGridServiceBase
	{

		/// <summary>
		/// Creates the WorkingTime value as a Long domain-element property of attributeTable, not
		/// as a plain column read; CreateViewDatas reads it back with
		/// BuiltInDomainElementPropertyValue&lt;long&gt; under the same "WorkingTime" key.
		/// </summary>
		private TreeQueryProperty CreateWorkingTimeProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			var property = new TreeQueryDomainElementProperty(attributeTable, TreeQueryDomainElementPropertyTypeKind.Long, typeof(long), viewAttribute.Name, displayName, "WorkingTime");
			// The built-in name is the lookup key at read time, so it must stay equal to the
			// string used in CreateViewDatas.
			property.BuiltInPropertyName = "WorkingTime";
			property.IsBuiltInProperty = true;
			return property;

		}

		/// <summary>
		/// Reads the FullName column of the table the join placed at attributeTable. The attribute
		/// is named "DatabaseUser FullName" with a space, but it is registered as
		/// "DatabaseUserFullName", the key CreateViewDatas passes to
		/// BuiltInPropertyQueryResultAliases.
		/// </summary>
		private TreeQueryProperty CreateDatabaseUserFullNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			var property = new TreeQueryColumnValueProperty(attributeTable, typeof(string), viewAttribute.Name, displayName, "FullName");
			property.BuiltInPropertyName = "DatabaseUserFullName";
			property.IsBuiltInProperty = true;
			return property;

		}

		/// <summary>
		/// Unlike the other creators, this reads the TimeStamp column from the IElement table found
		/// in attributeTable's base-table chain, not from attributeTable itself.
		/// </summary>
		private TreeQueryProperty CreateTimeStampProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			var property = new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(DateTime), viewAttribute.Name, displayName, "TimeStamp");
			property.BuiltInPropertyName = "TimeStamp";
			property.IsBuiltInProperty = true;
			return property;
		}

		/// <summary>
		/// Registered as "DatabaseUserId". CreateViewDatas passes that name, with "DatabaseUser",
		/// to GetResultEntityId, so the value comes back as an entity id rather than a raw long.
		/// </summary>
		private TreeQueryProperty CreateDatabaseUserIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			var property = new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "DatabaseUserID");
			property.BuiltInPropertyName = "DatabaseUserId";
			property.IsBuiltInProperty = true;
			return property;

		}

		/// <summary>
		/// This type must match the class that CreateViewDatas creates and LoadSubTree casts to.
		/// </summary>
		public override Type ViewDataType
		{
			get
			{
				return typeof(Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsWithVersionControlCommitsAssociatedProjectUserViewData);
			}
		}

		/// <summary>
		/// The source table is always the AssociatedProjectUser chain. aliasName names the root,
		/// and the base tables get suffixed aliases: alias "a" gives "a_IDependsRelationship" and
		/// "a_IDependsRelationship_IElement".
		/// </summary>
		public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
		{
			return GetQueryTable_AssociatedProjectUser(aliasName, getRevisionTable);
		}

		public override string SourceEntityFullName
		{
			get
			{
				return "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.AssociatedProjectUser";
			}
		}

		/// <summary>
		/// Equals the logical entity name that GetQueryTable_AssociatedProjectUser gives the root
		/// table, in both the revision and current variants.
		/// </summary>
		public override string SourceEntityTableName
		{
			get
			{
				return "IDomainDependency";
			}
		}

		/// <summary>
		/// Handles three navigation steps: AssociatedProjectUser to ProjectUser, ProjectUser to
		/// User, and User to DatabaseUser. Each step is recognised by the parent table, the
		/// navigation property and the full target type name together, and any other combination
		/// returns null.
		/// </summary>
		public override TreeQueryJoin CreateQueryJoinForViewTypePath(
			TreeQuery treeQuery, 
			TreeQueryTable parentTable, 
			ViewTypePath viewTypePath, 
			CustomizedViewTypePath customizedViewTypePath,
			string viewTypeNavigationPath)
		{
			// The parent matches when IDependsRelationship is found as its base table, so the root
			// AssociatedProjectUser table qualifies through its chain.
			var parentRelships = parentTable.BaseTableByEntityName("IDependsRelationship");			
			if (parentRelships != null && viewTypePath.NavigationProperty == "ProjectUser" && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser")
			{
				// Joins the relationship's ServerElementID to IElementID on the ProjectUser
				// table's IElement base. CreateTableAlias supplies the alias, and the child table
				// takes the parent's revision flag, so a revision query stays on revision tables
				// throughout.
				return new TreeQueryJoin(viewTypeNavigationPath, parentTable, "IDependsRelationship", "ServerElementID", GetQueryTable_ProjectUser(treeQuery.CreateTableAlias("ProjectUser"), parentTable.IsRevisionTable), "IElement", "IElementID") { IsBuiltIn = true };
			}

			// The "PROJECTUSER" comparison relies on the upper-case logical name set in
			// GetQueryTable_ProjectUser.
			if (parentTable.EntityName == "PROJECTUSER" && viewTypePath.NavigationProperty == "User" && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.User")
			{
				// The ProjectUser USER column is joined to the User identifier. On revision tables
				// that identifier is UserID, the entity id, because ID is the current-table key
				// and UserRevisionID is a per-revision row key.
				return new TreeQueryJoin(viewTypeNavigationPath, parentTable, null, "USER", GetQueryTable_User(treeQuery.CreateTableAlias("User"), parentTable.IsRevisionTable), null, parentTable.IsRevisionTable ? "UserID" : "ID") { IsBuiltIn = true };
			}
			
			if (parentTable.EntityName == "USER" && viewTypePath.NavigationProperty == "DatabaseUser" && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser")
			{
				// DatabaseUserID is the column name on both sides and in both the revision and
				// current tables, so no revision switch is needed here.
				return new TreeQueryJoin(viewTypeNavigationPath, parentTable, null, "DatabaseUserID", GetQueryTable_DatabaseUser(treeQuery.CreateTableAlias("DatabaseUser"), parentTable.IsRevisionTable), null, "DatabaseUserID") { IsBuiltIn = true };
			}

			return null;
		}

		/// <summary>
		/// The display name comes from the customization when one exists, otherwise from the
		/// attribute name. Only the four names below are accepted, and any other attribute throws.
		/// </summary>
		public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
		{
			string attributeDisplayName = (customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name);
			if (viewAttribute.Name == "WorkingTime")
			{
				return CreateWorkingTimeProperty(attributeTable, viewAttribute, attributeDisplayName);
			} else if (viewAttribute.Name == "DatabaseUser FullName")
			{
				return CreateDatabaseUserFullNameProperty(attributeTable, viewAttribute, attributeDisplayName);
			} else if (viewAttribute.Name == "TimeStamp")
			{
				return CreateTimeStampProperty(attributeTable, viewAttribute, attributeDisplayName);
			}
			else if (viewAttribute.Name == "DatabaseUser Id")
			{
				return CreateDatabaseUserIdProperty(attributeTable, viewAttribute, attributeDisplayName);
			}
			throw new Exception("Invalid property name");
		}
		
		/// <summary>
		/// Turns SQL result rows into view data. With no parent row it takes the base-query rows;
		/// with a parent row it takes only the sub-query rows under queryKey that belong to that
		/// parent. A null row set gives an empty list, not null.
		/// </summary>
		public override List<ViewData> CreateViewDatas(
			RiaSession session,
			ViewType viewType,
			CustomizedViewType customizedViewType,
			string queryKey,
			TreeQuerySqlResult queryResult,
			Hashtable parentViewDataResultRow)
		{
			var viewDatas = new List<ViewData>();
			var queryResultRows = parentViewDataResultRow == null ? GetBaseQueryResultRows(queryResult) : GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
			
			if (queryResultRows == null)
			{
				return viewDatas;
			}
			foreach (Hashtable queryResultRow in queryResultRows)
			{
				var viewData = new RequirementsWithVersionControlCommitsAssociatedProjectUserViewData();
				// The query id is the entity id of the customized view type when one is given,
				// otherwise of the plain view type.
				viewData.QueryId = EntityService.GetEntityId(session, customizedViewType ?? (object)viewType);
				viewData.DataServiceKind = DataServiceKind.TreeQueryService;
				// The entity id is built by the source table from the row and the query's context
				// revision point, so the revision-table identifier fields set in
				// GetQueryTable_AssociatedProjectUser take part here.
				viewData.EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, queryResultRow, queryResult.TreeQuery.ContextRevisionPoint);

				//BUILT-IN PROPERTIES

				viewData.WorkingTime = queryResult.BuiltInDomainElementPropertyValue<long>(queryResultRow, "WorkingTime");
				// These are direct casts of the row cells. A DBNull string cell throws
				// InvalidCastException, and a null or DBNull TimeStamp cell also fails when
				// unboxed to DateTime.
				viewData.DatabaseUserFullName = (string)queryResultRow[queryResult.BuiltInPropertyQueryResultAliases["DatabaseUserFullName"]];
				viewData.TimeStamp = (System.DateTime)queryResultRow[queryResult.BuiltInPropertyQueryResultAliases["TimeStamp"]];
				viewData.DatabaseUserId = queryResult.GetResultEntityId(queryResultRow, "DatabaseUserId", "DatabaseUser");

				//ADDITIONAL VALUES

				viewData.AdditionalValues = queryResult.GetAdditionalColumnValues(queryResultRow);

				//CHILDREN

				CreateChildViewDatasForViewCompositions(
					session,
					viewType,
					customizedViewType,
					queryResult,
					viewData,
					queryResultRow);

				viewDatas.Add(viewData);
			}

			return viewDatas;
		}

		/// <summary>
		/// Walks this view type's child compositions and, for the tree-query children only,
		/// resolves the customized child view and that composition's query key from the parent
		/// query.
		/// </summary>
		private void CreateChildViewDatasForViewCompositions(
			RiaSession session,
			ViewType viewType,
			CustomizedViewType customizedViewType,
			TreeQuerySqlResult queryResult,
			RequirementsWithVersionControlCommitsAssociatedProjectUserViewData viewData,
			Hashtable viewDataSqlResultRow)
		{
			//CHILDREN (VIEW COMPOSITIONS)

			foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
			{
				// Child view types that are not tree-query view types are passed over.
				if (TreeQueryViewType.IsTreeQueryViewType(viewTypeComposition.ChildViewType))
				{
					CustomizedViewType customizedChildViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
					var queryKey = GetQueryKey(queryResult.TreeQuery, viewTypeComposition);
					
				}
			}
		}

		/// <summary>
		/// Runs the base query first, then its sub-queries, then the manual composition
		/// sub-queries, all on one TreeQuerySqlService. Its Result then feeds CreateViewDatas.
		/// </summary>
		public override IEnumerable<ViewData> QueryViewData(
			RiaSession session,
			TreeQuery query,
			TreeQueryContext queryContext,
			ViewType viewType,
			CustomizedViewType customizedViewType)
		{
            var sqlService = new TreeQuerySqlService(session, query);
			sqlService.ExecuteSqlBaseQuery(queryContext);
			sqlService.ExecuteSqlSubQueries();

			ExecuteSqlManualViewCompositionSubQueries(
				session,
				sqlService,
				query,
				queryContext,
				viewType,
				customizedViewType);

            // A null parent row makes CreateViewDatas read the base-query rows, so those rows
            // become the top level of the returned list.
            return CreateViewDatas(session, viewType, customizedViewType, query.Key, sqlService.Result, null);
		}

        /// <summary>
        /// Visits each child composition and then marks the view data with AreLazyChildrenLoaded =
        /// true.
        /// </summary>
        public void LoadViewDataForLazyChildCollections(
			RiaSession session,
			CustomizedViewType customizedViewType,
			ViewType viewType,
			RequirementsWithVersionControlCommitsAssociatedProjectUserViewData viewData,
			SubTreeRequest subTreeRequest,
			int queryDepth,
			IEnumerable<Filter> filters)
        {
            foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
               
            }

            viewData.AreLazyChildrenLoaded = true;
        }

		/// <summary>
		/// Accepts only this service's view data type and throws ArgumentException for anything
		/// else, including null.
		/// </summary>
		public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
		{
			var typedViewData = viewData as RequirementsWithVersionControlCommitsAssociatedProjectUserViewData;
			if (typedViewData == null)
			{
				throw new ArgumentException("view data must be of type RequirementsWithVersionControlCommitsAssociatedProjectUserViewData", "viewData");
			}
			
			// With no request, depth 0 ends the walk; any other depth loads lazy children first.
			// Depth is not checked when a request is present.
			if (subTreeRequest == null)
			{
				if (depth == 0)
				{
					return;
				}

				LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, typedViewData, subTreeRequest, depth, filters);					
			}
			else
			{
				// A request flagged DontRefresh stops at once, and lazy children are then loaded
				// only if the request says they were loaded before.
				if (subTreeRequest.DontRefresh)
				{
					return;
				}

				if (subTreeRequest.AreLazyChildrenLoaded)
				{
					LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, typedViewData, subTreeRequest, depth, filters);
				}
			}

                        // Each child composition is handled by the tree-grid service of its own
                        // child view type, fetched from the session, so the walk can cross into
                        // other services.
                        foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
			{
				var childViewType = viewTypeComposition.ChildViewType;
                                if (TreeQueryViewType.IsTreeQueryViewType(childViewType)) 
				{
					var childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
					var childTreeGridService = GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);
					var childViewDatas = default(IEnumerable<ViewData>);
					
					if (childViewDatas != null)
					{
						foreach (ViewData childViewData in childViewDatas)
						{
							// Without a request, each child is descended with depth - 1 and no
							// request, so starting at depth 2 stops two levels below. With a
							// request, only children whose ViewDataId has a sub-request are
							// descended.
							if (subTreeRequest == null)
							{
								childTreeGridService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, null, depth - 1, filters);
							}
							else
							{
								SubTreeRequest childSubTreeRequest = default(SubTreeRequest);
								if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out childSubTreeRequest))
								{
									childTreeGridService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, childSubTreeRequest, depth - 1, filters);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Applies only when the parent query's source is IDomainElement and the parent view type
		/// is the requirement commits view. Other parents leave thisQuery unchanged.
		/// </summary>
		public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
		{
			if (parentQuery.SourceTable.EntityName == "IDomainElement" && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsWithVersionControlCommitsRequirementViewData")
				{
					// The parent's entity identifier table, alias and field become the context
					// identifiers that child rows are matched against.
					thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
					thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
					thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;
					// A hidden ClientElementID column from this query's IDependsRelationship base
					// becomes the context property, so each associated project user row is tied to
					// its parent requirement by ClientElementID. The ProjectUser join uses
					// ServerElementID instead.
					var deleyTargetEntityIdProp = new TreeQueryColumnValueProperty(thisQuery.SourceTable.BaseTableByEntityName("IDependsRelationship"), typeof(long), "ClientElementID");
					deleyTargetEntityIdProp.IsHidden = true;
					thisQuery.TreeQueryProperties.Add(deleyTargetEntityIdProp);
					thisQuery.ContextProperty = deleyTargetEntityIdProp;

				}
			
			return;
		}

		public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
		{			
			// Returns false for every input, so no composition is treated as lazy-loaded.
			return false;
		}

		public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
		{
			// Returns false for every input, so no composition is treated as manual.
			return false;
		}

		public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
		{
			// Returns false for every input, so no relationship is treated as using a hierarchical
			// id.
			return false;
		}
		
		public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
		{
			return null;
		}

		/// <summary>
		/// The physical table switches to the revision table while the logical name stays
		/// "IDomainDependency". In the revision variant the table key is the per-revision row id,
		/// and the entity id and revision point come from separate columns.
		/// </summary>
		public TreeQueryTable GetQueryTable_AssociatedProjectUser(string tableAlias, bool getRevisionTable)
		{
			var table = new TreeQueryTable(getRevisionTable ? "IDomainDependencyRevision" : "IDomainDependency", "IDomainDependency", tableAlias, getRevisionTable);
			if (getRevisionTable)
			{
				table.TableIdentifierField = "IDomainDependencyRevisionID";
				table.EntityIdentifierField = "IDomainDependencyID";
				table.RevisionPointIdentifierField = "IDomainDependencyRevisionPointID";
				table.EntityTypeId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.AssociatedProjectUserRevision";
				table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
				table.EntitySubTypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.AssociatedProjectUser";
			}
			else 
			{
				table.TableIdentifierField = "IDomainDependencyID";
				// On the current table each row is one entity, so the table key doubles as the
				// entity id.
				table.EntityIdentifierField = table.TableIdentifierField;
				table.EntityTypeId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.AssociatedProjectUser";
				table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
				table.EntitySubTypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.AssociatedProjectUser";
			}
			// Both variants read the subtype from SubtypeName and chain to IDependsRelationship,
			// with the alias suffixed so that nested tables never share an alias.
			table.EntitySubTypeNameField = "SubtypeName";
			table.BaseTable = GetQueryTable_IDependsRelationship(tableAlias + "_IDependsRelationship", getRevisionTable);
			return table;
		}
		
		/// <summary>
		/// The middle link of the source chain. It is what CreateQueryJoinForViewTypePath and
		/// SetQueryContextForViewTypeComposition find through
		/// BaseTableByEntityName("IDependsRelationship").
		/// </summary>
		public TreeQueryTable GetQueryTable_IDependsRelationship(string tableAlias, bool getRevisionTable)
		{
			var table = new TreeQueryTable(getRevisionTable ? "IDependsRelationshipRevision" : "IDependsRelationship", "IDependsRelationship", tableAlias, getRevisionTable);
			if (getRevisionTable)
			{
				table.TableIdentifierField = "IDependsRelationshipRevisionID";
				table.EntityIdentifierField = "IDependsRelationshipID";
				table.RevisionPointIdentifierField = "IDependsRelationshipRevisionPointID";
				table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDependsRelationshipRevision";
				table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
			}
			else 
			{
				table.TableIdentifierField = "IDependsRelationshipID";
				table.EntityIdentifierField = table.TableIdentifierField;
				table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IDependsRelationship";
				table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
			}
			table.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
			return table;
		}

		/// <summary>
		/// The end of every chain: it has no BaseTable. Only the revision variant sets RevisionKind
		/// and DeletedRevisionStub fields; both variants set Version, the HierarchicalOwnerId path
		/// and the StereoTypeID field for user-defined properties.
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
			// CreateTimeStampProperty reads its column from this table, found through
			// BaseTableByEntityName("IElement").
			table.HierarchyIdPathField = "HierarchicalOwnerId";
			table.IsElementUserdefinedPropertiesOwner = true;
			table.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";
			return table;
		}
		
		/// <summary>
		/// The logical name "PROJECTUSER" is upper case and is compared literally in
		/// CreateQueryJoinForViewTypePath. The current table's key is "ID", while the revision
		/// table uses ProjectUserRevisionID, with ProjectUserID as the entity id.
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
			table.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
			return table;
		}
		
		/// <summary>
		/// The logical name "USER" is the string the DatabaseUser join checks. On the current table
		/// the key is "ID", the column the ProjectUser join targets when not on revisions.
		/// </summary>
		public TreeQueryTable GetQueryTable_User(string tableAlias, bool getRevisionTable)
		{
			var table = new TreeQueryTable(getRevisionTable ? "UserRevision" : "USER", "USER", tableAlias, getRevisionTable);
			if (getRevisionTable)
			{
				table.TableIdentifierField = "UserRevisionID";
				table.EntityIdentifierField = "UserID";
				table.RevisionPointIdentifierField = "UserRevisionPointID";
				table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.UserRevision";
				table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
			}
			else 
			{
				table.TableIdentifierField = "ID";
				table.EntityIdentifierField = table.TableIdentifierField;
				table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.User";
				table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
			}
			table.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
			return table;
		}
		
		/// <summary>
		/// DatabaseUserID is the entity identifier in both variants, which is why the
		/// User-to-DatabaseUser join uses the same column name on both sides.
		/// </summary>
		public TreeQueryTable GetQueryTable_DatabaseUser(string tableAlias, bool getRevisionTable)
		{
			var table = new TreeQueryTable(getRevisionTable ? "DatabaseUserRevision" : "DatabaseUser", "DatabaseUser", tableAlias, getRevisionTable);
			if (getRevisionTable)
			{
				table.TableIdentifierField = "DatabaseUserRevisionID";
				table.EntityIdentifierField = "DatabaseUserID";
				table.RevisionPointIdentifierField = "DatabaseUserRevisionPointID";
				table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.DatabaseUserRevision";
				table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
			}
			else 
			{
				table.TableIdentifierField = "DatabaseUserID";
				table.EntityIdentifierField = table.TableIdentifierField;
				table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser";
				table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
			}
			table.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
			return table;
		}
	}
}
