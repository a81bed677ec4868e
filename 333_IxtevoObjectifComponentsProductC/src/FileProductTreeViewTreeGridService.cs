/*
 * Builds tree-grid rows for file products by describing database tables, joins and columns to a
 * tree query, running it, and turning each result row into a FileProductTreeViewData.
 * QueryViewData drives the flow. It runs the SQL base query and its subqueries through one
 * TreeQuerySqlService, then hands the result to CreateViewDatas, which maps every row by looking
 * up column aliases under the BuiltInPropertyName values set by the Create...Property helpers.
 * Those helpers are reached through CreateProperty, which dispatches on the view attribute name.
 * The GetQueryTable_* methods describe each table in a live or a revision form and chain it to its
 * IElement base table. CreateQueryJoinForViewTypePath relies on that chain when it joins to the
 * check-out user, stereotype and current state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Constants = Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductQueryServices
{
    /// <summary>
    /// Supplies the file-product specifics that TreeGridServiceBase asks for: table descriptors,
    /// joins, column properties and the mapping from rows to view data. The BuiltInPropertyName
    /// strings set by the Create...Property helpers must match the keys that CreateViewDatas looks
    /// up in BuiltInPropertyQueryResultAliases. Renaming one side alone makes the row read miss its
    /// column.
    /// </summary>
    public class FileProductTreeViewTreeGridService : TreeGridServiceBase
    {


        /// <summary>
        /// Binds the attribute to the FileCreationDate column of attributeTable as a DateTime. The
        /// view attribute name and the chosen display name pass through unchanged.
        /// IsBuiltInProperty together with the BuiltInPropertyName lets CreateViewDatas find the
        /// column alias again by that name.
        /// </summary>
        TreeQueryProperty CreateFileCreationDateProperty(
            TreeQueryTable attributeTable, 
            ViewAttribute viewAttribute, 
            string displayName)
        {
            var property = new TreeQueryColumnValueProperty(attributeTable, typeof(System.DateTime), viewAttribute.Name, displayName, "FileCreationDate");
            property.BuiltInPropertyName = "FileCreationDate";
            property.IsBuiltInProperty = true;
            return property;
        }


        /// <summary>
        /// Same pattern as the creation date: a DateTime bound to the FileModificationDate column
        /// of attributeTable and registered under the same built-in name.
        /// </summary>
        TreeQueryProperty CreateFileModificationDateProperty(
            TreeQueryTable attributeTable, 
            ViewAttribute viewAttribute, 
            string displayName)
        {
            var property = new TreeQueryColumnValueProperty(attributeTable, typeof(System.DateTime), viewAttribute.Name, displayName, "FileModificationDate");
            property.BuiltInPropertyName = "FileModificationDate";
            property.IsBuiltInProperty = true;
            return property;
        }


        /// <summary>
        /// Binds the FileAccessDate column of attributeTable as a DateTime, registered under
        /// FileAccessDate for the row mapping in CreateViewDatas.
        /// </summary>
        TreeQueryProperty CreateFileAccessDateProperty(
            TreeQueryTable attributeTable, 
            ViewAttribute viewAttribute, 
            string displayName)
        {
            var property = new TreeQueryColumnValueProperty(attributeTable, typeof(System.DateTime), viewAttribute.Name, displayName, "FileAccessDate");
            property.BuiltInPropertyName = "FileAccessDate";
            property.IsBuiltInProperty = true;
            return property;
        }


        /// <summary>
        /// Declared as Int64, which must agree with the (System.Int64) cast used in
        /// CreateViewDatas. A column read with another boxed type would make that cast throw.
        /// </summary>
        TreeQueryProperty CreateFileSizeInBytesProperty(
            TreeQueryTable attributeTable, 
            ViewAttribute viewAttribute, 
            string displayName)
        {
            var property = new TreeQueryColumnValueProperty(attributeTable, typeof(System.Int64), viewAttribute.Name, displayName, "FileSizeInBytes");
            property.BuiltInPropertyName = "FileSizeInBytes";
            property.IsBuiltInProperty = true;
            return property;
        }


        /// <summary>
        /// The file attributes are carried as a raw Int64 column value, with no conversion into
        /// flags here. CreateViewDatas reads it with an Int64 cast.
        /// </summary>
        TreeQueryProperty CreateFileAttributesProperty(
            TreeQueryTable attributeTable, 
            ViewAttribute viewAttribute, 
            string displayName)
        {
            var property = new TreeQueryColumnValueProperty(attributeTable, typeof(System.Int64), viewAttribute.Name, displayName, "FileAttributes");
            property.BuiltInPropertyName = "FileAttributes";
            property.IsBuiltInProperty = true;
            return property;
        }


        /// <summary>
        /// A String column of attributeTable, read in CreateViewDatas with a string cast, so a null
        /// cell simply becomes a null CheckOutPath.
        /// </summary>
        TreeQueryProperty CreateCheckOutPathProperty(
            TreeQueryTable attributeTable, 
            ViewAttribute viewAttribute, 
            string displayName)
        {
            var property = new TreeQueryColumnValueProperty(attributeTable, typeof(System.String), viewAttribute.Name, displayName, "CheckOutPath");
            property.BuiltInPropertyName = "CheckOutPath";
            property.IsBuiltInProperty = true;
            return property;
        }


        /// <summary>
        /// The only date declared as Nullable&lt;DateTime&gt;, matching the nullable cast in
        /// CreateViewDatas. That cast accepts a null cell, whereas the other dates use a plain
        /// DateTime cast, which needs a value.
        /// </summary>
        TreeQueryProperty CreateCheckOutDateProperty(
            TreeQueryTable attributeTable, 
            ViewAttribute viewAttribute, 
            string displayName)
        {
            var property = new TreeQueryColumnValueProperty(attributeTable, typeof(System.Nullable<System.DateTime>), viewAttribute.Name, displayName, "CheckOutDate");
            property.BuiltInPropertyName = "CheckOutDate";
            property.IsBuiltInProperty = true;
            return property;
        }


        /// <summary>
        /// A String column on attributeTable, registered as CheckOutComputer for the row mapping.
        /// </summary>
        TreeQueryProperty CreateCheckOutComputerProperty(
            TreeQueryTable attributeTable, 
            ViewAttribute viewAttribute, 
            string displayName)
        {
            var property = new TreeQueryColumnValueProperty(attributeTable, typeof(System.String), viewAttribute.Name, displayName, "CheckOutComputer");
            property.BuiltInPropertyName = "CheckOutComputer";
            property.IsBuiltInProperty = true;
            return property;
        }


        /// <summary>
        /// Name is a column of the IElement base table, not of the file product table.
        /// BaseTableByEntityName("IElement") therefore walks the BaseTable chain built by
        /// GetQueryTable_FileProduct and binds the column to the table aliased with the "_IElement"
        /// suffix.
        /// </summary>
        TreeQueryProperty CreateNameProperty(
            TreeQueryTable attributeTable, 
            ViewAttribute viewAttribute, 
            string displayName)
        {
            var property = new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(System.String), viewAttribute.Name, displayName, "Name");
            property.BuiltInPropertyName = "Name";
            property.IsBuiltInProperty = true;
            return property;
        }

        /// <summary>
        /// Tells the base class which view data type this service produces; CreateViewDatas and
        /// LoadSubTree work only with FileProductTreeViewData.
        /// </summary>
        public override Type ViewDataType
        {
            get 
            { 
                return typeof(FileProductTreeViewData);
            }
        }

        /// <summary>
        /// Delegates to GetQueryTable_FileProduct, so getRevisionTable picks between the
        /// FileProduct and FileProductRevision descriptors. Both come with their IElement base
        /// attached.
        /// </summary>
        public override TreeQueryTable GetSourceTable(
            string aliasName, 
            bool getRevisionTable)
        {
            return GetQueryTable_FileProduct(aliasName, getRevisionTable);
        }

        public override string SourceEntityFullName
        {
            get { return "Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct"; }
        }

        public override string SourceEntityTableName
        {
            get { return "FileProduct"; }
        }

        /// <summary>
        /// Recognises three navigation paths by the parent table, the navigation property and the
        /// full name of the target type. It returns a join from a foreign key on the parent side to
        /// the target's identifier column. The target table gets a fresh alias from
        /// treeQuery.CreateTableAlias and inherits parentTable.IsRevisionTable, so a revision query
        /// joins revision tables. Example: a FileProduct parent with path CheckOutUser to
        /// DatabaseUser yields a join of CheckOutUserID onto DatabaseUserID.
        /// </summary>
        public override TreeQueryJoin CreateQueryJoinForViewTypePath(
            TreeQuery treeQuery, 
            TreeQueryTable parentTable, 
            ViewTypePath viewTypePath, 
            CustomizedViewTypePath customizedViewTypePath, 
            string viewTypeNavigationPath)
        {
            // This branch requires the parent's EntityName to be exactly FileProduct. The two
            // branches below only need an IElement somewhere in the parent's base-table chain, so
            // they match any element table. The third constructor argument is null here and
            // "IElement" in those branches, where StereoTypeID and CurrentStateID are named on the
            // IElement base.
            if (parentTable.EntityName == "FileProduct" && viewTypePath.NavigationProperty == "CheckOutUser" && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser")
            {
                //DatabaseUser
                return new TreeQueryJoin(viewTypeNavigationPath, 
                                         parentTable, 
                                         null, 
                                         "CheckOutUserID", 
                                         GetQueryTable_DatabaseUser(treeQuery.CreateTableAlias("DatabaseUser"), parentTable.IsRevisionTable), 
                                         null, 
                                         "DatabaseUserID")
                {
                    IsBuiltIn = true
                };
            }
            else if (parentTable.BaseTableByEntityName("IElement") != null && viewTypePath.NavigationProperty == "StereoType" && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType")
            {
                //IStereoType
                return new TreeQueryJoin(viewTypeNavigationPath, 
                                         parentTable, 
                                         "IElement", 
                                         "StereoTypeID", 
                                         GetQueryTable_IStereoType(treeQuery.CreateTableAlias("IStereoType"), parentTable.IsRevisionTable), 
                                         null, 
                                         "IStereoTypeID")
                {
                    IsBuiltIn = true
                };
            }
            else if (parentTable.BaseTableByEntityName("IElement") != null && viewTypePath.NavigationProperty == "CurrentState" && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.IState")
            {
                //IState
                return new TreeQueryJoin(viewTypeNavigationPath, 
                                         parentTable, 
                                         "IElement", 
                                         "CurrentStateID", 
                                         GetQueryTable_IState(treeQuery.CreateTableAlias("IState"), parentTable.IsRevisionTable), 
                                         null, 
                                         "IStateID")
                {
                    IsBuiltIn = true
                };
            }
            // Any other combination of parent, property and target gets null; no join is built
            // here for it.
            return null;
        }

        /// <summary>
        /// Maps a view attribute to a query property purely by its Name string, with each accepted
        /// name routed to one helper. Several accepted names contain a space, such as "CheckOutUser
        /// Id", "StereoType Name" and "CurrentState Icon", and they are matched exactly as written.
        /// The helpers then register them under space-free BuiltInPropertyName keys such as
        /// CheckOutUserId.
        /// </summary>
        public override TreeQueryProperty CreateProperty(
            TreeQueryTable attributeTable, 
            ViewAttribute viewAttribute, 
            CustomizedViewAttribute customizedViewAttribute)
        {
            // When a customized attribute is given, its DisplayName is used as it stands.
            // Otherwise the attribute name doubles as the label.
            var displayName = customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;
            if (viewAttribute.Name == "FileCreationDate")
            {
                return CreateFileCreationDateProperty(
                    attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "FileModificationDate")
            {
                return CreateFileModificationDateProperty(
                    attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "FileAccessDate")
            {
                return CreateFileAccessDateProperty(
                    attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "FileSizeInBytes")
            {
                return CreateFileSizeInBytesProperty(
                    attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "FileAttributes")
            {
                return CreateFileAttributesProperty(
                    attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "CheckOutPath")
            {
                return CreateCheckOutPathProperty(
                    attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "CheckOutDate")
            {
                return CreateCheckOutDateProperty(
                    attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "CheckOutComputer")
            {
                return CreateCheckOutComputerProperty(
                    attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "Name")
            {
                return CreateNameProperty(
                    attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "CheckOutUserName")
            {
                return CreateCheckOutUserNameProperty(
                    attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "CheckOutUser Id")
            {
                return CreateCheckOutUserIdProperty(
                    attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "TimeStamp")
            {
                return CreateTimeStampProperty(
                    attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "CheckOutUser TimeStamp")
            {
                return CreateCheckOutUserTimeStampProperty(
                    attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "CurrentUserIsAdminForFile")
            {
                return CreateCurrentUserIsAdminForFileProperty(
                    attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "StereoType Name")
            {
                return CreateStereoTypeNameProperty(
                    attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "CurrentState Icon")
            {
                return CreateCurrentStateIconProperty(
                    attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "CurrentState Name")
            {
                return CreateCurrentStateNameProperty(
                    attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "StereoType Id")
            {
                return CreateStereoTypeIdProperty(
                    attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "CurrentState Id")
            {
                return CreateCurrentStateIdProperty(
                    attributeTable, viewAttribute, displayName);
            }
            else
            {
                // Any unlisted name throws a plain Exception. Adding an attribute therefore needs
                // a branch here, a helper with a BuiltInPropertyName, and a matching read in
                // CreateViewDatas.
                throw new Exception("Invalid property name");
            }
        }

        /// <summary>
        /// Turns query result rows into view data in two passes. The first creates one
        /// FileProductTreeViewData per row and fills every built-in value from the row. The second
        /// fills CurrentUserIsAdminForFile, which has no column and is computed per entity from the
        /// session's database user.
        /// </summary>
        public override List<ViewData> CreateViewDatas(
            RiaSession session, 
            ViewType viewType, 
            CustomizedViewType customizedViewType, 
            string queryKey, 
            TreeQuerySqlResult queryResult, 
            Hashtable parentViewDataResultRow)
        {
            var result = new List<ViewData>();

            IEnumerable<Hashtable> queryResultRows;
            // QueryViewData passes null for the parent row, which selects the base query's rows. A
            // non-null parent row instead selects the subquery rows registered under queryKey for
            // that parent.
            if (parentViewDataResultRow == null)
            {
                queryResultRows = GetBaseQueryResultRows(queryResult);
            }
            else
            {
                queryResultRows = GetSubQueryResultRowsForParent(
                    queryResult, queryKey, parentViewDataResultRow);
            }
            
            // A null row set yields an empty list rather than null, so callers can always
            // enumerate the result.
            if (queryResultRows == null)
            {
                return result;
            }
            
            foreach(var rowData in queryResultRows)
            {
                var viewData = new FileProductTreeViewData();
                // The (object) cast lets ?? choose between two different types. The query id is
                // the entity id of the customized view type when one exists, and of the plain view
                // type otherwise.
                viewData.QueryId = EntityService.GetEntityId(session, (object)customizedViewType ?? viewType);
                viewData.DataServiceKind = DataServiceKind.TreeQueryService;
                // The entity id is built from the row's identifier columns together with the
                // query's context revision point, so rows from a revision query identify the
                // entity at that point.
                viewData.EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, rowData, queryResult.TreeQuery.ContextRevisionPoint);
            // Each built-in value is found by taking the alias recorded under its
            // BuiltInPropertyName and indexing the row with it. The direct DateTime and Int64
            // casts need the cell to hold a boxed value of exactly that type; a null cell or
            // another type throws.
            viewData.FileCreationDate = (System.DateTime)rowData[queryResult.BuiltInPropertyQueryResultAliases["FileCreationDate"]];
            viewData.FileModificationDate = (System.DateTime)rowData[queryResult.BuiltInPropertyQueryResultAliases["FileModificationDate"]];
            viewData.FileAccessDate = (System.DateTime)rowData[queryResult.BuiltInPropertyQueryResultAliases["FileAccessDate"]];
            viewData.FileSizeInBytes = (System.Int64)rowData[queryResult.BuiltInPropertyQueryResultAliases["FileSizeInBytes"]];
            viewData.FileAttributes = (System.Int64)rowData[queryResult.BuiltInPropertyQueryResultAliases["FileAttributes"]];
            viewData.CheckOutPath = (System.String)rowData[queryResult.BuiltInPropertyQueryResultAliases["CheckOutPath"]];
            // The nullable cast lets a row without a check-out date produce null instead of
            // failing.
            viewData.CheckOutDate = (System.Nullable<System.DateTime>)rowData[queryResult.BuiltInPropertyQueryResultAliases["CheckOutDate"]];
            viewData.CheckOutComputer = (System.String)rowData[queryResult.BuiltInPropertyQueryResultAliases["CheckOutComputer"]];
            viewData.Name = (System.String)rowData[queryResult.BuiltInPropertyQueryResultAliases["Name"]];
            viewData.CheckOutUserName = (System.String)rowData[queryResult.BuiltInPropertyQueryResultAliases["CheckOutUserName"]];
            // Entity ids are not cast from a single cell. GetResultEntityId receives the built-in
            // name and the target entity name, DatabaseUser here and IStereoType and IState below.
            viewData.CheckOutUserId = queryResult.GetResultEntityId(rowData, "CheckOutUserId", "DatabaseUser");
            viewData.TimeStamp = (System.DateTime)rowData[queryResult.BuiltInPropertyQueryResultAliases["TimeStamp"]];
            // The as-cast yields null for any cell that is not a boxed DateTime, and
            // GetValueOrDefault turns that null into default(DateTime). A missing check-out user
            // timestamp therefore never throws.
            viewData.CheckOutUserTimeStamp = (rowData[queryResult.BuiltInPropertyQueryResultAliases["CheckOutUserTimeStamp"]] as System.Nullable<System.DateTime>).GetValueOrDefault();
            viewData.StereoTypeName = (System.String)rowData[queryResult.BuiltInPropertyQueryResultAliases["StereoTypeName"]];
            // The icon bytes are taken as they are; CreateCurrentStateIconProperty marks the
            // column with ByteArrayFormat.Image.
            viewData.CurrentStateIcon = (System.Byte[])rowData[queryResult.BuiltInPropertyQueryResultAliases["CurrentStateIcon"]];
            viewData.CurrentStateName = (System.String)rowData[queryResult.BuiltInPropertyQueryResultAliases["CurrentStateName"]];
            viewData.StereoTypeId = queryResult.GetResultEntityId(rowData, "StereoTypeId", "IStereoType");
            viewData.CurrentStateId = queryResult.GetResultEntityId(rowData, "CurrentStateId", "IState");
                // Values of query columns that are not among the built-ins above are kept
                // separately in AdditionalValues.
                viewData.AdditionalValues = queryResult.GetAdditionalColumnValues(rowData);
                
                CreateChildViewDatasForViewCompositions(
                    session, 
                    viewType, 
                    customizedViewType,
                    queryResult, 
                    viewData, 
                    rowData);
                    
                // Each view data gets its own new AdditionalChildRows collection. LoadSubTree
                // later hands the items of this collection to LoadSubTreeForViewTypeExtensions.
                viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);

                result.Add(viewData);
            
            }

            // Completing CurrentUserIsAdminForFile
            var dbUser = session.GetDatabaseUser();
            // Without a database user on the session the whole second pass is skipped, and
            // CurrentUserIsAdminForFile keeps the value the view data was created with.
            if (dbUser != null)
            {
                foreach(FileProductTreeViewData viewData in result)
                {
                    // Rows whose entity id has a ContextId of 0 are left out. Every other row
                    // costs one QueryEntity call plus one admin check, so the work grows with the
                    // number of rows.
                    if (viewData.EntityId.ContextId != 0)
                    {
    					var element = EntityService.QueryEntity<IElement>(session, viewData.EntityId.ContextId);
                        // The admin flag is worked out against the IElement loaded for this row's
                        // context id, not against the file product view data itself.
                        viewData.CurrentUserIsAdminForFile = dbUser.IsAdminInContextOfElement(session, element);
                    }
                }
            }

            return result;
        
        }

       
        void CreateChildViewDatasForViewCompositions(
            RiaSession session, 
            ViewType viewType, 
            CustomizedViewType customizedViewType, 
            TreeQuerySqlResult queryResult, 
            FileProductTreeViewData viewData, 
            Hashtable viewDataSqlResultRow)
        {
        
        
            foreach(var viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
        
                if (Constants.TreeQueryViewType.IsTreeQueryViewType(viewTypeComposition.ChildViewType))
                {
                    var customizedChildViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                    var queryForTypeKey = GetQueryKey(queryResult.TreeQuery, viewTypeComposition);

        
                }
        
            }
        }

        /// <summary>
        /// Runs the base query, then its subqueries, then the manual view-composition subqueries,
        /// all on the same sqlService. Only after that does it map sqlService.Result, so every row
        /// set exists before CreateViewDatas reads it. Passing null as the parent row selects the
        /// base rows.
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
            ExecuteSqlManualViewCompositionSubQueries(session, sqlService, query, queryContext, viewType, customizedViewType);
            return CreateViewDatas(
                session, viewType, customizedViewType, query.Key, sqlService.Result, null);
        }


        /// <summary>
        /// Ends with a fresh, empty AdditionalChildRows collection and AreLazyChildrenLoaded set to
        /// true, whatever the view data held before.
        /// </summary>
        public void LoadViewDataForLazyChildCollections(
            RiaSession session, 
            CustomizedViewType customizedViewType, 
            ViewType viewType, 
            FileProductTreeViewData viewData, 
            SubTreeRequest subTreeRequest, 
            Int32 queryDepth,
            IEnumerable<Filter> filters)
        {
            foreach(var viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
            }

            // Replacing the collection drops any rows it held. The flag set on the next line
            // records that the lazy load has run.
            viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
            viewData.AreLazyChildrenLoaded = true;

        }


        /// <summary>
        /// Expands a view data's subtree. With no subTreeRequest, the depth limits expansion and a
        /// depth of 0 stops at once. With a request, DontRefresh stops at once and
        /// AreLazyChildrenLoaded asks for a lazy reload. Extension rows are then processed with the
        /// depth reduced by one. Example: request null and depth 2 reloads the lazy children, then
        /// passes the extension rows on with depth 1.
        /// </summary>
        public override void LoadSubTree(
            RiaSession session, 
            CustomizedViewType customizedViewType, 
            ViewType viewType, 
            ViewData viewData, 
            SubTreeRequest subTreeRequest, 
            Int32 depth,
            IEnumerable<Filter> filters)
        {
            // The as-cast plus null check rejects both a null view data and a view data of another
            // type with the same ArgumentException.
            var viewDataCast = viewData as FileProductTreeViewData;
            if (viewDataCast == null)
            {
                throw new ArgumentException("view data must be of type FileProductTreeViewData", "viewData");
            }

            if (subTreeRequest == null)
            {
                // Depth 0 returns before anything is loaded, so neither lazy children nor
                // extension rows are touched.
                if (depth == 0)
                {
                    return;
                }
            
                LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, viewDataCast, subTreeRequest, depth, filters);
            }
            else
            {
                // A request marked DontRefresh leaves the view data and its subtree as they are.
                if (subTreeRequest.DontRefresh)
                {
                    return;
                }
            
                // With a request present, lazy children are reloaded only when the request reports
                // them as loaded. Otherwise only the composition and extension steps below run.
                if (subTreeRequest.AreLazyChildrenLoaded)
                {
                    LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, viewDataCast, subTreeRequest, depth, filters);
                }
            }

            // load sub trees for view compositions
        
            foreach(var viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                
                var childViewType = viewTypeComposition.ChildViewType;
                if (Constants.TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    var customizedChildViewType = GetCustomizedChildViewFromViewComposition(
                        viewType, customizedViewType, viewTypeComposition);
                    var childViewDataService = GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);
                    IEnumerable<ViewData> childViewDatas = null;
                    if(childViewDatas != null)
                    {
                        foreach(var childViewData in childViewDatas)
                        {
						    if (subTreeRequest == null)
						    {
							    childViewDataService.LoadSubTree(session, customizedChildViewType, childViewType, childViewData, null, depth - 1, filters);
						    }
						    else
						    {
                                SubTreeRequest subTreeSubRequest;
							    if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out subTreeSubRequest))
							    {							
							        childViewDataService.LoadSubTree(session, customizedChildViewType, childViewType, childViewData, subTreeSubRequest, depth - 1, filters);
							    }							
						    }
						}
                    }
                }
            }

            // The extension step needs AdditionalChildRows. It is always set by CreateViewDatas
            // and LoadViewDataForLazyChildCollections, but a view data with a null collection
            // skips this step.
            if (viewDataCast.AdditionalChildRows != null)
            {
                LoadSubTreeForViewTypeExtensions(session, customizedViewType, viewType, viewDataCast.AdditionalChildRows.Items, subTreeRequest, depth - 1, filters);
            }

        }

        /// <summary>
        /// Acts only when the parent query reads DirectoryProduct and the parent view type is
        /// DirectoryProductTreeViewData; every other combination leaves thisQuery unchanged. In
        /// that case the parent's source table and its entity identifier alias and field become
        /// this query's parent context identifier. A hidden OwnerID column from the file's IElement
        /// base becomes the context property, which ties each file row to a directory through its
        /// OwnerID.
        /// </summary>
        public override void SetQueryContextForViewTypeComposition(
            TreeQuery parentQuery, 
            TreeQuery thisQuery, 
            ViewTypeComposition viewTypeComposition)
        {
            if (parentQuery.SourceTable.EntityName == "DirectoryProduct" && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.DirectoryProductTreeViewData")
            {
                thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
                thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;

                // OwnerID is taken from the IElement base of thisQuery's source table, so that
                // source table's chain must contain an IElement table, as
                // GetQueryTable_FileProduct provides.
                var ownerIdProperty = new TreeQueryColumnValueProperty(thisQuery.SourceTable.BaseTableByEntityName(
                    "IElement"), 
                    typeof(Int64), 
                    "OwnerID");
                // Hidden so that the OwnerID column serves the context link without showing up as
                // a grid column. It is still added to the query's properties on the next line so
                // the SQL can select it.
                ownerIdProperty.IsHidden = true;
                thisQuery.TreeQueryProperties.Add(ownerIdProperty);
                
                thisQuery.ContextProperty = ownerIdProperty;
            }
        }

        public override void SetQueryContextForViewTypeExtension(
            TreeQuery parentQuery, 
            TreeQuery thisQuery, 
            ViewTypeExtension viewTypeExtension)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Reports no view-type composition as lazily loaded, for any parent query or view type.
        /// </summary>
        public override bool IsLazyLoadViewTypeComposition(
            TreeQuery parentQuery, 
            ViewType parentViewType, 
            ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        public override ViewData QueryTreeGrid(
            RiaSession session, 
            object contextEntity, 
            Int64 revisionPointId, 
            ViewData contextViewData, 
            IEnumerable<Filter> filter)
        {
            return null;
        }

        /// <summary>
        /// Describes the file product table for a tree query. getRevisionTable picks the revision
        /// table and its identifier fields. Either way an IElement base table is attached with the
        /// alias extended by "_IElement". Example: alias "FileProduct1" with false gives table
        /// FileProduct keyed by FileProductID, with base IElement aliased "FileProduct1_IElement".
        /// </summary>
        public TreeQueryTable GetQueryTable_FileProduct(
            string tableAlias, 
            Boolean getRevisionTable)
        {
            var result = new TreeQueryTable(getRevisionTable ? "FileProductRevision" : "FileProduct", "FileProduct", tableAlias, getRevisionTable);

            // A revision row has its own key, FileProductRevisionID, separate from the entity key
            // FileProductID, plus a revision point field. The live table uses one column for both
            // keys.
            if (getRevisionTable)
            {
                result.TableIdentifierField = "FileProductRevisionID";
                result.EntityIdentifierField = "FileProductID";
                result.RevisionPointIdentifierField = "FileProductRevisionPointID";
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.FileProductRevision";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                result.TableIdentifierField = "FileProductID";
                result.EntityIdentifierField = result.TableIdentifierField;
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }
            // This BaseTable link is what BaseTableByEntityName("IElement") follows for Name,
            // TimeStamp, OwnerID and the StereoType and CurrentState joins.
            result.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
            return result;
        }
        
        /// <summary>
        /// Builds the root of every element chain here; it sets no BaseTable. Compared with the
        /// derived tables, only this one (and IStereoType) sets RevisionKindField and
        /// DeletedRevisionStubField in revision mode. Version is the version field in both modes.
        /// </summary>
        public TreeQueryTable GetQueryTable_IElement(
            string tableAlias, 
            Boolean getRevisionTable)
        {
            var result = new TreeQueryTable(
                getRevisionTable ? "IElementRevision" : "IElement", 
                "IElement",
                tableAlias,
                getRevisionTable);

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
            // These settings hold in both modes: HierarchicalOwnerId is the hierarchy path field,
            // and the element's user-defined properties are tied to its stereotype through
            // StereoTypeID.
            result.HierarchyIdPathField = "HierarchicalOwnerId";
            result.IsElementUserdefinedPropertiesOwner = true;
            result.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";
            return result;
        }
        /// <summary>
        /// Reads the FullName column of attributeTable but registers it as CheckOutUserName, the
        /// key under which CreateViewDatas reads it.
        /// </summary>
        TreeQueryProperty CreateCheckOutUserNameProperty(
            TreeQueryTable attributeTable, 
            ViewAttribute viewAttribute, 
            string displayName)
        {
            var property = new TreeQueryColumnValueProperty(attributeTable, typeof(System.String), viewAttribute.Name, displayName, "FullName");
            property.BuiltInPropertyName = "CheckOutUserName";
            property.IsBuiltInProperty = true;
            return property;
        }


        /// <summary>
        /// Binds the DatabaseUserID column as an Int64 under CheckOutUserId. IsSelectable is false,
        /// and the value reaches the view data through GetResultEntityId rather than a column cast.
        /// </summary>
        TreeQueryProperty CreateCheckOutUserIdProperty(
            TreeQueryTable attributeTable, 
            ViewAttribute viewAttribute, 
            string displayName)
        {
            var property = new TreeQueryColumnValueProperty(attributeTable, typeof(System.Int64), viewAttribute.Name, displayName, "DatabaseUserID");
            property.BuiltInPropertyName = "CheckOutUserId";
            property.IsBuiltInProperty = true;
            property.IsSelectable = false;
            return property;
        }

        /// <summary>
        /// Reports no composition as manual, for any parent query or view type.
        /// </summary>
        public override bool IsManualViewTypeComposition(
            TreeQuery parentQuery, 
            ViewType parentViewType, 
            ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        /// <summary>
        /// Reports no composition as related through the hierarchical id, for any parent query or
        /// view type.
        /// </summary>
        public override bool IsEntityRelationshipUsingHierarchicalId(
            TreeQuery parentQuery, 
            ViewType parentViewType, 
            ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        /// <summary>
        /// The same layout as the file product table: a DatabaseUser or DatabaseUserRevision table
        /// with an IElement base whose alias ends in "_IElement". The base lets element columns of
        /// the checked-out user be reached through BaseTableByEntityName.
        /// </summary>
        public TreeQueryTable GetQueryTable_DatabaseUser(
            string tableAlias, 
            Boolean getRevisionTable)
        {
            var result = new TreeQueryTable(getRevisionTable ? "DatabaseUserRevision" : "DatabaseUser", "DatabaseUser", tableAlias, getRevisionTable);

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
        /// TimeStamp is a column of the IElement base, so it binds to the table found by
        /// BaseTableByEntityName("IElement") from attributeTable. CreateViewDatas reads it with a
        /// plain DateTime cast.
        /// </summary>
        TreeQueryProperty CreateTimeStampProperty(
            TreeQueryTable attributeTable, 
            ViewAttribute viewAttribute, 
            string displayName)
        {
            var property = new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(System.DateTime), viewAttribute.Name, displayName, "TimeStamp");
            property.BuiltInPropertyName = "TimeStamp";
            property.IsBuiltInProperty = true;
            return property;
        }


        /// <summary>
        /// Binds the TimeStamp column of attributeTable's IElement base under its own key,
        /// CheckOutUserTimeStamp. CreateViewDatas reads this key separately and falls back to
        /// default(DateTime) when the cell holds no DateTime.
        /// </summary>
        TreeQueryProperty CreateCheckOutUserTimeStampProperty(
            TreeQueryTable attributeTable, 
            ViewAttribute viewAttribute, 
            string displayName)
        {
            var property = new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(System.DateTime), viewAttribute.Name, displayName, "TimeStamp");
            property.BuiltInPropertyName = "CheckOutUserTimeStamp";
            property.IsBuiltInProperty = true;
            return property;
        }


        /// <summary>
        /// A custom property with no column behind it, marked not selectable. Its value is not read
        /// from rows; CreateViewDatas fills CurrentUserIsAdminForFile in its second pass.
        /// </summary>
        TreeQueryProperty CreateCurrentUserIsAdminForFileProperty(
            TreeQueryTable attributeTable, 
            ViewAttribute viewAttribute, 
            string displayName)
        {
            var property = new TreeQueryCustomProperty(attributeTable, typeof(System.Boolean), viewAttribute.Name, displayName);
            property.BuiltInPropertyName = "CurrentUserIsAdminForFile";
            property.IsBuiltInProperty = true;
            property.IsSelectable = false;

            return property;
        }


        /// <summary>
        /// Reads the Name column of attributeTable and registers it as StereoTypeName, so it stays
        /// apart from the element's own Name key.
        /// </summary>
        TreeQueryProperty CreateStereoTypeNameProperty(
            TreeQueryTable attributeTable, 
            ViewAttribute viewAttribute, 
            string displayName)
        {
            var property = new TreeQueryColumnValueProperty(attributeTable, typeof(System.String), viewAttribute.Name, displayName, "Name");
            property.BuiltInPropertyName = "StereoTypeName";
            property.IsBuiltInProperty = true;
            return property;
        }


        /// <summary>
        /// Declares the Icon column as a byte array flagged as an image. CreateViewDatas copies the
        /// bytes into CurrentStateIcon without conversion.
        /// </summary>
        TreeQueryProperty CreateCurrentStateIconProperty(
            TreeQueryTable attributeTable, 
            ViewAttribute viewAttribute, 
            string displayName)
        {
            var property = new TreeQueryColumnValueProperty(attributeTable, typeof(System.Byte[]), viewAttribute.Name, displayName, "Icon");
            property.ByteArrayFormat = Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ByteArrayFormat.Image;
            property.BuiltInPropertyName = "CurrentStateIcon";
            property.IsBuiltInProperty = true;
            return property;
        }


        /// <summary>
        /// Binds Name on attributeTable's IElement base. When attributeTable is an IState table
        /// from GetQueryTable_IState, its chain reaches IElement through the IStateElement table.
        /// </summary>
        TreeQueryProperty CreateCurrentStateNameProperty(
            TreeQueryTable attributeTable, 
            ViewAttribute viewAttribute, 
            string displayName)
        {
            var property = new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(System.String), viewAttribute.Name, displayName, "Name");
            property.BuiltInPropertyName = "CurrentStateName";
            property.IsBuiltInProperty = true;
            return property;
        }


        /// <summary>
        /// Binds the IStereoTypeID column under StereoTypeId; CreateViewDatas reads the value
        /// through GetResultEntityId with IStereoType as the entity name.
        /// </summary>
        TreeQueryProperty CreateStereoTypeIdProperty(
            TreeQueryTable attributeTable, 
            ViewAttribute viewAttribute, 
            string displayName)
        {
            var property = new TreeQueryColumnValueProperty(attributeTable, typeof(System.Int64), viewAttribute.Name, displayName, "IStereoTypeID");
            property.BuiltInPropertyName = "StereoTypeId";
            property.IsBuiltInProperty = true;
            return property;
        }


        /// <summary>
        /// Binds the IStateID column under CurrentStateId, read in CreateViewDatas through
        /// GetResultEntityId with IState as the entity name.
        /// </summary>
        TreeQueryProperty CreateCurrentStateIdProperty(
            TreeQueryTable attributeTable, 
            ViewAttribute viewAttribute, 
            string displayName)
        {
            var property = new TreeQueryColumnValueProperty(attributeTable, typeof(System.Int64), viewAttribute.Name, displayName, "IStateID");
            property.BuiltInPropertyName = "CurrentStateId";
            property.IsBuiltInProperty = true;
            return property;
        }

        /// <summary>
        /// A standalone table: no BaseTable is set, and both the entity type and the super type
        /// name IStereoType itself. Like IElement, its revision form sets RevisionKindField and
        /// DeletedRevisionStubField.
        /// </summary>
        public TreeQueryTable GetQueryTable_IStereoType(
            string tableAlias, 
            Boolean getRevisionTable)
        {
            var result = new TreeQueryTable(
                getRevisionTable ? "IStereoTypeRevision" : "IStereoType", 
                "IStereoType",
                tableAlias,
                getRevisionTable);

            if (getRevisionTable)
            {
                result.TableIdentifierField = "IStereoTypeRevisionID";
                result.EntityIdentifierField = "IStereoTypeID";
                result.RevisionPointIdentifierField = "IStereoTypeRevisionPointID";
                result.RevisionKindField = "RevisionKind";
                result.DeletedRevisionStubField = "DeletedRevisionStub";
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision";
                result.VersionField = "Version";                
            }
            else
            {
                result.TableIdentifierField = "IStereoTypeID";
                result.EntityIdentifierField = result.TableIdentifierField;
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType";
                result.VersionField = "Version";                
            }
            return result;
        }
        
        /// <summary>
        /// The IState table takes IStateElement as its base, which in turn takes IElement. Example:
        /// alias "IState1" yields bases aliased "IState1_IStateElement" and
        /// "IState1_IStateElement_IElement".
        /// </summary>
        public TreeQueryTable GetQueryTable_IState(
            string tableAlias, 
            Boolean getRevisionTable)
        {
            var result = new TreeQueryTable(
                getRevisionTable ? "IStateRevision" : "IState", 
                "IState",
                tableAlias,
                getRevisionTable);

            if (getRevisionTable)
            {
                result.TableIdentifierField = "IStateRevisionID";
                result.EntityIdentifierField = "IStateID";
                result.RevisionPointIdentifierField = "IStateRevisionPointID";
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStateRevision";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                result.TableIdentifierField = "IStateID";
                result.EntityIdentifierField = result.TableIdentifierField;
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IState";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }
            result.BaseTable = GetQueryTable_IStateElement(tableAlias + "_IStateElement", getRevisionTable);
            return result;
        }
        
        /// <summary>
        /// The middle link of the IState chain. It sets IStateElement key fields for both modes and
        /// attaches an IElement base with the "_IElement" suffix added to its own alias.
        /// </summary>
        public TreeQueryTable GetQueryTable_IStateElement(
            string tableAlias, 
            Boolean getRevisionTable)
        {
            var result = new TreeQueryTable(
                getRevisionTable ? "IStateElementRevision" : "IStateElement", 
                "IStateElement",
                tableAlias,
                getRevisionTable);

            if (getRevisionTable)
            {
                result.TableIdentifierField = "IStateElementRevisionID";
                result.EntityIdentifierField = "IStateElementID";
                result.RevisionPointIdentifierField = "IStateElementRevisionPointID";
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStateElementRevision";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                result.TableIdentifierField = "IStateElementID";
                result.EntityIdentifierField = result.TableIdentifierField;
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IStateElement";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }
            result.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
            return result;
        }
    }
}
