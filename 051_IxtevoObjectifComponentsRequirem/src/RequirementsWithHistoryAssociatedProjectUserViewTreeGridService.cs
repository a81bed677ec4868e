/*
 * Builds tree-grid rows from a dependency table whose chain runs through a relationship table and
 * an element table, with each table chosen in its revision or plain form by one flag. The
 * GetQueryTable_ methods describe those table chains. CreateQueryJoinForViewTypePath adds joins
 * along the path source → ProjectUser → User → DatabaseUser, and CreateProperty defines the four
 * built-in columns read from those tables. QueryViewData runs the base query, then the subqueries,
 * then the manual composition subqueries, and then CreateViewDatas turns each result row into a
 * view data object. The built-in property names set when properties are created are the same keys
 * used later to read the result rows, so the two sides must be changed together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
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
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementQueryServices
{
	/// <summary>
	/// Tree-grid service for the associated-project-user view; the base class calls its overrides
	/// to build the query, run it and load subtrees.
	/// </summary>
	public class RequirementsWithHistoryAssociatedProjectUserViewTreeGridService : TreeGridServiceBase
	{
		/// <summary>
		/// Defines the working-time value as a long domain element property; the built-in name
		/// "WorkingTime" is the key CreateViewDatas passes to
		/// BuiltInDomainElementPropertyValue&lt;long&gt;.
		/// </summary>
		private TreeQueryProperty CreateWorkingTimeProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryDomainElementProperty(attributeTable, TreeQueryDomainElementPropertyTypeKind.Long, typeof(long), viewAttribute.Name, displayName, "WorkingTime")
			{
				BuiltInPropertyName = "WorkingTime", 
				IsBuiltInProperty = true
			};
		}

		/// <summary>
		/// Reads the FullName column of whichever table the attribute belongs to; its built-in name
		/// "DatabaseUserFullName" is the alias key looked up when the row is converted.
		/// </summary>
		private TreeQueryProperty CreateDatabaseUserFullNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryColumnValueProperty(attributeTable, typeof(string), viewAttribute.Name, displayName, "FullName")
			{
				BuiltInPropertyName = "DatabaseUserFullName", 
				IsBuiltInProperty = true
			};
		}

		/// <summary>
		/// Reads DatabaseUserID as a long; the built-in name "DatabaseUserId" is what
		/// GetResultEntityId receives together with the entity name "DatabaseUser".
		/// </summary>
		private TreeQueryProperty CreateDatabaseUserIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "DatabaseUserID")
			{
				BuiltInPropertyName = "DatabaseUserId", 
				IsBuiltInProperty = true
			};
		}

		public override Type ViewDataType => typeof(RequirementsWithHistoryAssociatedProjectUserViewData);

		/// <summary>
		/// The root table of every query from this service; getRevisionTable switches the whole
		/// three-level chain to revision tables.
		/// </summary>
		public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
		{
			return GetQueryTable_AssociatedProjectUser(aliasName, getRevisionTable);
		}

		/// <summary>
		/// Matches the entity type id set on the plain source table in
		/// GetQueryTable_AssociatedProjectUser.
		/// </summary>
		public override string SourceEntityFullName => "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.AssociatedProjectUser";

		/// <summary>
		/// Same entity name as the second constructor argument of the source table, so lookups by
		/// entity name find it.
		/// </summary>
		public override string SourceEntityTableName => "IDomainDependency";

		/// <summary>
		/// Turns one hop of a navigation path into a join, and knows only three hops. Each test
		/// checks the parent table's entity name, the navigation property and the target type
		/// together. The joined table copies the parent's IsRevisionTable flag, so a revision query
		/// stays on revision tables at every level. Aliases come from treeQuery.CreateTableAlias,
		/// so repeated hops get separate aliases.
		/// </summary>
		public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
		{
			// Matches the source table, because its base table is the IDependsRelationship table.
			// The join goes from ServerElementID on that base table to IElementID on the IElement
			// base of the project user table.
			if (parentTable.BaseTableByEntityName("IDependsRelationship") != null && viewTypePath.NavigationProperty == "ProjectUser" && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser")
			{
				return new TreeQueryJoin(viewTypeNavigationPath, parentTable, "IDependsRelationship", "ServerElementID", GetQueryTable_ProjectUser(treeQuery.CreateTableAlias("ProjectUser"), parentTable.IsRevisionTable), "IElement", "IElementID")
				{
					IsBuiltIn = true
				};
			}
			// Joins the parent's USER column to the user table. The target column differs by mode:
			// plain tables key on ID, while in the revision table ID names the revision row and
			// the entity id sits in UserID, as GetQueryTable_User sets.
			if (parentTable.EntityName == "PROJECTUSER" && viewTypePath.NavigationProperty == "User" && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.User")
			{
				return new TreeQueryJoin(viewTypeNavigationPath, parentTable, null, "USER", GetQueryTable_User(treeQuery.CreateTableAlias("User"), parentTable.IsRevisionTable), null, parentTable.IsRevisionTable ? "UserID" : "ID")
				{
					IsBuiltIn = true
				};
			}
			// DatabaseUserID is the entity identifier of the database user table in both modes, so
			// the same column name serves for either.
			if (parentTable.EntityName == "USER" && viewTypePath.NavigationProperty == "DatabaseUser" && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser")
			{
				return new TreeQueryJoin(viewTypeNavigationPath, parentTable, null, "DatabaseUserID", GetQueryTable_DatabaseUser(treeQuery.CreateTableAlias("DatabaseUser"), parentTable.IsRevisionTable), null, "DatabaseUserID")
				{
					IsBuiltIn = true
				};
			}
			// Any other hop gets null; this service adds no join for it.
			return null;
		}

		/// <summary>
		/// Chooses how an attribute is read, by its exact name, spaces included. For example,
		/// attribute "DatabaseUser Id" with a customized display name "Owner" becomes a long column
		/// on DatabaseUserID shown as "Owner". Without a customization the attribute name is also
		/// the display name.
		/// </summary>
		public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
		{
			// When a customization exists, its DisplayName is used as is, without falling back to
			// the attribute name.
			string displayName = ((customizedViewAttribute != null) ? customizedViewAttribute.DisplayName : viewAttribute.Name);

			if (viewAttribute.Name == "WorkingTime")
			{
				return CreateWorkingTimeProperty(attributeTable, viewAttribute, displayName);
			}
			if (viewAttribute.Name == "DatabaseUser FullName")
			{
				return CreateDatabaseUserFullNameProperty(attributeTable, viewAttribute, displayName);
			}
			if (viewAttribute.Name == "DatabaseUser Id")
			{
				return CreateDatabaseUserIdProperty(attributeTable, viewAttribute, displayName);
			}
			if (viewAttribute.Name == "TimeStamp")
			{
				return CreateTimeStampProperty(attributeTable, viewAttribute, displayName);
			}

			// Any name other than the four handled above fails the query, so the view type may
			// declare only these attributes.
			throw new Exception("Invalid property name");
		}

		/// <summary>
		/// Converts result rows into view data. With no parent row it reads the base query rows.
		/// With a parent row it reads the subquery rows under queryKey that belong to that parent.
		/// </summary>
		public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
		{
			List<ViewData> list = new List<ViewData>();
			IEnumerable<Hashtable> enumerable;
			if (parentViewDataResultRow == null)
			{
				enumerable = GetBaseQueryResultRows(queryResult);
			}
			else
			{
				enumerable = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
			}
			// No rows gives an empty list, never null, so callers can enumerate the result
			// directly.
			if (enumerable == null)
			{
				return list;
			}

			foreach (Hashtable item in enumerable)
			{
                // QueryId comes from the customized view type when there is one, otherwise from
                // the view type. EntityId is built by the source table from the row and the
                // query's context revision point, so in revision mode it names a revision of the
                // entity.
                RequirementsWithHistoryAssociatedProjectUserViewData requirementsWithHistoryAssociatedProjectUserViewData = new RequirementsWithHistoryAssociatedProjectUserViewData
                {
                    QueryId = EntityService.GetEntityId(session, (object)customizedViewType ?? viewType),
                    DataServiceKind = DataServiceKind.TreeQueryService,
                    EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, item, queryResult.TreeQuery.ContextRevisionPoint)
                };
                // Each of the next four reads uses the built-in name set by the matching
                // Create*Property method; renaming one side without the other breaks the lookup.
                requirementsWithHistoryAssociatedProjectUserViewData.WorkingTime = queryResult.BuiltInDomainElementPropertyValue<long>(item, "WorkingTime");
				requirementsWithHistoryAssociatedProjectUserViewData.DatabaseUserFullName = (string)item[queryResult.BuiltInPropertyQueryResultAliases["DatabaseUserFullName"]];
				// Reads the database user id through the result helper with the entity name, not
				// through a direct alias lookup like the full name above.
				requirementsWithHistoryAssociatedProjectUserViewData.DatabaseUserId = queryResult.GetResultEntityId(item, "DatabaseUserId", "DatabaseUser");
				// The value is unboxed straight to DateTime.
				requirementsWithHistoryAssociatedProjectUserViewData.TimeStamp = (DateTime)item[queryResult.BuiltInPropertyQueryResultAliases["TimeStamp"]];
				// Columns not mapped to typed members travel with the row as additional values.
				requirementsWithHistoryAssociatedProjectUserViewData.AdditionalValues = queryResult.GetAdditionalColumnValues(item);

				CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, requirementsWithHistoryAssociatedProjectUserViewData, item);

				list.Add(requirementsWithHistoryAssociatedProjectUserViewData);
			}

			return list;
		}

		private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, RequirementsWithHistoryAssociatedProjectUserViewData viewData, Hashtable viewDataSqlResultRow)
		{
			foreach (ViewTypeComposition childViewTypeComposition in viewType.ChildViewTypeCompositions)
			{
				ViewType childViewType = childViewTypeComposition.ChildViewType;
				if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
				{
					CustomizedViewType customizedChildViewFromViewComposition = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, childViewTypeComposition);
					string queryKey = GetQueryKey(queryResult.TreeQuery, childViewTypeComposition);
				}
			}
		}

		/// <summary>
		/// Runs the whole query for one view. Subqueries run after the base query and before the
		/// rows are converted, so CreateViewDatas can find sub rows for each parent.
		/// </summary>
		public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
		{
			TreeQuerySqlService treeQuerySqlService = new TreeQuerySqlService(session, query);
			treeQuerySqlService.ExecuteSqlBaseQuery(queryContext);
			treeQuerySqlService.ExecuteSqlSubQueries();
			ExecuteSqlManualViewCompositionSubQueries(session, treeQuerySqlService, query, queryContext, viewType, customizedViewType);

			// A null parent row makes CreateViewDatas read the base query rows.
			return CreateViewDatas(session, viewType, customizedViewType, query.Key, treeQuerySqlService.Result, null);
		}

		/// <summary>
		/// Ends by setting AreLazyChildrenLoaded on the given view data.
		/// </summary>
		public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, RequirementsWithHistoryAssociatedProjectUserViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters)
		{
			foreach (ViewTypeComposition childViewTypeComposition in viewType.ChildViewTypeCompositions)
			{
			}

			viewData.AreLazyChildrenLoaded = true;
		}

		/// <summary>
		/// Loads the subtree under one row. With no request, depth controls how far it goes. With a
		/// request, the request's own flags decide whether anything happens.
		/// </summary>
		public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
		{
			// A null or differently typed viewData fails here, before any loading.
			if (!(viewData is RequirementsWithHistoryAssociatedProjectUserViewData requirementsWithHistoryAssociatedProjectUserViewData))
			{
				throw new ArgumentException("view data must be of type RequirementsWithHistoryAssociatedProjectUserViewData", "viewData");
			}

			if (subTreeRequest == null)
			{
				// Depth zero means no levels are left to load.
				if (depth == 0)
				{
					return;
				}

				LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, requirementsWithHistoryAssociatedProjectUserViewData, subTreeRequest, depth, filters);
			}
			else
			{
				// DontRefresh leaves the row untouched, and the child loop below is skipped as
				// well.
				if (subTreeRequest.DontRefresh)
				{
					return;
				}
				if (subTreeRequest.AreLazyChildrenLoaded)
				{
					LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, requirementsWithHistoryAssociatedProjectUserViewData, subTreeRequest, depth, filters);
				}
			}

			foreach (ViewTypeComposition childViewTypeComposition in viewType.ChildViewTypeCompositions)
			{
				ViewType childViewType = childViewTypeComposition.ChildViewType;
				if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
				{
					CustomizedViewType customizedChildViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, childViewTypeComposition);
					TreeGridServiceBase treeGridQueryService = GetTreeGridQueryService(session, childViewTypeComposition.ChildViewType);
					IEnumerable<ViewData> enumerable = null;
					if (enumerable == null)
					{
						continue;
					}

					foreach (ViewData item in enumerable)
					{
						if (subTreeRequest == null)
						{
							treeGridQueryService.LoadSubTree(session, customizedChildViewType, childViewType, item, null, depth - 1, filters);
							continue;
						}

						if (!subTreeRequest.TryGetSubTreeSubRequest(item.ViewDataId, out SubTreeRequest value))
						{
							continue;
						}

						treeGridQueryService.LoadSubTree(session, customizedChildViewType, childViewType, item, value, depth - 1, filters);
					}
				}
			}
		}

		/// <summary>
		/// Links this child query to its parent, but only when the parent query's source is the
		/// element table and the parent view type is the requirement-history view data. The
		/// parent's entity identifier becomes the context identifier. A hidden ClientElementID
		/// column from this query's relationship base table is added and made the context property,
		/// so each child row carries the element id that ties it to a parent row. Hidden keeps it
		/// out of the visible columns.
		/// </summary>
		public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
		{
			if (parentQuery.SourceTable.EntityName == "IDomainElement" && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsWithHistoryRequirementViewData")
			{
				thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
				thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
				thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;
				TreeQueryColumnValueProperty treeQueryColumnValueProperty = new TreeQueryColumnValueProperty(thisQuery.SourceTable.BaseTableByEntityName("IDependsRelationship"), typeof(long), "ClientElementID")
				{
					IsHidden = true
				};
				thisQuery.TreeQueryProperties.Add(treeQueryColumnValueProperty);
				thisQuery.ContextProperty = treeQueryColumnValueProperty;
			}
		}

		/// <summary>
		/// No child composition of this view is loaded lazily.
		/// </summary>
		public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
		{
			return false;
		}

		/// <summary>
		/// No composition is treated as manual here.
		/// </summary>
		public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
		{
			return false;
		}

		/// <summary>
		/// Compositions are not linked through the hierarchical id path.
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
		/// Builds the source chain: dependency table, then relationship base, then element base,
		/// each alias extending the last. For alias "a" the bases become "a_IDependsRelationship"
		/// and "a_IDependsRelationship_IElement". In revision mode the table identifier names the
		/// revision row and the entity id sits in a separate column, along with a revision point
		/// column. In plain mode the entity id is the table id.
		/// </summary>
		public TreeQueryTable GetQueryTable_AssociatedProjectUser(string tableAlias, bool getRevisionTable)
		{
			TreeQueryTable treeQueryTable = new TreeQueryTable(getRevisionTable ? "IDomainDependencyRevision" : "IDomainDependency", "IDomainDependency", tableAlias, getRevisionTable);
			if (getRevisionTable)
			{
                treeQueryTable.TableIdentifierField = "IDomainDependencyRevisionID";
				treeQueryTable.EntityIdentifierField = "IDomainDependencyID";
				treeQueryTable.RevisionPointIdentifierField = "IDomainDependencyRevisionPointID";
				treeQueryTable.EntityTypeId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.AssociatedProjectUserRevision";
				treeQueryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
				treeQueryTable.EntitySubTypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.AssociatedProjectUser";
			}
			else
			{
                treeQueryTable.TableIdentifierField = "IDomainDependencyID"; 
				treeQueryTable.EntityIdentifierField = treeQueryTable.TableIdentifierField;
				treeQueryTable.EntityTypeId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.AssociatedProjectUser";
				treeQueryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
				treeQueryTable.EntitySubTypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.AssociatedProjectUser";
			}
			// The subtype column is set in both modes; the subtype name is the same for both.
			treeQueryTable.EntitySubTypeNameField = "SubtypeName";
			treeQueryTable.BaseTable = GetQueryTable_IDependsRelationship(tableAlias + "_IDependsRelationship", getRevisionTable);
			return treeQueryTable;
		}

		/// <summary>
		/// Middle link of the source chain; ends in the element table. ClientElementID and
		/// ServerElementID, used in the joins and context above, live in this table.
		/// </summary>
		public TreeQueryTable GetQueryTable_IDependsRelationship(string tableAlias, bool getRevisionTable)
		{
			TreeQueryTable treeQueryTable = new TreeQueryTable(getRevisionTable ? "IDependsRelationshipRevision" : "IDependsRelationship", "IDependsRelationship", tableAlias, getRevisionTable);

			if (getRevisionTable)
			{
				treeQueryTable.TableIdentifierField = "IDependsRelationshipRevisionID";
				treeQueryTable.EntityIdentifierField = "IDependsRelationshipID";
				treeQueryTable.RevisionPointIdentifierField = "IDependsRelationshipRevisionPointID";
				treeQueryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDependsRelationshipRevision";
				treeQueryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
			}
			else
			{
				treeQueryTable.TableIdentifierField = "IDependsRelationshipID";
				treeQueryTable.EntityIdentifierField = treeQueryTable.TableIdentifierField;
				treeQueryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IDependsRelationship";
				treeQueryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
			}

			treeQueryTable.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);

			return treeQueryTable;
		}

		/// <summary>
		/// The bottom of every chain here, with no base table of its own. Only the revision form
		/// has the revision kind and deleted-stub columns. Both forms carry the version, the
		/// hierarchy path and the user-defined property owner settings, so every chained table
		/// shares them through this base.
		/// </summary>
		public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
		{
			TreeQueryTable treeQueryTable = new TreeQueryTable(getRevisionTable ? "IElementRevision" : "IElement", "IElement", tableAlias, getRevisionTable);

			if (getRevisionTable)
			{
				treeQueryTable.TableIdentifierField = "IElementRevisionID";
				treeQueryTable.EntityIdentifierField = "IElementID";
				treeQueryTable.RevisionPointIdentifierField = "IElementRevisionPointID";
				treeQueryTable.RevisionKindField = "RevisionKind";
				treeQueryTable.DeletedRevisionStubField = "DeletedRevisionStub";
				treeQueryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
				treeQueryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
				treeQueryTable.VersionField = "Version";
			}
			else
			{
				treeQueryTable.TableIdentifierField = "IElementID";
				treeQueryTable.EntityIdentifierField = treeQueryTable.TableIdentifierField;
				treeQueryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
				treeQueryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
				treeQueryTable.VersionField = "Version";
			}

			treeQueryTable.HierarchyIdPathField = "HierarchicalOwnerId";
			treeQueryTable.IsElementUserdefinedPropertiesOwner = true;
			treeQueryTable.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";
			return treeQueryTable;
		}

        /// <summary>
        /// The plain table name is upper case "PROJECTUSER", the same entity name that
        /// CreateQueryJoinForViewTypePath tests before joining User. Its plain identifier column is
        /// ID.
        /// </summary>
        public TreeQueryTable GetQueryTable_ProjectUser(string tableAlias, bool getRevisionTable)
        {
            TreeQueryTable treeQueryTable = new TreeQueryTable(getRevisionTable ? "ProjectUserRevision" : "PROJECTUSER", "PROJECTUSER", tableAlias, getRevisionTable);

            if (getRevisionTable)
            {
                treeQueryTable.TableIdentifierField = "ProjectUserRevisionID";
                treeQueryTable.EntityIdentifierField = "ProjectUserID";
                treeQueryTable.RevisionPointIdentifierField = "ProjectUserRevisionPointID";
                treeQueryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectUserRevision";
                treeQueryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                treeQueryTable.TableIdentifierField = "ID";
                treeQueryTable.EntityIdentifierField = treeQueryTable.TableIdentifierField;
                treeQueryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser";
                treeQueryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }

            treeQueryTable.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);

            return treeQueryTable;
        }

        /// <summary>
        /// Entity name "USER" is the one tested before the DatabaseUser join; as with ProjectUser,
        /// the plain identifier is ID and the revision entity id is UserID.
        /// </summary>
        public TreeQueryTable GetQueryTable_User(string tableAlias, bool getRevisionTable)
        {
            TreeQueryTable treeQueryTable = new TreeQueryTable(getRevisionTable ? "UserRevision" : "USER", "USER", tableAlias, getRevisionTable);

            if (getRevisionTable)
            {
                treeQueryTable.TableIdentifierField = "UserRevisionID";
                treeQueryTable.EntityIdentifierField = "UserID";
                treeQueryTable.RevisionPointIdentifierField = "UserRevisionPointID";
                treeQueryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.UserRevision";
                treeQueryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                treeQueryTable.TableIdentifierField = "ID";
                treeQueryTable.EntityIdentifierField = treeQueryTable.TableIdentifierField;
                treeQueryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.User";
                treeQueryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }

            treeQueryTable.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);

            return treeQueryTable;
        }

        /// <summary>
        /// Unlike the project user and user tables, the plain identifier here is DatabaseUserID,
        /// which is also the revision table's entity id column.
        /// </summary>
        public TreeQueryTable GetQueryTable_DatabaseUser(string tableAlias, bool getRevisionTable)
        {
            TreeQueryTable treeQueryTable = new TreeQueryTable(getRevisionTable ? "DatabaseUserRevision" : "DatabaseUser", "DatabaseUser", tableAlias, getRevisionTable);

            if (getRevisionTable)
            {
                treeQueryTable.TableIdentifierField = "DatabaseUserRevisionID";
                treeQueryTable.EntityIdentifierField = "DatabaseUserID";
                treeQueryTable.RevisionPointIdentifierField = "DatabaseUserRevisionPointID";
                treeQueryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.DatabaseUserRevision";
                treeQueryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                treeQueryTable.TableIdentifierField = "DatabaseUserID";
                treeQueryTable.EntityIdentifierField = treeQueryTable.TableIdentifierField;
                treeQueryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser";
                treeQueryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }

            treeQueryTable.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);

            return treeQueryTable;
        }

        /// <summary>
        /// Reads TimeStamp from the element base of the attribute table rather than from the table
        /// itself. For the source table that base is two levels down, found by entity name. The
        /// built-in name "TimeStamp" is the key that CreateViewDatas unboxes to DateTime.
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
