/*
 * Supplies tree-query metadata and view data for ProjectUserCalculationViewData rows whose source
 * entity is the PROJECTUSER table. The table builders describe the ProjectUser and User tables in
 * live and revision form, and each gets an IElement base table with the same revision flag.
 * CreateQueryJoinForViewTypePath and CreateProperty accept only the ProjectUser-to-User navigation
 * and the "User Id" attribute, whose built-in name UserId is the key CreateViewDatas later reads
 * back from each result row. QueryViewData runs the SQL and converts the rows. LoadSubTree resets
 * lazy child collections and loads view type extensions, and SetQueryContextForViewTypeComposition
 * ties this query to a parent project query through the OwnerID column.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
    public class ProjectUserCalculationViewTreeGridService : TreeGridServiceBase
    {
        public override Type ViewDataType
        {
            get
            {
                return typeof(ProjectUserCalculationViewData);
            }
        }

        /// <summary>
        /// Delegates to GetQueryTable_ProjectUser, so the source is PROJECTUSER or
        /// ProjectUserRevision depending on getRevisionTable, with its IElement base table
        /// attached.
        /// </summary>
        public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
        {
            return GetQueryTable_ProjectUser(aliasName, getRevisionTable);
        }

        /// <summary>
        /// Entity type name of the source rows; it names ProjectUser, while ViewDataType names
        /// ProjectUserCalculationViewData.
        /// </summary>
        public override string SourceEntityFullName
        {
            get
            {
                return typeof(ProjectUser).FullName;
            }
        }

        /// <summary>
        /// Same entity name that GetQueryTable_ProjectUser gives the table and that
        /// CreateQueryJoinForViewTypePath checks on the parent table.
        /// </summary>
        public override string SourceEntityTableName
        {
            get
            {
                return "PROJECTUSER";
            }
        }

        public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
        {
            // Only the User navigation from a PROJECTUSER table to the User entity is built here;
            // every other path returns null.
            if ((parentTable.EntityName == "PROJECTUSER") && 
                (viewTypePath.NavigationProperty == "User") && 
                (viewTypePath.TargetElementFullName == typeof(User).FullName)) 
            {
                // The User table copies the parent's revision flag, so live rows join live rows
                // and revision rows join revision rows; the last argument is UserID for revision
                // parents and ID otherwise.
                return new TreeQueryJoin(viewTypeNavigationPath, parentTable, null, "USER", GetQueryTable_User(treeQuery.CreateTableAlias("User"), parentTable.IsRevisionTable), null, parentTable.IsRevisionTable ? "UserID" : "ID")
                { IsBuiltIn = true };
            }
            return null;
        }

        public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
        {
            string displayName;

            // A customized attribute's display name wins over the attribute's own name, but the
            // test below still uses viewAttribute.Name, so renaming never changes which property
            // is built.
            displayName = customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;

            if (viewAttribute.Name == "User Id")
            {
                return CreateUserIdProperty(attributeTable, viewAttribute, displayName);
            }

            // Any attribute other than "User Id" is rejected with a generic exception instead of
            // being ignored.
            throw new Exception("Invalid property name");
        }
        
        public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey, Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults.TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
        {
            var viewDatas = new List<ViewData>();

            IEnumerable<Hashtable> viewDataResultRows;

            // A null parent row means a top-level query, so all base rows are used; otherwise only
            // the sub-query rows under queryKey that belong to that parent row are taken.
            if (parentViewDataResultRow == null)
            {
                viewDataResultRows = base.GetBaseQueryResultRows(queryResult);
            }
            else
            {
                viewDataResultRows = base.GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
            }

            // No rows yields an empty list, never null.
            if (viewDataResultRows == null)
			{
				return viewDatas;
			}

            foreach (var viewDataResultRow in viewDataResultRows)
            {
                var viewData = new ProjectUserCalculationViewData();
                // The query id comes from the customized view type when one is given, else from
                // the view type itself.
                viewData.QueryId = EntityService.GetEntityId(session, (object)customizedViewType ?? viewType);
                viewData.DataServiceKind = DataServiceKind.TreeQueryService;
                viewData.EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, viewDataResultRow, queryResult.TreeQuery.ContextRevisionPoint);

                // Reads the column registered under the built-in name UserId by
                // CreateUserIdProperty.
                viewData.UserId = queryResult.GetResultEntityId(viewDataResultRow, "UserId", "USER");
                viewData.AdditionalValues = queryResult.GetAdditionalColumnValues(viewDataResultRow);

                CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, viewDataResultRow);

                // Every row starts with an empty lazy collection;
                // LoadViewDataForLazyChildCollections later resets it the same way and marks the
                // children as loaded.
                viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
                viewDatas.Add(viewData);
            }

            return viewDatas;
        }

        private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults.TreeQuerySqlResult queryResult, ProjectUserCalculationViewData viewData, Hashtable viewDataSqlResultRow)
        {
            foreach (var childViewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                if (TreeQueryViewType.IsTreeQueryViewType(childViewTypeComposition.ChildViewType))
                {
                    CustomizedViewType childCustomizedViewType = base.GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, childViewTypeComposition);
                    string queryKey = base.GetQueryKey(queryResult.TreeQuery, childViewTypeComposition);
                }
            }
        }

        public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
        {
            // Runs the base query, then the sub-queries, then the manual composition sub-queries
            // on one TreeQuerySqlService, and only then builds view datas from sqlService.Result;
            // the null parent row makes the base rows top-level entries.
            var sqlService = new TreeQuerySqlService(session, query);
            sqlService.ExecuteSqlBaseQuery(queryContext);
            sqlService.ExecuteSqlSubQueries();
            ExecuteSqlManualViewCompositionSubQueries(session, sqlService, query, queryContext, viewType, customizedViewType);
            return this.CreateViewDatas(session, viewType, customizedViewType, query.Key, sqlService.Result, null);
        }


        /// <summary>
        /// Resets the additional child rows to an empty lazy collection and sets
        /// AreLazyChildrenLoaded, so callers can see the lazy children have been handled.
        /// </summary>
        public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ProjectUserCalculationViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters)
        {
            foreach (var childViewTypeComposition in viewType.ChildViewTypeCompositions)
            {
            }
            viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
            viewData.AreLazyChildrenLoaded = true;
        }

        public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
        {
            // Only ProjectUserCalculationViewData is accepted; any other view data type throws
            // ArgumentException.
            ProjectUserCalculationViewData typedViewData = viewData as ProjectUserCalculationViewData;

            if (typedViewData == null)
            {
                throw new ArgumentException("view data must be of type ProjectUserCalculationViewData", "viewData");
            }

            // Without a request, depth decides: depth 0 stops at once and any other depth reloads
            // the lazy children. With a request, DontRefresh stops at once and
            // AreLazyChildrenLoaded asks for the reload. For example, a null request with depth 2
            // reloads the lazy children and then loads extensions at depth 1.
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
                if (subTreeRequest.DontRefresh)
                {
                    return;
                }
                if (subTreeRequest.AreLazyChildrenLoaded)
                {
                    LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, typedViewData, subTreeRequest, depth, filters);
                }
            }

            foreach (var childCompositionRelationship in viewType.ChildViewTypeCompositions)
            {
                var childViewType = childCompositionRelationship.ChildViewType;
                if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    CustomizedViewType childCustomizedViewType = base.GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, childCompositionRelationship);
                    var queryService = base.GetTreeGridQueryService(session, childCompositionRelationship.ChildViewType);
                    IEnumerable<ViewData> childViewDatas = null;
                    if (childViewDatas != null)
                    {
                        foreach (var childViewData in childViewDatas)
                        {
                            if (subTreeRequest == null)
                            {
                                queryService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, null, depth - 1, filters);
                            }
                            else
                            {
                                SubTreeRequest childRequest = null;
                                if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out childRequest))
                                {
                                    queryService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, childRequest, depth - 1, filters);
                                }
                            }
                        }
                    }
                }
            }

            // View type extensions are loaded one level deeper for the additional child rows;
            // after a reload that collection is empty but not null.
            if (typedViewData.AdditionalChildRows != null)
            {
                base.LoadSubTreeForViewTypeExtensions(session, customizedViewType, viewType, typedViewData.AdditionalChildRows.Items, subTreeRequest, depth - 1, filters);
            }
        }

        public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
        {

            // Applies only when the parent query's source is PROJECT and the parent view type is
            // ProjectResourceWorkloadCalculationViewData; for every other composition this query
            // is left unchanged.
            if ((parentQuery.SourceTable.EntityName == "PROJECT") && (viewTypeComposition.ParentViewType.FullyQualifiedName == typeof(ProjectResourceWorkloadCalculationViewData).FullName))
            {
                // The parent's source table, together with its entity identifier alias and field,
                // becomes the parent identifier for this query.
                thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
                thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;
                // A hidden long column reads OwnerID from this query's IElement base table and
                // becomes the context property, so each project user row carries its owner value
                // next to the parent identifier set above.
                var hierarchicalIdProperty = new TreeQueryColumnValueProperty(thisQuery.SourceTable.BaseTableByEntityName("IElement"), typeof(long), "OwnerID")
                {
                    IsHidden = true
                };
                thisQuery.TreeQueryProperties.Add(hierarchicalIdProperty);
                thisQuery.ContextProperty = hierarchicalIdProperty;
            }
        }

        /// <summary>
        /// Compositions under this service are never lazy, never manual and never linked by
        /// hierarchical id, whatever the arguments.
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

        public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
        {
            return null;
        }

        /// <summary>
        /// Revision tables identify rows by IElementRevisionID and carry revision point, revision
        /// kind, deleted stub and version fields; live tables identify rows by IElementID and carry
        /// only a version field. Both share the hierarchy path field and stereotype-based
        /// user-defined properties.
        /// </summary>
        public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
        {
            var iElementTable = new TreeQueryTable(getRevisionTable ? "IElementRevision" : "IElement", "IElement", tableAlias, getRevisionTable);

            if (getRevisionTable)
            {
                iElementTable.TableIdentifierField = "IElementRevisionID";
                iElementTable.EntityIdentifierField = "IElementID";
                iElementTable.RevisionPointIdentifierField = "IElementRevisionPointID";
                iElementTable.RevisionKindField = "RevisionKind";
                iElementTable.DeletedRevisionStubField = "DeletedRevisionStub";
                iElementTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
                iElementTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
                iElementTable.VersionField = "Version";
            }
            else
            {
                iElementTable.TableIdentifierField = "IElementID";
                iElementTable.EntityIdentifierField = iElementTable.TableIdentifierField;
                iElementTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
                iElementTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
                iElementTable.VersionField = "Version";
            }

            iElementTable.HierarchyIdPathField = "HierarchicalOwnerId";

            iElementTable.IsElementUserdefinedPropertiesOwner = true;
            iElementTable.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";
            return iElementTable;
        }

        private TreeQueryProperty CreateUserIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            // The value is read from UserID in a revision table and from ID in a live table, the
            // same choice the User join makes.
            var userIdProperty = new TreeQueryColumnValueProperty(attributeTable,
                typeof(long),
                viewAttribute.Name,
                displayName,
                attributeTable.IsRevisionTable ? "UserID" : "ID");

            // UserId is the built-in name that CreateViewDatas passes to GetResultEntityId when it
            // fills each row's UserId.
            userIdProperty.BuiltInPropertyName = "UserId";
            userIdProperty.IsBuiltInProperty = true;

            return userIdProperty;
        }

        /// <summary>
        /// Builds PROJECTUSER or ProjectUserRevision; the entity super type is IElement or
        /// IElementRevision to match, and the IElement base table gets this alias plus "_IElement"
        /// and the same revision flag.
        /// </summary>
        public TreeQueryTable GetQueryTable_ProjectUser(string tableAlias, bool getRevisionTable)
        {
            var projectUserTable = new TreeQueryTable(getRevisionTable ? "ProjectUserRevision" : "PROJECTUSER", "PROJECTUSER", tableAlias, getRevisionTable);

            if (getRevisionTable)
            {
                projectUserTable.TableIdentifierField = "ProjectUserRevisionID";
                projectUserTable.EntityIdentifierField = "ProjectUserID";
                projectUserTable.RevisionPointIdentifierField = "ProjectUserRevisionPointID";
                projectUserTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectUserRevision";
                projectUserTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                projectUserTable.TableIdentifierField = "ID";
                projectUserTable.EntityIdentifierField = projectUserTable.TableIdentifierField;
                projectUserTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser";
                projectUserTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }

            projectUserTable.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
            return projectUserTable;
        }

        public TreeQueryTable GetQueryTable_User(string tableAlias, bool getRevisionTable)
        {
            // Same layout as the ProjectUser table, but for USER or UserRevision; the User join
            // builds it with the parent table's revision flag.
            var userTable = new TreeQueryTable(getRevisionTable ? "UserRevision" : "USER", "USER", tableAlias, getRevisionTable);

            if (getRevisionTable)
            {
                userTable.TableIdentifierField = "UserRevisionID";
                userTable.EntityIdentifierField = "UserID";
                userTable.RevisionPointIdentifierField = "UserRevisionPointID";
                userTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.UserRevision";
                userTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                userTable.TableIdentifierField = "ID";
                userTable.EntityIdentifierField = userTable.TableIdentifierField;
                userTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.User";
                userTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }

            userTable.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
            return userTable;
        }
    }
}
