/*
 * Builds and runs tree queries over projects for a time-recording grid and turns each SQL result
 * row into a ProjectTimeRecordingRowViewData. GetSourceTable supplies the project table with an
 * IElement base table, CreateProperty maps each accepted view attribute name to a built-in
 * property, and CreateQueryJoinForViewTypePath joins the stereotype table through that base table.
 * QueryViewData runs the base query, then the sub-queries, then the manual composition
 * sub-queries, and hands the result to CreateViewDatas. CreateViewDatas reads the built-in columns
 * by their built-in names, nests root activities from the child activity service, drops rows with
 * a default project kind, and fills the stereotype hierarchy and the session user's project user.
 * LoadSubTree later walks those root activities and additional rows recursively, lowering the
 * depth at each level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
	// ReSharper disable once InconsistentNaming
	public class ProjectTimeRecordingRowViewTreeGridService : TreeGridServiceBase
    {
        #region Property creation methods

        /// <summary>
        /// CurrentProjectUserId is a custom, non-selectable property with no column behind it, so
        /// the query returns no value for it; CreateViewDatas fills it afterwards from the session
        /// user instead of reading it from the result row.
        /// </summary>
        private TreeQueryProperty CreateCurrentProjectUserIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty(attributeTable, typeof(EntityId), viewAttribute.Name, displayName)
                {
                    BuiltInPropertyName = "CurrentProjectUserId",
                    IsBuiltInProperty = true,
                    IsSelectable = false
                };
        }
        private TreeQueryProperty CreateNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            // The name is read from the "Name" column of the IElement base table, not from the
            // project table itself, because GetQueryTable_Project attaches IElement as the base
            // table under the alias suffix "_IElement".
            return new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(string), viewAttribute.Name, displayName, "Name")
            {
                BuiltInPropertyName = "Name",
                IsBuiltInProperty = true,
                IsSelectable = false
            };
        }

        #endregion



        /// <summary>
        /// CreateViewDatas only produces this type, and LoadSubTree rejects any other view data
        /// type with an ArgumentException.
        /// </summary>
        public override Type ViewDataType
        {
            get { return typeof(ProjectTimeRecordingRowViewData); }
        }

        public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
        {
            // The alias is passed through unchanged, and the IElement base table gets the same
            // alias with "_IElement" appended.
            return GetQueryTable_Project(aliasName, getRevisionTable);
        }

        public override string SourceEntityFullName
        {
            get { return typeof(Project).FullName; }
        }

        public override string SourceEntityTableName
        {
            get { return "PROJECT"; }
        }

        /// <summary>
        /// Returns a join only for the StereoType path described below, and only when the parent
        /// table has an IElement base; every other path gets null from this method.
        /// </summary>
        public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath) 
        {
            //hack for TeamTrack 10100 (too much data): This ViewType includes the very special ViewTypePath "StereoType" to 
            //IStereoType. Originally, there where TreeQueries generated that acceces the revision path to IStereoType but that
            //is not wanted for very long project activity lists => calculate base path instead.
            if (parentTable.BaseTableByEntityName("IElement") != null &&
                viewTypePath.NavigationProperty == "StereoType" &&
                viewTypePath.TargetElementFullName == typeof(IStereoType).FullName)
            {
                // The alias comes from treeQuery.CreateTableAlias so it cannot clash with other
                // tables in the query, and the revision flag is copied from the parent table so
                // both sides of the join are either revision tables or base tables.
                var stereoTypeTable = GetQueryTable_IStereoType(treeQuery.CreateTableAlias("IStereoType"), parentTable.IsRevisionTable);
                // Joins the StereoTypeID column, reached through the parent's "IElement" base
                // table, to IStereoTypeID on the stereotype table; IsBuiltIn marks the join as
                // produced by this service.
                return new TreeQueryJoin(viewTypeNavigationPath, parentTable, "IElement", "StereoTypeID",
                                         stereoTypeTable, null, "IStereoTypeID")
                    {
                        IsBuiltIn = true
                    };
            }
            return null;
        }

        public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
        {
            // A customized attribute supplies the caption when one is present; otherwise the
            // attribute name doubles as the display name.
            var displayName = customizedViewAttribute != null
                                  ? customizedViewAttribute.DisplayName
                                  : viewAttribute.Name;

            // Attribute names are compared exactly and case-sensitively. The view names
            // ("StereoType Name", "StereoType Id") differ from the built-in names
            // ("StereoTypeName", "StereoTypeId"), and CreateViewDatas looks up result aliases by
            // the built-in names.
            if (viewAttribute.Name == "Name")
            {
                return CreateNameProperty(attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "CurrentProjectUserId")
            {
                return CreateCurrentProjectUserIdProperty(attributeTable, viewAttribute, displayName);
            }

            if (viewAttribute.Name == "StereoType Name")
            {
                return CreateStereoTypeNameProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "StereoType Id")
            {
                return CreateStereoTypeIdProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "StereoTypeHierarchy")
            {
                return CreateStereoTypeHierarchyProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "ProjectKind")
            {
                return CreateProjectKindProperty(attributeTable, viewAttribute, displayName);
            }

            // Any attribute name not handled above fails the whole query, so a new attribute on
            // this view type needs a matching branch here.
            throw new Exception("Invalid property name"); // should not happen, see method ViewService.GetQueryTreePropertyObjects
        }


        /// <summary>
        /// Builds one view data per result row. With a null parent row these are the top-level
        /// project rows; with a parent row they are only the sub-query rows that belong to that
        /// parent.
        /// </summary>
        public override List<ViewData> CreateViewDatas(
			RiaSession session,
			ViewType viewType,
			CustomizedViewType customizedViewType,
			string queryKey,
			TreeQuerySqlResult queryResult,
			System.Collections.Hashtable parentViewDataResultRow)
        {
            var viewDatas = new List<ViewData>();

            IEnumerable<System.Collections.Hashtable> resultRows;
            if (parentViewDataResultRow == null)
            {
                // A null row set from the base query yields an empty list rather than an
                // exception.
                resultRows = GetBaseQueryResultRows(queryResult);
                if (resultRows == null)
                {
                    return viewDatas;
                }
            }
            else
            {
                resultRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);

            }

			if(resultRows == null)
			{
				return viewDatas;
			}

			foreach(var viewDataResultRow in resultRows)
            {
                // QueryId points to the customized view type when there is one, otherwise to the
                // view type. EntityId is built from the source table's identifier columns at the
                // query's context revision point, so revision queries address the matching
                // revision.
                var viewData = new ProjectTimeRecordingRowViewData
                {
                    QueryId = EntityService.GetEntityId(session, (object)customizedViewType ?? viewType),
                    DataServiceKind = DataServiceKind.QueryDataService,
                    EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, viewDataResultRow, queryResult.TreeQuery.ContextRevisionPoint),
                    Name = (string)viewDataResultRow[queryResult.BuiltInPropertyQueryResultAliases["Name"]],

                    StereoTypeName = (string)viewDataResultRow[queryResult.BuiltInPropertyQueryResultAliases["StereoTypeName"]],
                    StereoTypeId = queryResult.GetResultEntityId(viewDataResultRow, "StereoTypeId", "IStereoType"),

                    ProjectKind = (ProjectKind)viewDataResultRow[queryResult.BuiltInPropertyQueryResultAliases["ProjectKind"]],
                    AdditionalValues = queryResult.GetAdditionalColumnValues(viewDataResultRow)
                };

                // Children are attached before the row is added, so rows removed further down also
                // take their already built root activities with them.
                this.CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType,  queryResult, viewData, viewDataResultRow);

                // Each row starts with an empty lazy collection of additional rows; LoadSubTree
                // later passes these to LoadSubTreeForViewTypeExtensions.
                viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
				
                viewDatas.Add(viewData);
            }

            // Rows whose ProjectKind equals the enum's default value are dropped. This happens
            // after every row has been built, so the stereotype and project-user steps below only
            // touch the remaining rows.
            viewDatas.RemoveAll(vd => ((ProjectTimeRecordingRowViewData)vd).ProjectKind == default(ProjectKind));

            // The hierarchy comes from a separate SQL service on the session's NHibernate session
            // rather than from the tree query, which matches StereoTypeHierarchy being a custom,
            // non-column property. The property names "StereoTypeId" and "StereoTypeHierarchy" are
            // passed as strings.
            var stereoTypeSqlService = new StereoTypeSqlService(session.GetNHibernateSession());
            stereoTypeSqlService.SetStereotypeHierarchy(viewDatas, "StereoTypeId", "StereoTypeHierarchy");

            //Determine current user's project user per Project
            foreach (ProjectTimeRecordingRowViewData viewData in viewDatas)
            {
                // A missing session user, or an entity id that does not load as a Project, throws
                // for the whole call rather than skipping the row.
                var profile = session.GetSessionUserOrDefault();
                var projectObject = EntityService.QueryEntity(session, viewData.EntityId) as Project;

                if (profile == null || projectObject == null)
                {
                    throw new Exception("Invalid Project or User");
                }

                // When the user has no project user for this project, CurrentProjectUserId is left
                // as it is.
                var projectUser = profile.GetProjectUser(projectObject);

                if (projectUser != null)
                {
                    viewData.CurrentProjectUserId = EntityService.GetEntityId(session, projectUser);
                }
            }

            return viewDatas;
        }

        /// <summary>
        /// Fills RootActivities for one project row. It handles only child compositions with a
        /// tree-query view type and the role name "RootActivities"; every other composition is
        /// ignored here.
        /// </summary>
        private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, ProjectTimeRecordingRowViewData viewData, System.Collections.Hashtable viewDataSqlResultRow)
        {
            foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                var childViewType = viewTypeComposition.ChildViewType;

                if (!TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    continue;
                }

                var customizedChildViewType = this.GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                // The sub-query result is found by a key derived from the parent tree query and
                // the composition, so this key must match the one used when the sub-queries were
                // run.
                var childQueryKey = GetQueryKey(queryResult.TreeQuery, viewTypeComposition);

                if (viewTypeComposition.ChildRoleName == "RootActivities")
                {
                    // If there is no sub-query result for this key, RootActivities is left
                    // unassigned.
                    var childQueryResult = SubQueryResult(queryResult, childQueryKey);
                    if (childQueryResult != null)
                    {
                        // The child service must be an ActivityTimeRecordingViewTreeGridService,
                        // otherwise the cast throws. Passing the current result row as the parent
                        // row limits the child rows to those of this project.
                        var treeGridQueryService = (ActivityTimeRecordingViewTreeGridService)this.GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);

                        // ReSharper disable once CoVariantArrayConversion
                        var childViewDatas = treeGridQueryService.InternalCreateViewDatas(session, childViewType, customizedChildViewType, childQueryKey, childQueryResult, viewDataSqlResultRow);
                        // The child view datas are cast to ActivityTimeRecordingViewData, so any
                        // other type from the child service would throw here.
                        viewData.RootActivities = new ViewDataCollection<ActivityTimeRecordingViewData>(
                            childViewDatas.Cast<ActivityTimeRecordingViewData>().ToList());
                    }
                }
            }
        }

        public override IEnumerable<ViewData> QueryViewData(
			RiaSession session,
			TreeQuery query,
			TreeQueryContext queryContext,
			ViewType viewType,
			CustomizedViewType customizedViewType)
        {
            ///////////////////////////////////////////////////
            //Normal execution
            ///////////////////////////////////////////////////

			var sqlService = new TreeQuerySqlService(session, query);
			// The base query must run first, because the sub-queries and the manual composition
			// sub-queries work from its results.
			sqlService.ExecuteSqlBaseQuery(queryContext);
			sqlService.ExecuteSqlSubQueries();
            ExecuteSqlManualViewCompositionSubQueries(session, sqlService, query, queryContext, viewType, customizedViewType);

			// Passing a null parent row makes CreateViewDatas read the top-level base rows.
			return CreateViewDatas(session, viewType, customizedViewType, query.Key, sqlService.Result, null);
        }

        public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ProjectTimeRecordingRowViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters)
        {
            foreach (var childViewTypeComposition in viewType.ChildViewTypeCompositions)
            {}

            // Resets the additional rows to an empty collection and marks the lazy children as
            // loaded; the view type, filters and depth do not affect the result.
            viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
            viewData.AreLazyChildrenLoaded = true;
        }


        /// <summary>
        /// Recursively loads root activities and additional rows below a project row. With no
        /// sub-tree request it loads everything down to the given depth; with a request it follows
        /// only the children that the request names.
        /// </summary>
        public override void LoadSubTree(
			RiaSession session,
			CustomizedViewType customizedViewType,
			ViewType viewType,
			ViewData viewData,
			SubTreeRequest subTreeRequest,
			int depth,
			IEnumerable<Filter> filters)
        {
            // The pattern match both checks the type and binds the typed variable used by the rest
            // of the method.
            if (!(viewData is ProjectTimeRecordingRowViewData viewDatum))
            {
                throw new ArgumentException("view data must be of type ProjectTimeRecordingRowViewData", nameof(viewData));
            }
            
            if (subTreeRequest == null)
            {
                // A depth of zero with no request means nothing more is loaded, so the method
                // returns before touching any children.
                if (depth == 0)
                    return;
                LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, viewDatum, subTreeRequest, depth,filters);
            }
            else
            {
                // DontRefresh leaves the row and its whole subtree untouched.
                if (subTreeRequest.DontRefresh)
                    return;
                // When the request says lazy children are already loaded, the lazy collections are
                // reset and RootActivities is cleared, so the child loop below finds no root
                // activities for this row.
                if (subTreeRequest.AreLazyChildrenLoaded)
                {
                    LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, viewDatum, subTreeRequest, depth, filters);
                    viewDatum.RootActivities = null;
                }
                else if (depth == 0)
                {
                    // Depth zero under a request also clears RootActivities, which stops the
                    // recursion into activities at this level.
                    viewDatum.RootActivities = null;
                }
            }

            foreach (var childViewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                var childViewType = childViewTypeComposition.ChildViewType;

                if (!TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    continue;
                }

                var customizedChildViewType = this.GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, childViewTypeComposition);
                var childTreeGridQueryService = this.GetTreeGridQueryService(session, childViewTypeComposition.ChildViewType);

                IEnumerable<ViewData> childViewDatas = null;
                // Only the "RootActivities" role has children to visit; other tree-query
                // compositions get a service and customized view type but produce no children.
                if (childViewTypeComposition.ChildRoleName == "RootActivities" && viewDatum.RootActivities != null)
                {
                    childViewDatas = viewDatum.RootActivities.Items;
                }

                if (childViewDatas != null)
                {
                    foreach (var childViewData in childViewDatas)
                    {
                        if (subTreeRequest == null)
                        {
                            // Without a request, every child is loaded with depth reduced by one.
                            // For example, depth 2 passes 1 to the activities, and they would pass
                            // 0 further down.
                            childTreeGridQueryService.LoadSubTree(session, customizedChildViewType, childViewType, childViewData, null, depth - 1, filters);
                        }
                        else if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out var childSubRequest))
                        {
                            // With a request, only children whose ViewDataId has a sub-request are
                            // visited, and each gets its own sub-request.
                            childTreeGridQueryService.LoadSubTree(session, customizedChildViewType, childViewType, childViewData, childSubRequest, depth - 1, filters);
                        }
                    }
                }
            }

            if (viewDatum.AdditionalChildRows != null)
            {
                // Additional rows use the same depth-minus-one rule and the parent's request, not
                // a child sub-request.
                LoadSubTreeForViewTypeExtensions(session, customizedViewType, viewType, viewDatum.AdditionalChildRows.Items, subTreeRequest, depth - 1, filters);
            }
            //should not be possible to call LoadSubTree() for other (new) types that do not have an associated service property in viewdatum.
        }

        /// <summary>
        /// Applies only when this query is nested under an Organization query whose parent view
        /// type is OrganizationTimeRecordingRowViewData; in any other parent context the query is
        /// left unchanged.
        /// </summary>
        public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
        {
            if (parentQuery.SourceTable.EntityName == typeof(Organization).Name &&
                viewTypeComposition.ParentViewType.FullyQualifiedName ==
                typeof(OrganizationTimeRecordingRowViewData).FullName)
            {
                // The parent's source table, result alias and entity identifier field become the
                // context identifier that child rows are matched against.
                thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
                thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;

                // The hidden OwnerID column of the project's IElement base table is added as the
                // context property, pairing each project row with the parent organization's
                // identifier; IsHidden keeps it out of the displayed attributes.
                var contextProperty = new TreeQueryColumnValueProperty(thisQuery.SourceTable.BaseTableByEntityName("IElement"), typeof (long), "OwnerID") { IsHidden = true };
                thisQuery.TreeQueryProperties.Add(contextProperty);
                thisQuery.ContextProperty = contextProperty;
            }
        }

        public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType,
                                                           ViewTypeComposition viewTypeComposition)
        {
            // No composition of this view type is loaded lazily.
            return false;
            
        }

        public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType,
                                                         ViewTypeComposition viewTypeComposition)
        {
            // No composition of this view type is treated as manual.
            return false;
            
        }

        public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType,
                                                                     ViewTypeComposition viewTypeComposition)
        {
            // No relationship of this view type uses the hierarchical id path.
            return false;
        }

        public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
        {
            return null;
        }

        #region Source Table of this query

        /// <summary>
        /// Describes the project table for either the current rows or the revision rows. In the
        /// revision table the row id (ProjectRevisionID), the entity id (ProjectID) and the
        /// revision point are separate fields; in the base table "ID" serves as both row id and
        /// entity id.
        /// </summary>
        public TreeQueryTable GetQueryTable_Project(string tableAlias, bool getRevisionTable)
        {
            var queryTable = new TreeQueryTable(getRevisionTable ? "ProjectRevision" : "PROJECT", "PROJECT", tableAlias, getRevisionTable);
            if(getRevisionTable)
            {
                queryTable.TableIdentifierField = "ProjectRevisionID";
                queryTable.EntityIdentifierField = "ProjectID";
                queryTable.RevisionPointIdentifierField = "ProjectRevisionPointID";

                queryTable.EntityTypeId = typeof(ProjectRevision).FullName;
                queryTable.EntitySuperTypeId = typeof(IElementRevision).FullName;
            }
            else
            {
                queryTable.TableIdentifierField = "ID";
                queryTable.EntityIdentifierField = queryTable.TableIdentifierField;

                queryTable.EntityTypeId = typeof(Project).FullName;
                queryTable.EntitySuperTypeId = typeof(IElement).FullName;
            }

            // For example, the alias "p0" gives the base table the alias "p0_IElement", which
            // BaseTableByEntityName("IElement") then finds for the Name, StereoType join and
            // OwnerID columns.
            queryTable.BaseTable = this.GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable); //base table process is important only for revision tables
            
            return queryTable;
        }

        /// <summary>
        /// Describes the shared element table that project rows extend. Only the revision form has
        /// revision kind and deleted-stub fields, while both forms carry a Version field.
        /// </summary>
        public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
        {
            var queryTable = new TreeQueryTable(getRevisionTable ? "IElementRevision" : "IElement", "IElement", tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                queryTable.TableIdentifierField = "IElementRevisionID";
                queryTable.EntityIdentifierField = "IElementID";
                queryTable.RevisionPointIdentifierField = "IElementRevisionPointID";

                queryTable.RevisionKindField = "RevisionKind";
                queryTable.DeletedRevisionStubField = "DeletedRevisionStub";

                queryTable.EntityTypeId = typeof(IElementRevision).FullName;
                queryTable.EntitySuperTypeId = typeof(IElementRevision).FullName;

                queryTable.VersionField = "Version";
            }
            else
            {
                queryTable.TableIdentifierField = "IElementID";
                queryTable.EntityIdentifierField = queryTable.TableIdentifierField;

                queryTable.EntityTypeId = typeof(IElement).FullName;
                queryTable.EntitySuperTypeId = typeof(IElement).FullName;

                queryTable.VersionField = "Version";
            }

            // Both forms set the hierarchical owner id path and mark the table as owner of
            // user-defined properties, with StereoTypeID naming the stereotype those properties
            // belong to.
            queryTable.HierarchyIdPathField = "HierarchicalOwnerId";

            queryTable.IsElementUserdefinedPropertiesOwner = true;
            queryTable.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";

            return queryTable;
        }

        #endregion

        #region Property creation methods

        /// <summary>
        /// A custom, non-column string property; its value is computed after the query by
        /// StereoTypeSqlService in CreateViewDatas.
        /// </summary>
        private TreeQueryProperty CreateStereoTypeHierarchyProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty(attributeTable, typeof(string), viewAttribute.Name, displayName)
            {
                BuiltInPropertyName = "StereoTypeHierarchy",
                IsBuiltInProperty = true,
                IsSelectable = false
            };
        }
        private TreeQueryProperty CreateStereoTypeNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            // Reads "Name" from the table it is given, which for the stereotype attributes is the
            // IStereoType table joined by CreateQueryJoinForViewTypePath, not the element's own
            // name.
            return new TreeQueryColumnValueProperty(attributeTable, typeof(string), viewAttribute.Name, displayName, "Name")
            {
                BuiltInPropertyName = "StereoTypeName",
                IsBuiltInProperty = true,
                IsSelectable = false
            };
        }
        private TreeQueryProperty CreateStereoTypeIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            // The id is selected as a long; CreateViewDatas turns it into an entity id of type
            // IStereoType through GetResultEntityId.
            return new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "IStereoTypeID")
            {
                BuiltInPropertyName = "StereoTypeId",
                IsBuiltInProperty = true,
                IsSelectable = false
            };
        }

        #endregion

        #region Source Table of this query

        public TreeQueryTable GetQueryTable_IStereoType(string tableAlias, bool getRevisionTable)
        {
            // Describes the stereotype table used as the join target. Unlike the project table it
            // has no base table, and its revision form carries its own revision kind, deleted-stub
            // and version fields.
            var queryTable = new TreeQueryTable(getRevisionTable ? "IStereoTypeRevision" : "IStereoType", "IStereoType", tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                queryTable.TableIdentifierField = "IStereoTypeRevisionID";
                queryTable.EntityIdentifierField = "IStereoTypeID";
                queryTable.RevisionPointIdentifierField = "IStereoTypeRevisionPointID";

                queryTable.RevisionKindField = "RevisionKind";
                queryTable.DeletedRevisionStubField = "DeletedRevisionStub";

                queryTable.EntityTypeId = typeof(IStereoTypeRevision).FullName;
                queryTable.EntitySuperTypeId = typeof(IStereoTypeRevision).FullName;

                queryTable.VersionField = "Version";
            }
            else
            {
                queryTable.TableIdentifierField = "IStereoTypeID";
                queryTable.EntityIdentifierField = queryTable.TableIdentifierField;

                queryTable.EntityTypeId = typeof(IStereoType).FullName;
                queryTable.EntitySuperTypeId = typeof(IStereoType).FullName;

                queryTable.VersionField = "Version";
            }

            return queryTable;
        }

        #endregion


        private TreeQueryProperty CreateProjectKindProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            // The PROJECTKIND column is typed as the ProjectKind enum, and CreateViewDatas casts
            // the raw value directly and drops rows where it equals the enum default.
            return new TreeQueryColumnValueProperty(attributeTable, typeof(ProjectKind), viewAttribute.Name, displayName, "PROJECTKIND")
            {
                BuiltInPropertyName = "ProjectKind",
                IsBuiltInProperty = true,
                IsSelectable = false
            };
        }
    }
}
