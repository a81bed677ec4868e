/*
 * Maps the AssociatedProjectUserDetailViewData view onto tree queries and turns their SQL results
 * into view data objects. The GetQueryTable_ methods describe each table in live or revision form
 * and chain it to its base tables, so an associated project user reads through IDomainDependency,
 * IDependsRelationship and IElement. CreateQueryJoinForViewTypePath adds the navigation steps
 * ProjectUser, User and DatabaseUser, and CreateProperty adds the four built-in columns under
 * fixed names. QueryViewData runs the base query, its sub queries and the manual composition sub
 * queries, then hands the combined result to CreateViewDatas, which reads those same built-in
 * names back out of each row. LoadSubTree and SetQueryContextForViewTypeComposition handle child
 * view types attached through view type compositions.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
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
using System;
using System.Collections;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementQueryServices
{
    /// <summary>
    /// Auto generated view data service class for AssociatedProjectUserDetailViewData
    /// </summary>
    public class AssociatedProjectUserDetailViewTreeGridService : TreeGridServiceBase
    {

        /// <summary>
        /// Builds a Long domain element property on attributeTable. The built-in name "WorkingTime"
        /// is the key that CreateViewDatas passes to BuiltInDomainElementPropertyValue&lt;long&gt;,
        /// so the two strings must change together.
        /// </summary>
        private TreeQueryProperty CreateWorkingTimeProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var queryProperty = new TreeQueryDomainElementProperty(attributeTable, TreeQueryDomainElementPropertyTypeKind.Long, typeof(long), viewAttribute.Name, displayName, "WorkingTime");
            queryProperty.BuiltInPropertyName = "WorkingTime";
            queryProperty.IsBuiltInProperty = true;
            return queryProperty;
        }


        /// <summary>
        /// Reads the FullName column of attributeTable as a string. The built-in name
        /// "DatabaseUserFullName" is the key CreateViewDatas looks up in
        /// BuiltInPropertyQueryResultAliases to find this column's alias in each row.
        /// </summary>
        private TreeQueryProperty CreateDatabaseUserFullNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var queryProperty = new TreeQueryColumnValueProperty(attributeTable, typeof(string), viewAttribute.Name, displayName, "FullName");
            queryProperty.BuiltInPropertyName = "DatabaseUserFullName";
            queryProperty.IsBuiltInProperty = true;
            return queryProperty;
        }


        /// <summary>
        /// Reads the DatabaseUserID column as a long. The built-in name "DatabaseUserId" is passed
        /// to GetResultEntityId in CreateViewDatas together with the entity name "DatabaseUser".
        /// </summary>
        private TreeQueryProperty CreateDatabaseUserIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var queryProperty = new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "DatabaseUserID");
            queryProperty.BuiltInPropertyName = "DatabaseUserId";
            queryProperty.IsBuiltInProperty = true;
            return queryProperty;
        }



        public override System.Type ViewDataType { get { return typeof(AssociatedProjectUserDetailViewData); } }

        /// <summary>
        /// The root of every query for this view is the table chain built by
        /// GetQueryTable_AssociatedProjectUser: IDomainDependency (or its revision table) over
        /// IDependsRelationship over IElement.
        /// </summary>
        public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
        {
            return this.GetQueryTable_AssociatedProjectUser(aliasName, getRevisionTable);
        }

        public override string SourceEntityFullName { get { return "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.AssociatedProjectUser"; } }

        /// <summary>
        /// Matches the entity name that GetQueryTable_AssociatedProjectUser gives the root table in
        /// both live and revision mode.
        /// </summary>
        public override string SourceEntityTableName { get { return "IDomainDependency"; } }

        /// <summary>
        /// Recognises three navigation steps. Each is chosen by the parent table's entity, the
        /// navigation property name and the target's full type name, and together they form the
        /// chain AssociatedProjectUser to ProjectUser to User to DatabaseUser. Each new table takes
        /// the parent's IsRevisionTable flag, so a revision query stays on revision tables all the
        /// way down. Any other path returns null.
        /// </summary>
        public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
        {
            // The test looks for an IDependsRelationship base table rather than the parent's own
            // entity name, because the root table is IDomainDependency and reaches
            // IDependsRelationship only through its BaseTable chain.
            if (parentTable.BaseTableByEntityName("IDependsRelationship") != null && viewTypePath.NavigationProperty == "ProjectUser" && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser")
            {
                // Joins ServerElementID on the parent's IDependsRelationship layer to IElementID
                // on the IElement layer of a new ProjectUser table, using an alias made unique by
                // the query.
                var join = new TreeQueryJoin(viewTypeNavigationPath, parentTable, "IDependsRelationship", "ServerElementID", GetQueryTable_ProjectUser(treeQuery.CreateTableAlias("ProjectUser"), parentTable.IsRevisionTable), "IElement", "IElementID");

                // Marks the join as built in, as all three joins here are.
                join.IsBuiltIn = true;

                return join;
            }

            // The ProjectUser table's entity name is "PROJECTUSER" in both modes, so this matches
            // tables built by GetQueryTable_ProjectUser. The child column follows the User table's
            // entity identifier: "ID" for the live table and "UserID" for the revision table. For
            // example, a revision parent joins its USER column to UserRevision.UserID.
            if (parentTable.EntityName == "PROJECTUSER" && viewTypePath.NavigationProperty == "User" && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.User")
            {
                // A null base entity name on either side puts the column on the table itself
                // rather than on one of its base tables.
                var join = new TreeQueryJoin(viewTypeNavigationPath, parentTable, null, "USER", GetQueryTable_User(treeQuery.CreateTableAlias("User"), parentTable.IsRevisionTable), null, parentTable.IsRevisionTable ? "UserID" : "ID");

                join.IsBuiltIn = true;

                return join;
            }

            // Joins the User table's DatabaseUserID column to the DatabaseUser table's
            // DatabaseUserID. That column is the entity identifier of the DatabaseUser table in
            // both live and revision mode.
            if (parentTable.EntityName == "USER" && viewTypePath.NavigationProperty == "DatabaseUser" && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser")
            {
                var join = new TreeQueryJoin(viewTypeNavigationPath, parentTable, null, "DatabaseUserID", GetQueryTable_DatabaseUser(treeQuery.CreateTableAlias("DatabaseUser"), parentTable.IsRevisionTable), null, "DatabaseUserID");

                join.IsBuiltIn = true;

                return join;
            }

            return null;
        }

        /// <summary>
        /// The display name comes from the customized attribute when one is given, otherwise from
        /// the attribute name. The names are matched by exact, case-sensitive comparison, including
        /// the embedded space. For example, "DatabaseUser FullName" selects the FullName column,
        /// but "DatabaseUser Fullname" does not.
        /// </summary>
        public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
        {
            var propertyDisplayName = customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;

            if (viewAttribute.Name == "WorkingTime")
            {
                return CreateWorkingTimeProperty(attributeTable, viewAttribute, propertyDisplayName);
            }

            if (viewAttribute.Name == "DatabaseUser FullName")
            {
                return CreateDatabaseUserFullNameProperty(attributeTable, viewAttribute, propertyDisplayName);
            }

            if (viewAttribute.Name == "DatabaseUser Id")
            {
                return CreateDatabaseUserIdProperty(attributeTable, viewAttribute, propertyDisplayName);
            }

            if (viewAttribute.Name == "TimeStamp")
            {
                return CreateTimeStampProperty(attributeTable, viewAttribute, propertyDisplayName);
            }

            // Any attribute name other than the four above is rejected with a general Exception.
            throw new Exception("Invalid property name");
        }

      
        /// <summary>
        /// Builds one AssociatedProjectUserDetailViewData per result row. With no parent row, the
        /// rows come from the base query. With a parent row, they come from the sub query
        /// identified by queryKey and are limited to that parent. A null row set gives an empty
        /// list.
        /// </summary>
        public override List<ViewData> CreateViewDatas(
            RiaSession session,
            ViewType viewType,
            CustomizedViewType customizedViewType,
            string queryKey,
            TreeQuerySqlResult queryResult,
            Hashtable parentViewDataResultRow)
        {
            List<ViewData> viewDatas = new List<ViewData>();

            IEnumerable<Hashtable> enumerable;
            if (parentViewDataResultRow == null)
            {
                enumerable = GetBaseQueryResultRows(queryResult);
            }
            else
            {
                enumerable = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
            }

            if (enumerable == null)
            {
                return viewDatas;
            }

            foreach (Hashtable viewDataSqlResultRow in enumerable)
            {

                // QueryId is the entity id of the customized view type when one exists, otherwise
                // of the view type. Each built-in value is read under the BuiltInPropertyName set
                // by the matching Create*Property method. DatabaseUserId is resolved through
                // GetResultEntityId, and any columns beyond the built-in ones go into
                // AdditionalValues.
                var viewData = new AssociatedProjectUserDetailViewData
                {
                    QueryId = EntityService.GetEntityId(session, (object)customizedViewType ?? viewType),
                    DataServiceKind = DataServiceKind.QueryDataService,
                    
                    EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, viewDataSqlResultRow, queryResult.TreeQuery.ContextRevisionPoint),
                    WorkingTime = queryResult.BuiltInDomainElementPropertyValue<long>(viewDataSqlResultRow, "WorkingTime"),
                    DatabaseUserFullName = (string)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["DatabaseUserFullName"]],
                    DatabaseUserId = queryResult.GetResultEntityId(viewDataSqlResultRow, "DatabaseUserId", "DatabaseUser"),
                    TimeStamp = (DateTime)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["TimeStamp"]],
                    AdditionalValues = queryResult.GetAdditionalColumnValues(viewDataSqlResultRow)

                };


                // child view datas connected via view type compositions
                this.CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, viewDataSqlResultRow);

                // The view data is added only after its composition children have been processed,
                // so every entry in the list already has its children attached.
                viewDatas.Add(viewData);
            }

            return viewDatas;
        }
        /// <summary>
        /// Visits the parent view type's child compositions and considers only child types that are
        /// tree query view types. For each of those, it resolves the customized child view and the
        /// query key that identifies the composition's sub query in queryResult.
        /// </summary>
        private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, AssociatedProjectUserDetailViewData viewData, Hashtable viewDataSqlResultRow)
        {
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                ViewType childViewType = viewTypeComposition.ChildViewType;
                if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    CustomizedViewType customizedChildViewFromViewComposition = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                    string queryKey = GetQueryKey(queryResult.TreeQuery, viewTypeComposition);
                }
            }
        }

        /// <summary>
        /// Runs the base query, then its sub queries, then the manual composition sub queries, all
        /// on one TreeQuerySqlService. It then builds view data from the combined result with a
        /// null parent row, so the top-level rows come from the base query.
        /// </summary>
        public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
        {
            TreeQuerySqlService treeQuerySqlService = new TreeQuerySqlService(session, query);
            treeQuerySqlService.ExecuteSqlBaseQuery(queryContext);
            treeQuerySqlService.ExecuteSqlSubQueries();
            ExecuteSqlManualViewCompositionSubQueries(session, treeQuerySqlService, query, queryContext, viewType, customizedViewType);
            return CreateViewDatas(session, viewType, customizedViewType, query.Key, treeQuerySqlService.Result, null);
        }

        /// <summary>
        /// Visits the child compositions and then sets AreLazyChildrenLoaded on the view data,
        /// whatever the request, depth or filters.
        /// </summary>
        public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, AssociatedProjectUserDetailViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters)
        {
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
            }
            viewData.AreLazyChildrenLoaded = true;
        }

        /// <summary>
        /// Accepts only AssociatedProjectUserDetailViewData and throws ArgumentException for any
        /// other view data type. Without a sub tree request, depth decides whether to continue.
        /// With a request, its DontRefresh and AreLazyChildrenLoaded flags decide. After that,
        /// every tree query child composition is walked with depth reduced by one.
        /// </summary>
        public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
        {
            if (!(viewData is AssociatedProjectUserDetailViewData associatedProjectUserDetailViewData))
            {
                throw new ArgumentException("view data must be of type AssociatedProjectUserDetailViewData", "viewData");
            }

            if (subTreeRequest == null)
            {
                if (depth == 0)
                {
                    // A depth of zero means no further levels are wanted, so neither the lazy
                    // children nor the composition children are visited.
                    return;
                }

                // Load view data for lazy loaded child collections
                this.LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, associatedProjectUserDetailViewData, subTreeRequest, depth, filters);
            }
            else
            {
                if (subTreeRequest.DontRefresh)
                {
                    // The request asks to leave this subtree as it is, so nothing below it is
                    // touched.
                    return;
                }

                // Load view data for lazy loaded child collections
                if (subTreeRequest.AreLazyChildrenLoaded)
                {
                    this.LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, associatedProjectUserDetailViewData, subTreeRequest, depth, filters);
                }
            }

            // Process all relations defined by view type compositions
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                ViewType childViewType = viewTypeComposition.ChildViewType;

                // Child view types that are not tree query view types are skipped.
                if (!TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    continue;
                }

                CustomizedViewType customizedChildViewFromViewComposition = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                // The child view type's own service loads the child's subtree, so the recursion
                // moves from service to service, one level deeper per call.
                TreeGridServiceBase treeGridQueryService = GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);
                IEnumerable<ViewData> childViewDatas = null;

                // the user wants to update the tree displayed in GUI
                if (childViewDatas != null)
                {
                    foreach (ViewData childViewData in childViewDatas)
                    {
                        if (subTreeRequest == null)
                        {
                            // Tree is refreshed, so no sub tree request data is available
                            treeGridQueryService.LoadSubTree(session, customizedChildViewFromViewComposition, childViewType, childViewData, null, depth - 1, filters);
                        }
                        else
                        {
                            // Otherwise, we're processing an existing sub tree request:
                            SubTreeRequest childSubTreeRequest;
                            // Only children that the request lists under their ViewDataId are
                            // descended into. Children without a sub request are left as they are.
                            if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out childSubTreeRequest))
                            {
                                treeGridQueryService.LoadSubTree(session, customizedChildViewFromViewComposition, childViewType, childViewData, childSubTreeRequest, depth - 1, filters);
                            }
                        }
                    }
                }
            }

        }
        /// <summary>
        /// For two parent view types whose query source is IDomainElement, ties the child query to
        /// the parent. The parent's entity identifier table, alias and field become the child's
        /// parent context identifier. A hidden OwnerID column from the child's IElement layer is
        /// added and set as the child's ContextProperty. Any other parent leaves thisQuery
        /// unchanged.
        /// </summary>
        public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
        {

            // Element Properties
            if (parentQuery.SourceTable.EntityName == "IDomainElement" && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.AssociatedProjectUserRequirementViewData")
            {
                thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
                thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;

                // OwnerID is read from the IElement base table because the child source table
                // reaches IElement only through its BaseTable chain.
                var contextOwnerProperty = new TreeQueryColumnValueProperty(thisQuery.SourceTable.BaseTableByEntityName("IElement"), typeof(long), "OwnerID");
                contextOwnerProperty.IsHidden = true;
                thisQuery.TreeQueryProperties.Add(contextOwnerProperty);
                thisQuery.ContextProperty = contextOwnerProperty;
            }


            // Same linking as the block above, applied when the parent view type is the
            // requirements backlog view data instead.
            if (parentQuery.SourceTable.EntityName == "IDomainElement" && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsBacklogRequirementViewData")
            {
                thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
                thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;

                var contextOwnerProperty = new TreeQueryColumnValueProperty(thisQuery.SourceTable.BaseTableByEntityName("IElement"), typeof(long), "OwnerID");
                contextOwnerProperty.IsHidden = true;
                thisQuery.TreeQueryProperties.Add(contextOwnerProperty);
                thisQuery.ContextProperty = contextOwnerProperty;
            }


        }

        /// <summary>
        /// No composition is loaded lazily by this service, whatever its parent query or view type.
        /// </summary>
        public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
          
            return false;
        }

        /// <summary>
        /// No composition is treated as manual by this service.
        /// </summary>
        public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
           
            return false;
        }

        /// <summary>
        /// No composition relation uses the hierarchical id by this service.
        /// </summary>
        public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }


        /// <summary>
        /// Returns null whatever the arguments.
        /// </summary>
        public override ViewData QueryTreeGrid(RiaSession session
                                                    , object contextEntity
                                                    , Int64 revisionPointId
                                                    , ViewData contextViewData
                                                    , IEnumerable<Filter> filter
                                                    )
        {
            return null;
        }



        /// <summary>
        /// Chooses the revision table or the live table by getRevisionTable. In revision mode, the
        /// table's own key, the entity key and the revision point key are separate columns. In live
        /// mode, the entity key is the table key. The base chain gets aliases by appending "_" plus
        /// the entity name: alias "a" gives "a_IDependsRelationship" and then
        /// "a_IDependsRelationship_IElement".
        /// </summary>
        public TreeQueryTable GetQueryTable_AssociatedProjectUser(string tableAlias, bool getRevisionTable)
        {
            TreeQueryTable result = new TreeQueryTable(getRevisionTable ? "IDomainDependencyRevision" : "IDomainDependency", "IDomainDependency", tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                result.TableIdentifierField = "IDomainDependencyRevisionID";
                result.EntityIdentifierField = "IDomainDependencyID";
                result.RevisionPointIdentifierField = "IDomainDependencyRevisionPointID";
                result.EntityTypeId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.AssociatedProjectUserRevision";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
                result.EntitySubTypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.AssociatedProjectUser";
            }
            else
            {
                result.TableIdentifierField = "IDomainDependencyID";
                result.EntityIdentifierField = result.TableIdentifierField;
                result.EntityTypeId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.AssociatedProjectUser";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
                result.EntitySubTypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.AssociatedProjectUser";
            }
            // SubtypeName is set in both modes, so rows can be told apart by subtype whether live
            // or revision.
            result.EntitySubTypeNameField = "SubtypeName";

            // The base table is built with the same revision flag, so all layers of one chain are
            // either live tables or revision tables.
            result.BaseTable = this.GetQueryTable_IDependsRelationship(tableAlias + "_" + "IDependsRelationship", getRevisionTable);
            return result;
        }

        /// <summary>
        /// Middle layer of the associated project user chain. It supplies the ServerElementID
        /// column that the ProjectUser join starts from, and it sits on an IElement base table.
        /// </summary>
        public TreeQueryTable GetQueryTable_IDependsRelationship(string tableAlias, bool getRevisionTable)
        {
            TreeQueryTable result = new TreeQueryTable(getRevisionTable ? "IDependsRelationshipRevision" : "IDependsRelationship", "IDependsRelationship", tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                result.TableIdentifierField = "IDependsRelationshipRevisionID";
                result.EntityIdentifierField = "IDependsRelationshipID";
                result.RevisionPointIdentifierField = "IDependsRelationshipRevisionPointID";
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDependsRelationshipRevision";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                result.TableIdentifierField = "IDependsRelationshipID";
                result.EntityIdentifierField = result.TableIdentifierField;
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IDependsRelationship";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }

            result.BaseTable = this.GetQueryTable_IElement(tableAlias + "_" + "IElement", getRevisionTable);
            return result;
        }

        /// <summary>
        /// Bottom of every chain here: it sets no BaseTable. The revision form adds the revision
        /// kind, the deleted stub and the revision point columns, and both forms carry Version.
        /// Both forms also expose HierarchicalOwnerId as the hierarchy path and make IElement the
        /// owner of user-defined properties, keyed by StereoTypeID.
        /// </summary>
        public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
        {
            TreeQueryTable result = new TreeQueryTable(getRevisionTable ? "IElementRevision" : "IElement", "IElement", tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                result.TableIdentifierField = "IElementRevisionID";
                result.EntityIdentifierField = "IElementID";
                result.RevisionPointIdentifierField = "IElementRevisionPointID";
                result.RevisionKindField = "RevisionKind";
                result.DeletedRevisionStubField = "DeletedRevisionStub";
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
                result.VersionField = "Version";
            }
            else
            {
                result.TableIdentifierField = "IElementID";
                result.EntityIdentifierField = result.TableIdentifierField;
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
                result.VersionField = "Version";
            }
            result.HierarchyIdPathField = "HierarchicalOwnerId";
            result.IsElementUserdefinedPropertiesOwner = true;
            result.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";

            return result;
        }

        /// <summary>
        /// The live table is "PROJECTUSER" with key column "ID". The entity name "PROJECTUSER" is
        /// what the ProjectUser-to-User join tests for, so renaming it here would stop that join
        /// from matching.
        /// </summary>
        public TreeQueryTable GetQueryTable_ProjectUser(string tableAlias, bool getRevisionTable)
        {
            TreeQueryTable result = new TreeQueryTable(getRevisionTable ? "ProjectUserRevision" : "PROJECTUSER", "PROJECTUSER", tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                result.TableIdentifierField = "ProjectUserRevisionID";
                result.EntityIdentifierField = "ProjectUserID";
                result.RevisionPointIdentifierField = "ProjectUserRevisionPointID";
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectUserRevision";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                result.TableIdentifierField = "ID";
                result.EntityIdentifierField = result.TableIdentifierField;
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }

            result.BaseTable = this.GetQueryTable_IElement(tableAlias + "_" + "IElement", getRevisionTable);
            return result;
        }

        /// <summary>
        /// The entity name "USER" is what the User-to-DatabaseUser join tests for. The entity
        /// identifier, "ID" live and "UserID" in revision mode, is the column the ProjectUser join
        /// targets.
        /// </summary>
        public TreeQueryTable GetQueryTable_User(string tableAlias, bool getRevisionTable)
        {
            TreeQueryTable result = new TreeQueryTable(getRevisionTable ? "UserRevision" : "USER", "USER", tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                result.TableIdentifierField = "UserRevisionID";
                result.EntityIdentifierField = "UserID";
                result.RevisionPointIdentifierField = "UserRevisionPointID";
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.UserRevision";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                result.TableIdentifierField = "ID";
                result.EntityIdentifierField = result.TableIdentifierField;
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.User";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }

            result.BaseTable = this.GetQueryTable_IElement(tableAlias + "_" + "IElement", getRevisionTable);
            return result;
        }

        /// <summary>
        /// DatabaseUserID serves as the entity identifier in both modes, which lets the User join
        /// use the same target column either way.
        /// </summary>
        public TreeQueryTable GetQueryTable_DatabaseUser(string tableAlias, bool getRevisionTable)
        {
            TreeQueryTable result = new TreeQueryTable(getRevisionTable ? "DatabaseUserRevision" : "DatabaseUser", "DatabaseUser", tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                result.TableIdentifierField = "DatabaseUserRevisionID";
                result.EntityIdentifierField = "DatabaseUserID";
                result.RevisionPointIdentifierField = "DatabaseUserRevisionPointID";
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.DatabaseUserRevision";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                result.TableIdentifierField = "DatabaseUserID";
                result.EntityIdentifierField = result.TableIdentifierField;
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }

            result.BaseTable = this.GetQueryTable_IElement(tableAlias + "_" + "IElement", getRevisionTable);
            return result;
        }
        /// <summary>
        /// Unlike the other built-in properties, the TimeStamp column is read from the IElement
        /// layer of attributeTable rather than from attributeTable itself. Its built-in name
        /// "TimeStamp" is the alias key that CreateViewDatas reads and casts to DateTime.
        /// </summary>
        private TreeQueryProperty CreateTimeStampProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var queryProperty = new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(DateTime), viewAttribute.Name, displayName, "TimeStamp");
            queryProperty.BuiltInPropertyName = "TimeStamp";
            queryProperty.IsBuiltInProperty = true;
            return queryProperty;
        }

    }
}
