/*
 * Describes a tree grid whose rows are ActivityRealizePackageRship records, returned as
 * RequirementsBacklogActivityViewData. The GetQueryTable_ methods build chains of TreeQueryTable
 * objects (ActivityRealizePackageRship over IDependsRelationship over IElement, and Activity over
 * IElement), each in either live or revision form. CreateProperty and
 * CreateQueryJoinForViewTypePath map view attributes and the Activity navigation onto columns of
 * those chains. QueryViewData runs the SQL through TreeQuerySqlService, and CreateViewDatas then
 * reads each result row through the aliases registered under each property's BuiltInPropertyName,
 * so those names must match the keys read back.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementQueryServices
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServiceInterface;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
    
    
    /// <summary>
    /// Tree-grid query service for the requirements backlog activity view; it supplies the table
    /// chain, the columns, the joins and the parent context that the shared TreeGridServiceBase
    /// machinery uses to build and run its SQL.
    /// </summary>
    public class RequirementsBacklogActivityViewTreeGridService : TreeGridServiceBase
    {
        /// <summary>
        /// Maps the "Activity Workload" attribute to the WORKLOAD column of the given table as a
        /// long; the BuiltInPropertyName "ActivityWorkload" is the key CreateViewDatas later uses
        /// to find this column's alias in the result.
        /// </summary>
        private TreeQueryProperty CreateActivityWorkloadProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, String displayName)
        {
            var result = new TreeQueryColumnValueProperty(
                table: attributeTable,
                propertyType: typeof(long),
                name: viewAttribute.Name,
                columnCaption: displayName,
                fieldName: "WORKLOAD");
            result.BuiltInPropertyName = "ActivityWorkload";
            result.IsBuiltInProperty = true;
            return result;
        }

        /// <summary>
        /// Maps the "Activity Id" attribute to the entity identifier column, whose name depends on
        /// the table form: the revision table stores it in ActivityID, the live table in ID, which
        /// are the EntityIdentifierField values GetQueryTable_Activity sets, so both forms yield
        /// the entity id rather than a revision row id.
        /// </summary>
        private TreeQueryProperty CreateActivityIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, String displayName)
        {
            var result = new TreeQueryColumnValueProperty(
                table: attributeTable,
                propertyType: typeof(long),
                name: viewAttribute.Name,
                columnCaption: displayName,
                fieldName: attributeTable.IsRevisionTable ? "ActivityID" : "ID");
            result.BuiltInPropertyName = "ActivityId";
            result.IsBuiltInProperty = true;
            return result;
        }
        

        /// <summary>
        /// The view data type this service produces; CreateViewDatas builds exactly this type for
        /// every result row.
        /// </summary>
        public override Type ViewDataType
        {
            get
            {
                return typeof(RequirementsBacklogActivityViewData);
            }
        }
 
        /// <summary>
        /// Get/Create the query table for this tree query service
        /// </summary>
        /// <param name="aliasName"></param>
        /// <param name="getRevisionTable"></param>
        /// <returns></returns>
        public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
        {
            // The alias given here names the top table only; each base table below it gets a
            // suffixed alias built from it, as GetQueryTable_ActivityRealizePackageRship shows.
            return GetQueryTable_ActivityRealizePackageRship(aliasName, getRevisionTable);
        }
        
        
        /// <summary>
        /// Returns the full type name of the entity which is the object being displayted in this tree grid type
        /// </summary>
        public override string SourceEntityFullName
        {
            get
            {
                // Must name the same entity type as the EntityTypeId that
                // GetQueryTable_ActivityRealizePackageRship sets for the live table.
                return "Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityRealizePackageRship";
            }
        }
        
        /// <summary>
        /// Returns the database table name of the entity which is the object being displayted in this tree grid type
        /// </summary>
        public override string SourceEntityTableName
        {
            get
            {
                // Matches the live tableName used in GetQueryTable_ActivityRealizePackageRship;
                // the revision form uses the "Revision" suffix instead.
                return "ActivityRealizePackageRship";
            }
        }

        
        /// <summary>
        /// Builds the one join this view supports: when the parent table's base chain contains
        /// IDependsRelationship and the path navigates "Activity" to the Activity entity, the
        /// relationship's ClientElementID is joined to the IElementID of a new Activity table. Any
        /// other combination of parent table and path returns null.
        /// </summary>
        public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
        {
            if(parentTable.BaseTableByEntityName("IDependsRelationship") != null)
            {
                if(viewTypePath.NavigationProperty == "Activity" && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity")
                {
                     // The Activity table takes the revision mode of the parent table, so a
                     // revision query joins revision tables throughout; its alias comes from
                     // treeQuery.CreateTableAlias rather than a fixed string.
                     return new TreeQueryJoin(viewTypeNavigationPath, parentTable, "IDependsRelationship", "ClientElementID", GetQueryTable_Activity(treeQuery.CreateTableAlias("Activity"), parentTable.IsRevisionTable), "IElement", "IElementID"){IsBuiltIn = true};
                }
            }
            return null;
        }

        /// <summary>
        /// Method for creating properties
        /// 
        /// </summary>
        /// <param name="attributeTable"></param>
        /// <param name="viewAttribute"></param>
        /// <param name="customizedViewAttribute"></param>
        /// <returns></returns>
        public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
        {
            // A customized attribute's DisplayName wins when one is given; with no customization
            // the caption falls back to the raw attribute name.
            var displayName = customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;
            // Dispatch uses exact string comparison on the attribute name; only these three names
            // are accepted, and any other name, including a different casing, reaches the
            // exception below.
            if(viewAttribute.Name == "Activity Workload")
            {
                return CreateActivityWorkloadProperty(attributeTable, viewAttribute, displayName);
            }
            if(viewAttribute.Name == "Activity Id")
            {
                return CreateActivityIdProperty(attributeTable, viewAttribute, displayName);
            }
            if(viewAttribute.Name == "TimeStamp")
            {
                return CreateTimeStampProperty(attributeTable, viewAttribute, displayName);
            }
            throw new Exception("Invalid property name");
        }
        
        /// <summary>
        /// Create View Datas from SQL query query results
        /// </summary>
        /// <param name="session"></param>
        /// <param name="viewType"></param>
        /// <param name="customizedViewType"></param>
        /// <param name="queryKey"></param>
        /// <param name="queryResult"></param>
        /// <param name="parentViewDataResultRow"></param>
        /// <returns></returns>
        public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
        {
            // Returns a list even when there are no rows, so callers can iterate without a null
            // check.
            var viewDatas = new List<ViewData>();

            IEnumerable<Hashtable> resultRows;

            // A null parent row means top-level results, taken from the base query; otherwise only
            // the subquery rows belonging to that parent row, selected by queryKey, are used.
            if (parentViewDataResultRow == null)
            {
                resultRows = GetBaseQueryResultRows(queryResult);
            }
            else
            {
                resultRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
            }

            // When no rows are available, the empty list is returned instead of an error.
            if (resultRows == null)
            {
                return viewDatas;
            }

            // Each result row becomes one view data. QueryId refers to the customized view type
            // when there is one, otherwise to the base view type; EntityId is built from the row
            // by the query's source table at the query's context revision point.
            foreach (var resultRow in resultRows)
            {
                //Bind result row to view data
                 var viewData =
         new RequirementsBacklogActivityViewData
         {
             QueryId = EntityService.GetEntityId(session, (object)customizedViewType ?? viewType),
             DataServiceKind = DataServiceKind.TreeQueryService,
             EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, resultRow, queryResult.TreeQuery.ContextRevisionPoint)
         };
         
        
                // The `as Int64?` conversion turns a database null, or any value that isn't a
                // long, into null, and GetValueOrDefault then gives 0; a row whose WORKLOAD is
                // NULL therefore shows a workload of 0.
                viewData.ActivityWorkload = (resultRow[queryResult.BuiltInPropertyQueryResultAliases["ActivityWorkload"]] as Int64?).GetValueOrDefault();
                // The activity id is resolved through the "ActivityId" built-in alias together
                // with the "ACTIVITY" entity name, which is the entityName GetQueryTable_Activity
                // gives its tables.
                viewData.ActivityId = queryResult.GetResultEntityId(resultRow, "ActivityId", "ACTIVITY");
                // Unlike the workload, there is no default here: a value that isn't a boxed
                // DateTime, such as a database null, makes this cast throw.
                viewData.TimeStamp = (DateTime)resultRow[queryResult.BuiltInPropertyQueryResultAliases["TimeStamp"]];
                // Columns that aren't among the built-in properties are carried over as additional
                // values keyed by the result.
                viewData.AdditionalValues = queryResult.GetAdditionalColumnValues(resultRow);
                
        
                CreateChildViewDatasForViewCompositions(
                    session,
                    viewType,
                    customizedViewType,
                    queryResult,
                    viewData,
                    resultRow);
        
                viewDatas.Add(viewData);
            }

            return viewDatas;
        }
        
        
        void CreateChildViewDatasForViewCompositions(
            RiaSession session,
            ViewType viewType,
            CustomizedViewType customizedViewType,
            TreeQuerySqlResult queryResult,
            RequirementsBacklogActivityViewData viewData,
            Hashtable viewDataSqlResultRow)
        {
            
            foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                if(TreeQueryViewType.IsTreeQueryViewType(viewTypeComposition.ChildViewType))
                {
                    var customizedViewTypeComposition = GetCustomizedChildViewFromViewComposition(
                        viewType,
                        customizedViewType,
                        viewTypeComposition);
                    var childQueryKey = GetQueryKey(queryResult.TreeQuery, viewTypeComposition);
                }
            }

            
        }

        

        /// <summary>
        /// Execute a SQL query to get View Datas for the tree query
        /// </summary>
        /// <param name="session"></param>
        /// <param name="query"></param>
        /// <param name="queryContext"></param>
        /// <param name="viewType"></param>
        /// <param name="customizedViewType"></param>
        /// <returns></returns>
        public override IEnumerable<ViewData> QueryViewData(
            RiaSession session,
            TreeQuery query,
            TreeQueryContext queryContext,
            ViewType viewType,
            CustomizedViewType customizedViewType)
        {
            // The base query runs first with the query context, then the generated subqueries,
            // then the manual view composition subqueries; all of their results accumulate in
            // sqlService.Result, which is read only after all three have run.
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
            // Passing null as the parent row makes CreateViewDatas build the top-level rows from
            // the base query.
            return CreateViewDatas(session, viewType, customizedViewType, query.Key, sqlService.Result, null);
        }  
        
        
        /// <summary>
        /// Create RequirementsBacklogActivityViewData's for those Child View Compositions of the given parent RequirementsBacklogActivityViewData
        /// </summary>
        /// <param name="session"></param>
        /// <param name="customizedViewType"></param>
        /// <param name="viewType"></param>
        /// <param name="viewData"></param>
        /// <param name="subTreeRequest"></param>
        /// <param name="queryDepth"></param>
        /// <param name="filters"></param>
        public void LoadViewDataForLazyChildCollections(
            RiaSession session,
            CustomizedViewType customizedViewType, 
            ViewType viewType, 
            RequirementsBacklogActivityViewData viewData,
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
        /// Only RequirementsBacklogActivityViewData instances are accepted; any other view data
        /// type, or null, raises ArgumentException before anything is loaded.
        /// </summary>
        public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
        {
            var requirementsBacklogActivityViewData = viewData as RequirementsBacklogActivityViewData;
            if (requirementsBacklogActivityViewData == null)
            {
                throw new ArgumentException("view data must be of type RequirementsBacklogActivityViewData", "viewData");
            }
            // With no explicit sub-tree request the remaining depth decides: at 0 the method
            // returns immediately, and any other depth loads the lazy children and continues.
            if (subTreeRequest == null)
            {
                if(depth == 0)
                {
                    return;
                } 
                LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, requirementsBacklogActivityViewData, subTreeRequest, depth, filters);
            }
            else
            {
                // An explicit request marked DontRefresh ends the call without loading anything;
                // otherwise lazy children are loaded only when the request says they had been
                // loaded before.
                if(subTreeRequest.DontRefresh)
                {
                    return;
                }
                if(subTreeRequest.AreLazyChildrenLoaded)
                {
                    LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, requirementsBacklogActivityViewData, subTreeRequest, depth, filters);
                }
            }
            foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                var childViewType = viewTypeComposition.ChildViewType;
                if(TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    var childCustomziedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                    var childQueryService = GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);
                    IEnumerable<ViewData> childViewDatas = null;

                    if (childViewDatas != null)
                    {
                        foreach (var childViewData in childViewDatas)
                        {
                            if(subTreeRequest == null)
                            {
                                childQueryService.LoadSubTree(session, childCustomziedViewType, childViewType, childViewData, null, depth-1, filters);
                            }
                            else
                            {
                                SubTreeRequest childSubTreeRequest;
                                if(subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out childSubTreeRequest))
                                {
                                    childQueryService.LoadSubTree(session, childCustomziedViewType, childViewType, childViewData, childSubTreeRequest, depth-1, filters);
                                }
                            }
                        }
                    }
                }
            }
        
        }
        
        

        /// <summary>
        /// Acts only when this view is nested under the package backlog view and the parent query's
        /// source is IPackage; for any other parent the queries are left untouched.
        /// </summary>
        public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
        {
            if(parentQuery.SourceTable.EntityName == "IPackage" && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsBacklogPackageViewData")
            {
                // The parent's source table, together with its entity identifier alias and field,
                // tells the engine which parent value each row of this query belongs to.
                thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
                thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;
                
                // ServerElementID lives on the IDependsRelationship table in this query's base
                // chain, so it is looked up there rather than on the ActivityRealizePackageRship
                // table itself.
                var parentQueryContextPropertyTable = thisQuery.SourceTable.BaseTableByEntityName("IDependsRelationship");
                var parentQueryContextProperty = new TreeQueryColumnValueProperty(parentQueryContextPropertyTable, typeof(long), "ServerElementID");
                // The context column is hidden so it joins rows to their parent without appearing
                // as a grid column; it must be added to the properties as well as set as
                // ContextProperty so that it is selected.
                parentQueryContextProperty.IsHidden = true;
                thisQuery.TreeQueryProperties.Add(parentQueryContextProperty);
                thisQuery.ContextProperty = parentQueryContextProperty;
            }
        }

        public override void SetQueryContextForViewTypeExtension(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeExtension viewTypeExtension)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns false for every composition, so none of this view's compositions are treated as
        /// lazy.
        /// </summary>
        public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        /// <summary>
        /// Returns false for every composition, so none of this view's compositions are treated as
        /// manual.
        /// </summary>
        public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }
        
        /// <summary>
        /// Returns false for every composition, so entity relationships here are never resolved
        /// through hierarchical ids.
        /// </summary>
        public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        
        public override ViewData QueryTreeGrid(
            RiaSession session,
            object contextEntity,
            long revisionPointId,
            ViewData contextViewData,
            IEnumerable<Filter> filter)
        {
            return default(ViewData);
        }
        
        
        /// <summary>
        /// Create query table  ActivityRealizePackageRship
        /// </summary>
        /// <param name="tableAlias"></param>
        /// <param name="getRevisionTable"></param>
        /// <returns></returns>
        public TreeQueryTable GetQueryTable_ActivityRealizePackageRship(string tableAlias, bool getRevisionTable)
        {
            // The revision form reads the "Revision" table and flags itself as a revision table;
            // the entity name stays "ActivityRealizePackageRship" in both forms.
            var result = new TreeQueryTable(
                tableName: getRevisionTable ? "ActivityRealizePackageRshipRevision" : "ActivityRealizePackageRship",
                entityName:"ActivityRealizePackageRship",                
                tableAlias: tableAlias,
                isRevisionTable: getRevisionTable);

            // In revision form the table row id, the entity id and the revision point id are three
            // separate columns; the live form needs no revision point column.
            if(getRevisionTable)
            {
                result.TableIdentifierField = "ActivityRealizePackageRshipRevisionID";
                result.EntityIdentifierField = "ActivityRealizePackageRshipID";
                result.RevisionPointIdentifierField = "ActivityRealizePackageRshipRevisionPointID";
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ActivityRealizePackageRshipRevision";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                result.TableIdentifierField = "ActivityRealizePackageRshipID";
                // In the live table each row is one entity, so the row id doubles as the entity
                // id.
                result.EntityIdentifierField = result.TableIdentifierField;
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityRealizePackageRship";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }
            
             // The base table alias extends this one; for example, alias "T" gives
             // "T_IDependsRelationship", and that table's own base becomes
             // "T_IDependsRelationship_IElement", which keeps the aliases in one chain distinct.
             result.BaseTable = GetQueryTable_IDependsRelationship(tableAlias + "_IDependsRelationship", getRevisionTable);
           
            return result;
        }
        
        /// <summary>
        /// Create query table IDependsRelationship
        /// </summary>
        /// <param name="tableAlias"></param>
        /// <param name="getRevisionTable"></param>
        /// <returns></returns>
        public TreeQueryTable GetQueryTable_IDependsRelationship(string tableAlias, bool getRevisionTable)
        {
            // Middle link of the chain; it is the table that CreateQueryJoinForViewTypePath and
            // SetQueryContextForViewTypeComposition find by entity name to reach ClientElementID
            // and ServerElementID.
            var result = new TreeQueryTable(
                tableName: getRevisionTable ? "IDependsRelationshipRevision" : "IDependsRelationship",
                entityName:"IDependsRelationship",                
                tableAlias: tableAlias,
                isRevisionTable: getRevisionTable);

            // As with the other tables, revision form separates the revision row id, the entity id
            // and the revision point id.
            if(getRevisionTable)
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
            
             // Extends the alias again, so the IElement base always gets an alias unique within
             // this chain.
             result.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
           
            return result;
        }
        
        /// <summary>
        /// Create query table IElement
        /// </summary>
        /// <param name="tableAlias"></param>
        /// <param name="getRevisionTable"></param>
        /// <returns></returns>
        public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
        {
            // Bottom of every chain here: it sets no BaseTable, and the TimeStamp, Version and
            // hierarchy columns are read from it.
            var result = new TreeQueryTable(
                tableName: getRevisionTable ? "IElementRevision" : "IElement",
                entityName:"IElement",                
                tableAlias: tableAlias,
                isRevisionTable: getRevisionTable);

            // Only the revision form has a revision kind field and a deleted revision stub field;
            // both forms use the same Version column.
            if(getRevisionTable)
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
            // Set in both forms: the hierarchical owner path column, and the mark that this table
            // owns user-defined element properties, whose stereotype comes from StereoTypeID.
            result.HierarchyIdPathField = "HierarchicalOwnerId";
            result.IsElementUserdefinedPropertiesOwner = true;
            result.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";
            
            return result;
        }
        
        /// <summary>
        /// Create query table Activity
        /// </summary>
        /// <param name="tableAlias"></param>
        /// <param name="getRevisionTable"></param>
        /// <returns></returns>
        public TreeQueryTable GetQueryTable_Activity(string tableAlias, bool getRevisionTable)
        {
            // The live table is named "ACTIVITY" with identifier "ID", unlike the mixed-case names
            // elsewhere; CreateActivityIdProperty and the entity name used for the activity id in
            // CreateViewDatas depend on exactly these values.
            var result = new TreeQueryTable(
                tableName: getRevisionTable ? "ActivityRevision" : "ACTIVITY",
                entityName:"ACTIVITY",                
                tableAlias: tableAlias,
                isRevisionTable: getRevisionTable);

            // Revision form keeps ActivityID as the entity id, which is the column
            // CreateActivityIdProperty reads when the table is a revision table.
            if(getRevisionTable)
            {
                result.TableIdentifierField = "ActivityRevisionID";
                result.EntityIdentifierField = "ActivityID";
                result.RevisionPointIdentifierField = "ActivityRevisionPointID";
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ActivityRevision";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                result.TableIdentifierField = "ID";
                result.EntityIdentifierField = result.TableIdentifierField;
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }
            
             // Activity sits directly on IElement, with no IDependsRelationship table between
             // them.
             result.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
           
            return result;
        }
        

        /// <summary>
        /// TimeStamp is read from the IElement table found in attributeTable's base chain, so it
        /// works for any table whose chain ends in IElement; its DateTime type matches the cast
        /// CreateViewDatas applies when reading it.
        /// </summary>
        TreeQueryProperty CreateTimeStampProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var result = new TreeQueryColumnValueProperty(
                attributeTable.BaseTableByEntityName("IElement"),
                typeof(DateTime),
                viewAttribute.Name,
                displayName,
                "TimeStamp");
            result.BuiltInPropertyName = "TimeStamp";
            result.IsBuiltInProperty = true;
            return result;
        }

    }
}
