/*
 * Builds and runs a tree query whose source rows are project users, and turns each result row into
 * an ActivityResourceProjectUserDetailViewData. The project user, user and database user tables
 * come from TreeQueryTable factories, each chaining an IElement base table in either versioned or
 * revision form. CreateQueryJoinForViewTypePath joins project user to user and user to database
 * user, and CreateProperty maps five named view attributes onto built-in column properties.
 * QueryViewData runs the base query, then the sub queries, then the manual composition sub
 * queries, after which CreateViewDatas reads rows back through the built-in property names those
 * factories set.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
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

    /// <summary>
    /// Tree grid query service whose source entity is ProjectUser; joins, properties and row
    /// mapping are all keyed by the literal entity, table and attribute names below, so a rename in
    /// the model must be matched here.
    /// </summary>
    public class ActivityResourceProjectUserDetailViewTreeGridService :
        TreeGridServiceBase
    {
        /// <summary>
        /// CreateViewDatas builds instances of exactly this type, and LoadSubTree rejects any other
        /// view data type.
        /// </summary>
        public override Type ViewDataType
        {
            get { return typeof (ActivityResourceProjectUserDetailViewData); }
        }

        /// <summary>
        /// Delegates to GetQueryTable_ProjectUser, so the flag picks between the
        /// ProjectUserRevision table and the PROJECTUSER table, each with its IElement base table
        /// attached.
        /// </summary>
        public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
        {
            return GetQueryTable_ProjectUser(aliasName, getRevisionTable);
        }

        /// <summary>
        /// Full type name of the source entity; it matches the EntityTypeId set on the versioned
        /// table in GetQueryTable_ProjectUser.
        /// </summary>
        public override string SourceEntityFullName
        {
            get { return "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser"; }
        }

        /// <summary>
        /// Same name that GetQueryTable_ProjectUser gives as the entity name, which is what the
        /// first join test checks on the parent table.
        /// </summary>
        public override string SourceEntityTableName
        {
            get { return "PROJECTUSER"; }
        }

        /// <summary>
        /// Returns a built-in join for the two navigation paths this view knows, and null for any
        /// other path so the caller can fall back to its own handling.
        /// </summary>
        public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable,
                                                                     ViewTypePath viewTypePath,
                                                                     CustomizedViewTypePath customizedViewTypePath,
                                                                     string viewTypeNavigationPath)
        {
            // Project user to user: all three tests must hold, matching the parent entity name,
            // the navigation property and the target type's full name.
            if (parentTable.EntityName == "PROJECTUSER"
                && viewTypePath.NavigationProperty == "User"
                && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.User")
            {
                // The joined table inherits the parent's revision mode, so a revision query joins
                // revision tables throughout and a versioned query joins versioned tables.
                var joinTable = GetQueryTable_User(treeQuery.CreateTableAlias("User"), parentTable.IsRevisionTable);

                // Joins the parent's USER column to the user table's entity identifier: UserID in
                // the revision table and ID in the versioned one, the same fields
                // GetQueryTable_User sets as EntityIdentifierField.
                return new TreeQueryJoin(viewTypeNavigationPath, parentTable, null, "USER", joinTable, null,
                                         parentTable.IsRevisionTable ? "UserID" : "ID")
                           {
                               IsBuiltIn = true,
                           };
            }

            // User to database user; this only matches when the parent is a USER table, such as
            // the one produced by the join above, so the two joins chain.
            if (parentTable.EntityName == "USER"
                && viewTypePath.NavigationProperty == "DatabaseUser"
                &&
                viewTypePath.TargetElementFullName ==
                "Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser")
            {
                // Again uses a fresh alias from the query and the parent's revision mode, so each
                // join gets its own table alias within the query.
                var joinTable = GetQueryTable_DatabaseUser(treeQuery.CreateTableAlias("DatabaseUser"),
                                                           parentTable.IsRevisionTable);

                // DatabaseUserID is used on both sides; GetQueryTable_DatabaseUser makes that the
                // entity identifier in both revision and versioned modes.
                return new TreeQueryJoin(viewTypeNavigationPath, parentTable, null, "DatabaseUserID", joinTable, null,
                                         "DatabaseUserID")
                           {
                               IsBuiltIn = true,
                           };
            }


            // Any other navigation path, or a matching path from another parent table, yields no
            // join here.
            return null;
        }

        /// <summary>
        /// Maps a view attribute to a query property by its exact, case-sensitive name; the five
        /// names handled are the only attributes this view accepts.
        /// </summary>
        public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable,
                                                         ViewAttribute viewAttribute,
                                                         CustomizedViewAttribute customizedViewAttribute)
        {
            // A customized attribute's display name wins whenever the customized attribute exists,
            // even if that display name is null; otherwise the plain attribute name is shown.
            var displayName = (customizedViewAttribute != null)
                                  ? customizedViewAttribute.DisplayName
                                  : viewAttribute.Name;


            // Each branch hands the same attribute table to a factory that sets a
            // BuiltInPropertyName, which CreateViewDatas later uses to find the column alias in
            // the result.
            if (viewAttribute.Name == "User IsDisabled")
            {
                return CreateUserIsDisabledProperty(attributeTable, viewAttribute, displayName);
            }


            if (viewAttribute.Name == "DatabaseUser FullName")
            {
                return CreateDatabaseUserFullNameProperty(attributeTable, viewAttribute, displayName);
            }


            if (viewAttribute.Name == "DatabaseUser Id")
            {
                return CreateDatabaseUserIdProperty(attributeTable, viewAttribute, displayName);
            }


            if (viewAttribute.Name == "User Id")
            {
                // The user id factory picks UserID or ID depending on whether the attribute table
                // is a revision table.
                return CreateUserIdProperty(attributeTable, viewAttribute, displayName);
            }


            // TimeStamp is read from the IElement base table rather than the attribute table
            // itself; see CreateTimeStampProperty.
            if (viewAttribute.Name == "TimeStamp")
            {
                return CreateTimeStampProperty(attributeTable, viewAttribute, displayName);
            }

            // Any attribute name other than the five above is rejected with an exception instead
            // of producing a property.
            throw new Exception("Invalid property name");
        }

        /// <summary>
        /// Turns SQL result rows into view data: top-level rows when no parent row is given, or the
        /// sub query rows belonging to one parent row otherwise.
        /// </summary>
        public override List<ViewData> CreateViewDatas(RiaSession session,
                                                       ViewType viewType,
                                                       CustomizedViewType customizedViewType,
                                                       string queryKey,
                                                       TreeQuerySqlResult queryResult,
                                                       Hashtable parentViewDataResultRow)
        {
            var viewDatas = new List<ViewData>();

            IEnumerable<Hashtable> resultRows;
            // A null parent row marks a top-level call, such as the one from QueryViewData, so the
            // base query rows are read.
            if (parentViewDataResultRow == null)
            {
                resultRows = GetBaseQueryResultRows(queryResult);
            }
            else
            {
                // With a parent row, only the sub query rows for this query key that belong to
                // that parent are taken.
                resultRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
            }

            // No rows for the query or parent gives an empty list rather than null.
            if (resultRows == null)
            {
                return viewDatas;
            }

            foreach (Hashtable resultRow in resultRows)
            {
                // QueryId comes from the customized view type when present, else from the view
                // type. UserIsDisabled uses an as-cast, so null or a non-bool becomes false;
                // DatabaseUserFullName keeps null as null; TimeStamp is unboxed directly and needs
                // a DateTime value in that column. Each alias is looked up by the built-in name
                // set in the matching property factory, so those names must stay in step.
                var viewData = new ActivityResourceProjectUserDetailViewData
                                   {
                                       QueryId = EntityService.GetEntityId(session, customizedViewType ?? (object) viewType),
                                       DataServiceKind = DataServiceKind.TreeQueryService,
                                       EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, resultRow,
                                                                                                   queryResult.
                                                                                                       TreeQuery.
                                                                                                       ContextRevisionPoint),
                                       UserIsDisabled =
                                           (resultRow[queryResult.BuiltInPropertyQueryResultAliases["UserIsDisabled"]]
                                            as bool?).GetValueOrDefault(),
                                       DatabaseUserFullName =
                                           (string)
                                           resultRow[queryResult.BuiltInPropertyQueryResultAliases["DatabaseUserFullName"]],
                                       DatabaseUserId =
                                           queryResult.GetResultEntityId(resultRow, "DatabaseUserId", "DatabaseUser"),
                                       UserId = queryResult.GetResultEntityId(resultRow, "UserId", "USER"),
                                       TimeStamp =
                                           (DateTime)resultRow[queryResult.BuiltInPropertyQueryResultAliases["TimeStamp"]],
                                       AdditionalValues = queryResult.GetAdditionalColumnValues(resultRow),
                                   };


                // Checking view type compositions for child view datas queried explicitly.
                CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData,
                                                        resultRow);

                // Each row is added only after its child compositions have been processed, so the
                // list keeps the result row order.
                viewDatas.Add(viewData);
            }


            return viewDatas;
        }


        /// <summary>
        /// Visits the view type's child compositions for one parent row; compositions whose child
        /// view type is not a tree query view type are passed over.
        /// </summary>
        private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType,
                                                             CustomizedViewType customizedViewType,
                                                             TreeQuerySqlResult queryResult,
                                                             ActivityResourceProjectUserDetailViewData viewData,
                                                             Hashtable viewDataSqlResultRow)
        {
            foreach (ViewTypeComposition childViewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                if (TreeQueryViewType.IsTreeQueryViewType(childViewTypeComposition.ChildViewType))
                {
                    GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, childViewTypeComposition);
                    GetQueryKey(queryResult.TreeQuery, childViewTypeComposition);
                }
            }
        }

        /// <summary>
        /// Order matters: sub queries and manual composition sub queries depend on the base query
        /// having run on the same SQL service, and CreateViewDatas reads all of them from its
        /// Result.
        /// </summary>
        public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query,
                                                            TreeQueryContext queryContext,
                                                            ViewType viewType, CustomizedViewType customizedViewType)
        {
            // A new SQL service per call, so results are not shared between calls.
            var sqlService = new TreeQuerySqlService(session, query);

            //Execute Base Query
            sqlService.ExecuteSqlBaseQuery(queryContext);

            //Execute Sub Queries
            sqlService.ExecuteSqlSubQueries();

            // This service reports no composition as manual (see IsManualViewTypeComposition), but
            // the step still runs for the shared base logic.
            ExecuteSqlManualViewCompositionSubQueries(session, sqlService, query, queryContext, viewType, customizedViewType);


            // Null parent row selects the base rows; query.Key identifies this query's results for
            // later sub query lookups.
            return CreateViewDatas(session, viewType, customizedViewType, query.Key, sqlService.Result, null);
        }

        /// <summary>
        /// Marks a view data's lazy children as loaded; this service reports no composition as lazy
        /// (see IsLazyLoadViewTypeComposition), so setting the flag is the whole effect.
        /// </summary>
        public void LoadViewDataForLazyChildCollections(RiaSession session,
                                                        CustomizedViewType customizedViewType,
                                                        ViewType viewType,
                                                        ActivityResourceProjectUserDetailViewData viewData,
                                                        SubTreeRequest subTreeRequest,
                                                        int queryDepth,
                                                        IEnumerable<Filter> filters)
        {
            foreach (ViewTypeComposition childViewComposition in viewType.ChildViewTypeCompositions)
            {
                //not a lazy or manual child view type composition
            }

            // Set after the composition loop, so a caller sees the flag only once every
            // composition has been visited.
            viewData.AreLazyChildrenLoaded = true;
        }

        /// <summary>
        /// Loads children below one view data, recursing into child services with depth reduced by
        /// one per level.
        /// </summary>
        public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType,
                                         ViewType viewType, ViewData viewData,
                                         SubTreeRequest subTreeRequest, int depth,
                                         IEnumerable<Filter> filters)
        {
            // Only this service's own view data type is accepted; anything else throws rather than
            // loading a wrong tree.
            var treeViewData = viewData as ActivityResourceProjectUserDetailViewData;
            if (treeViewData == null)
            {
                throw new ArgumentException("view data must be of type ActivityResourceProjectUserDetailViewData",
                                            "viewData");
            }


            // Without a request, depth alone limits recursion: depth 0 stops here, so a call with
            // depth 2 reaches children at 1 and stops at grandchildren with 0.
            if (subTreeRequest == null)
            {
                if (depth == 0)
                {
                    return;
                }

                LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, treeViewData, subTreeRequest,
                                                    depth, filters);
            }
            else
            {
                // With a request, DontRefresh stops this node and everything below it, whatever
                // the depth.
                if (subTreeRequest.DontRefresh)
                {
                    return;
                }

                // Lazy children are reloaded only when the request asks for it.
                if (subTreeRequest.AreLazyChildrenLoaded)
                {
                    LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, treeViewData,
                                                        subTreeRequest, depth, filters);
                }
            }


            // Each tree query child composition is handled by the service for its child view type,
            // using the customized child view if one exists.
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                var childDataType = viewTypeComposition.ChildViewType;

                if (!TreeQueryViewType.IsTreeQueryViewType(childDataType))
                {
                    continue;
                }

                var childViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType,
                                                                              viewTypeComposition);
                // The child service is chosen per child view type, so recursion can pass into
                // other services' LoadSubTree.
                var treeQueryService = GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);

                var viewDatas = (IEnumerable<ViewData>) null;


                if (viewDatas == null)
                {
                    continue;
                }

                // Without a request every child recurses with a null request; with one, only
                // children whose ViewDataId has its own sub request recurse, each with that sub
                // request.
                foreach (ViewData childViewData in viewDatas)
                {
                    SubTreeRequest childSubTreeRequest;
                    if (subTreeRequest == null)
                    {
                        treeQueryService.LoadSubTree(session, childViewType, childDataType, childViewData, null, depth - 1,
                                                     filters);
                    }
                    else if (
                        subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out childSubTreeRequest))
                    {
                        treeQueryService.LoadSubTree(session, childViewType, childDataType, childViewData,
                                                     childSubTreeRequest,
                                                     depth - 1, filters);
                    }
                }
            }
        }


        /// <summary>
        /// Links this query to an activity resource parent: only when the parent's source is
        /// ACTIVITYRESOURCE and the parent view type is ActivityResourceProjectUserTreeViewData;
        /// otherwise thisQuery is left unchanged.
        /// </summary>
        public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery,
                                                                   TreeQuery thisQuery,
                                                                   ViewTypeComposition viewTypeComposition)
        {
            if (parentQuery.SourceTable.EntityName == "ACTIVITYRESOURCE"
                && viewTypeComposition.ParentViewType.FullyQualifiedName ==
                   "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityResourceProjectUserTreeViewData")
            {
                // Adds a hidden long column for the parent's PROJECTUSER field, so the parent
                // result carries the project user id without showing it in the grid.
                var projectUserProperty = new TreeQueryColumnValueProperty(parentQuery.SourceTable, typeof (long),
                                                                           "PROJECTUSER")
                                              {
                                                  IsHidden = true,
                                              };

                // The property must be on the parent query before it runs, or its alias will not
                // exist in the parent result.
                parentQuery.TreeQueryProperties.Add(projectUserProperty);

                // This query's parent context is read from that hidden column's table, alias and
                // field, and the value is treated as an element id.
                thisQuery.ParentQueryContextIdentifierTable = projectUserProperty.Table;
                thisQuery.ParentQueryContextIdentifierResultAlias = projectUserProperty.FieldAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = projectUserProperty.FieldName;
                thisQuery.ContextPropertyIsElementId = true;
            }
        }

        /// <summary>
        /// Every child composition is loaded eagerly by this service.
        /// </summary>
        public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery,
                                                           ViewType parentViewType,
                                                           ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        /// <summary>
        /// No child composition is treated as manual by this service.
        /// </summary>
        public override bool IsManualViewTypeComposition(TreeQuery parentQuery,
                                                         ViewType parentViewType,
                                                         ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        /// <summary>
        /// No relationship is resolved through hierarchical ids by this service.
        /// </summary>
        public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType,
                                                                     ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        /// <summary>
        /// Returns no view data for any input; grid data comes through QueryViewData.
        /// </summary>
        public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId,
                                               ViewData contextViewData, IEnumerable<Filter> filter)
        {
            return null;
        }


        /// <summary>
        /// Create QueryTable reference for entity: ProjectUser.
        /// </summary>
        /// <param name="tableAlias">Alias for the table that is unique in the query.</param>
        /// <param name="getRevisionTable">If true return the associated revision entity table; otherwise return the versioned entity table.</param>
        public TreeQueryTable GetQueryTable_ProjectUser(string tableAlias, bool getRevisionTable)
        {
            // The physical table is ProjectUserRevision in revision mode or PROJECTUSER otherwise,
            // while the entity name stays PROJECTUSER in both, which is what the join tests
            // compare.
            var queryTable = new TreeQueryTable(getRevisionTable ? "ProjectUserRevision" : "PROJECTUSER", "PROJECTUSER",
                                                tableAlias, getRevisionTable);

            if (getRevisionTable)
            {
                // In revision mode the row key, the entity key and the revision point are three
                // different columns.
                queryTable.TableIdentifierField = "ProjectUserRevisionID";

                queryTable.EntityIdentifierField = "ProjectUserID";

                queryTable.RevisionPointIdentifierField = "ProjectUserRevisionPointID";

                queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectUserRevision";

                queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                // In versioned mode the row key and the entity key are the same ID column.
                queryTable.TableIdentifierField = "ID";

                queryTable.EntityIdentifierField = queryTable.TableIdentifierField;

                queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser";

                queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }

            // The base table gets the alias plus "_IElement", for example "A" becomes
            // "A_IElement", and the same revision mode, so derived and base tables stay paired.
            queryTable.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);

            return queryTable;
        }



        /// <summary>
        /// Create QueryTable reference for entity: IElement.
        /// </summary>
        /// <param name="tableAlias">Alias for the table that is unique in the query.</param>
        /// <param name="getRevisionTable">If true return the associated revision entity table; otherwise return the versioned entity table.</param>
        public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
        {
            // Shared base table for the elements above; its entity name IElement is what
            // CreateTimeStampProperty looks up.
            var queryTable = new TreeQueryTable(getRevisionTable ? "IElementRevision" : "IElement", "IElement",
                                                tableAlias, getRevisionTable);

            if (getRevisionTable)
            {
                queryTable.TableIdentifierField = "IElementRevisionID";

                queryTable.EntityIdentifierField = "IElementID";

                queryTable.RevisionPointIdentifierField = "IElementRevisionPointID";

                // Revision kind and deleted revision stub columns exist only in revision mode.
                queryTable.RevisionKindField = "RevisionKind";

                queryTable.DeletedRevisionStubField = "DeletedRevisionStub";

                queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";

                queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";

                // Both modes use a Version column.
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

            // Set in both modes: hierarchical owner path, user-defined property ownership and the
            // stereotype id field that supports it.
            queryTable.HierarchyIdPathField = "HierarchicalOwnerId";

            queryTable.IsElementUserdefinedPropertiesOwner = true;

            queryTable.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";

            return queryTable;
        }



        /// <summary>
        /// Create QueryTable reference for entity: DatabaseUser.
        /// </summary>
        /// <param name="tableAlias">Alias for the table that is unique in the query.</param>
        /// <param name="getRevisionTable">If true return the associated revision entity table; otherwise return the versioned entity table.</param>
        public TreeQueryTable GetQueryTable_DatabaseUser(string tableAlias, bool getRevisionTable)
        {
            // Entity name DatabaseUser in both modes; the versioned table uses DatabaseUserID
            // rather than ID as its key.
            var queryTable = new TreeQueryTable(getRevisionTable ? "DatabaseUserRevision" : "DatabaseUser",
                                                "DatabaseUser", tableAlias, getRevisionTable);

            if (getRevisionTable)
            {
                queryTable.TableIdentifierField = "DatabaseUserRevisionID";

                queryTable.EntityIdentifierField = "DatabaseUserID";

                queryTable.RevisionPointIdentifierField = "DatabaseUserRevisionPointID";

                queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.DatabaseUserRevision";

                queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                queryTable.TableIdentifierField = "DatabaseUserID";

                queryTable.EntityIdentifierField = queryTable.TableIdentifierField;

                queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser";

                queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }

            // Chains the IElement base table with the suffixed alias and the same revision mode,
            // as for ProjectUser.
            queryTable.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);

            return queryTable;
        }



        /// <summary>
        /// Create query property for DataSource: ActivityResourceProjectUsers, Element: User, Attribute: IsDisabled.
        /// </summary>
        /// <param name="attributeTable">The query table that contains the attribute as a database table column.</param>
        /// <param name="viewAttribute">The view attribute associated with the property.</param>
        /// <param name="displayName">The display name for the property.</param>
        private TreeQueryProperty CreateUserIsDisabledProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            // Boolean ISDISABLED column on the user table; its built-in name UserIsDisabled is the
            // key CreateViewDatas uses to read it.
            var property = new TreeQueryColumnValueProperty(attributeTable, typeof (bool), viewAttribute.Name, displayName, "ISDISABLED");

            property.BuiltInPropertyName = "UserIsDisabled";

            property.IsBuiltInProperty = true;

            return property;
        }



        /// <summary>
        /// Create QueryTable reference for entity: User.
        /// </summary>
        /// <param name="tableAlias">Alias for the table that is unique in the query.</param>
        /// <param name="getRevisionTable">If true return the associated revision entity table; otherwise return the versioned entity table.</param>
        public TreeQueryTable GetQueryTable_User(string tableAlias, bool getRevisionTable)
        {
            // Entity name USER in both modes; the second join test looks for this name on its
            // parent table.
            var queryTable = new TreeQueryTable(getRevisionTable ? "UserRevision" : "USER", "USER", tableAlias,
                                                getRevisionTable);

            if (getRevisionTable)
            {
                queryTable.TableIdentifierField = "UserRevisionID";

                queryTable.EntityIdentifierField = "UserID";

                queryTable.RevisionPointIdentifierField = "UserRevisionPointID";

                queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.UserRevision";

                queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                queryTable.TableIdentifierField = "ID";

                queryTable.EntityIdentifierField = queryTable.TableIdentifierField;

                queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.User";

                queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }

            // Chains the IElement base table with the suffixed alias and the same revision mode.
            queryTable.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);

            return queryTable;
        }



        /// <summary>
        /// Create query property for DataSource: ActivityResourceProjectUsers, Element: DatabaseUser, Attribute: FullName.
        /// </summary>
        /// <param name="attributeTable">The query table that contains the attribute as a database table column.</param>
        /// <param name="viewAttribute">The view attribute associated with the property.</param>
        /// <param name="displayName">The display name for the property.</param>
        private TreeQueryProperty CreateDatabaseUserFullNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            // String FullName column read back as DatabaseUserFullName in CreateViewDatas.
            var property = new TreeQueryColumnValueProperty(attributeTable, typeof (string), viewAttribute.Name, displayName, "FullName");

            property.BuiltInPropertyName = "DatabaseUserFullName";

            property.IsBuiltInProperty = true;

            return property;
        }



        /// <summary>
        /// Create query property for DataSource: ActivityResourceProjectUsers, Element: DatabaseUser, Attribute: Id.
        /// </summary>
        /// <param name="attributeTable">The query table that contains the attribute as a database table column.</param>
        /// <param name="viewAttribute">The view attribute associated with the property.</param>
        /// <param name="displayName">The display name for the property.</param>
        private TreeQueryProperty CreateDatabaseUserIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            // The DatabaseUserID column, exposed under the built-in name DatabaseUserId that
            // CreateViewDatas reads as an entity id.
            var property = new TreeQueryColumnValueProperty(attributeTable, typeof (long), viewAttribute.Name, displayName, "DatabaseUserID");

            property.BuiltInPropertyName = "DatabaseUserId";

            property.IsBuiltInProperty = true;

            return property;
        }



        /// <summary>
        /// Create query property for DataSource: ActivityResourceProjectUsers, Element: User, Attribute: Id.
        /// </summary>
        /// <param name="attributeTable">The query table that contains the attribute as a database table column.</param>
        /// <param name="viewAttribute">The view attribute associated with the property.</param>
        /// <param name="displayName">The display name for the property.</param>
        private TreeQueryProperty CreateUserIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            // The column is UserID in a revision table and ID in a versioned one, matching the
            // user table's entity identifier field in each mode.
            var property = new TreeQueryColumnValueProperty(attributeTable, typeof (long), viewAttribute.Name, displayName, attributeTable.IsRevisionTable ? "UserID" : "ID");

            property.BuiltInPropertyName = "UserId";

            property.IsBuiltInProperty = true;

            return property;
        }



        /// <summary>
        /// Create query property for DataSource: ActivityResourceProjectUsers, Element: User, Attribute: TimeStamp.
        /// </summary>
        /// <param name="attributeTable">The query table that contains the attribute as a database table column.</param>
        /// <param name="viewAttribute">The view attribute associated with the property.</param>
        /// <param name="displayName">The display name for the property.</param>
        private TreeQueryProperty CreateTimeStampProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            // Reads TimeStamp from the IElement base table found by entity name, so the attribute
            // table must have that base table in its chain.
            var property = new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof (DateTime), viewAttribute.Name, displayName, "TimeStamp");

            property.BuiltInPropertyName = "TimeStamp";

            property.IsBuiltInProperty = true;

            return property;
        }
    }
}
