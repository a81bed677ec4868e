/*
 * Builds and runs a tree-grid query over project-user rows and turns the results into
 * ResourceAssignemntProjectUserDetailViewData objects. GetSourceTable supplies a PROJECTUSER table
 * with an IElement base table, in a plain or a revision variant. CreateQueryJoinForViewTypePath
 * adds one join from the element's OwnerID to a Project, and CreateProperty maps the two supported
 * view attributes to column properties. QueryViewData runs the SQL through TreeQuerySqlService,
 * then CreateViewDatas builds one view data per result row, reading built-in values through the
 * result aliases those properties registered. When nested under an activity-resource tree,
 * SetQueryContextForViewTypeComposition adds a hidden column to the parent query so this query's
 * rows can be tied to their parent row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
 

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
    /// <summary>
    /// Query service for the resource-assignment project-user detail view; the TreeGridServiceBase
    /// overrides below describe the tables, joins, properties and context, and the rest execute the
    /// query and build view data.
    /// </summary>
    public class ResourceAssignemntProjectUserDetailViewTreeGridService : TreeGridServiceBase
    {
        #region Create Query Tables

	
        public override Type ViewDataType
        {
            get { return typeof(ResourceAssignemntProjectUserDetailViewData); }
        }

        /// <summary>
        /// Delegates to GetQueryTable_ProjectUser, so the source table always carries an IElement
        /// base table, which the Project join and the TimeStamp property look up by entity name.
        /// </summary>
        public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
        {
            return GetQueryTable_ProjectUser(aliasName, getRevisionTable);
        }

        public override string SourceEntityFullName
        {
            get { return typeof(ProjectUser).FullName; }
        }
        
        /// <summary>
        /// Matches the entity table name that GetQueryTable_ProjectUser passes when it creates the
        /// table.
        /// </summary>
        public override string SourceEntityTableName
        {
            get { return "PROJECTUSER"; }
        }






		#endregion Create Query Tables

		#region Create Query Joins
		
		
        /// <summary>
        /// Resolves a navigation path from a parent table to a joined table; only the Project
        /// navigation is known here.
        /// </summary>
        public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
        {
			// The parent table must have an IElement base table, and the path must be the Project
			// navigation targeting the Project entity; any other path falls through and returns
			// null.
			if (parentTable.BaseTableByEntityName("IElement") != null && viewTypePath.NavigationProperty == "Project" && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.Project")
			{ 
				// Joins the parent's IElement.OwnerID to the new Project table's
				// IElement.IElementID; the Project table reuses the parent's revision flag, so a
				// revision query joins ProjectRevision rather than PROJECT.
				return new TreeQueryJoin(viewTypeNavigationPath,
												parentTable, "IElement", "OwnerID",
												GetQueryTable_Project(treeQuery.CreateTableAlias("Project"), parentTable.IsRevisionTable), "IElement", "IElementID") { IsBuiltIn = true };    
			}      
   
            return null;
        }
		

		#endregion Create Query Joins
		
		#region Create Query Properties

		
        /// <summary>
        /// Turns a view attribute into a query property, using the customized display name when a
        /// customization exists and the attribute name otherwise.
        /// </summary>
        public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
        {
            string displayName = customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;

            // Dispatch is on the raw attribute Name, not the display name, so renaming an
            // attribute in a customization does not change which property is built.
            if (viewAttribute.Name == "Project Id") 
                return CreateProjectIdProperty(attributeTable, viewAttribute, displayName); 
            else if (viewAttribute.Name == "TimeStamp") 
                return CreateTimeStampProperty(attributeTable, viewAttribute, displayName); 
            // hanterade viewAttribute skall returneras, annars så kastas exception
            throw new System.Exception("Invalid property name");
        }

			
		#endregion Create Query Properties

		#region Create View Datas
		
        /// <summary>
        /// Builds view data from an executed query result; a null parent row means top-level rows,
        /// and a non-null one means subquery rows belonging to that parent.
        /// </summary>
        public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
        {
            List<ViewData> viewDatas = new List<ViewData>();
            
            IEnumerable<Hashtable> rows;
            if (parentViewDataResultRow == null)
                rows = GetBaseQueryResultRows(queryResult);
            else
                rows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
            
            // No rows yields an empty list rather than null, so callers can always enumerate the
            // result.
            if (rows == null)
                return viewDatas;

            foreach (Hashtable sqlResultRow in rows)
            {
				ResourceAssignemntProjectUserDetailViewData viewData = new ResourceAssignemntProjectUserDetailViewData();
                
                // The query id comes from the customized view type when one is given, otherwise
                // from the base view type.
                viewData.QueryId = EntityService.GetEntityId(session, customizedViewType != null ? customizedViewType : viewType);
                viewData.DataServiceKind = DataServiceKind.TreeQueryService;

				// these properties are hardcoded here, but may be overridden below by built-in property values 
				viewData.EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, sqlResultRow, queryResult.TreeQuery.ContextRevisionPoint);				
				

				// set property value to contributing property(s) if viewAttribute is built-in
                viewData.ProjectId = queryResult.GetResultEntityId(sqlResultRow, "ProjectId", "PROJECT" );
                // The alias is registered because CreateTimeStampProperty marks its property as
                // built-in "TimeStamp"; the unboxing cast throws if the column holds DBNull or a
                // non-DateTime value.
                viewData.TimeStamp = (DateTime)(sqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["TimeStamp"]]);             
                
                // Column values that are not mapped to typed members are carried along here.
                viewData.AdditionalValues = queryResult.GetAdditionalColumnValues(sqlResultRow);

                // Runs once per row, after the row's own values are set.
                CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, sqlResultRow);
                
                viewDatas.Add(viewData);
            }         

            return viewDatas;
        }

        /// <summary>
        /// Walks the view type's child compositions and, for each one whose child view type is a
        /// tree-query view type, resolves the customized child view and the query key for that
        /// composition.
        /// </summary>
        private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, ResourceAssignemntProjectUserDetailViewData viewData, Hashtable viewDataSqlResultRow)
        {
            foreach (ViewTypeComposition viewComposition in viewType.ChildViewTypeCompositions)
            {
                if (TreeQueryViewType.IsTreeQueryViewType(viewComposition.ChildViewType))
                {
                    GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewComposition);
                    GetQueryKey(queryResult.TreeQuery, viewComposition);                    
                }
            }                
        }

		#endregion Create View Datas


        /// <summary>
        /// Runs the base query with the given context, then its subqueries, then the manual
        /// view-composition subqueries, all into sqlService.Result; the view data is then built
        /// with a null parent row, so only top-level rows are returned.
        /// </summary>
        public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
        {
            TreeQuerySqlService sqlService = new TreeQuerySqlService(session, query);
            sqlService.ExecuteSqlBaseQuery(queryContext);
            sqlService.ExecuteSqlSubQueries();			
			ExecuteSqlManualViewCompositionSubQueries(session, sqlService, query, queryContext, viewType, customizedViewType);
            		
			return CreateViewDatas(session, viewType, customizedViewType, query.Key, sqlService.Result, null);
        }
		
        /// <summary>
        /// Marks the view data so that its lazy child collections count as loaded.
        /// </summary>
        public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ResourceAssignemntProjectUserDetailViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters)
        {
            foreach (ViewTypeComposition viewComposition in viewType.ChildViewTypeCompositions)
			{
			}
            
			viewData.AreLazyChildrenLoaded = true;
        }
		 				

        /// <summary>
        /// Loads children below a view data item, either to a fixed depth when no request is given
        /// or following the shape of a sub-tree request.
        /// </summary>
        public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
        {
            // Only this service's own view data type is accepted; any other type, or null, raises
            // ArgumentException.
            ResourceAssignemntProjectUserDetailViewData resourceAssignemntProjectUserDetailViewData = (viewData as ResourceAssignemntProjectUserDetailViewData);
            if (resourceAssignemntProjectUserDetailViewData == null)
                throw new ArgumentException("view data must be of type ResourceAssignemntProjectUserDetailViewData", "viewData");
            
            if (subTreeRequest == null)
            {
                // With no request, depth is the remaining number of levels; zero stops the
                // recursion before anything is loaded.
                if (depth == 0)
                    return;

                LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, resourceAssignemntProjectUserDetailViewData, subTreeRequest, depth, filters);
            }            
            else
            {
                // With a request, DontRefresh leaves the item as it is, and lazy children are
                // loaded only when the request says they were loaded before.
                if (subTreeRequest.DontRefresh)
                    return;
            
                if (subTreeRequest.AreLazyChildrenLoaded)
                    LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, resourceAssignemntProjectUserDetailViewData, subTreeRequest, depth, filters);
            }
			
            // For each tree-query child composition, the child's customized view and its own query
            // service are resolved, so each child level is handled by the service for its view
            // type.
            foreach (ViewTypeComposition viewComposition in viewType.ChildViewTypeCompositions)
            {
                ViewType childViewType = viewComposition.ChildViewType;
                if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    CustomizedViewType customizedChildViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewComposition);
                    TreeGridServiceBase treeGridQueryService = GetTreeGridQueryService(session, viewComposition.ChildViewType);
                    IEnumerable<ViewData> childViewDatas = null;
                    if (childViewDatas != null)
                    {
                        foreach (ViewData childViewData in childViewDatas)
                        {
                            // Without a request every child is descended with depth reduced by
                            // one; with a request only children whose ViewDataId has a matching
                            // sub-request are descended, each with its own sub-request.
                            if (subTreeRequest == null)
                                treeGridQueryService.LoadSubTree(session, customizedChildViewType, childViewType, childViewData, null, depth - 1, filters);
                            else
                            { 
                                SubTreeRequest childSubTreeRequest;
                                if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out childSubTreeRequest))
                                    treeGridQueryService.LoadSubTree(session, customizedChildViewType, childViewType, childViewData, childSubTreeRequest, depth - 1, filters);
                            }
                        }
                    }
                }
            }
        }





        #region Context

        /// <summary>
        /// Only acts when the parent query's source is ACTIVITYRESOURCE and the parent view type is
        /// the activity-resource tree view; for any other parent nothing is set.
        /// </summary>
        public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
        {
            if (parentQuery.SourceTable.EntityName == "ACTIVITYRESOURCE" && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ResourceAssignmentActivityResourceTreeViewData")
            {
			    // Adds a hidden long column named PROJECTUSER to the parent's source table, so
			    // each parent row carries the project-user id without showing it in the grid.
			    TreeQueryColumnValueProperty property = new TreeQueryColumnValueProperty(parentQuery.SourceTable, typeof(long), "PROJECTUSER");
                property.IsHidden = true;
                parentQuery.TreeQueryProperties.Add(property);

                // Points this query at that column by table, result alias and field name, and
                // marks the value as an element id.
                thisQuery.ParentQueryContextIdentifierTable = property.Table;
                thisQuery.ParentQueryContextIdentifierResultAlias = property.FieldAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = property.FieldName;
                thisQuery.ContextPropertyIsElementId = true;

            }
		
        }

        public override void SetQueryContextForViewTypeExtension(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeExtension viewTypeExtension)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Compositions handled here are neither lazily loaded, manual, nor related through
        /// hierarchical ids, so child data is fetched with the ordinary subqueries.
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

        #endregion Context



		/// <summary>
		/// Returns no view data for a direct tree-grid query.
		/// </summary>
		public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
		{
			return null;
		}

		 		
        /// <summary>
        /// Describes the project-user table; the revision variant reads ProjectUserRevision, while
        /// the plain variant reads PROJECTUSER, and both report PROJECTUSER as the entity name.
        /// </summary>
        public TreeQueryTable GetQueryTable_ProjectUser(string tableAlias, bool getRevisionTable)
        {
            TreeQueryTable table = new TreeQueryTable(getRevisionTable ? "ProjectUserRevision" : "PROJECTUSER", "PROJECTUSER", tableAlias, getRevisionTable);

            // IRevision
            if (getRevisionTable)
            {
                // Revision rows have their own row id, the entity id they version, and a
                // revision-point id used to choose the revision in effect.
                table.TableIdentifierField = "ProjectUserRevisionID";
                table.EntityIdentifierField = "ProjectUserID";
                table.RevisionPointIdentifierField = "ProjectUserRevisionPointID";
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectUserRevision";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                // In the plain table a single ID column identifies both the row and the entity.
                table.TableIdentifierField = "ID";
                table.EntityIdentifierField = table.TableIdentifierField;
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }

            // The base table alias is derived from this one, for example "PU" gives "PU_IElement",
            // which keeps aliases distinct when several element tables share one query.
            table.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
            return table;
        }

        /// <summary>
        /// Describes the shared IElement table that project users and projects are built on; only
        /// its revision variant carries revision kind and deleted-stub fields.
        /// </summary>
        public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
        {
            TreeQueryTable table = new TreeQueryTable(getRevisionTable ? "IElementRevision" : "IElement", "IElement", tableAlias, getRevisionTable);

            // IRevision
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

            // These hierarchy and user-defined-property settings apply to both variants, and
            // StereoTypeID selects the element's user-defined property definitions.
            table.HierarchyIdPathField = "HierarchicalOwnerId";
            table.IsElementUserdefinedPropertiesOwner = true;
            table.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";

            return table;
        }


         
        /// <summary>
        /// The column is ProjectID on a revision table and ID on a plain one; the property is
        /// built-in under "ProjectId", the name CreateViewDatas reads back, and cannot be selected.
        /// </summary>
        private TreeQueryProperty CreateProjectIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryColumnValueProperty property = new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, attributeTable.IsRevisionTable ? "ProjectID" : "ID");
            property.BuiltInPropertyName = "ProjectId";
            property.IsBuiltInProperty = true;
            property.IsSelectable = false;
            return property;
        }
        /// <summary>
        /// Describes the Project table in the same shape as the project-user table, again on an
        /// IElement base table with a derived alias.
        /// </summary>
        public TreeQueryTable GetQueryTable_Project(string tableAlias, bool getRevisionTable)
        {
            TreeQueryTable table = new TreeQueryTable(getRevisionTable ? "ProjectRevision" : "PROJECT", "PROJECT", tableAlias, getRevisionTable);

            // IRevision
            if (getRevisionTable)
            {
                table.TableIdentifierField = "ProjectRevisionID";
                table.EntityIdentifierField = "ProjectID";
                table.RevisionPointIdentifierField = "ProjectRevisionPointID";
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectRevision";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                table.TableIdentifierField = "ID";
                table.EntityIdentifierField = table.TableIdentifierField;
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }

            table.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
            return table;
        }
		/// <summary>
		/// The TimeStamp column lives on the IElement base table of the given table, not on the
		/// table itself, so that base table is located by entity name.
		/// </summary>
		private TreeQueryProperty CreateTimeStampProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryColumnValueProperty property = new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(DateTime), viewAttribute.Name, displayName, "TimeStamp");
	        
            property.BuiltInPropertyName = "TimeStamp";
            property.IsBuiltInProperty = true;
            return property;           
        }
	 

    } 
}
