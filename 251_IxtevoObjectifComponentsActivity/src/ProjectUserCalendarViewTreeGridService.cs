/*
 * Builds ProjectUserCalendarViewData rows for a tree grid from the PROJECTUSER table, which sits
 * on an IElement base table and can be read from either current or revision tables. QueryViewData
 * runs the base SQL query, its sub-queries and the manual composition sub-queries through a
 * TreeQuerySqlService. CreateViewDatas then turns each root result row into a view data, reading
 * the built-in columns that CreateProperty and its helpers registered, and fills the Calendars
 * collection from the matching sub-query through the calendar service. LoadSubTree later walks
 * those same Calendars children recursively, one depth level per step. The GetQueryTable_ methods
 * supply the table and column mappings that the joins and properties rely on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
    /// <summary>
    /// Defines the generated call back methods that need to be implemented by a tree query service. 
    /// </summary>
    public partial class ProjectUserCalendarViewTreeGridService : Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeGridServiceBase
    {
        // Stores the view data type of this tree query service.
        public override Type ViewDataType
        {
            // Returns the view data type of the tree query service.
            get { return typeof(ProjectUserCalendarViewData); }
        }

        // Get the source table for ProjectUserCalendarViewData.
        public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
        {
            // Delegates to the PROJECTUSER mapping, so the source table always has an IElement
            // table as its base and follows the revision flag passed in.
            return GetQueryTable_ProjectUser(aliasName, getRevisionTable);
        }

        // Get the source entity type of ProjectUserCalendarViewData.
        public override string SourceEntityFullName
        {
            get
            {
                return "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser";
            }
        }

        // Get the table name of the source entity type of ProjectUserCalendarViewData.
        public override string SourceEntityTableName
        {
            get
            {
                // Matches the name that CreateQueryJoinForViewTypePath and
                // IsManualViewTypeComposition compare against when they test for a PROJECTUSER
                // table.
                return "PROJECTUSER";
            }
        }

        // Creates a custom join for a user selected view type path.
        public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, String viewTypeNavigationPath)
        {
            // The Project join is not limited to PROJECTUSER: it applies whenever the parent has
            // an IElement base table. It links the parent's IElement.OwnerID to the project's
            // IElement.IElementID, so both sides join through their IElement base tables.
            if (parentTable.BaseTableByEntityName("IElement") != null &&
                viewTypePath.NavigationProperty == "Project" &&
                viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.Project")
            {
                // The new alias comes from treeQuery.CreateTableAlias. The project table takes the
                // same current or revision mode as the parent table.
                return new TreeQueryJoin(viewTypeNavigationPath, 
                    parentTable, "IElement", "OwnerID", 
                    GetQueryTable_Project(treeQuery.CreateTableAlias("Project"), parentTable.IsRevisionTable), "IElement", "IElementID") { IsBuiltIn = true };
            }
            // The User join is limited to a PROJECTUSER parent. It joins the parent's own USER
            // column, with no base-table name, to the user's key, which is UserID in revision mode
            // and ID otherwise.
            if (parentTable.EntityName == "PROJECTUSER" &&
                viewTypePath.NavigationProperty == "User" &&
                viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.User")
            {
                return new TreeQueryJoin(viewTypeNavigationPath, 
                    parentTable, null, "USER", 
                    GetQueryTable_User(treeQuery.CreateTableAlias("User"), parentTable.IsRevisionTable), null, parentTable.IsRevisionTable ? "UserID" : "ID") { IsBuiltIn = true };
            }
            // Any other navigation path yields null, and no custom join is built for it.
            return null;
        }

        // Creates a property object from a view type.
        public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
        {
            // A customized attribute's display name wins over the attribute name. The matching
            // below still uses viewAttribute.Name, so customization never changes which column is
            // chosen.
            String displayName = customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;
            // Names are compared exactly and case-sensitively, including the space in "Project Id"
            // and "User Id". Each supported name maps to one helper, which fixes the column and
            // the built-in key that CreateViewDatas later reads.
            if (viewAttribute.Name == "ProjectUserIsDisabled")
            {
                    return CreateProjectUserIsDisabledProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "Project Id")
            {
                    return CreateProjectIdProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "User Id")
            {
                    return CreateUserIdProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "IsActive")
            {
                    return CreateIsActiveProperty(attributeTable, viewAttribute, displayName);
            }
            // Any attribute outside these four names fails here, so this service cannot produce a
            // property for it.
            throw new Exception("Invalid property name");
        }

        // Creates a list of view datas from an SQL query result.
        public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, String queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
        {
            // This list is returned as-is when no rows are found, so callers get an empty list
            // rather than null.
            List<ViewData> viewDatas = new List<ViewData>();

            IEnumerable<Hashtable> sqlResultRows;
            // A null parent row means a top-level call, as from QueryViewData, which takes the
            // base query rows. A non-null row means children are being built for a parent, so only
            // that parent's rows from the sub-query named by queryKey are taken.
            if (parentViewDataResultRow == null)
            {
                sqlResultRows = GetBaseQueryResultRows(queryResult);
            }
            else
            {
                sqlResultRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
            }
            if (sqlResultRows == null)
            {
                return viewDatas;
            }

            foreach (Hashtable viewDataSqlResultRow in sqlResultRows)
            {
                ProjectUserCalendarViewData viewData = new ProjectUserCalendarViewData();
                // When a customized view type is given, its entity id is recorded as QueryId;
                // otherwise the base view type's id is used.
                viewData.QueryId = EntityService.GetEntityId(session, customizedViewType != null ? customizedViewType : viewType);
                viewData.DataServiceKind = DataServiceKind.QueryDataService;
                // The source table builds the entity id from the row together with the query's
                // context revision point.
                viewData.EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, viewDataSqlResultRow, queryResult.TreeQuery.ContextRevisionPoint);

                // The keys of BuiltInPropertyQueryResultAliases are the BuiltInPropertyName values
                // set by the Create...Property helpers. The unboxing cast needs a non-null Boolean
                // in the column and throws otherwise.
                viewData.ProjectUserIsDisabled = (Boolean)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["ProjectUserIsDisabled"]];
                // Project and user ids are read through GetResultEntityId, using the built-in key
                // and the target entity name. They match the ProjectId and UserId properties,
                // which are created with IsSelectable set to false.
                viewData.ProjectId = queryResult.GetResultEntityId( viewDataSqlResultRow, "ProjectId", "PROJECT");
                viewData.UserId = queryResult.GetResultEntityId( viewDataSqlResultRow, "UserId", "USER");
                viewData.IsActive = (Boolean)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["IsActive"]];
                // Columns beyond the built-in ones are collected as additional values.
                viewData.AdditionalValues = queryResult.GetAdditionalColumnValues(viewDataSqlResultRow);
                
                // Children are attached while the row is still in hand, because the child builder
                // receives this row as its parent row.
                CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, viewDataSqlResultRow);

                // Every result starts with an empty lazy collection of extension rows, which
                // LoadSubTree reads at its end.
                viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);

                viewDatas.Add(viewData);
            }

            return viewDatas;
        }

        private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, ProjectUserCalendarViewData viewData, Hashtable viewDataSqlResultRow)
        {
            // Only compositions whose child view type is a tree query view are handled, and among
            // them only the Calendars role. Any other role is skipped and leaves no collection on
            // the view data.
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                ViewType childViewType = viewTypeComposition.ChildViewType;
                if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    CustomizedViewType customizedChildViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                    String childQueryKey = GetQueryKey(queryResult.TreeQuery, viewTypeComposition);
                    if (viewTypeComposition.ChildRoleName == "Calendars")
                    {
                        // Child rows are looked up by the child query key among the sub-query
                        // results. When none exist under that key, Calendars stays unset, and
                        // LoadSubTree handles that by checking for null.
                        TreeQuerySqlResult childQueryResult = SubQueryResult(queryResult, childQueryKey);
                        if (childQueryResult != null)
                        {
                            // The service resolved for the child view type must be a
                            // CalendarDataViewTreeGridService, or the cast throws. It receives the
                            // current row as its parent row, just as CreateViewDatas does for a
                            // non-null parent.
                            var childViewDatas = ((CalendarDataViewTreeGridService)GetTreeGridQueryService(session, viewTypeComposition.ChildViewType)).InternalCreateViewDatas(session, childViewType, customizedChildViewType, childQueryKey, childQueryResult, viewDataSqlResultRow);
                            // The results are cast to CalendarDataViewData and copied into a list
                            // before being wrapped.
                            viewData.Calendars = new ViewDataCollection<CalendarDataViewData>(childViewDatas.Cast<CalendarDataViewData>().ToList());
                        }
                    }
                }
            }
        }

        // Query view data from the database.
        public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
        {
            // The calls run in a fixed order: the base query, then its sub-queries, then the
            // manual composition sub-queries. CreateViewDatas reads all of them from
            // sqlService.Result, and child building looks up sub-query results by key.
            TreeQuerySqlService sqlService = new TreeQuerySqlService(session, query);
            sqlService.ExecuteSqlBaseQuery(queryContext);
            sqlService.ExecuteSqlSubQueries();
            ExecuteSqlManualViewCompositionSubQueries(session, sqlService, query, queryContext, viewType, customizedViewType);
            // A null parent row makes CreateViewDatas take the base query's rows, producing one
            // view data per root row.
            return CreateViewDatas(session, viewType, customizedViewType, query.Key, sqlService.Result, null);
        }

        // Loads view data for lazy child collections on a customized view type.
        public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ProjectUserCalendarViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters)
        {
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
            }
            // Resets the extension rows to an empty lazy collection and marks lazy children as
            // loaded; the request, depth and filters are not read here.
            viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
            viewData.AreLazyChildrenLoaded = true;
        }

        // Loads a sub tree of view data under a view data with matching sub tree view data paths.
        public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, Int32 depth, IEnumerable<Filter> filters)
        {
            // Only this service's view data type is accepted; any other type, or null, throws an
            // ArgumentException naming the viewData parameter.
            ProjectUserCalendarViewData specificViewData = viewData as ProjectUserCalendarViewData;
            if (specificViewData == null)
            {
                throw new ArgumentException("view data must be of type ProjectUserCalendarViewData", "viewData");
            }
            // Without a request, depth limits the walk: zero stops at once, and any other value
            // resets lazy children and loads every Calendars child with depth minus one. With a
            // request, DontRefresh stops the walk, lazy children reload only when the request says
            // they were loaded, and depth is not checked here.
            if(subTreeRequest == null)
            {
                if (depth == 0)
                {
                    return;
                }
                LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, specificViewData, subTreeRequest, depth, filters);
            }
            else
            {
                if (subTreeRequest.DontRefresh)
                {
                    return;
                }
                if (subTreeRequest.AreLazyChildrenLoaded)
                {
                    LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, specificViewData, subTreeRequest, depth, filters);
                }
            }

		        // Children are walked in composition order, again limited to tree query views and
		        // the Calendars role. If Calendars was never filled, the composition contributes
		        // nothing.
		        foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
                {
                    ViewType childViewType = viewTypeComposition.ChildViewType;
                    if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
                    {
                        CustomizedViewType customizedChildViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                        TreeGridServiceBase childTreeQueryService = GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);
                        IEnumerable<ViewData> childViewDatas = null;
                        if (viewTypeComposition.ChildRoleName == "Calendars")
                        {
                            if (specificViewData.Calendars != null)
                            {
                                childViewDatas = specificViewData.Calendars.Items;
                            }
                        }
                        if (childViewDatas != null)
                        {
                            foreach (ViewData childViewData in childViewDatas)
                            {
                                // Without a request, every child recurses with depth minus one.
                                // For example, depth 2 loads children at 1 and grandchildren at 0,
                                // where the null-request branch returns immediately.
                                if (subTreeRequest == null)
                                {
                                    childTreeQueryService.LoadSubTree(session, customizedChildViewType, childViewType, childViewData, null, depth - 1, filters);
                                }
                                else
                                {
                                    SubTreeRequest childSubTreeRequest;
                                    // With a request, only children that have their own
                                    // sub-request under their ViewDataId are visited, so the
                                    // request tree prunes the walk.
                                    if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out childSubTreeRequest))
                                    {
                                        childTreeQueryService.LoadSubTree(session, customizedChildViewType, childViewType, childViewData, childSubTreeRequest, depth - 1, filters);
                                    }
                                }
                            }
                        }
                    }
                } 

            // Extension rows are loaded after the Calendars children, with the same request and
            // one level less depth.
            if (specificViewData.AdditionalChildRows != null)
            {
                LoadSubTreeForViewTypeExtensions(session, customizedViewType, viewType, specificViewData.AdditionalChildRows.Items, subTreeRequest, depth - 1, filters);
            }
        }

        // Set the query context on the child view type.
        public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
        {
        }

        // Check if a view type composition should be lazy loaded.
        public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            // Returns false for every composition, so none of this view's child compositions is
            // reported as lazy loaded.
            return false;
        }

        // Check if a view type composition should be manually loaded.
        public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            // Only one case is manual: a PROJECTUSER source query whose composition has
            // OrganizationUserProjectUserDataViewData as parent view type and ProjectUserCalendar
            // as child role. Every other composition returns false.
            if (parentQuery.SourceTable.EntityName == "PROJECTUSER" &&
                viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.OrganizationUserProjectUserDataViewData" &&
                viewTypeComposition.ChildRoleName == "ProjectUserCalendar")
            {
                return true;
            }
            return false;
        }

        // Create a tree grid view data from a context entity.
        public override ViewData QueryTreeGrid(RiaSession session, Object contextEntity, Int64 revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
        {
            // Returns null for any context entity, revision point, context view data or filter.
            return null;
        }
    }
    
    /// <summary>
    /// Defines the partial call back methods that are overridden by the tree query service. 
    /// </summary>    
    public partial class ProjectUserCalendarViewTreeGridService
    {
        // Gets the initialized query table instance for the actual table setup and column mappings.
        public TreeQueryTable GetQueryTable_ProjectUser(String tableAlias, Boolean getRevisionTable)
        {
            // The first argument switches between the revision table and the current table. The
            // second stays PROJECTUSER in both modes, matching SourceEntityTableName.
            TreeQueryTable result = new TreeQueryTable(getRevisionTable ? "ProjectUserRevision" : "PROJECTUSER", "PROJECTUSER", tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                // Revision rows have their own row key, carry the entity key in ProjectUserID and
                // record their revision point. In current mode, the row key and entity key share
                // the ID column and no revision point field is set.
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
            // The IElement base table gets a derived alias, so alias "T0" gives base alias
            // "T0_IElement", and it follows the same revision flag.
            result.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
            return result;
        }

        // Gets the initialized query table instance for the actual table setup and column mappings.
        public TreeQueryTable GetQueryTable_IElement(String tableAlias, Boolean getRevisionTable)
        {
            // IElement ends the base chain, since it gets no BaseTable of its own.
            TreeQueryTable result = new TreeQueryTable(getRevisionTable ? "IElementRevision" : "IElement", "IElement", tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                result.TableIdentifierField = "IElementRevisionID";
                result.EntityIdentifierField = "IElementID";
                result.RevisionPointIdentifierField = "IElementRevisionPointID";
                // Only revision mode sets the revision kind and deleted-stub columns; both modes
                // set the Version field.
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
            // These settings apply in both modes: the hierarchical owner path column, plus the
            // flag and stereotype column for user-defined properties.
            result.HierarchyIdPathField = "HierarchicalOwnerId";
            result.IsElementUserdefinedPropertiesOwner = true;
            result.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";
            return result;
        }

        private TreeQueryProperty CreateProjectUserIsDisabledProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, String displayName)
        {
            // Reads ISDISABLED as a Boolean. The BuiltInPropertyName is the key CreateViewDatas
            // uses to find this column's alias in the result.
            return new TreeQueryColumnValueProperty(attributeTable, typeof(Boolean), viewAttribute.Name, displayName, "ISDISABLED") {BuiltInPropertyName = "ProjectUserIsDisabled", IsBuiltInProperty = true};
        }

        private TreeQueryProperty CreateProjectIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, String displayName)
        {
            // The column is ProjectID in revision mode and ID otherwise, and the property is not
            // selectable. CreateViewDatas reads it through GetResultEntityId with the key
            // ProjectId.
            return new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, (attributeTable.IsRevisionTable ? "ProjectID" : "ID")) {BuiltInPropertyName = "ProjectId", IsBuiltInProperty = true, IsSelectable = false};
        }

        private TreeQueryProperty CreateUserIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, String displayName)
        {
            // Follows the project id pattern, with UserID in revision mode and the key UserId.
            return new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, (attributeTable.IsRevisionTable ? "UserID" : "ID")) {BuiltInPropertyName = "UserId", IsBuiltInProperty = true, IsSelectable = false};
        }

        public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            // Returns false for every composition, so no relationship of this view is reported as
            // using hierarchical ids.
            return false;
        }

        // Gets the initialized query table instance for the actual table setup and column mappings.
        public TreeQueryTable GetQueryTable_Project(String tableAlias, Boolean getRevisionTable)
        {
            // Used by the Project join, and shaped like the PROJECTUSER mapping: PROJECT with ID
            // as key in current mode, or ProjectRevision with ProjectID and a revision point
            // field, over an IElement base.
            TreeQueryTable result = new TreeQueryTable(getRevisionTable ? "ProjectRevision" : "PROJECT", "PROJECT", tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                result.TableIdentifierField = "ProjectRevisionID";
                result.EntityIdentifierField = "ProjectID";
                result.RevisionPointIdentifierField = "ProjectRevisionPointID";
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectRevision";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                result.TableIdentifierField = "ID";
                result.EntityIdentifierField = result.TableIdentifierField;
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }
            result.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
            return result;
        }

        // Gets the initialized query table instance for the actual table setup and column mappings.
        public TreeQueryTable GetQueryTable_User(String tableAlias, Boolean getRevisionTable)
        {
            // Used by the User join, with the same shape on the USER table. UserID is the entity
            // key in revision mode, which is also the target column that join picks for a revision
            // parent.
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
            result.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
            return result;
        }

        private TreeQueryProperty CreateIsActiveProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, String displayName)
        {
            // Reads ISACTIVE as a Boolean under the built-in key IsActive. CreateViewDatas unboxes
            // it directly, so the column must not be null.
            return new TreeQueryColumnValueProperty(attributeTable, typeof(Boolean), viewAttribute.Name, displayName, "ISACTIVE") {BuiltInPropertyName = "IsActive", IsBuiltInProperty = true};
        }
    }
}
