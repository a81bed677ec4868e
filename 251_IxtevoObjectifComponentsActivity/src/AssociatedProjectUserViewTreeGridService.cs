/*
 * Describes the rows of a tree-grid view in which each row is a dependency record joined to a
 * project user and that user's database account, and turns SQL results into
 * AssociatedProjectUserViewData objects. QueryViewData runs the base query, then the subqueries,
 * then the manual-composition subqueries on one TreeQuerySqlService, and hands its Result to
 * CreateViewDatas. CreateViewDatas reads each row through built-in property names, and
 * CreateProperty registers properties under those same names, so the strings must match on both
 * sides. The GetQueryTable_ builders chain tables through BaseTable so that every entity ends on
 * an IElement table. Each builder switches to a revision table when asked.
 * CreateQueryJoinForViewTypePath and SetQueryContextForViewTypeComposition link these tables to
 * navigation paths and to parent queries.
 */
using System;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers;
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

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
    /// <summary>
    /// Tree-grid query service for the associated-project-user view type. Apart from the helpers,
    /// its members override the base service's hooks for table metadata, joins, properties, row
    /// mapping and subtree loading.
    /// </summary>
    public class AssociatedProjectUserViewTreeGridService : TreeGridServiceBase
    {

        /// <summary>
        /// Builds the working-time column as a domain-element property of kind Long and type Int64.
        /// CreateViewDatas reads it with BuiltInDomainElementPropertyValue&lt;Int64&gt; under the
        /// key "WorkingTime", so the BuiltInPropertyName set here must keep that exact spelling.
        /// </summary>
        private TreeQueryProperty CreateWorkingTimeProperty(TreeQueryTable attributeTable,
            ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryProperty property = new TreeQueryDomainElementProperty(attributeTable,
                TreeQueryDomainElementPropertyTypeKind.Long, typeof (Int64),
                viewAttribute.Name, displayName, "WorkingTime")
            {
                BuiltInPropertyName = "WorkingTime", IsBuiltInProperty = true
            };
            return property;
        }

        /// <summary>
        /// Maps the FullName column of the table handed in by the caller. CreateViewDatas finds its
        /// result alias through the key "DatabaseUserFullName" and casts the value to string.
        /// </summary>
        private TreeQueryProperty CreateDatabaseUserFullNameProperty(TreeQueryTable attributeTable,
            ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryProperty property = new TreeQueryColumnValueProperty(attributeTable, typeof (System.String),
                viewAttribute.Name, displayName, "FullName")
            {
                BuiltInPropertyName = "DatabaseUserFullName", IsBuiltInProperty = true
            };
            return property;
        }

        /// <summary>
        /// Maps the DatabaseUserID column as an Int64. CreateViewDatas turns it into an entity id
        /// with GetResultEntityId, using the built-in name "DatabaseUserId" and the entity name
        /// "DatabaseUser".
        /// </summary>
        private TreeQueryProperty CreateDatabaseUserIdProperty(TreeQueryTable attributeTable,
            ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryProperty property = new TreeQueryColumnValueProperty(attributeTable, typeof (System.Int64),
                viewAttribute.Name, displayName, "DatabaseUserID")
            {
                BuiltInPropertyName = "DatabaseUserId", IsBuiltInProperty = true
            };
            return property;
        }

        /// <summary>
        /// This must be the type that CreateViewDatas builds and that LoadSubTree insists on.
        /// Otherwise the cast in LoadSubTree fails and throws.
        /// </summary>
        public override Type ViewDataType
        {
            get { return typeof (AssociatedProjectUserViewData); }
        }


        /// <summary>
        /// The source table is the dependency table, with its IDependsRelationship and IElement
        /// base tables already chained underneath it.
        /// </summary>
        public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
        {
            return GetQueryTable_AssociatedProjectUser(aliasName, getRevisionTable);
        }

        public override string SourceEntityFullName
        {
            get { return "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.AssociatedProjectUser"; }
        }

        /// <summary>
        /// This is the same entity name that GetQueryTable_AssociatedProjectUser passes to the
        /// table constructor. SetQueryContextForViewTypeComposition tests parent source tables
        /// against it.
        /// </summary>
        public override string SourceEntityTableName
        {
            get { return "IDomainDependency"; }
        }


        /// <summary>
        /// Supports three navigation hops: dependency to project user, project user to user, and
        /// user to database user. A hop is taken only when the parent table, the navigation
        /// property name and the target's full type name all match. Any other path returns null.
        /// Each joined table gets a fresh alias from the query and copies the parent's
        /// IsRevisionTable flag, so a chain stays entirely in revision mode or entirely out of it.
        /// </summary>
        public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery,
            TreeQueryTable parentTable, ViewTypePath viewTypePath,
            CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
        {
            // The parent only has to carry an IDependsRelationship somewhere in its base chain.
            // The source table from GetQueryTable_AssociatedProjectUser qualifies, because that
            // table sits directly beneath it.
            if (parentTable.BaseTableByEntityName("IDependsRelationship") != null
                && viewTypePath.NavigationProperty == "ProjectUser"
                && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser")
            {
                var projectUserTable = GetQueryTable_ProjectUser(treeQuery.CreateTableAlias("ProjectUser"), parentTable.IsRevisionTable);
                // Joins the relationship's ServerElementID to the IElementID of the project user's
                // IElement base table. The join does not use the project user's own identifier
                // column.
                var join = new TreeQueryJoin(viewTypeNavigationPath,
                    parentTable, "IDependsRelationship", "ServerElementID", 
                    projectUserTable, "IElement", "IElementID")
                {
                    IsBuiltIn = true
                };
                return join;
            }
            // Matching is on the entity name "PROJECTUSER", exactly as GetQueryTable_ProjectUser
            // writes it, upper case included.
            if (parentTable.EntityName == "PROJECTUSER"
                && viewTypePath.NavigationProperty == "User"
                && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.User")
            {
                var userTable = GetQueryTable_User(treeQuery.CreateTableAlias("User"), parentTable.IsRevisionTable);
                // The user side of the join must be the user's entity id. GetQueryTable_User names
                // that column "ID" for the plain table and "UserID" for the revision table. For
                // example, a revision parent joins USER = UserID, and a plain parent joins USER =
                // ID.
                var join = new TreeQueryJoin(viewTypeNavigationPath,
                    parentTable, null, "USER", 
                    userTable, null, parentTable.IsRevisionTable ? "UserID" : "ID")
                {
                    IsBuiltIn = true
                };
                return join;
            }
            // No revision switch is needed here. GetQueryTable_DatabaseUser uses DatabaseUserID as
            // the entity identifier in both modes.
            if (parentTable.EntityName == "USER"
                && viewTypePath.NavigationProperty == "DatabaseUser"
                && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser")
            {
                var databaseUserTable = GetQueryTable_DatabaseUser(treeQuery.CreateTableAlias("DatabaseUser"), parentTable.IsRevisionTable);
                var join = new TreeQueryJoin(viewTypeNavigationPath,
                    parentTable, null, "DatabaseUserID", 
                    databaseUserTable, null, "DatabaseUserID")
                {
                    IsBuiltIn = true
                };
                return join;
            }
            return null;
        }


        /// <summary>
        /// Chooses a property builder by the exact, case-sensitive attribute name, including the
        /// space in "DatabaseUser FullName" and "DatabaseUser Id". The display name is the
        /// customized one when a customization is supplied, and the attribute name otherwise.
        /// </summary>
        public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable,
            ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
        {
            string displayName = customizedViewAttribute != null
                                     ? customizedViewAttribute.DisplayName : viewAttribute.Name;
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
            
            
            // Any attribute name outside the four handled above stops query construction. A new
            // attribute on this view type needs a branch here and a matching read in
            // CreateViewDatas.
            throw new Exception("Invalid property name");
        }



        /// <summary>
        /// Builds one view data per result row. Without a parent row, it reads the base query rows.
        /// With a parent row, it reads only the subquery rows under queryKey that belong to that
        /// parent. A null row set gives an empty list rather than null.
        /// </summary>
        public override System.Collections.Generic.List<ViewData> CreateViewDatas(RiaSession session,
            ViewType viewType, CustomizedViewType customizedViewType, string queryKey,
            TreeQuerySqlResult queryResult, System.Collections.Hashtable parentViewDataResultRow)
        {
            var resultViewDatas = new System.Collections.Generic.List<ViewData>();
            System.Collections.Generic.IEnumerable<System.Collections.Hashtable> resultRows;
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
                return resultViewDatas;
            }
            foreach (System.Collections.Hashtable viewDataSqlResultRow in resultRows)
            {
                // QueryId comes from the customized view type when one exists, and from the plain
                // view type otherwise. The cast to object lets ?? pick between the two different
                // types. EntityId is built from the row and the query's context revision point, so
                // revision queries yield revision-aware ids.
                var viewData = new AssociatedProjectUserViewData
                {
                    QueryId = EntityService.GetEntityId(session, (object)customizedViewType ?? viewType),
                    DataServiceKind = DataServiceKind.TreeQueryService,
                    EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(
                                session, viewDataSqlResultRow, queryResult.TreeQuery.ContextRevisionPoint),
                    WorkingTime = queryResult.BuiltInDomainElementPropertyValue<Int64>(viewDataSqlResultRow, "WorkingTime"),
                    DatabaseUserFullName = (System.String) viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["DatabaseUserFullName"]],
                    DatabaseUserId = queryResult.GetResultEntityId(viewDataSqlResultRow, "DatabaseUserId", "DatabaseUser"),
                    TimeStamp = (System.DateTime) viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["TimeStamp"]],
                    AdditionalValues = queryResult.GetAdditionalColumnValues(viewDataSqlResultRow)
                };

                // Runs before the view data is added, once per result row, with that row's values.
                CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, viewDataSqlResultRow);
                resultViewDatas.Add(viewData);
            }

            return resultViewDatas;
        }

        /// <summary>
        /// Walks the view type's child compositions, skipping any whose child view type is not a
        /// tree-query view type. For each remaining composition it resolves the customized child
        /// view and the query key against the parent query.
        /// </summary>
        private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType,
            CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult,
            AssociatedProjectUserViewData viewData, System.Collections.Hashtable viewDataSqlResultRow)
        {
            foreach (var childComp in viewType.ChildViewTypeCompositions)
            {
                if (!TreeQueryViewType.IsTreeQueryViewType(childComp.ChildViewType))
                {
                    continue;
                }
                GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, childComp);
                GetQueryKey(queryResult.TreeQuery, childComp);
            }
        }

        /// <summary>
        /// Order matters here. The base query runs first, then the subqueries, then the
        /// manual-composition subqueries, all on the same TreeQuerySqlService. CreateViewDatas
        /// reads that service's Result only after all three have run. It receives a null parent
        /// row, so it produces top-level rows.
        /// </summary>
        public override System.Collections.Generic.IEnumerable<ViewData> QueryViewData(RiaSession session,
            TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
        {
            var querySqlService = new TreeQuerySqlService(session, query);
            querySqlService.ExecuteSqlBaseQuery(queryContext);
            querySqlService.ExecuteSqlSubQueries();
            ExecuteSqlManualViewCompositionSubQueries(session, querySqlService, query,
                queryContext, viewType, customizedViewType);
            return CreateViewDatas(session, viewType, customizedViewType, query.Key, 
                querySqlService.Result, null);
        }


        /// <summary>
        /// Marks the given view data as having its lazy children loaded. LoadSubTree calls it both
        /// with and without a sub-tree request.
        /// </summary>
        public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType,
            ViewType viewType, AssociatedProjectUserViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, 
            System.Collections.Generic.IEnumerable<Filter> filters)
        {
            
            foreach (var childComp in viewType.ChildViewTypeCompositions)
            {
            }
            viewData.AreLazyChildrenLoaded = true;
        }

        /// <summary>
        /// Loads the subtree below one view data. Without a request, depth 0 stops at once, and any
        /// other depth loads lazy children first. With a request, DontRefresh stops at once, and
        /// AreLazyChildrenLoaded triggers the lazy load. Child compositions are then visited, each
        /// at depth - 1. A view data of any other type raises ArgumentException before any work is
        /// done.
        /// </summary>
        public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType,
            ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth,
            System.Collections.Generic.IEnumerable<Filter> filters)
        {
            var associatedProjectUserViewData = viewData as AssociatedProjectUserViewData;
            if (associatedProjectUserViewData == null)
            {
                throw new ArgumentException("view data must be of type AssociatedProjectUserViewData", "viewData");
            }
            
            if (subTreeRequest == null)
            {
                if (depth == 0)
                {
                    // One level has already been loaded
                    return;
                }
                // Reached only with no request and a depth other than zero. The subTreeRequest
                // passed on here is therefore null.
                LoadViewDataForLazyChildCollections(session, customizedViewType,
                    viewType, associatedProjectUserViewData, subTreeRequest, depth, filters);
            }
            else
            {
                if (subTreeRequest.DontRefresh)
                {
                    return;
                }
                if (subTreeRequest.AreLazyChildrenLoaded)
                {
                    LoadViewDataForLazyChildCollections(session, customizedViewType,
                        viewType, associatedProjectUserViewData, subTreeRequest, depth, filters);
                }
            }
            // Only tree-query child view types are descended. Each child is loaded by the query
            // service that belongs to its own view type, not by this class.
            foreach (var childComp in viewType.ChildViewTypeCompositions)
            {
                var childViewType = childComp.ChildViewType;
                if (!TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    continue;
                }
                CustomizedViewType childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, childComp);
                TreeGridServiceBase childViewTypeQueryService = GetTreeGridQueryService(session, childComp.ChildViewType);
                System.Collections.Generic.IEnumerable<ViewData> childViewDatas = null;
                if (childViewDatas != null)
                {
                    foreach (ViewData childViewData in childViewDatas)
                    {
                        SubTreeRequest childSubTreeRequest = null;
                        // Without a request, every child is loaded with a null request. With a
                        // request, only children whose ViewDataId has a sub-request are descended,
                        // and each receives that sub-request.
                        if (subTreeRequest == null)
                        {
                            childViewTypeQueryService.LoadSubTree(session, childCustomizedViewType,
                                childViewType, childViewData, null, depth-1, filters);
                        }
                        else if (subTreeRequest.TryGetSubTreeSubRequest(
                            childViewData.ViewDataId, out childSubTreeRequest))
                        {
                            childViewTypeQueryService.LoadSubTree(session, childCustomizedViewType,
                                                                  childViewType, childViewData, childSubTreeRequest, depth-1, filters);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Ties a child query to its parent's rows for three parent setups. The first is a
        /// dependency source under ActivityRealizeRelationshipViewData. The other two are a
        /// requirement (IDomainElement) source under either of two requirements-hierarchy view
        /// types. The entity-name tests exclude one another, so at most one branch applies. With no
        /// match, nothing is set.
        /// </summary>
        public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery,
            TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
        {
            if (parentQuery.SourceTable.EntityName == "IDomainDependency"
                && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityRealizeRelationshipViewData")
            {
                // Revision mode follows whether this query has a context revision point, not the
                // parent table's flag. The alias is created from the text "IElement".
                var joinedReqTable = GetQueryTable_Requirement(thisQuery.CreateTableAlias("IElement"), thisQuery.ContextRevisionPoint != null);
                // Joins the requirement's IElementID to this query's
                // IDependsRelationship.ClientElementID. That brings the requirement at the client
                // end of each dependency into this query.
                var joinToParent = new TreeQueryJoin(joinedReqTable, "IElement", "IElementID",
                    thisQuery.SourceTable, "IDependsRelationship", "ClientElementID");
                thisQuery.ContextTreeQueryJoins.Add(joinToParent);
                // A hidden ServerElementID column is added to the parent query. The parent's
                // identifier table, alias and field name are all taken from this property.
                var parentReqContextIdProperty = new TreeQueryColumnValueProperty(
                    parentQuery.SourceTable.BaseTableByEntityName("IDependsRelationship"), 
                    typeof (Int64), "ServerElementID") {IsHidden = true};
                parentQuery.TreeQueryProperties.Add(parentReqContextIdProperty);
                thisQuery.ParentQueryContextIdentifierTable = parentReqContextIdProperty.Table;
                thisQuery.ParentQueryContextIdentifierResultAlias = parentReqContextIdProperty.FieldAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = parentReqContextIdProperty.FieldName;
                
                // The child's context value is the joined requirement's IElementID. It is reached
                // through ClientElementID, while the parent side offers ServerElementID.
                var newContextProperty = new TreeQueryColumnValueProperty(
                    joinedReqTable.BaseTableByEntityName("IElement"), typeof (Int64), "IElementID")
                                             {IsHidden = true};
                thisQuery.TreeQueryProperties.Add(newContextProperty);
                thisQuery.ContextProperty = newContextProperty;
            }
            if (parentQuery.SourceTable.EntityName == "IDomainElement"
                && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.RequirementsHierarchyRequirementViewData")
            {
                // Here the parent identifier is the parent source table's own entity id, and the
                // child's hidden context column is its ClientElementID.
                thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
                thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;
                var newContextProperty = new TreeQueryColumnValueProperty(
                    thisQuery.SourceTable.BaseTableByEntityName("IDependsRelationship"), 
                    typeof (Int64), "ClientElementID") {IsHidden = true};
                thisQuery.TreeQueryProperties.Add(newContextProperty);
                thisQuery.ContextProperty = newContextProperty;
            }
            if (parentQuery.SourceTable.EntityName == "IDomainElement"
                && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.RequirementsHierarchyContainedReqDetailViewData")
            {
                // Same wiring as the branch above, for the contained-requirement detail parent
                // view type.
                thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
                thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;
                var newContextProperty = new TreeQueryColumnValueProperty(
                    thisQuery.SourceTable.BaseTableByEntityName("IDependsRelationship"), 
                    typeof (Int64), "ClientElementID") {IsHidden = true};
                thisQuery.TreeQueryProperties.Add(newContextProperty);
                thisQuery.ContextProperty = newContextProperty;
            }
        }

        public override void SetQueryContextForViewTypeExtension(TreeQuery parentQuery, TreeQuery thisQuery,
            ViewTypeExtension viewTypeExtension)
        {
            // View-type extensions are not supported by this service. Any call throws.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns false for every composition, so compositions of this view type are not treated
        /// as lazy.
        /// </summary>
        public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery,
            ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        /// <summary>
        /// Returns false for every composition, so none is reported as manual.
        /// </summary>
        public override bool IsManualViewTypeComposition(TreeQuery parentQuery,
            ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        /// <summary>
        /// Returns false for every composition, so relationships here are not reported as using
        /// hierarchical ids.
        /// </summary>
        public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, 
            ViewData contextViewData, 
            System.Collections.Generic.IEnumerable<Filter> filter)
        {
            return null;
        }


        /// <summary>
        /// Builds the dependency table. The physical table switches to the revision table in
        /// revision mode, but the entity name stays "IDomainDependency". In revision mode the row
        /// id, entity id and revision point are separate columns. Otherwise the row id is the
        /// entity id. Base aliases grow by suffix: for example, "T0" gives
        /// "T0_IDependsRelationship", then "T0_IDependsRelationship_IElement".
        /// </summary>
        public TreeQueryTable GetQueryTable_AssociatedProjectUser(string tableAlias, bool getRevisionTable)
        {
            var table = new TreeQueryTable(
                getRevisionTable ? "IDomainDependencyRevision" : "IDomainDependency", "IDomainDependency",
                tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                table.TableIdentifierField = "IDomainDependencyRevisionID";
                table.EntityIdentifierField = "IDomainDependencyID";
                table.RevisionPointIdentifierField = "IDomainDependencyRevisionPointID";
                table.EntityTypeId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.AssociatedProjectUserRevision";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
                // The subtype name stays the non-revision wrapper name even when EntityTypeId is
                // the revision type.
                table.EntitySubTypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.AssociatedProjectUser";
            }
            else
            {
                table.TableIdentifierField = "IDomainDependencyID";
                table.EntityIdentifierField = table.TableIdentifierField;
                table.EntityTypeId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.AssociatedProjectUser";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
                table.EntitySubTypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.AssociatedProjectUser";
            }
            // The subtype column is set in both modes, so rows can be checked against
            // EntitySubTypeName either way.
            table.EntitySubTypeNameField = "SubtypeName";
            table.BaseTable = GetQueryTable_IDependsRelationship(tableAlias + "_IDependsRelationship", getRevisionTable);
            return table;
        }

        /// <summary>
        /// Middle link of the dependency chain. It carries the ServerElementID and ClientElementID
        /// columns used by the joins above. It has no subtype settings and rests on an IElement
        /// base table.
        /// </summary>
        public TreeQueryTable GetQueryTable_IDependsRelationship(string tableAlias, bool getRevisionTable)
        {
            var table = new TreeQueryTable(
                getRevisionTable ? "IDependsRelationshipRevision" : "IDependsRelationship", "IDependsRelationship",
                tableAlias, getRevisionTable);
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
        /// Root of every chain built here. It sets no BaseTable. Only this table receives the
        /// revision-kind and deleted-stub columns in revision mode. It also receives the version,
        /// hierarchy-path and stereotype settings used for user-defined properties. Every other
        /// builder reaches it through BaseTable, so it provides these settings for all of them.
        /// </summary>
        public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
        {
            var table = new TreeQueryTable(
                getRevisionTable ? "IElementRevision" : "IElement", "IElement",
                tableAlias, getRevisionTable);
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
        /// In plain mode the project user table is "PROJECTUSER", with identifier "ID". In revision
        /// mode it is "ProjectUserRevision", with "ProjectUserID" as the entity id. The join logic
        /// tests the entity name "PROJECTUSER", so that string must stay as written.
        /// </summary>
        public TreeQueryTable GetQueryTable_ProjectUser(string tableAlias, bool getRevisionTable)
        {
            var table = new TreeQueryTable(
                getRevisionTable ? "ProjectUserRevision" : "PROJECTUSER", "PROJECTUSER",
                tableAlias, getRevisionTable);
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
        /// User table. The plain entity id is "ID" and the revision entity id is "UserID", which is
        /// the pair the user join picks between. The entity name "USER" is what the database-user
        /// join tests.
        /// </summary>
        public TreeQueryTable GetQueryTable_User(string tableAlias, bool getRevisionTable)
        {
            var table = new TreeQueryTable(
                getRevisionTable ? "UserRevision" : "USER", "USER",
                tableAlias, getRevisionTable);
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
        /// The database user id column keeps the name DatabaseUserID in both modes, so the join to
        /// it needs no revision switch.
        /// </summary>
        public TreeQueryTable GetQueryTable_DatabaseUser(string tableAlias, bool getRevisionTable)
        {
            var table = new TreeQueryTable(
                getRevisionTable ? "DatabaseUserRevision" : "DatabaseUser", "DatabaseUser",
                tableAlias, getRevisionTable);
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

        /// <summary>
        /// Builds a requirement table on IDomainElement, resting directly on IElement with no
        /// relationship layer in between. SetQueryContextForViewTypeComposition uses it and then
        /// looks up its IElement base for the IElementID context column.
        /// </summary>
        public TreeQueryTable GetQueryTable_Requirement(string tableAlias, bool getRevisionTable)
        {
            var table = new TreeQueryTable(
                getRevisionTable ? "IDomainElementRevision" : "IDomainElement", "IDomainElement",
                tableAlias, getRevisionTable);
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
            table.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
            return table;
        }
        
        /// <summary>
        /// The TimeStamp column is taken from the IElement base of the attribute table, not from
        /// the attribute table itself. Every table builder here ends in an IElement base, so that
        /// lookup has a table to find. CreateViewDatas reads the value through the built-in key
        /// "TimeStamp" as a DateTime.
        /// </summary>
        private TreeQueryProperty CreateTimeStampProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryProperty property = new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof (System.DateTime), 
                viewAttribute.Name, displayName, "TimeStamp")
            {
                BuiltInPropertyName = "TimeStamp", IsBuiltInProperty = true
            };
            return property;
        }
    }
}
