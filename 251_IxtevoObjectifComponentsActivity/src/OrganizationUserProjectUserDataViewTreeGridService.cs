/*
 * Builds and runs tree-grid queries that turn project-user rows into
 * OrganizationUserProjectUserDataViewData objects. The project-user and project table descriptors
 * each chain to an IElement base table, in either current or revision form.
 * CreateQueryJoinForViewTypePath links a project user to its project through the IElement OwnerID,
 * and CreateProperty maps three named view attributes to column properties. QueryViewData runs the
 * base query and sub-queries through TreeQuerySqlService; CreateViewDatas then reads each result
 * row into a view data object through the built-in property aliases. LoadSubTree walks child view
 * type compositions recursively, passing depth minus one at each level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaFilter;
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
    public class OrganizationUserProjectUserDataViewTreeGridService : TreeGridServiceBase
    {
      public override Type ViewDataType
        {
            get { return typeof(OrganizationUserProjectUserDataViewData); }
        }

        /// <summary>
        /// The source table is the project-user descriptor with its IElement base table already
        /// attached, so IElement columns such as TimeStamp and OwnerID can be reached from it.
        /// </summary>
        public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
        {
            return GetQueryTable_ProjectUser(aliasName, getRevisionTable);
        }

        public override string SourceEntityFullName
        {
            get { return "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser"; }
        }

        public override string SourceEntityTableName
        {
            get { return "PROJECTUSER"; }
        }

        public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
        {      
            // A join is built only for the Project navigation to the Project entity, and only when
            // the parent table has an IElement base table; every other path returns null, so this
            // service adds no join for it.
            if (parentTable.BaseTableByEntityName("IElement") != null && viewTypePath.NavigationProperty == "Project" && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.Project")
            {
                // The parent's IElement.OwnerID is joined to the project's IElement.IElementID.
                // The project table gets a fresh alias from the tree query and follows the
                // parent's revision mode, so both sides read current tables or both read revision
                // tables.
                TreeQueryJoin join = new TreeQueryJoin(viewTypeNavigationPath, parentTable, "IElement", "OwnerID", GetQueryTable_Project(treeQuery.CreateTableAlias("Project"), parentTable.IsRevisionTable), "IElement", "IElementID");
                join.IsBuiltIn = true;
                return join;
            }

            return null;
        }

        public override Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
        {
            // A customized attribute's DisplayName takes priority over the plain attribute name.
            var displayName = customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;
            // Names are matched by exact, case-sensitive comparison. The attribute name "Project
            // Id" contains a space, while the built-in name its property gets is "ProjectId".
            if (viewAttribute.Name == "ProjectKind")
            {
                return CreateProjectKindProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "Project Id")
            {
                return CreateProjectIdProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "TimeStamp")
            {
                return CreateTimeStampProperty(attributeTable, viewAttribute, displayName);
            }
            
            // Any attribute name other than the three handled above throws, so a view type that
            // adds an attribute needs a matching branch here.
            throw new Exception("Invalid property name");
        }
        

        public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
        {
            List<ViewData> createdViewDatas = new List<ViewData>();

            IEnumerable<Hashtable> resultRows;
            // A null parent row marks a top-level query, which reads the base query rows;
            // otherwise only the sub-query rows under queryKey that belong to that parent row are
            // used.
            if(parentViewDataResultRow == null)
            { 
                resultRows = GetBaseQueryResultRows(queryResult);
            }
            else
            {
                resultRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
            }

            // When no rows are found, an empty list is returned, never null.
            if (resultRows == null)
                return createdViewDatas;   
            
            foreach (Hashtable row in resultRows)
            {
                OrganizationUserProjectUserDataViewData viewData = new OrganizationUserProjectUserDataViewData();

                // The query id comes from the customized view type when one is given, otherwise
                // from the plain view type.
                viewData.QueryId = EntityService.GetEntityId(session, (customizedViewType != null) ? customizedViewType : viewType);
                viewData.DataServiceKind = DataServiceKind.TreeQueryService;
                viewData.EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, row, queryResult.TreeQuery.ContextRevisionPoint);
                // The alias lookups use the BuiltInPropertyName values set in
                // CreateProjectKindProperty and CreateTimeStampProperty. The unboxing casts throw
                // if the row holds null or DBNull for these columns.
                viewData.ProjectKind = (ProjectKind)row[queryResult.BuiltInPropertyQueryResultAliases["ProjectKind"]];
                // The project id is resolved through the built-in name "ProjectId" together with
                // the entity name "PROJECT".
                viewData.ProjectId = queryResult.GetResultEntityId(row, "ProjectId", "PROJECT");
                viewData.TimeStamp = (DateTime)row[queryResult.BuiltInPropertyQueryResultAliases["TimeStamp"]];
                viewData.AdditionalValues = queryResult.GetAdditionalColumnValues(row);
                CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, row);
                // Each view data gets a new LazyViewDataCollection built with 0; LoadSubTree later
                // hands its Items to LoadSubTreeForViewTypeExtensions.
                viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
                        
                createdViewDatas.Add(viewData);
            }
            
            return createdViewDatas;
        }

        private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, OrganizationUserProjectUserDataViewData viewData, Hashtable viewDataSqlResultRow)
        { 
            foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                if (TreeQueryViewType.IsTreeQueryViewType(viewTypeComposition.ChildViewType))
                {
                    var customizedChildViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                    var query = GetQueryKey(queryResult.TreeQuery, viewTypeComposition);
                }
            }
        }

        public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
        {

            // The steps run in order: the base query with the query context, then the sub-queries,
            // then the manual-composition hook. The result is then read with a null parent row, so
            // CreateViewDatas starts from the base rows.
            TreeQuerySqlService sqlService = new TreeQuerySqlService(session, query);
            sqlService.ExecuteSqlBaseQuery(queryContext);
            sqlService.ExecuteSqlSubQueries();
            ExecuteSqlManualViewCompositionSubQueries(session, sqlService, query, queryContext, viewType, customizedViewType);

            return CreateViewDatas(session, viewType, customizedViewType, query.Key, sqlService.Result, null);
        }

        /// <summary>
        /// Child rows are reset to a new collection, and the view data is flagged as having its
        /// lazy children loaded.
        /// </summary>
        public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, OrganizationUserProjectUserDataViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters)
        { 
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            { 
            }

            viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
            viewData.AreLazyChildrenLoaded = true;
        }
        

        public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
        {
            // LoadSubTree accepts only this service's view data type; anything else, including
            // null, throws ArgumentException.
            OrganizationUserProjectUserDataViewData typedViewData = viewData as OrganizationUserProjectUserDataViewData;
            if (typedViewData == null)
            {
                throw new ArgumentException("view data must be of type OrganizationUserProjectUserDataViewData", "viewData");
            }

            // Without a request, depth limits the recursion. For example, depth 2 loads this node
            // and calls children with depth 1, and their children get depth 0 and return at once.
            if (subTreeRequest == null)
            {
                if (depth == 0)
                    return;

                LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, typedViewData, subTreeRequest, depth, filters);
            }
            else
            {
                // DontRefresh ends the call before any lazy reload or child recursion.
                if (subTreeRequest.DontRefresh)
                {
                    return;
                }

                // With a request, lazy children are reloaded only if the request says they were
                // already loaded.
                if(subTreeRequest.AreLazyChildrenLoaded)
		        {
			        LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, typedViewData, subTreeRequest, depth, filters);
		        }
            }
              
            foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                ViewType childViewType = viewTypeComposition.ChildViewType;
                if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    var customizedChildViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                    var queryService = GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);
                    IEnumerable<ViewData> foundViewDatas = null;
                    // Only the "ProjectUserCalendar" role yields a child, and only when that
                    // property is set. For other roles foundViewDatas stays null and the
                    // composition is skipped.
                    if (viewTypeComposition.ChildRoleName == "ProjectUserCalendar")
                    {
                        if (typedViewData.ProjectUserCalendar != null)
                        {
                            foundViewDatas = new List<ViewData>() { typedViewData.ProjectUserCalendar };
                        }
                    }
                    if (foundViewDatas != null)
                    {
                        foreach (var childViewData in foundViewDatas )
                        { 
                            // Without a request, every found child is loaded with a null request.
                            // With one, a child is loaded only if a sub-request exists under its
                            // ViewDataId.
                            if (subTreeRequest == null)
                            {
                                queryService.LoadSubTree(session, customizedChildViewType, childViewType, childViewData, null, depth - 1, filters);
                            }
                            else
                            { 
                                SubTreeRequest subSubTreeRequest;
                                if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out subSubTreeRequest))
                                {
                                    queryService.LoadSubTree(session, customizedChildViewType, childViewType, childViewData, subSubTreeRequest, depth - 1, filters);
                                }
                            }
                        }
                    }
                }
            }
            
             // View type extension rows are loaded with the same request, one level deeper.
             if (typedViewData.AdditionalChildRows != null)
            {
                LoadSubTreeForViewTypeExtensions(session, customizedViewType, viewType, typedViewData.AdditionalChildRows.Items, subTreeRequest, depth - 1, filters);
            }
        }

        public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
        { 
            // The context is set only when the parent query's source entity is "USER" and the
            // parent view type is OrganizationUserDataViewData. The parent's entity identifier
            // then becomes the context identifier. A hidden Int64 property named "USER" on this
            // query's source table becomes the context property, which ties project-user rows to
            // their parent user row.
            if (parentQuery.SourceTable.EntityName == "USER" && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.OrganizationUserDataViewData")
            { 
                thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
                thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;
                TreeQueryColumnValueProperty queryProperty = new TreeQueryColumnValueProperty(thisQuery.SourceTable, typeof(Int64), "USER");
                queryProperty.IsHidden = true;
                thisQuery.TreeQueryProperties.Add(queryProperty);
                thisQuery.ContextProperty = queryProperty;
                
            }
        }

        /// <summary>
        /// No child composition of this view type is loaded lazily.
        /// </summary>
        public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }


        public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
        {
            return null;
        }

        /// <summary>
        /// The IElement descriptor is the shared base table for both ProjectUser and Project. It
        /// switches between the IElement and IElementRevision tables, and its logical entity name
        /// stays "IElement" either way.
        /// </summary>
        public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
        {
            var queryTable = new TreeQueryTable(getRevisionTable ? "IElementRevision" : "IElement", "IElement", tableAlias, getRevisionTable);

            // Revision rows have their own row id, separate from the entity id, plus revision
            // point, revision kind and deleted-stub columns. Current rows use IElementID for both
            // the row id and the entity id.
            if (getRevisionTable)
            {
                queryTable.TableIdentifierField = "IElementRevisionID";
                queryTable.EntityIdentifierField = "IElementID";
                queryTable.RevisionPointIdentifierField = "IElementRevisionPointID";
                queryTable.RevisionKindField = "RevisionKind";
                queryTable.DeletedRevisionStubField = "DeletedRevisionStub";
                queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
                queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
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

            // These settings hold in both modes: the hierarchy path column, and the stereotype
            // column that owns user-defined element properties.
            queryTable.HierarchyIdPathField = "HierarchicalOwnerId";
            queryTable.IsElementUserdefinedPropertiesOwner = true;
            queryTable.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";
            return queryTable;
        }

        /// <summary>
        /// No composition is treated as manual, which matches the empty
        /// ExecuteSqlManualViewCompositionSubQueries.
        /// </summary>
        public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        /// <summary>
        /// Relationships are not resolved through the hierarchical id path.
        /// </summary>
        public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        private TreeQueryProperty CreateProjectKindProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            // ProjectKind is read from the PROJECTKIND column of the attribute table and typed as
            // the ProjectKind enum, which CreateViewDatas unboxes into.
            var property = new TreeQueryColumnValueProperty(attributeTable, typeof(Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ProjectKind), viewAttribute.Name, displayName, "PROJECTKIND");
            property.BuiltInPropertyName = "ProjectKind";
            property.IsBuiltInProperty = true;
            return property;
        }
        private TreeQueryProperty CreateProjectIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            // The column follows the revision mode: "ProjectID" in revision tables and "ID" in
            // current ones, the same names GetQueryTable_Project uses for its entity identifier.
            var property = new TreeQueryColumnValueProperty(attributeTable, typeof(Int64), viewAttribute.Name, displayName, attributeTable.IsRevisionTable ? "ProjectID" : "ID");
            property.BuiltInPropertyName = "ProjectId";
            property.IsBuiltInProperty = true;
            // The id is fetched as a built-in value but marked as not selectable.
            property.IsSelectable = false;
            return property;
        }	

        public TreeQueryTable GetQueryTable_ProjectUser(string tableAlias, bool getRevisionTable)
        {
            
            // The physical table is "ProjectUserRevision" or "PROJECTUSER", while the logical
            // entity name stays "PROJECTUSER" in both cases.
            var queryTable = new TreeQueryTable(getRevisionTable ? "ProjectUserRevision" : "PROJECTUSER", "PROJECTUSER", tableAlias, getRevisionTable);

            if(getRevisionTable)
			{
				// Revision rows carry a distinct row id, entity id and revision point; current
				// rows use "ID" for both the row id and the entity id.
				queryTable.TableIdentifierField = "ProjectUserRevisionID";
				queryTable.EntityIdentifierField = "ProjectUserID";
				queryTable.RevisionPointIdentifierField = "ProjectUserRevisionPointID";
                queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectUserRevision";
                // The revision type's supertype is IElementRevision, matching the IElement base
                // table attached below in the same revision mode.
                queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
			}
			else 
			{
				queryTable.TableIdentifierField = "ID";
				queryTable.EntityIdentifierField = queryTable.TableIdentifierField;
                queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser";
                queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
			}
			// The base table alias adds a suffix to this table's alias, so the alias "pu" gives
			// "pu_IElement". The base table uses the same revision flag, so both tables in the
			// chain read matching tables.
			queryTable.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
        
            return queryTable;
        }

		public TreeQueryTable GetQueryTable_Project(string tableAlias, bool getRevisionTable)
        {
            
            // The project descriptor mirrors GetQueryTable_ProjectUser: the table switches between
            // PROJECT and ProjectRevision, and the chained IElement base table takes an
            // "_IElement" alias suffix.
            var queryTable = new TreeQueryTable(getRevisionTable ? "ProjectRevision" : "PROJECT", "PROJECT", tableAlias, getRevisionTable);

            if(getRevisionTable)
			{
				queryTable.TableIdentifierField = "ProjectRevisionID";
				queryTable.EntityIdentifierField = "ProjectID";
				queryTable.RevisionPointIdentifierField = "ProjectRevisionPointID";
                queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectRevision";
                queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
			}
			else 
			{
				queryTable.TableIdentifierField = "ID";
				queryTable.EntityIdentifierField = queryTable.TableIdentifierField;
                queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project";
                queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
			}
			queryTable.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
        
            return queryTable;
        }
        
        
        public override void ExecuteSqlManualViewCompositionSubQueries(RiaSession session, TreeQuerySqlService treeQuerySqlService, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
        {
            
        }

        private TreeQueryProperty CreateTimeStampProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            // TimeStamp is read from the IElement base table of the attribute table, not from the
            // attribute table itself, so the attribute table must have an IElement base table.
            var property = new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(DateTime), viewAttribute.Name, displayName, "TimeStamp");
            property.BuiltInPropertyName = "TimeStamp";
            property.IsBuiltInProperty = true;
            return property;
        }

    }
}
