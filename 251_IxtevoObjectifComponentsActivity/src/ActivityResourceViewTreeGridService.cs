/*
 * Builds and runs tree-grid queries over activity resources and turns each result row into an
 * ActivityResourceViewData. CreateProperty maps each supported view attribute to a query column
 * and tags it with a built-in name. CreateQueryJoinForViewTypePath links the activity resource
 * table to project group, resource request, resource pool, project user, user and database user
 * tables, each built by a GetQueryTable_* helper in a current or a revision variant with an
 * IElement base table. QueryViewData runs the SQL on one service object and passes its result to
 * CreateViewDatas. CreateViewDatas finds each column through the built-in name set in the matching
 * Create…Property method, so those names must stay in step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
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
    /// Tree-grid query service whose source entity is the activity resource. The revision flag of
    /// each table decides which identifier columns joins and Id properties use, and LoadSubTree
    /// walks child view compositions level by level.
    /// </summary>
    public 
    class ActivityResourceViewTreeGridService : TreeGridServiceBase
    {
        /// <summary>
        /// Reads the PLANNEDWORKINGTIMEUNIT column of the attribute table as a TimeUnit enum value.
        /// CreateViewDatas later finds this column's result alias under the built-in name
        /// "PlannedWorkingTimeUnit" and casts the row value to TimeUnit.
        /// </summary>
        private TreeQueryProperty CreatePlannedWorkingTimeUnitProperty( TreeQueryTable                           attributeTable,
                                                                        EntityComponent.Entities.ViewAttribute viewAttribute,
                                                                        string                               displayName )
        {
            TreeQueryColumnValueProperty treeQueryProperty = new TreeQueryColumnValueProperty( attributeTable,
                                                                                               typeof( EntityComponent.EntityEnums.TimeUnit ),
                                                                                               viewAttribute.Name,
                                                                                               displayName,
                                                                                               "PLANNEDWORKINGTIMEUNIT" );
            // This string is the key CreateViewDatas passes to BuiltInPropertyQueryResultAliases,
            // so renaming it here alone breaks the lookup for PlannedWorkingTimeUnit.
            treeQueryProperty.BuiltInPropertyName = "PlannedWorkingTimeUnit";
            treeQueryProperty.IsBuiltInProperty   = true;
            return treeQueryProperty;
        }

        /// <summary>
        /// Reads the PLANNEDWORKINGTIME column as a long. CreateViewDatas unboxes the row value
        /// with a (long) cast, so the stored value must be a boxed long; a boxed int would fail
        /// that cast.
        /// </summary>
        private TreeQueryProperty CreatePlannedWorkingTimeProperty( TreeQueryTable                           attributeTable,
                                                                    EntityComponent.Entities.ViewAttribute viewAttribute,
                                                                    string                               displayName )
        {
            TreeQueryColumnValueProperty treeQueryProperty = new TreeQueryColumnValueProperty( attributeTable,
                                                                                               typeof( long ),
                                                                                               viewAttribute.Name,
                                                                                               displayName,
                                                                                               "PLANNEDWORKINGTIME" );
            treeQueryProperty.BuiltInPropertyName = "PlannedWorkingTime";
            treeQueryProperty.IsBuiltInProperty   = true;
            return treeQueryProperty;
        }

        /// <summary>
        /// Picks the project group identifier column by table variant. For a revision table it
        /// reads "ProjectGroupID", otherwise "ID". These match the EntityIdentifierField that
        /// GetQueryTable_ProjectGroup sets for each variant.
        /// </summary>
        private TreeQueryProperty CreateProjectGroupIdProperty( TreeQueryTable                           attributeTable,
                                                                EntityComponent.Entities.ViewAttribute viewAttribute,
                                                                string                               displayName )
        {
            TreeQueryColumnValueProperty treeQueryProperty = new TreeQueryColumnValueProperty( attributeTable,
                                                                                               typeof( long ),
                                                                                               viewAttribute.Name,
                                                                                               displayName,
                                                                                               attributeTable.IsRevisionTable ? "ProjectGroupID" : "ID" );
            treeQueryProperty.BuiltInPropertyName = "ProjectGroupId";
            treeQueryProperty.IsBuiltInProperty   = true;
            // Not selectable, like the other three Id properties. CreateViewDatas reads these Id
            // values through GetResultEntityId rather than by a direct cast on an alias.
            treeQueryProperty.IsSelectable        = false;
            return treeQueryProperty;
        }

        /// <summary>
        /// Reads the project group name from the Name column of the IElement base table, not from
        /// the project group table itself. Every GetQueryTable_* helper attaches that base table.
        /// </summary>
        private TreeQueryProperty CreateProjectGroupNameProperty( TreeQueryTable                           attributeTable,
                                                                  EntityComponent.Entities.ViewAttribute viewAttribute,
                                                                  string                               displayName )
        {
            // BaseTableByEntityName("IElement") resolves the base table whose entity name is
            // "IElement". GetQueryTable_IElement gives that entity name to both its revision and
            // current variants, so this works either way.
            TreeQueryColumnValueProperty treeQueryProperty = new TreeQueryColumnValueProperty( attributeTable.BaseTableByEntityName( "IElement" ),
                                                                                               typeof( string ),
                                                                                               viewAttribute.Name,
                                                                                               displayName,
                                                                                               "Name" );
            treeQueryProperty.BuiltInPropertyName = "ProjectGroupName";
            treeQueryProperty.IsBuiltInProperty   = true;
            return treeQueryProperty;
        }

        /// <summary>
        /// The view data type this service produces. It matches the objects built in
        /// CreateViewDatas and the type LoadSubTree requires of its viewData argument.
        /// </summary>
        public override Type ViewDataType
        {
            get
                {
                return typeof( ActivityResourceViewData );
                }
        }

        /// <summary>
        /// Returns the join for one navigation step, or null when no rule matches. A rule matches
        /// only when three strings agree: the parent table's entity name, the navigation property
        /// and the full target type name. The supported chain is ACTIVITYRESOURCE to ProjectGroup,
        /// ResourceRequest and ProjectUser, then RESOURCEREQUEST to ResourcePool, PROJECTUSER to
        /// User, and USER to DatabaseUser. Deeper steps only match once the earlier join has
        /// produced a parent table with the right entity name.
        /// </summary>
        public override TreeQueryJoin CreateQueryJoinForViewTypePath( TreeQuery treeQuery,
                                                                    TreeQueryTable parentTable,
                                                                    ViewTypePath viewTypePath,
                                                                    CustomizedViewTypePath customizedViewTypePath,
                                                                    string viewTypeNavigationPath )
        {
            // Stays null when none of the six branches match, and the caller receives that null.
            TreeQueryJoin treeQueryJoin = null;

            // Each branch passes parentTable.IsRevisionTable to the table helper. A revision query
            // therefore joins revision tables all the way down the chain.
            if( parentTable.EntityName == "ACTIVITYRESOURCE" &&
                viewTypePath.NavigationProperty == "ProjectGroup" &&
                viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroup" )
                {
                // The join's last argument is the revision-dependent identifier name:
                // "ProjectGroupID" on revision tables, "ID" on current ones. It is the same choice
                // CreateProjectGroupIdProperty makes. The IElement base table gets whatever alias
                // CreateTableAlias returns plus "_IElement".
                treeQueryJoin = new TreeQueryJoin(
                    viewTypeNavigationPath,
                    parentTable,
                    null,
                    "PROJECTGROUP",
                    GetQueryTable_ProjectGroup( treeQuery.CreateTableAlias( "ProjectGroup" ),
                                                    parentTable.IsRevisionTable ),
                    null,
                    parentTable.IsRevisionTable ? "ProjectGroupID" : "ID" )
                {
                    // Marks the join as built in, matching the IsBuiltInProperty flag set on the
                    // properties this class creates.
                    IsBuiltIn = true
                };
                }
            else if( parentTable.EntityName == "ACTIVITYRESOURCE" &&
                     viewTypePath.NavigationProperty == "ResourceRequest" &&
                     viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.ResourceRequest" )
                {
                // Resource request join from the activity resource. It uses "ResourceRequestID" on
                // revision tables and "ID" otherwise, matching GetQueryTable_ResourceRequest's
                // entity identifier fields.
                treeQueryJoin = new TreeQueryJoin(
                    viewTypeNavigationPath,
                    parentTable,
                    null,
                    "RESOURCEREQUEST",
                    GetQueryTable_ResourceRequest( treeQuery.CreateTableAlias( "ResourceRequest" ),
                                                    parentTable.IsRevisionTable ),
                    null,
                    parentTable.IsRevisionTable ? "ResourceRequestID" : "ID" )
                {
                    IsBuiltIn = true
                };
                }

            else if( parentTable.EntityName == "RESOURCEREQUEST" &&
                     viewTypePath.NavigationProperty == "ResourcePool" &&
                     viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.ResourcePool" )
                {
                // Applies only when the parent is the resource request table, whose entity name
                // "RESOURCEREQUEST" comes from GetQueryTable_ResourceRequest. The ResourceRequest
                // join above must therefore already be part of the query.
                treeQueryJoin = new TreeQueryJoin(
                    viewTypeNavigationPath,
                    parentTable,
                    null,
                    "RESOURCEPOOL",
                    GetQueryTable_ResourcePool( treeQuery.CreateTableAlias( "ResourcePool" ),
                                                    parentTable.IsRevisionTable ),
                    null,
                    parentTable.IsRevisionTable ? "ResourcePoolID" : "ID" )
                {
                    IsBuiltIn = true
                };
                }

            else if( parentTable.EntityName == "ACTIVITYRESOURCE" &&
                     viewTypePath.NavigationProperty == "ProjectUser" &&
                     viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser" )
                {
                // Project user join from the activity resource. It uses "ProjectUserID" for
                // revision tables and "ID" otherwise.
                treeQueryJoin = new TreeQueryJoin(
                    viewTypeNavigationPath,
                    parentTable,
                    null,
                    "PROJECTUSER",
                    GetQueryTable_ProjectUser( treeQuery.CreateTableAlias( "ProjectUser" ),
                                                  parentTable.IsRevisionTable ),
                    null,
                    parentTable.IsRevisionTable ? "ProjectUserID" : "ID" )
                {
                    IsBuiltIn = true
                };
                }

            else if( parentTable.EntityName == "PROJECTUSER" &&
                     viewTypePath.NavigationProperty == "User" &&
                     viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.User" )
                {
                // User join from the project user table. It uses "UserID" for revision tables and
                // "ID" otherwise, matching GetQueryTable_User.
                treeQueryJoin = new TreeQueryJoin(
                    viewTypeNavigationPath,
                    parentTable,
                    null,
                    "USER",
                    GetQueryTable_User( treeQuery.CreateTableAlias( "User" ),
                                                  parentTable.IsRevisionTable ),
                    null,
                    parentTable.IsRevisionTable ? "UserID" : "ID" )
                {
                    IsBuiltIn = true
                };
                }
            else if( parentTable.EntityName == "USER" &&
                     viewTypePath.NavigationProperty == "DatabaseUser" &&
                     viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser" )
                {
                // Unlike the other branches, this one passes "DatabaseUserID" in both the fourth
                // and the last argument whatever the revision flag. That agrees with
                // GetQueryTable_DatabaseUser, where both variants use DatabaseUserID as the entity
                // identifier field.
                treeQueryJoin = new TreeQueryJoin(
                    viewTypeNavigationPath,
                    parentTable,
                    null,
                    "DatabaseUserID",
                    GetQueryTable_DatabaseUser( treeQuery.CreateTableAlias( "DatabaseUser" ),
                                              parentTable.IsRevisionTable ),
                    null,
                    "DatabaseUserID" )
                {
                    IsBuiltIn = true
                };
                }
            return treeQueryJoin;
        }

        /// <summary>
        /// Maps a view attribute to a query property by exact match on ViewAttribute.Name, and
        /// supports twelve names. The attribute names contain a space ("ProjectGroup Id") while the
        /// built-in names do not ("ProjectGroupId"). Any other name, including a null name, ends in
        /// the exception at the bottom.
        /// </summary>
        public override TreeQueryProperty CreateProperty( TreeQueryTable            attributeTable,
                                                        EntityComponent.Entities.ViewAttribute viewAttribute,
                                                        CustomizedViewAttribute customizedViewAttribute )
        {
            // A customized attribute wins even when its DisplayName is null or empty. For example,
            // a customized DisplayName of "Group" gives "Group", and with no customized attribute
            // "ProjectGroup Name" is used as is.
            string displayName = customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;


            // String == is an ordinal, case-sensitive comparison, so "plannedworkingtime" matches
            // nothing here and falls through to the exception.
            if( viewAttribute.Name == "PlannedWorkingTimeUnit" )
            {
                return CreatePlannedWorkingTimeUnitProperty( attributeTable,
                                                            viewAttribute,
                                                            displayName );
            }

            if( viewAttribute.Name == "PlannedWorkingTime" )
            {
                return CreatePlannedWorkingTimeProperty( attributeTable,
                                                        viewAttribute,
                                                        displayName );
            }

            if( viewAttribute.Name == "ProjectGroup Id" )
            {
                return CreateProjectGroupIdProperty( attributeTable,
                                                    viewAttribute,
                                                    displayName );
            }

            if( viewAttribute.Name == "ProjectGroup Name" )
            {
                return CreateProjectGroupNameProperty( attributeTable,
                                                      viewAttribute,
                                                      displayName );
            }

            if( viewAttribute.Name == "ResourcePool Name" )
            {
                return CreateResourcePoolNameProperty( attributeTable,
                                                      viewAttribute,
                                                      displayName );
            }

            if( viewAttribute.Name == "ResourcePool Id" )
            {
                return CreateResourcePoolIdProperty( attributeTable,
                                                    viewAttribute,
                                                    displayName );
            }

            if( viewAttribute.Name == "ResourceRequest DateFrom" )
            {
                return CreateResourceRequestDateFromProperty( attributeTable,
                                                            viewAttribute,
                                                            displayName );
            }

            if( viewAttribute.Name == "ResourceRequest DateTo" )
            {
                return CreateResourceRequestDateToProperty( attributeTable,
                                                          viewAttribute,
                                                          displayName );
            }

            if( viewAttribute.Name == "ResourceRequest Id" )
            {
                return CreateResourceRequestIdProperty( attributeTable,
                                                      viewAttribute,
                                                      displayName );
            }

            if( viewAttribute.Name == "DatabaseUser FullName" )
            {
                return CreateDatabaseUserFullNameProperty( attributeTable,
                                                          viewAttribute,
                                                          displayName );
            }

            if( viewAttribute.Name == "DatabaseUser Id" )
            {
                return CreateDatabaseUserIdProperty( attributeTable,
                                                    viewAttribute,
                                                    displayName );
            }

            if( viewAttribute.Name == "TimeStamp" )
            {
                return CreateTimeStampProperty( attributeTable,
                                               viewAttribute,
                                               displayName );
            }

            // Reached for any name not listed above. The caller gets a plain Exception, not an
            // ArgumentException.
            throw new Exception( "Invalid property name" );
        }

        private void CreateChildViewDatasForViewCompositions( RiaSession                                  session,
                                                              EntityComponent.Entities.ViewType            viewType,
                                                              EntityComponent.Entities.CustomizedViewType  customizedViewType,
                                                              TreeQuerySqlResult                          queryResult,
                                                              ActivityResourceViewData                    viewData,
                                                              Hashtable                                   viewDataSqlResultRow )

        {
            foreach( EntityComponent.Entities.ViewTypeComposition childViewTypeComposition
                     in viewType.ChildViewTypeCompositions )
                {
                // Child compositions whose child view type is not a tree query view type are
                // skipped.
                if( !TreeQueryViewType.IsTreeQueryViewType( childViewTypeComposition.ChildViewType ) )
                    continue;

                CustomizedViewType customizedChildViewType = GetCustomizedChildViewFromViewComposition( viewType,
                                                                                                        customizedViewType,
                                                                                                        childViewTypeComposition );
                GetQueryKey( queryResult.TreeQuery, childViewTypeComposition );            
                }
        }

        /// <summary>
        /// Runs the query and returns one view data per base result row. The order matters: the
        /// base query, then the subqueries, then the manual composition subqueries all run on the
        /// same sqlService. Its combined Result is then handed to CreateViewDatas.
        /// </summary>
        public override IEnumerable<ViewData> QueryViewData( RiaSession                             session,
                                                            TreeQuery                             query,
                                                            TreeQueryContext                      queryContext,
                                                            EntityComponent.Entities.ViewType     viewType,
                                                            EntityComponent.Entities.CustomizedViewType customizedViewType )
        {
            // A new SQL service per call, tied to this session and query. Its Result holds the
            // rows for this call only.
            TreeQuerySqlService sqlService = new TreeQuerySqlService( session, query );
            sqlService.ExecuteSqlBaseQuery( queryContext );
            sqlService.ExecuteSqlSubQueries( );
            ExecuteSqlManualViewCompositionSubQueries( session, sqlService, query, queryContext, viewType, customizedViewType );
            // Passing null as the parent row makes CreateViewDatas take the base-query rows rather
            // than subquery rows.
            return CreateViewDatas( session,                
                                  viewType,                
                                  customizedViewType,      
                                  query.Key,               
                                  sqlService.Result,
                                  null );                      
        }
         
        /// <summary>
        /// Called from LoadSubTree in two cases: when there is no sub-tree request and depth is
        /// nonzero, or when the request reports lazy children as loaded. It ends by setting
        /// AreLazyChildrenLoaded on the view data.
        /// </summary>
        public void LoadViewDataForLazyChildCollections( RiaSession                                    session,
                                                        EntityComponent.Entities.CustomizedViewType  customizedViewType,
                                                        EntityComponent.Entities.ViewType            viewType,
                                                        ActivityResourceViewData                     viewData,
                                                        SubTreeRequest                             subTreeRequest,
                                                        int                                          queryDepth,
                                                        IEnumerable<Filter>                        filters )
        {
            foreach( EntityComponent.Entities.ViewTypeComposition childViewTypeComposition
                     in viewType.ChildViewTypeCompositions )
                {
                }

            viewData.AreLazyChildrenLoaded = true;
        }

        /// <summary>
        /// Loads deeper levels under one view data. With no sub-tree request, depth counts the
        /// remaining levels: depth 0 returns at once, and depth 2 loads this node and gives its
        /// children depth 1. With a request, the request drives the walk: DontRefresh stops it, and
        /// only children named in the request are visited.
        /// </summary>
        public override void LoadSubTree( RiaSession                                   session,
                                                        EntityComponent.Entities.CustomizedViewType      customizedViewType,
                                                        EntityComponent.Entities.ViewType                viewType,
                                                        ViewData                                       viewData,
                                                        SubTreeRequest                                 subTreeRequest,
                                                        int                                            depth,
                                                        IEnumerable<Filter>                            filters )
        {
            // The as cast yields null both for a different ViewData subtype and for a null
            // argument. Both cases throw the ArgumentException below.
            ActivityResourceViewData activityResourceViewData = viewData as ActivityResourceViewData;
            if( activityResourceViewData == null )
            {
                throw new ArgumentException( "view data must be of type ActivityResourceViewData", nameof( viewData ) );
            }

            if( subTreeRequest == null )
            {
                // Only exactly zero stops here. The return comes before AreLazyChildrenLoaded is
                // set and before any child is visited.
                if( depth == 0 )
                    return; 

                LoadViewDataForLazyChildCollections( session,                
                                                     customizedViewType,     
                                                     viewType,               
                                                     activityResourceViewData,               
                                                     subTreeRequest,         
                                                     depth,                  
                                                     filters );              
            }
            else
            {
                // DontRefresh leaves this node and its whole subtree untouched.
                if( subTreeRequest.DontRefresh )
                    return;

                // The lazy collections are reloaded only when the request says they were loaded.
                // Either way, the child composition loop below still runs.
                if( subTreeRequest.AreLazyChildrenLoaded )
                    LoadViewDataForLazyChildCollections( session,            
                                                         customizedViewType, 
                                                         viewType,           
                                                         activityResourceViewData, 
                                                         subTreeRequest,     
                                                         depth,              
                                                         filters );          
            }

            // Walks each child composition so that each child level is handled by the service that
            // belongs to its own view type.
            foreach( EntityComponent.Entities.ViewTypeComposition childViewTypeComposition
                     in viewType.ChildViewTypeCompositions )
            {
                EntityComponent.Entities.ViewType childViewType = childViewTypeComposition.ChildViewType;

                if( !TreeQueryViewType.IsTreeQueryViewType( childViewType ) )
                    continue;
                // Resolves the customized child view from the parent's view type, its customized
                // view type and the composition. It is passed down so the child level keeps any
                // customization.
                EntityComponent.Entities.CustomizedViewType childCustomizedViewType = GetCustomizedChildViewFromViewComposition( viewType,
                                                                                                                                customizedViewType,
                                                                                                                                childViewTypeComposition );
                // Looks up the tree-grid service for the child view type, so recursion continues
                // through that service's LoadSubTree rather than this one's.
                TreeGridServiceBase childTreeServiceBase = GetTreeGridQueryService( session, childViewTypeComposition.ChildViewType );
                IEnumerable<ViewData> childViewDatas = null; 

                if( childViewDatas != null )
                {
                    foreach( ViewData childViewData in childViewDatas )
                    {
                        // Without a request, each child gets a null request and depth - 1. For
                        // example, depth 1 here gives children depth 0, and they return at once.
                        if( subTreeRequest == null )
                        {
                            childTreeServiceBase.LoadSubTree( session,
                                                              childCustomizedViewType, 
                                                              childViewType,           
                                                              childViewData,           
                                                              null,                    
                                                              depth - 1,               
                                                              filters );               
                }
                        else
                        {
                            SubTreeRequest childSubTreeRequest;
                            // With a request, a child is visited only if the request has a
                            // sub-request under its ViewDataId. That sub-request is passed down
                            // and depth still drops by one.
                            if( subTreeRequest.TryGetSubTreeSubRequest( childViewData.ViewDataId, out childSubTreeRequest ) )
                            {
                                childTreeServiceBase.LoadSubTree( session,
                                                                  childCustomizedViewType, 
                                                                  childViewType,           
                                                                  childViewData,           
                                                                  childSubTreeRequest,     
                                                                  depth - 1,               
                                                                  filters );               
                            }
                        }
                    }                        
            }
        }
        }

        /// <summary>
        /// Links this query to a parent activity query. It applies only when the parent's source
        /// table is ACTIVITY and the composition's parent view type is the activity view data type.
        /// The parent's table, result alias and identifier field become this query's parent context
        /// identifier. A hidden OwnerID column becomes the context property on this side.
        /// </summary>
        public override void SetQueryContextForViewTypeComposition( TreeQuery                            parentQuery,
                                                                    TreeQuery                            thisQuery,
                                                                    EntityComponent.Entities.ViewTypeComposition viewTypeComposition )
        {
            // Any other parent leaves thisQuery unchanged, with no context identifier and no
            // context property set.
            if( parentQuery.SourceTable.EntityName == "ACTIVITY" && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityViewData" )
            {
                thisQuery.ParentQueryContextIdentifierTable     = parentQuery.SourceTable;
                thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;

                // OwnerID is read from this query's IElement base table as a long. It uses the
                // three-argument constructor, so it has no display name or built-in name, and it
                // is hidden from view.
                TreeQueryColumnValueProperty contextProperty = new TreeQueryColumnValueProperty( thisQuery.SourceTable.BaseTableByEntityName( "IElement" ),
                                                                                               typeof( long ),
                                                                                               "OwnerID" )
                                                                  {
                                                                      IsHidden = true
                                                                  };
                // Added to the query's property list so it is part of the query, and also set as
                // the query's ContextProperty.
                thisQuery.TreeQueryProperties.Add( contextProperty );
                thisQuery.ContextProperty = contextProperty;
            }
        }


        /// <summary>
        /// No composition of this view type is lazy-loaded, whatever the parent query or
        /// composition.
        /// </summary>
        public override bool IsLazyLoadViewTypeComposition( TreeQuery                             parentQuery,
                                                            EntityComponent.Entities.ViewType            parentViewType,
                                                            EntityComponent.Entities.ViewTypeComposition viewTypeComposition )
        {
            return false;
        }

        public override ViewData QueryTreeGrid(RiaSession                              session,
                                               object                                  contextEntity,
                                               long                                    revisionPointId,
                                               ViewData                                contextViewData,
                                               IEnumerable<Filter>                       filter)
        {
            return null;
        }


        /// <summary>
        /// Builds the activity resource table descriptor. With getRevisionTable set, it uses table
        /// "ActivityResourceRevision" with ActivityResourceRevisionID, ActivityResourceID and
        /// ActivityResourceRevisionPointID. Otherwise it uses "ACTIVITYRESOURCE" with ID as both
        /// identifiers. The entity name "ACTIVITYRESOURCE" is the same in both cases, and
        /// CreateQueryJoinForViewTypePath compares against it.
        /// </summary>
        public TreeQueryTable GetQueryTable_ActivityResource(string tableAlias, bool getRevisionTable)
        {
            // The first argument switches between the revision and current table names. The
            // second, identical in both cases, is the entity name the join rules test.
            TreeQueryTable result = new TreeQueryTable(getRevisionTable ? "ActivityResourceRevision" : "ACTIVITYRESOURCE", "ACTIVITYRESOURCE", tableAlias, getRevisionTable);

            if (getRevisionTable)
                {
                result.TableIdentifierField = "ActivityResourceRevisionID";
                result.EntityIdentifierField = "ActivityResourceID";
                result.RevisionPointIdentifierField = "ActivityResourceRevisionPointID";
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ActivityResourceRevision";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
                }
            else
                {
                result.TableIdentifierField = "ID";
                result.EntityIdentifierField = result.TableIdentifierField;
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityResource";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
                }
            // The IElement base table gets the same revision flag and this alias plus "_IElement".
            // For example, alias "AR" gives "AR_IElement".
            result.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
            
            return result;
        }


        /// <summary>
        /// Builds the IElement table shared as base table by every other helper here, and it has no
        /// base table of its own. Only the revision variant sets RevisionKind and
        /// DeletedRevisionStub fields. The current variant uses IElementID as both identifiers.
        /// Both set Version, the HierarchicalOwnerId path field and the StereoTypeID owner field.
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
            // These three settings apply to both variants, after the revision-specific branch.
            result.HierarchyIdPathField = "HierarchicalOwnerId";
            result.IsElementUserdefinedPropertiesOwner = true;
            result.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";
            
            return result;
        }


        /// <summary>
        /// Project user table descriptor. It has the same shape as the activity resource one:
        /// revision table "ProjectUserRevision" keyed by ProjectUserRevisionID and ProjectUserID,
        /// or "PROJECTUSER" keyed by ID, with an IElement base table.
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
            result.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
            
            return result;
        }


        /// <summary>
        /// Project group table descriptor. Revision variant "ProjectGroupRevision" uses
        /// ProjectGroupID as the entity identifier, and current "PROJECTGROUP" uses ID.
        /// CreateProjectGroupIdProperty and the ProjectGroup join pick the same names.
        /// </summary>
        public TreeQueryTable GetQueryTable_ProjectGroup(string tableAlias, bool getRevisionTable)
        {
            TreeQueryTable result = new TreeQueryTable(getRevisionTable ? "ProjectGroupRevision" : "PROJECTGROUP", "PROJECTGROUP", tableAlias, getRevisionTable);

            if (getRevisionTable)
                {
                result.TableIdentifierField = "ProjectGroupRevisionID";
                result.EntityIdentifierField = "ProjectGroupID";
                result.RevisionPointIdentifierField = "ProjectGroupRevisionPointID";
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectGroupRevision";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
                }
            else
                {
                result.TableIdentifierField = "ID";
                result.EntityIdentifierField = result.TableIdentifierField;
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroup";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
                }
            result.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
            
            return result;
        }


        /// <summary>
        /// Matches the EntityTypeId that GetQueryTable_ActivityResource sets for the current,
        /// non-revision table.
        /// </summary>
        public override string SourceEntityFullName
        {
            get { return "Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityResource"; }
        }


        /// <summary>
        /// The query's root table, with entity name "ACTIVITYRESOURCE", which is what the first
        /// join rules require of their parent table.
        /// </summary>
        public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
        {
            return GetQueryTable_ActivityResource(aliasName, getRevisionTable);
        }


        /// <summary>
        /// Resource request table descriptor. Its entity name "RESOURCEREQUEST" is what the
        /// ResourcePool join rule requires of its parent table.
        /// </summary>
        public TreeQueryTable GetQueryTable_ResourceRequest(string tableAlias, bool getRevisionTable)
        {
            TreeQueryTable result = new TreeQueryTable(getRevisionTable ? "ResourceRequestRevision" : "RESOURCEREQUEST", "RESOURCEREQUEST", tableAlias, getRevisionTable);

            if (getRevisionTable)
                {
                result.TableIdentifierField = "ResourceRequestRevisionID";
                result.EntityIdentifierField = "ResourceRequestID";
                result.RevisionPointIdentifierField = "ResourceRequestRevisionPointID";
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ResourceRequestRevision";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
                }
            else
                {
                result.TableIdentifierField = "ID";
                result.EntityIdentifierField = result.TableIdentifierField;
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.ResourceRequest";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
                }
            result.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
            
            return result;
        }

        /// <summary>
        /// Reads FullName directly from the attribute table, not from the IElement base table that
        /// the project group and resource pool names use.
        /// </summary>
        private TreeQueryProperty CreateDatabaseUserFullNameProperty( TreeQueryTable attributeTable,
                                                                    EntityComponent.Entities.ViewAttribute viewAttribute,
                                                                    string displayName )
        {
            TreeQueryColumnValueProperty treeQueryProperty = new TreeQueryColumnValueProperty( attributeTable,
                                                                                               typeof( string ),
                                                                                               viewAttribute.Name,
                                                                                               displayName,
                                                                                               "FullName" );
            treeQueryProperty.BuiltInPropertyName = "DatabaseUserFullName";
            treeQueryProperty.IsBuiltInProperty   = true;
            return treeQueryProperty;
        }

        /// <summary>
        /// Chooses "ResourcePoolID" on revision tables and "ID" otherwise, matching
        /// GetQueryTable_ResourcePool and the ResourcePool join.
        /// </summary>
        private TreeQueryProperty CreateResourcePoolIdProperty( TreeQueryTable                           attributeTable,
                                                                EntityComponent.Entities.ViewAttribute viewAttribute,
                                                                string                               displayName )
        {
            TreeQueryColumnValueProperty treeQueryProperty = new TreeQueryColumnValueProperty( attributeTable,
                                                                                               typeof( long ),
                                                                                               viewAttribute.Name,
                                                                                               displayName,
                                                                                               attributeTable.IsRevisionTable ? "ResourcePoolID" : "ID" );
            treeQueryProperty.BuiltInPropertyName = "ResourcePoolId";
            treeQueryProperty.IsBuiltInProperty   = true;
            treeQueryProperty.IsSelectable        = false;
            return treeQueryProperty;
        }


        /// <summary>
        /// Resource pool table descriptor. Revision "ResourcePoolRevision" is keyed by
        /// ResourcePoolRevisionID and ResourcePoolID, and current "RESOURCEPOOL" by ID, with an
        /// IElement base table.
        /// </summary>
        public TreeQueryTable GetQueryTable_ResourcePool(string tableAlias, bool getRevisionTable)
        {
            TreeQueryTable result = new TreeQueryTable(getRevisionTable ? "ResourcePoolRevision" : "RESOURCEPOOL", "RESOURCEPOOL", tableAlias, getRevisionTable);

            if (getRevisionTable)
                {
                result.TableIdentifierField = "ResourcePoolRevisionID";
                result.EntityIdentifierField = "ResourcePoolID";
                result.RevisionPointIdentifierField = "ResourcePoolRevisionPointID";
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ResourcePoolRevision";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
                }
            else
                {
                result.TableIdentifierField = "ID";
                result.EntityIdentifierField = result.TableIdentifierField;
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.ResourcePool";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
                }
            result.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);

            return result;
        }




        /// <summary>
        /// Same string as the current table name and the entity name that
        /// GetQueryTable_ActivityResource uses.
        /// </summary>
        public override string SourceEntityTableName
        {
            get { return "ACTIVITYRESOURCE"; }
        }

        /// <summary>
        /// Reads DATEFROM as DateTime?, the same type CreateViewDatas casts the row value to for
        /// ResourceRequestDateFrom.
        /// </summary>
        private TreeQueryProperty CreateResourceRequestDateFromProperty( TreeQueryTable                           attributeTable,
                                                                         EntityComponent.Entities.ViewAttribute viewAttribute,
                                                                         string                               displayName )
        {
            TreeQueryColumnValueProperty treeQueryProperty = new TreeQueryColumnValueProperty( attributeTable,
                                                                                               typeof( DateTime? ),
                                                                                               viewAttribute.Name,
                                                                                               displayName,
                                                                                               "DATEFROM" );
            treeQueryProperty.BuiltInPropertyName = "ResourceRequestDateFrom";
            treeQueryProperty.IsBuiltInProperty   = true;
            return treeQueryProperty;
        }

        /// <summary>
        /// Always reads "DatabaseUserID", since both variants of GetQueryTable_DatabaseUser use
        /// that name as the entity identifier. There is no revision-dependent switch here, unlike
        /// the other Id properties.
        /// </summary>
        private TreeQueryProperty CreateDatabaseUserIdProperty( TreeQueryTable                           attributeTable,
                                                                EntityComponent.Entities.ViewAttribute viewAttribute,
                                                                string                               displayName )
        {
            TreeQueryColumnValueProperty treeQueryProperty = new TreeQueryColumnValueProperty( attributeTable,
                                                                                               typeof( long ),
                                                                                               viewAttribute.Name,
                                                                                               displayName,
                                                                                               "DatabaseUserID" );
            treeQueryProperty.BuiltInPropertyName = "DatabaseUserId";
            treeQueryProperty.IsBuiltInProperty   = true;
            treeQueryProperty.IsSelectable        = false;
            return treeQueryProperty;
        }

        /// <summary>
        /// Turns result rows into ActivityResourceViewData objects. With a null parent row it takes
        /// the base-query rows. Otherwise it takes the subquery rows under queryKey that belong to
        /// that parent row. Each value is found through BuiltInPropertyQueryResultAliases keyed by
        /// the built-in names set in the Create…Property methods.
        /// </summary>
        public override List<ViewData> CreateViewDatas( RiaSession                                    session,
                                                        EntityComponent.Entities.ViewType            viewType,
                                                        EntityComponent.Entities.CustomizedViewType  customizedViewType,
                                                        string                                     queryKey,
                                                        TreeQuerySqlResult                         queryResult,
                                                        Hashtable                                  parentViewDataResultRow )

        {
            List<ViewData> result = new List<ViewData>();

            IEnumerable<Hashtable> viewDataResultRows;

            if( parentViewDataResultRow == null )
            {
                viewDataResultRows = GetBaseQueryResultRows( queryResult );
            }
            else
            {
                viewDataResultRows = GetSubQueryResultRowsForParent( queryResult, 
                                                                          queryKey, 
                                                                          parentViewDataResultRow );
                }

            // When no row set is found, the result is an empty list rather than null.
            if( viewDataResultRows == null )
            {
                return result;
                }

            foreach( Hashtable viewDataSqlResultRow in viewDataResultRows )
            {
                // Plain values are unboxed with direct casts, so each row value must already have
                // the exact boxed type: a long for PlannedWorkingTime and a DateTime for
                // TimeStamp. The four Id values go through GetResultEntityId with the built-in
                // name and an entity name. QueryId uses the customized view type when one is
                // given, otherwise the view type.
                ActivityResourceViewData viewData = new ActivityResourceViewData
                                                        {
                    QueryId           = EntityService.GetEntityId( session, customizedViewType ?? ( object )viewType ),
                    DataServiceKind   = DataServiceKind.TreeQueryService,
                    EntityId          = queryResult.TreeQuery.SourceTable.CreateEntityId( session, viewDataSqlResultRow, queryResult.TreeQuery.ContextRevisionPoint ),
                    PlannedWorkingTimeUnit = ( EntityComponent.EntityEnums.TimeUnit )viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases[ "PlannedWorkingTimeUnit" ]],
                    PlannedWorkingTime = ( long )viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases[ "PlannedWorkingTime" ]],
                    ProjectGroupId = queryResult.GetResultEntityId( viewDataSqlResultRow, "ProjectGroupId", "PROJECTGROUP" ),
                    ProjectGroupName = ( string )viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases[ "ProjectGroupName" ]],
                    ResourcePoolName = ( string )viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases[ "ResourcePoolName" ]],
                    ResourcePoolId = queryResult.GetResultEntityId( viewDataSqlResultRow, "ResourcePoolId", "RESOURCEPOOL" ),
                    ResourceRequestDateFrom = ( DateTime? )viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases[ "ResourceRequestDateFrom" ]],
                    ResourceRequestDateTo = ( DateTime? )viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases[ "ResourceRequestDateTo" ]],
                    ResourceRequestId = queryResult.GetResultEntityId( viewDataSqlResultRow, "ResourceRequestId", "RESOURCEREQUEST" ),
                    DatabaseUserFullName = ( string )viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases[ "DatabaseUserFullName" ]],
                    DatabaseUserId = queryResult.GetResultEntityId( viewDataSqlResultRow, "DatabaseUserId", "DatabaseUser" ),
                    TimeStamp = ( DateTime )viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases[ "TimeStamp" ]],
                    AdditionalValues = queryResult.GetAdditionalColumnValues( viewDataSqlResultRow )
                };

                // Runs once per row so child compositions are handled with this row's own result
                // data.
                CreateChildViewDatasForViewCompositions( session,           
                                                         viewType,          
                                                         customizedViewType, 
                                                         queryResult,       
                                                         viewData,          
                                                         viewDataSqlResultRow );
                

                result.Add( viewData );
                }

            return result;
        }

        /// <summary>
        /// Reads the resource pool name from the Name column of the IElement base table, the same
        /// way CreateProjectGroupNameProperty does.
        /// </summary>
        private TreeQueryProperty CreateResourcePoolNameProperty( TreeQueryTable                           attributeTable,
                                                                  EntityComponent.Entities.ViewAttribute viewAttribute,
                                                                  string                               displayName )
        {
            TreeQueryColumnValueProperty treeQueryProperty = new TreeQueryColumnValueProperty( attributeTable.BaseTableByEntityName( "IElement" ),
                                                                                               typeof( string ),
                                                                                               viewAttribute.Name,
                                                                                               displayName,
                                                                                               "Name" );
            treeQueryProperty.BuiltInPropertyName = "ResourcePoolName";
            treeQueryProperty.IsBuiltInProperty   = true;
            return treeQueryProperty;
        }

        /// <summary>
        /// User table descriptor. Its entity name "USER" is what the DatabaseUser join rule
        /// requires of its parent table. Revision "UserRevision" uses UserID as the entity
        /// identifier, and current "USER" uses ID.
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
            result.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
            
            return result;
        }


        /// <summary>
        /// This service reports no manual view type compositions, whatever the arguments.
        /// </summary>
        public override bool IsManualViewTypeComposition( TreeQuery                             parentQuery,
                                                          EntityComponent.Entities.ViewType            parentViewType,
                                                          EntityComponent.Entities.ViewTypeComposition viewTypeComposition )
        {
            return false;
        }

        /// <summary>
        /// No composition here relates entities by hierarchical id, whatever the arguments.
        /// </summary>
        public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery                             parentQuery,
                                                                     EntityComponent.Entities.ViewType            parentViewType,
                                                                     EntityComponent.Entities.ViewTypeComposition viewTypeComposition)
        {
            return false;
        }


        /// <summary>
        /// Reads DATETO as DateTime?, matching the DateTime? cast for ResourceRequestDateTo in
        /// CreateViewDatas.
        /// </summary>
        private TreeQueryProperty CreateResourceRequestDateToProperty( TreeQueryTable                           attributeTable,
                                                                       EntityComponent.Entities.ViewAttribute viewAttribute,
                                                                       string                               displayName )
        {
            TreeQueryColumnValueProperty treeQueryProperty = new TreeQueryColumnValueProperty( attributeTable,
                                                                                               typeof( DateTime? ),
                                                                                               viewAttribute.Name,
                                                                                               displayName,
                                                                                               "DATETO" );
            treeQueryProperty.BuiltInPropertyName = "ResourceRequestDateTo";
            treeQueryProperty.IsBuiltInProperty   = true;
            return treeQueryProperty;
        }

        /// <summary>
        /// Chooses "ResourceRequestID" on revision tables and "ID" otherwise, matching
        /// GetQueryTable_ResourceRequest's entity identifier fields.
        /// </summary>
        private TreeQueryProperty CreateResourceRequestIdProperty( TreeQueryTable                           attributeTable,
                                                                   EntityComponent.Entities.ViewAttribute viewAttribute,
                                                                   string                               displayName )
        {
            TreeQueryColumnValueProperty treeQueryProperty = new TreeQueryColumnValueProperty( attributeTable,
                                                                                               typeof( long ),
                                                                                               viewAttribute.Name,
                                                                                               displayName,
                                                                                               attributeTable.IsRevisionTable ? "ResourceRequestID" : "ID" );
            treeQueryProperty.BuiltInPropertyName = "ResourceRequestId";
            treeQueryProperty.IsBuiltInProperty   = true;
            treeQueryProperty.IsSelectable        = false;
            return treeQueryProperty;
        }


        /// <summary>
        /// Database user table descriptor. Unlike the other helpers, its current table and entity
        /// name use the mixed-case "DatabaseUser", and its current identifier column is
        /// DatabaseUserID rather than ID.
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
            result.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
            
            return result;
        }

        /// <summary>
        /// Reads TimeStamp from the IElement base table as a non-nullable DateTime. CreateViewDatas
        /// casts it with (DateTime), so a row without a value cannot be unboxed there.
        /// </summary>
        private TreeQueryProperty CreateTimeStampProperty( TreeQueryTable            attributeTable,
                                                EntityComponent.Entities.ViewAttribute viewAttribute,
                                                string                               displayName )
        {
            TreeQueryColumnValueProperty treeQueryProperty = new TreeQueryColumnValueProperty( attributeTable.BaseTableByEntityName( "IElement" ),
                                                                                               typeof( DateTime ),
                                                                                               viewAttribute.Name,
                                                                                               displayName,
                                                                                               "TimeStamp" );
            treeQueryProperty.BuiltInPropertyName = "TimeStamp";
            treeQueryProperty.IsBuiltInProperty   = true;
            return treeQueryProperty;
        }

    }
}
