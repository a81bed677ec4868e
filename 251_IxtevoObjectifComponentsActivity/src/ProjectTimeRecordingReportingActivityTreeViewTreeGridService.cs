/*
 * Connects the Activity entity to the tree-grid query framework and builds
 * ProjectTimeRecordingReportingActivityTreeViewData rows from SQL results. The GetQueryTable_
 * methods describe the ACTIVITY, IElement and IStereoType tables in live and revision form.
 * CreateProperty maps each supported view attribute name to a query property. QueryViewData runs
 * the SQL queries in a fixed order and passes the result to CreateViewDatas, which turns each
 * result row into a view data object. Two batch steps then run over the whole list: one fills the
 * stereotype hierarchy, the other builds ParentHierarchyPath from comma-separated owner id paths,
 * with the parent names loaded from IElement.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using TreeQueryMetaData = Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
	/// <summary>
	/// Tree-grid service whose source entity is Activity, read from the ACTIVITY table or its
	/// revision table, joined up to IElement and across to IStereoType.
	/// </summary>
	public class ProjectTimeRecordingReportingActivityTreeViewTreeGridService : TreeGridServiceBase
	{
        /// <summary>
        /// String custom property with no column of its own, and it is not selectable.
        /// CreateViewDatas fills its value after the query, through
        /// StereoTypeSqlService.SetStereotypeHierarchy, keyed on "StereoTypeHierarchy".
        /// </summary>
        private TreeQueryProperty CreateStereoTypeHierarchyProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryCustomProperty property = new TreeQueryCustomProperty(attributeTable, typeof(string), viewAttribute.Name, displayName);
            property.BuiltInPropertyName = "StereoTypeHierarchy";
            property.IsBuiltInProperty = true;
            property.IsSelectable = false;
            return property;
        }

        /// <summary>
        /// Custom properties differ from the column-value properties below because they name no
        /// database column. This one is typed Double, planned working time is Int64 and the
        /// difference is Double.
        /// </summary>
        private TreeQueryProperty CreateActualWorkingTimeProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryCustomProperty property = new TreeQueryCustomProperty(attributeTable, typeof(Double), viewAttribute.Name, displayName);
            property.BuiltInPropertyName = "ActualWorkingTime";
            property.IsBuiltInProperty = true;
            return property;
        }

        private TreeQueryProperty CreatePlannedWorkingTimeProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryCustomProperty property = new TreeQueryCustomProperty(attributeTable, typeof(Int64), viewAttribute.Name, displayName);
            property.BuiltInPropertyName = "PlannedWorkingTime";
            property.IsBuiltInProperty = true;
            return property;
        }

        private TreeQueryProperty CreateWorkingTimeDifferenceProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryCustomProperty property = new TreeQueryCustomProperty(attributeTable, typeof(Double), viewAttribute.Name, displayName);
            property.BuiltInPropertyName = "WorkingTimeDifference";
            property.IsBuiltInProperty = true;
            return property;
        }

        /// <summary>
        /// Bound to the STARTDATE column of the attribute table. CreateViewDatas casts the returned
        /// value straight to DateTime, so the column must yield a DateTime.
        /// </summary>
        private TreeQueryProperty CreateStartDateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryColumnValueProperty property = new TreeQueryColumnValueProperty(attributeTable, typeof(DateTime), viewAttribute.Name, displayName, "STARTDATE");
            property.BuiltInPropertyName = "StartDate";
            property.IsBuiltInProperty = true;
            return property;
        }

        /// <summary>
        /// Bound to the ENDDATE column; the same DateTime cast rule as for the start date applies
        /// in CreateViewDatas.
        /// </summary>
        private TreeQueryProperty CreateEndDateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryColumnValueProperty property = new TreeQueryColumnValueProperty(attributeTable, typeof(DateTime), viewAttribute.Name, displayName, "ENDDATE");
            property.BuiltInPropertyName = "EndDate";
            property.IsBuiltInProperty = true;
            return property;
        }

        private TreeQueryProperty CreateNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            // The Name column is read from the IElement base table found by entity name, not from
            // the attribute table itself. GetQueryTable_Activity links that base table as the
            // Activity table's BaseTable.
            TreeQueryColumnValueProperty property = new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(string), viewAttribute.Name, displayName, "Name");
            property.BuiltInPropertyName = "Name";
            property.IsBuiltInProperty = true;
            return property;
        }

        private TreeQueryProperty CreateStereoTypeIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            // IStereoTypeID column, not selectable. CreateViewDatas reads it back through
            // GetResultEntityId using the built-in name "StereoTypeId" and the entity name
            // "IStereoType".
            TreeQueryColumnValueProperty property = new TreeQueryColumnValueProperty(attributeTable, typeof(Int64), viewAttribute.Name, displayName, "IStereoTypeID");
            property.BuiltInPropertyName = "StereoTypeId";
            property.IsBuiltInProperty = true;
            property.IsSelectable = false;
            return property;
        }

        public override Type ViewDataType
        {
            get { return typeof(ProjectTimeRecordingReportingActivityTreeViewData); }
        }

        /// <summary>
        /// A new table description is built on every call, using the alias and revision flag passed
        /// in.
        /// </summary>
        public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
        {
            return GetQueryTable_Activity(aliasName, getRevisionTable);
        }

        public override string SourceEntityFullName
        {
            get { return "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity"; }
        }

        public override string SourceEntityTableName
        {
            get { return "ACTIVITY"; }
        }

        /// <summary>
        /// Supplies the single built-in join this service knows. For any other navigation path it
        /// returns null.
        /// </summary>
        public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQueryMetaData.TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath,
           CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
        {
            // Only parents that have an IElement base table can join, because the join starts from
            // IElement's StereoTypeID column.
            if (parentTable.BaseTableByEntityName("IElement") != null)
            {
                if (viewTypePath.NavigationProperty == "StereoType" && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType")
                {
                    // Joins IElement.StereoTypeID to IStereoType.IStereoTypeID. The stereotype
                    // table gets a fresh alias from the query and uses the parent's revision flag,
                    // so live rows join live rows and revision rows join revision rows.
                    return new TreeQueryJoin(viewTypeNavigationPath, parentTable, "IElement", "StereoTypeID", GetQueryTable_IStereoType(treeQuery.CreateTableAlias("IStereoType"), parentTable.IsRevisionTable),
                        null, "IStereoTypeID") { IsBuiltIn = true };
                }
            }

            return null;
        }

        public override TreeQueryMetaData.Properties.TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
        {
            // The customized display name wins when a customized attribute is given; otherwise the
            // attribute name is shown.
            string displayName = customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;

            if (viewAttribute.Name == "StartDate")
            {
                return CreateStartDateProperty(attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "EndDate")
            {
                return CreateEndDateProperty(attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "Name")
            {
                return CreateNameProperty(attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "StereoType Id")
            {
                return CreateStereoTypeIdProperty(attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "StereoTypeHierarchy")
            {
                return CreateStereoTypeHierarchyProperty(attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "ActualWorkingTime")
            {
                return CreateActualWorkingTimeProperty(attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "PlannedWorkingTime")
            {
                return CreatePlannedWorkingTimeProperty(attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "WorkingTimeDifference")
            {
                return CreateWorkingTimeDifferenceProperty(attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "ParentHierarchyPath")
            {
                return CreateParentHierarchyPathProperty(attributeTable, viewAttribute, displayName);
            }
            else
            {
                // Any attribute name not listed above throws, so each new attribute this view
                // supports needs its own branch here.
                throw new Exception("Invalid property name");
            }
        }

        /// <summary>
        /// Builds one view data per result row. A null parent row selects the base query rows;
        /// otherwise only the sub query rows that belong to that parent row under queryKey are
        /// used.
        /// </summary>
        public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey,
            TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
        {
            List<ViewData> viewDatas = new List<ViewData>();

            IEnumerable<System.Collections.Hashtable> resultRows;
            if (parentViewDataResultRow == null)
            {
                resultRows = GetBaseQueryResultRows(queryResult);
            }
            else
            {
                resultRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
            }
            // When no rows are found, an empty list is returned and the stereotype and parent path
            // steps are skipped.
            if (resultRows == null)
                return viewDatas;

            foreach (Hashtable resultRow in resultRows)
            {
                ProjectTimeRecordingReportingActivityTreeViewData viewData = new ProjectTimeRecordingReportingActivityTreeViewData();
                // QueryId is the entity id of the customized view type when one is given,
                // otherwise that of the base view type.
                viewData.QueryId = EntityService.GetEntityId(session, customizedViewType != null ? customizedViewType : viewType);
                viewData.DataServiceKind = DataServiceKind.TreeQueryService;
                // The entity id is built from the row by the source table, tied to the query's
                // context revision point.
                viewData.EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, resultRow, queryResult.TreeQuery.ContextRevisionPoint);
                // The row is read through the aliases the SQL result holds for each built-in
                // property name. This requires the StartDate, EndDate and Name properties to be
                // part of the query.
                viewData.StartDate = (DateTime)resultRow[queryResult.BuiltInPropertyQueryResultAliases["StartDate"]];
                viewData.EndDate = (DateTime)resultRow[queryResult.BuiltInPropertyQueryResultAliases["EndDate"]];
                viewData.Name = (string)resultRow[queryResult.BuiltInPropertyQueryResultAliases["Name"]];
                viewData.StereoTypeId = queryResult.GetResultEntityId(resultRow, "StereoTypeId", "IStereoType");
                viewData.AdditionalValues = queryResult.GetAdditionalColumnValues(resultRow);

                CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, resultRow);

                // Starts with an empty lazy child collection of size 0;
                // LoadViewDataForLazyChildCollections later replaces it.
                viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);

                viewDatas.Add(viewData);
            }

            // Runs once after every row is built, so the stereotype hierarchy is set for the whole
            // list in one call rather than per row.
            StereoTypeSqlService stereoTypeSqlService = new StereoTypeSqlService(session.GetNHibernateSession());
            stereoTypeSqlService.SetStereotypeHierarchy(viewDatas, "StereoTypeId", "StereoTypeHierarchy");
            // OfType keeps only this view data type, which is the only type this method adds to
            // the list.
            SetParentHierarchyPath(session, viewDatas.OfType<ProjectTimeRecordingReportingActivityTreeViewData>().ToList(), queryResult, resultRows);

            return viewDatas;
        }

		/// <summary>
		/// Fills ParentHierarchyPath in three steps: collect the parent ids from each row's owner
		/// id path, load their names, then join the names per view data.
		/// </summary>
		private void SetParentHierarchyPath(RiaSession session, List<ProjectTimeRecordingReportingActivityTreeViewData> resultViewDatas, TreeQuerySqlResult queryResult, IEnumerable<Hashtable> resultRows)
		{
			var entityIdAlias = queryResult.TreeQuery.SourceTable.EntityIdentifierAlias;
            var entityHierarchicalOwnerIdAlias = queryResult.TreeQuery.SourceTable.HierarchyIdPathAlias;
            // Without aliases for the entity id and hierarchy path columns the rows cannot be
            // read, so every path is left unset.
            if (string.IsNullOrWhiteSpace(entityIdAlias) || string.IsNullOrWhiteSpace(entityHierarchicalOwnerIdAlias))
			{
				return;
			}
			var allParentIds = GetAllParentIds(resultRows, entityIdAlias, entityHierarchicalOwnerIdAlias, out var hierarchicalOwnerIdsByEntityId);
			// No parents means nothing to load; the path values stay unset, not empty.
			if (!allParentIds.Any())
			{
				return;
			}
			var parentNamesById = LoadParentNames(session, allParentIds);
			SetParentHierarchyPathValues(resultViewDatas, hierarchicalOwnerIdsByEntityId, parentNamesById);
		}

		/// <summary>
		/// Splits each row's comma-separated owner id path and records it by entity id. Example:
		/// row id "42" with path "1,7,42" stores 42 → [1, 7, 42] and adds 1 and 7 to the set. The
		/// row's own id is left out, and duplicates across rows collapse in the HashSet.
		/// </summary>
		private HashSet<string> GetAllParentIds(IEnumerable<Hashtable> resultRows, string entityIdAlias, string entityHierarchicalOwnerIdAlias, out Dictionary<string, string[]> hierarchicalOwnerIdsByEntityId)
		{
			hierarchicalOwnerIdsByEntityId = new Dictionary<string, string[]>();
			var allParentIds = new HashSet<string>();

			foreach (Hashtable resultRow in resultRows)
			{
				// The id column must not be null, because ToString is called on it.
				var id = resultRow[entityIdAlias].ToString();
				var hierachicalOwnerIds = resultRow[entityHierarchicalOwnerIdAlias] as string;
				if (!string.IsNullOrWhiteSpace(hierachicalOwnerIds))
				{
					var ids = hierachicalOwnerIds.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
					// Dictionary.Add throws if two rows carry the same entity id with a non-empty
					// path. Rows with an empty path get no entry.
					hierarchicalOwnerIdsByEntityId.Add(id, ids);
					foreach (var Id in ids)
					{
						if (Id != id)
							allParentIds.Add(Id);
					}
				}
			}

			return allParentIds;
		}


		/// <summary>
		/// Returns a map from the string form of each IElement id to its name, which matches the
		/// string ids split from the paths.
		/// </summary>
		private Dictionary<string, string> LoadParentNames(RiaSession session, HashSet<string> allParentIds)
		{
			var sqlSelectCommandString = "SELECT[IElementId], [Name]  FROM IElement  WHERE [IElementId] In (:ids)";
			var parentNameById = new Dictionary<string, string>();
			// The ids are sent in blocks of 1000, so each IN list stays bounded and one query runs
			// per block.
			var idsAsBlocks = TreeQuerySqlService.GetIdsInBlocks(allParentIds, 1000);

			foreach(var idBlock in idsAsBlocks)
			{
				// Runs native SQL through the NHibernate session behind the RIA session, so
				// PlatformSpecificSession must be an NHibernateSession.
				NHibernate.ISQLQuery statement = (session.PlatformSpecificSession as NHibernateSession).NHibernateISession.CreateSQLQuery(sqlSelectCommandString);
				// The block is bound as a list parameter, which expands the :ids placeholder into
				// the IN list.
				statement.SetParameterList("ids", idBlock);
				var entities = EntityService.ExecuteSQLQuery(session, statement);

				if (entities != null && entities.Count > 0)
				{
					foreach (object[] row in entities)
					{
						{
							// Column 0 is the id as a long; it is turned back into a string to
							// match the keys used elsewhere.
							long Id = (long)row[0];
							string name = (string)row[1];
							parentNameById.Add(Id.ToString(), name);
						}
					}
				}
			}
			return parentNameById;
		}

		/// <summary>
		/// For each view data, keeps the part of its owner path after the context element and
		/// before the element itself, then joins those names with "/". Example: path [1, 7, 9, 12,
		/// 42], context 7, entity 42 gives "name9/name12".
		/// </summary>
		private void SetParentHierarchyPathValues(List<ProjectTimeRecordingReportingActivityTreeViewData> resultViewDatas, Dictionary<string, string[]> hierarchicalOwnerIdsByEntityId, Dictionary<string, string> parentNamesById)
		{
			foreach (var viewData in resultViewDatas)
			{
				var entityId = viewData.EntityId.Id;
				// The context id is compared as a string because the path ids are strings.
				var contextId = viewData.EntityId.ContextId.ToString();
				if (hierarchicalOwnerIdsByEntityId.TryGetValue(entityId, out string[] parentIds))
				{
					bool contextFound = false;
					List<string> parentNamesList = new List<string>();
					foreach (var Id in parentIds)
					{
						// Ids up to and including the context id are skipped. If the context id
						// never appears, no names are collected and the path is an empty string.
						if (!contextFound)
						{
							if (Id == contextId)
							{
								contextFound = true;
								continue;
							}
						}
						else
						{
							// Reaching the element's own id ends the walk, so the element itself
							// never appears in its path.
							if (Id == entityId)
							{
								break;
							}

							// Ids whose name was not loaded are left out, not shown as blanks.
							if (parentNamesById.TryGetValue(Id, out string name))
							{
								parentNamesList.Add(name);
							}
						}
					}
					viewData.ParentHierarchyPath = string.Join("/", parentNamesList);
				}
			}
		}

        private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType,
            TreeQuerySqlResult queryResult, ProjectTimeRecordingReportingActivityTreeViewData viewData, Hashtable viewDataSqlResultRow)
        {
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                if (TreeQueryViewType.IsTreeQueryViewType(viewTypeComposition.ChildViewType))
                {
                    GetCustomizedChildViewFromViewComposition(
                        viewType,
                        customizedViewType,
                        viewTypeComposition);

                    GetQueryKey(queryResult.TreeQuery, viewTypeComposition);
                }
            }
        }

        /// <summary>
        /// The order matters: the base query must run before its sub queries, and manual
        /// composition sub queries run last. All of their results are in sqlService.Result before
        /// any view data is built.
        /// </summary>
        public override IEnumerable<ViewData> QueryViewData(RiaSession session,
            TreeQueryMetaData.TreeQuery query,
            TreeQueryMetaData.TreeQueryContext queryContext,
            ViewType viewType, CustomizedViewType customizedViewType)
        {
            var sqlService = new TreeQuerySqlService(session, query);
            sqlService.ExecuteSqlBaseQuery(queryContext);
            sqlService.ExecuteSqlSubQueries();

            ExecuteSqlManualViewCompositionSubQueries(session, sqlService, query, queryContext, viewType, customizedViewType);

            // A null parent row makes CreateViewDatas use the base query rows.
            return CreateViewDatas(session, viewType, customizedViewType, query.Key, sqlService.Result, null);
        }

        public void LoadViewDataForLazyChildCollections(RiaSession session,
            CustomizedViewType customizedViewType, ViewType viewType, ProjectTimeRecordingReportingActivityTreeViewData viewData,
            SubTreeRequest subTreeRequest, int queryDepth,
            IEnumerable<Filter> filters)
        {
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
            }

            // Marks the lazy children as loaded and gives them an empty collection of size 0.
            viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
            viewData.AreLazyChildrenLoaded = true;
        }

        /// <summary>
        /// Loads the subtree for one view data. A root request carries its depth in the depth
        /// parameter; a sub request carries its shape in subTreeRequest.
        /// </summary>
        public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType,
            ViewData viewData, SubTreeRequest subTreeRequest, int depth,
            IEnumerable<Filter> filters)
        {
            ProjectTimeRecordingReportingActivityTreeViewData viewDataBase = viewData as ProjectTimeRecordingReportingActivityTreeViewData;
            // Only this service's own view data type is accepted; anything else throws before any
            // loading.
            if (viewDataBase == null)
                throw new ArgumentException("view data must be of type ProjectTimeRecordingReportingActivityTreeViewData", "viewData");

            // If this is the root request, the requested depth is in the depth parameter.
            if (subTreeRequest == null)
            {
                // Return immediately, if sub tree depth is 0.
                if (depth == 0)
                {
                    return;
                }

                LoadViewDataForLazyChildCollections(
                    session,
                    customizedViewType, viewType, viewDataBase, subTreeRequest, depth, filters);
            }
            // If this is a sub request, the requested sub tree is specified in the request and the depth is zero.
            else
            {
                // Return immediately, if refresh is OFF for this sub tree request.
                if (subTreeRequest.DontRefresh)
                {
                    return;
                }

                // If parent children are loaded, also the lazy children are loaded.
                if (subTreeRequest.AreLazyChildrenLoaded)
                {
                    // Load lazy children.
                    LoadViewDataForLazyChildCollections(
                        session,
                        customizedViewType, viewType, viewDataBase, subTreeRequest, depth, filters);
                }
            }

            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                ViewType childViewType = viewTypeComposition.ChildViewType;
                if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                    GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);
                }
            }

            if (viewDataBase.AdditionalChildRows != null)
            {
                // Extension rows are loaded one level shallower. A root request with depth 2
                // passes 1 here.
                LoadSubTreeForViewTypeExtensions(session, customizedViewType, viewType, viewDataBase.AdditionalChildRows.Items, subTreeRequest, depth - 1, filters);
            }
        }
        /// <summary>
        /// Sets no query context for child compositions or extensions; the child query is left as
        /// given.
        /// </summary>
        public override void SetQueryContextForViewTypeComposition(TreeQueryMetaData.TreeQuery parentQuery,
          TreeQueryMetaData.TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
        {
        }

        public override void SetQueryContextForViewTypeExtension(TreeQueryMetaData.TreeQuery parentQuery,
            TreeQueryMetaData.TreeQuery thisQuery, ViewTypeExtension viewTypeExtension)
        {
        }

        /// <summary>
        /// No child composition of this view is loaded lazily.
        /// </summary>
        public override bool IsLazyLoadViewTypeComposition(TreeQueryMetaData.TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
			return false;
        }


        /// <summary>
        /// A composition is handled manually only when all three match: the parent query reads
        /// PROJECTUSER, the parent view type is the project user reporting view, and the child role
        /// is "Activities".
        /// </summary>
        public override bool IsManualViewTypeComposition(TreeQueryMetaData.TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            if (parentQuery.SourceTable.EntityName == "PROJECTUSER"
                && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectTimeRecordingReportingProjectUserTreeViewData"
                && viewTypeComposition.ChildRoleName == "Activities")
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Child compositions are never related through the hierarchical id.
        /// </summary>
        public override bool IsEntityRelationshipUsingHierarchicalId(TreeQueryMetaData.TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
        {
            return null;
        }

		/// <summary>
		/// The physical table name depends on the revision flag, while the entity name stays
		/// "ACTIVITY" in both forms.
		/// </summary>
		public TreeQueryTable GetQueryTable_Activity(string tableAlias, bool getRevisionTable)
		{
			var table = new TreeQueryTable(getRevisionTable ? "ActivityRevision" : "ACTIVITY", "ACTIVITY", tableAlias, getRevisionTable);
			// A revision table has its own row id, entity id and revision point columns. The live
			// table uses ID both as its row id and as its entity id.
			if (getRevisionTable)
			{
				table.TableIdentifierField = "ActivityRevisionID";
				table.EntityIdentifierField = "ActivityID";
				table.RevisionPointIdentifierField = "ActivityRevisionPointID";
				table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ActivityRevision";
				table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
			}
			else
			{
				table.TableIdentifierField = "ID";
				table.EntityIdentifierField = table.TableIdentifierField;
				table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity";
				table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
			}

			// Set base tables.
			table.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);

			// Before returning, the IElement base table is attached under the alias plus
			// "_IElement" (alias "a" gives "a_IElement") with the same revision flag.
			// CreateNameProperty and the stereotype join depend on this base table.
			return table;
		}
		// Table is joined to Core model table "IElement".

		public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
		{
			// Same live and revision pattern as Activity. The revision form also names the
			// revision kind and deleted stub columns, and both forms use Version as the version
			// column.
			var table = new TreeQueryTable(getRevisionTable ? "IElementRevision" : "IElement", "IElement", tableAlias, getRevisionTable);
			if (getRevisionTable)
			{
                table.TableIdentifierField = "IElementRevisionID";
                table.EntityIdentifierField = "IElementID";
                table.RevisionPointIdentifierField = "IElementRevisionPointID";
				table.RevisionKindField = "RevisionKind";
				table.DeletedRevisionStubField = "DeletedRevisionStub";
                // Implemented by
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
				// This is the super type that has the Version property
				table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
                table.VersionField = "Version";
            }
			else
			{
                table.TableIdentifierField = "IElementID";
                table.EntityIdentifierField = table.TableIdentifierField;
				// Implemented by
				table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
				// This is the super type that has the Version property
				table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
                table.VersionField = "Version";
            }

            // HierarchicalOwnerId is the hierarchy id path column. StereoTypeID is the column that
            // ties user-defined properties to a stereotype, the same column the stereotype join
            // starts from. Both are set for live and revision tables.
            table.HierarchyIdPathField = "HierarchicalOwnerId";
            table.IsElementUserdefinedPropertiesOwner = true;
            table.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";
            return table;
		}

		/// <summary>
		/// Table description for the stereotype join target, built in the same live and revision
		/// pattern as IElement but with no base table and no hierarchy column.
		/// </summary>
		public TreeQueryTable GetQueryTable_IStereoType(string tableAlias, bool getRevisionTable)
		{
			var table = new TreeQueryTable(getRevisionTable ? "IStereoTypeRevision" : "IStereoType", "IStereoType",
				tableAlias, getRevisionTable);
			if (getRevisionTable)
			{
				table.TableIdentifierField = "IStereoTypeRevisionID";
				table.EntityIdentifierField = "IStereoTypeID";
				table.RevisionPointIdentifierField = "IStereoTypeRevisionPointID";
				table.RevisionKindField = "RevisionKind";
				table.DeletedRevisionStubField = "DeletedRevisionStub";
				// Implemented by
				table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision";
				// This is the super type that has the Version property
				table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision";
				table.VersionField = "Version";
			}
			else
			{
				table.TableIdentifierField = "IStereoTypeID";
				table.EntityIdentifierField = table.TableIdentifierField;
				// Implemented by
				table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType";
				// This is the super type that has the Version property
				table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType";
				table.VersionField = "Version";
			}

			return table;
		}

        /// <summary>
        /// String custom property with no column of its own; SetParentHierarchyPathValues fills it
        /// after the query, from the names loaded from IElement.
        /// </summary>
        private TreeQueryProperty CreateParentHierarchyPathProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryCustomProperty property = new TreeQueryCustomProperty(attributeTable, typeof(string), viewAttribute.Name, displayName);
            property.BuiltInPropertyName = "ParentHierarchyPath";
            property.IsBuiltInProperty = true;
            return property;
        }
	}
}
