/*
 * Builds tree-grid rows for an activity project-user view from a tree query whose source is the
 * ACTIVITY table. QueryTreeGrid resolves a customized view type and its context element, builds
 * the query and calls QueryViewData. QueryViewData runs the base query and the sub-queries through
 * TreeQuerySqlService and passes the result to CreateViewDatas. CreateViewDatas makes one
 * ActivityProjectUserViewData per result row, attaches the ActivityProjectUserTreeView child built
 * by the child service, then fills in settings and unit values. LoadSubTree later walks that child
 * composition again to reload descendants, and the table helpers describe ACTIVITY and its
 * IElement base in live or revision form.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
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
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
    /// <summary>
    /// Tree-grid query service for ActivityProjectUserViewData. CreateProperty accepts only the
    /// names StereoTypeHierarchy, WorkloadUnit and TimeUnit, and ActivityProjectUserTreeView is the
    /// only child role that gets view data here.
    /// </summary>
    public class ActivityProjectUserViewTreeGridService : TreeGridServiceBase
    {
        #region Public Properties
        /// <summary>
        /// Tells the base service which view-data type this service's rows have; CreateViewDatas
        /// builds that type and LoadSubTree requires it.
        /// </summary>
        public override Type ViewDataType
        {
            get { return typeof(ActivityProjectUserViewData); }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Delegates to GetQueryTable_Activity, so the source is always ACTIVITY or its revision
        /// table, with an IElement base table.
        /// </summary>
        public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
        {
            return GetQueryTable_Activity(aliasName, getRevisionTable);
        }

        /// <summary>
        /// These two names match the entity type and physical table that GetQueryTable_Activity
        /// uses for the non-revision case.
        /// </summary>
        public override string SourceEntityFullName => "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity";
        public override string SourceEntityTableName => "ACTIVITY";
        /// <summary>
        /// Returns null for any view-type path; this service builds no join here.
        /// </summary>
        public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery,
            TreeQueryTable parentTable, ViewTypePath viewTypePath,
            CustomizedViewTypePath customizedViewTypePath,
            string viewTypeNavigationPath)
        {
            return null;
        }
        /// <summary>
        /// Maps a view attribute to one of three built-in custom properties, using the customized
        /// display name when a customized attribute is given. Example: attribute "TimeUnit" with a
        /// customized display name "Unit" yields a TimeUnit-typed property named "TimeUnit" and
        /// shown as "Unit". Any other attribute name throws.
        /// </summary>
        public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
        {
            string displayName = customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;

            // For this specific TreeQueryService we handle the built-in properties explicitly
            if (viewAttribute.Name == "StereoTypeHierarchy") return CreateStereoTypeHierarchyProperty(attributeTable, viewAttribute, displayName);
            else if (viewAttribute.Name == "WorkloadUnit") return CreateWorkloadUnitProperty(attributeTable, viewAttribute, displayName);
            else if (viewAttribute.Name == "TimeUnit") return CreateTimeUnitProperty(attributeTable, viewAttribute, displayName);
            else throw new Exception("Invalid property name");
        }
        /// <summary>
        /// Builds rows either for the top-level query (parent row null) or for the sub-query rows
        /// that belong to one parent row under queryKey. A first pass creates the rows and their
        /// child view data. A second pass adds settings and unit values to every row.
        /// </summary>
        public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey,
            TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
        {
            // First the base ViewData
            List<ViewData> viewDatas = new List<ViewData>();

            IEnumerable<Hashtable> viewDataSqlResultRows;
            if (parentViewDataResultRow == null)
            {
                viewDataSqlResultRows = GetBaseQueryResultRows(queryResult);
            }
            else
            {
                viewDataSqlResultRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
            }

            // When no rows match, the method returns an empty list rather than null, so callers
            // can always enumerate the result.
            if (viewDataSqlResultRows == null)
            {
                return viewDatas;
            }

            foreach (Hashtable viewDataSqlResultRow in viewDataSqlResultRows)
            {
                var viewData = new ActivityProjectUserViewData();
                // The query id is the entity id of the customized view type when one is present,
                // otherwise of the plain view type.
                viewData.QueryId = EntityService.GetEntityId(session, customizedViewType ?? (object)viewType);
                viewData.Name = customizedViewType != null ? customizedViewType.Name : string.Empty;
                // Each row gets its own column collection, built from the same tree query.
                viewData.GridColumns = new ViewDataCollection<Objectif.Components.TreeQueryComponent.TreeQueryViewDatas.GridColumnViewData>(GetTreeGridColumns(queryResult.TreeQuery));

                viewData.DataServiceKind = DataServiceKind.TreeQueryService;
                // The entity id is taken from the source table at the query's context revision
                // point.
                viewData.EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, viewDataSqlResultRow, queryResult.TreeQuery.ContextRevisionPoint);

                viewData.AdditionalValues = queryResult.GetAdditionalColumnValues(viewDataSqlResultRow);

                // Child view data is built for each row before the row is added. The same result
                // row selects the child's sub-query rows.
                CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, viewDataSqlResultRow);

                viewDatas.Add(viewData);
            }

            // Now the properties and SubViews
            foreach (ActivityProjectUserViewData viewData in viewDatas)
            {
                // Settings depend on the grid columns set in the first pass, which is why this
                // step runs in the second loop.
                viewData.Settings = GetSettings(session, customizedViewType, viewData.GridColumns.Items);
                // Without a customized view type, the stereotype hierarchy stays unset, and the
                // two units fall back to ManWeeks and Day.
                if (customizedViewType != null)
                    viewData.StereoTypeHierarchy = customizedViewType.StereoType.GetStereoTypeHierarchy(session);
                viewData.WorkloadUnit = customizedViewType != null ? customizedViewType.WorkloadUnit : WorkloadUnit.ManWeeks;
                viewData.TimeUnit = customizedViewType != null ? customizedViewType.TimeUnit : TimeUnit.Day;
            }

            return viewDatas;
        }
        /// <summary>
        /// For each tree-query child composition of the view type, looks up the sub-query result
        /// under that composition's query key. Only the ActivityProjectUserTreeView role is
        /// handled; other tree-query child roles get no view data here.
        /// </summary>
        private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType,
            TreeQuerySqlResult queryResult, ActivityProjectUserViewData viewData, Hashtable viewDataSqlResultRow)
        {
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                ViewType childViewType = viewTypeComposition.ChildViewType;
                if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    CustomizedViewType childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                    string subQueryKey = GetQueryKey(queryResult.TreeQuery, viewTypeComposition);
                    if (viewTypeComposition.ChildRoleName == "ActivityProjectUserTreeView")
                    {
                        TreeQuerySqlResult subQueryResult = SubQueryResult(queryResult, subQueryKey);
                        // The result is null when hitting the lazy load wall but we still need to create the viewdata
                        if (subQueryResult != null)
                        {
                            // The child service is cast to
                            // ActivityProjectUserTreeViewTreeGridService. The child view type of
                            // this role must therefore resolve to that service, or the cast throws
                            // InvalidCastException.
                            var childViewDatas = ((ActivityProjectUserTreeViewTreeGridService)GetTreeGridQueryService(session, viewTypeComposition.ChildViewType))
                                .InternalCreateViewDatas(session, childViewType, childCustomizedViewType, subQueryKey, subQueryResult, viewDataSqlResultRow);
                            // Only the first child view data is kept. If the child service returns
                            // none, the property is set to null.
                            viewData.ActivityProjectUserTreeView = childViewDatas.Cast<ActivityProjectUserTreeViewData>().ToList().FirstOrDefault();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// The base query runs before the sub-queries, and the manual-composition step runs last.
        /// The collected result is then turned into rows with a null parent row, so the base rows
        /// are used.
        /// </summary>
        public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType,
            CustomizedViewType customizedViewType)
        {
            TreeQuerySqlService sqlService = new TreeQuerySqlService(session, query);
            sqlService.ExecuteSqlBaseQuery(queryContext);
            sqlService.ExecuteSqlSubQueries();
            ExecuteSqlManualViewCompositionSubQueries(session, sqlService, query, queryContext, viewType, customizedViewType);

            return CreateViewDatas(session, viewType, customizedViewType, query.Key, sqlService.Result, null);
        }
        /// <summary>
        /// Queries nothing for any composition and only marks the view data as having its lazy
        /// children loaded.
        /// </summary>
        public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType,
            ViewType viewType,
            ActivityProjectUserViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters)
        {
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
            }
            viewData.AreLazyChildrenLoaded = true;
        }
        /// <summary>
        /// Reloads the sub-tree below one row. Without a sub-tree request, depth counts the
        /// remaining levels: depth 2 refreshes this row and passes 1 to the child, which passes 0
        /// to its own children, and those stop. With a request, depth is not checked at this level;
        /// the request decides whether to refresh and which children to visit.
        /// </summary>
        public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData,
            SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
        {
            ActivityProjectUserViewData currentViewData = viewData as ActivityProjectUserViewData;
            if (currentViewData == null)
            {
                throw new ArgumentException("view data must be of type ActivityProjectUserViewData", nameof(viewData));
            }

            if (subTreeRequest == null)
            {
                // Depth 0 without a request means this level is not loaded, so the method returns
                // before touching any children.
                if (depth == 0) return;
                LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, currentViewData, subTreeRequest, depth, filters);
            }
            else
            {
                // DontRefresh stops the whole branch, including all children below this row.
                if (subTreeRequest.DontRefresh) return;
                if (subTreeRequest.AreLazyChildrenLoaded) LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, currentViewData, subTreeRequest, depth, filters);
            }

            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                ViewType childViewType = viewTypeComposition.ChildViewType;
                if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    CustomizedViewType childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                    TreeGridServiceBase childQueryService = GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);

                    IEnumerable<ViewData> childViewDatas = null;
                    // The only child passed on is the ActivityProjectUserTreeView already built.
                    // It is null when the sub-query result was missing, and then nothing is loaded
                    // for that composition.
                    if (viewTypeComposition.ChildRoleName == "ActivityProjectUserTreeView" && currentViewData.ActivityProjectUserTreeView != null)
                    {
                        childViewDatas = new List<ViewData>() { currentViewData.ActivityProjectUserTreeView };
                    }

                    if (childViewDatas != null)
                    {
                        foreach (ViewData childViewData in childViewDatas)
                        {
                            if (subTreeRequest == null)
                            {
                                childQueryService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, null, depth - 1, filters);
                            }
                            else
                            {
                                SubTreeRequest childSubTreeRequest;
                                // With a request, a child is reloaded only if the request holds a
                                // sub-request for that child's ViewDataId; other children are
                                // skipped.
                                if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out childSubTreeRequest))
                                {
                                    childQueryService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, childSubTreeRequest, depth - 1, filters);
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Adds nothing to the child query's context, whatever the composition.
        /// </summary>
        public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
        {
            return;
         }

        public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            // Currently lazy load of collections is not supported. We need more time to make this efficient.
            return false;
        }
        public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            // Currently manual collections is not supported.
            return false;
        }
        /// <summary>
        /// Entry point for the grid. The context entity must be a CustomizedViewType with a context
        /// element, and that element's id becomes the only element identifier in the query context.
        /// Returns the first row, or null when the query yields none.
        /// </summary>
        public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
        {
            if (contextEntity == null) { throw new ArgumentNullException(nameof(contextEntity)); }

            ViewType viewType;
            CustomizedViewType customizedViewType = contextEntity as CustomizedViewType;
            if (customizedViewType == null)
            {
                throw new ArgumentException("context entity must be of type CustomizedViewType", nameof(contextEntity));
            }
            viewType = customizedViewType.GetViewType(session);

            RevisionPoint revisionPoint = GetRevisionPoint(session, revisionPointId);
            // The query is built at depth 0 under the view type's own query key. QueryViewData
            // later passes query.Key on to CreateViewDatas.
            TreeQuery query = CreateQuery(session, viewType, customizedViewType, GetQueryKey(viewType), true, revisionPoint, 0, filter);

            IElement contextElement = customizedViewType.ContextElement;
            if (contextElement == null)
            {
                throw new Exception($"_MESSAGE_|TreeQueryComponent_Exceptions_CustomizedViewTypeHasNoContextElementSet|{customizedViewType.Name}");
            }
            // Element ids go into the query context as strings.
            List<string> elementIdentifiers = new List<string>() { contextElement.Id.ToString() };
            TreeQueryContext queryContext = new TreeQueryContext()
            {
                ElementIdentifiers = elementIdentifiers,
                IgnoreWhereCondition = IgnoreWhereCondition
            };
            return QueryViewData(session, query, queryContext, viewType, customizedViewType).FirstOrDefault();
        }


        #endregion

        #region Private Methods
        /// <summary>
        /// Describes the ACTIVITY table for the query. With getRevisionTable, the physical table is
        /// ActivityRevision, identified by its own revision id and linked to the entity through
        /// ActivityID and a revision-point field. Example: alias "a" without revisions gives
        /// ACTIVITY aliased "a", with base table IElement aliased "a_IElement".
        /// </summary>
        public TreeQueryTable GetQueryTable_Activity(string tableAlias, bool getRevisionTable)
        {
            TreeQueryTable table = new TreeQueryTable(
                                                      getRevisionTable ? "ActivityRevision" : "ACTIVITY",
                                                      "ACTIVITY",
                                                      tableAlias,
                                                      getRevisionTable
                                                     );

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
                // In the live table, the single ID column serves as both the table and the entity
                // identifier.
                table.EntityIdentifierField = table.TableIdentifierField;
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }

            // The IElement base table is always built in the same revision mode as this table, and
            // its alias is this alias plus "_IElement".
            table.BaseTable = GetQueryTable_IElement($"{tableAlias}_IElement", getRevisionTable);

            return table;
        }
        /// <summary>
        /// Describes the IElement base table. Only the revision form carries the revision-kind and
        /// deleted-stub fields. Both forms share the Version field, the HierarchicalOwnerId
        /// hierarchy path, and the StereoTypeID column that identifies the stereotype owning
        /// user-defined properties.
        /// </summary>
        public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
        {
            TreeQueryTable table = new TreeQueryTable(
                                                      getRevisionTable ? "IElementRevision" : "IElement",
                                                      "IElement",
                                                      tableAlias,
                                                      getRevisionTable
                                                     );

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
            table.HierarchyIdPathField = "HierarchicalOwnerId";
            table.IsElementUserdefinedPropertiesOwner = true;
            table.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";
            return table;
        }
        /// <summary>
        /// Returns false for every composition.
        /// </summary>
        public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }
        /// <summary>
        /// The three builders differ only in value type and built-in name. The stereotype hierarchy
        /// uses string, and the two units use the WorkloadUnit and TimeUnit enums. Each property is
        /// flagged as built-in, matching the view-data properties that CreateViewDatas sets.
        /// </summary>
        private TreeQueryProperty CreateStereoTypeHierarchyProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryCustomProperty property = new TreeQueryCustomProperty(attributeTable, typeof(string), viewAttribute.Name, displayName);
            property.BuiltInPropertyName = "StereoTypeHierarchy";
            property.IsBuiltInProperty = true;
            return property;
        }
        private TreeQueryProperty CreateWorkloadUnitProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryCustomProperty property = new TreeQueryCustomProperty(attributeTable, typeof(WorkloadUnit), viewAttribute.Name, displayName);
            property.BuiltInPropertyName = "WorkloadUnit";
            property.IsBuiltInProperty = true;
            return property;
        }
        private TreeQueryProperty CreateTimeUnitProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryCustomProperty property = new TreeQueryCustomProperty(attributeTable, typeof(TimeUnit), viewAttribute.Name, displayName);
            property.BuiltInPropertyName = "TimeUnit";
            property.IsBuiltInProperty = true;
            return property;
        }
        /// <summary>
        /// Runs no extra queries. IsManualViewTypeComposition returns false for every composition
        /// of this service.
        /// </summary>
        public override void ExecuteSqlManualViewCompositionSubQueries(RiaSession session, TreeQuerySqlService treeQuerySqlService, TreeQuery query,
            TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
        {
        }
        #endregion
    }
}
