/*
 * Serves ActivityResourceWorkingTimeRecordingViewData rows to a tree grid by building SQL
 * tree-query metadata for the ACTIVITYRESOURCEWORKINGTIME entity and turning the result rows back
 * into view data. CreateProperty maps the four built-in view attributes to typed column
 * properties. GetSourceTable supplies a working-time table chained to an IElement base table, in
 * current or revision form. QueryViewData runs the base query, then the sub-queries, then the
 * manual composition sub-queries on one TreeQuerySqlService, and hands its result to
 * CreateViewDatas, which reads each built-in value through the result's alias map.
 * SetQueryContextForViewTypeComposition links a child query to an activity-resource parent through
 * a hidden OwnerID column. LoadSubTree walks compositions with a depth counter and optional
 * sub-tree requests.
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
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
    /// <summary>
    /// Implementation of TreeGridQueryService that returns viewDatas of type ActivityResourceWorkingTimeRecordingViewData.
    /// </summary>
    public class ActivityResourceWorkingTimeRecordingViewTreeGridService : TreeQueryComponent.TreeQueryServices.TreeGridServiceBase
    {
        #region properties

        /// <summary>
        /// Builds the column property for the offset from start, typed as long and read from the
        /// OFFSETFROMSTART column of the given table. Marking it built-in under the view-data
        /// member name is what lets CreateViewDatas find its result alias later in
        /// BuiltInPropertyQueryResultAliases.
        /// </summary>
        private TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryProperty CreateOffsetFromStartProperty(TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable attributeTable,
                                                                                                         EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
        {
            // The display name comes from CreateProperty, so a customized display name is used as
            // the label when one exists; otherwise the attribute name itself is used.
            var offsetFromStartAttributeValueProperty = new TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "OFFSETFROMSTART")
            {
                BuiltInPropertyName = nameof(ActivityResourceWorkingTimeRecordingViewData.OffsetFromStart),
                IsBuiltInProperty = true
            };

            return offsetFromStartAttributeValueProperty;
        }

        /// <summary>
        /// Same pattern as the start offset, but bound to the OFFSETFROMFINISH column. The built-in
        /// name must match the OffsetFromFinish member exactly, because CreateViewDatas looks up
        /// the alias by that member name.
        /// </summary>
        private TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryProperty CreateOffsetFromFinishProperty(TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable attributeTable,
                                                                                                          EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
        {
            var offsetFromFinishAttributeValueProperty = new TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "OFFSETFROMFINISH")
            {
                BuiltInPropertyName = nameof(ActivityResourceWorkingTimeRecordingViewData.OffsetFromFinish),
                IsBuiltInProperty = true
            };

            return offsetFromFinishAttributeValueProperty;
        }

        /// <summary>
        /// The concrete view-data type produced by this service; CreateViewDatas creates only
        /// instances of this type.
        /// </summary>
        public override Type ViewDataType => typeof(ActivityResourceWorkingTimeRecordingViewData);

        /// <summary>
        /// Returns null whatever the path, so this service adds no join of its own for view type
        /// paths.
        /// </summary>
        public override TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQuery treeQuery,
                                                                                                  TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable parentTable,
                                                                                                  EntityComponent.Entities.ViewTypePath viewTypePath,
                                                                                                  EntityComponent.Entities.CustomizedViewTypePath customizedViewTypePath,
                                                                                                  string viewTypeNavigationPath)
        {
            return null;
        }


        /// <summary>
        /// Dispatches on the view attribute name to one of four builders, so only OffsetFromStart,
        /// OffsetFromFinish, PlannedWorkingTimeUnit and PlannedWorkingTime are accepted. Any other
        /// name, including a customized attribute whose base name differs, ends in the generic
        /// exception at the bottom. Example: an attribute named OffsetFromStart with a customized
        /// display name of Start offset yields a long column property on OFFSETFROMSTART labelled
        /// Start offset.
        /// </summary>
        public override TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryProperty CreateProperty(TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable attributeTable,
                                                                                                  ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
        {
            // A customized view attribute takes precedence for the label only; the dispatch below
            // still uses viewAttribute.Name, so customization cannot change which column is bound.
            var attributeName = (customizedViewAttribute != null) ? customizedViewAttribute.DisplayName : viewAttribute.Name;

            if (viewAttribute.Name == nameof(ActivityResourceWorkingTimeRecordingViewData.OffsetFromStart))
            {
                return CreateOffsetFromStartProperty(attributeTable, viewAttribute, attributeName);
            }
            if (viewAttribute.Name == nameof(ActivityResourceWorkingTimeRecordingViewData.OffsetFromFinish))
            {
                return CreateOffsetFromFinishProperty(attributeTable, viewAttribute, attributeName);
            }

            if (viewAttribute.Name == nameof(ActivityResourceWorkingTimeRecordingViewData.PlannedWorkingTimeUnit))
            {
                return CreatePlannedWorkingTimeUnitProperty(attributeTable, viewAttribute, attributeName);
            }

            if (viewAttribute.Name == nameof(ActivityResourceWorkingTimeRecordingViewData.PlannedWorkingTime))
            {
                return CreatePlannedWorkingTimeProperty(attributeTable, viewAttribute, attributeName);
            }

            // Reached for every attribute name outside the four built-ins; callers must not ask
            // this service for other attributes.
            throw new Exception("Invalid property name");
        }
        #endregion // properties

        #region viewdatas

        /// <summary>
        /// Visits each composition of the parent view type and, only for children that are
        /// tree-query view types, resolves the customized child view and the query key for that
        /// composition against the result's tree query. Non-tree-query children are passed over.
        /// </summary>
        private void CreateChildViewDatasForViewCompositions(RiaSession session,
                                                            ViewType viewType,
                                                            CustomizedViewType customizedViewType,
                                                            TreeQuerySqlResult queryResult,
                                                            ActivityResourceWorkingTimeRecordingViewData viewData,
                                                            Hashtable viewDataSqlResultRow)
        {
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                if (TreeQueryViewType.IsTreeQueryViewType(viewTypeComposition.ChildViewType))
                {
                    GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);

                    GetQueryKey(queryResult.TreeQuery, viewTypeComposition);
                }
            }
        }


        /// <summary>
        /// The three execution steps share one TreeQuerySqlService, and their order matters: the
        /// base query runs first so that the sub-queries and the manual composition sub-queries can
        /// refer to the rows it produced.
        /// </summary>
        public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQuery query,
                                                            TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryContext queryContext,
                                                            ViewType viewType, CustomizedViewType customizedViewType)
        {
            var sqlService = new TreeQuerySqlService(session, query);

            // base query
            sqlService.ExecuteSqlBaseQuery(queryContext);

            // sub queries
            sqlService.ExecuteSqlSubQueries();
            // Runs after the generic sub-queries, using the same service, query, context and view
            // types passed in by the caller.
            ExecuteSqlManualViewCompositionSubQueries(session, sqlService, query, queryContext, viewType, customizedViewType);

            // Passing a null parent row makes CreateViewDatas read the base query rows instead of
            // a parent's sub-query rows, so the list holds one view data per top-level result row.
            return CreateViewDatas(session, viewType, customizedViewType, query.Key, sqlService.Result, null);
        }

        /// <summary>
        /// Marks the view data as having its lazy child collections loaded. LoadSubTree calls it
        /// when no request is given and depth is above zero, or when the request itself reports
        /// lazy children as loaded.
        /// </summary>
        public void LoadViewDataForLazyChildCollections(RiaSession session,
                                                            CustomizedViewType customizedViewType,
                                                            ViewType viewType,
                                                            ActivityResourceWorkingTimeRecordingViewData viewData,
                                                            SubTreeRequest subTreeRequest,
                                                            int queryDepth,
                                                            IEnumerable<Filter> filters)
        {
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
            }
            // Setting this flag records on the view data that lazy loading has been done for it.
            viewData.AreLazyChildrenLoaded = true;
        }


        /// <summary>
        /// Loads the subtree below one view data. Depth bounds the walk when no explicit request
        /// exists; with a request, the request decides what is refreshed and which children are
        /// descended into.
        /// </summary>
        public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
        {
            // A soft cast is used so a view data of the wrong type reaches the explicit
            // ArgumentException below instead of an InvalidCastException.
            var activityResourceWorkingTimeRecordingViewData = viewData as ActivityResourceWorkingTimeRecordingViewData;
            if (activityResourceWorkingTimeRecordingViewData == null)
            {
                throw new ArgumentException("view data must be of type ActivityResourceWorkingTimeRecordingViewData", nameof(viewData));
            }

            // Without a sub-tree request, depth alone controls the work: zero stops at once, any
            // other value marks lazy children as loaded before the composition walk.
            if (subTreeRequest == null)
            {
                if (depth == 0)
                {
                    return;
                }
                LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, activityResourceWorkingTimeRecordingViewData, subTreeRequest, depth, filters);
            }
            else
            {
                // DontRefresh ends the call before anything is loaded, so the view data and its
                // children are left as they are.
                if (subTreeRequest.DontRefresh)
                {
                    return;
                }
                if (subTreeRequest.AreLazyChildrenLoaded)
                {
                    LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, activityResourceWorkingTimeRecordingViewData, subTreeRequest, depth, filters);
                }
            }

            // Only compositions whose child view type is a tree-query view type are handled; the
            // child's customized view and its own tree-grid service are resolved per composition
            // so each child type is loaded by the service registered for it.
            foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                var childViewType = viewTypeComposition.ChildViewType;

                if (!TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    continue;
                }

                var childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);

                var childTreeQueryService = GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);

                IEnumerable<ViewData> childViewDatas = null;

                // Children are visited only when a child view data sequence is present.
                if (childViewDatas != null)
                {
                    foreach (var childViewData in childViewDatas)
                    {
                        // With no request, each child is loaded with depth - 1, so a starting
                        // depth of 2 reaches grandchildren at depth 0, where the walk stops. With
                        // a request, only children whose ViewDataId has a sub-request entry are
                        // descended into, and each receives its own sub-request.
                        if (subTreeRequest == null)
                        {
                            childTreeQueryService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, null, depth - 1, filters);
                        }
                        else
                        {
                            if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out var subRequest))
                            {
                                childTreeQueryService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, subRequest, depth - 1, filters);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Wires a child query to an ACTIVITYRESOURCE parent query for six specific parent view
        /// types. Each branch points the child's parent-context identifier at the parent's source
        /// table, its entity identifier alias and field, then adds a hidden long OwnerID column
        /// from the child's IElement base table and makes it the context property. A parent view
        /// type has only one FullyQualifiedName, so at most one branch runs and OwnerID is added
        /// once; for any other parent, thisQuery is left unchanged.
        /// </summary>
        public override void SetQueryContextForViewTypeComposition(TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQuery parentQuery,
                                                                   TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQuery thisQuery,
                                                                   ViewTypeComposition viewTypeComposition)
        {
            // The entity name check is against the parent's source table, and the view type check
            // is against the composition's parent type; both must match for the child to be
            // linked.
            if (parentQuery.SourceTable.EntityName == "ACTIVITYRESOURCE" &&
                viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityResourceTimeRecordingViewData")
            {
                // These three assignments tell the child query which table, result alias and field
                // of the parent hold the parent's entity identifier.
                thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
                thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;

                // BaseTableByEntityName("IElement") depends on the child's source table having an
                // IElement base table, as GetQueryTable_ActivityResourceWorkingTime sets up;
                // OwnerID is read from that base table, not from the working-time table.
                var ownerIDProperty = new TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryColumnValueProperty(thisQuery.SourceTable.BaseTableByEntityName("IElement"),
                                                                                                           typeof (long), "OwnerID")
                {
                    IsHidden = true
                };
                // The property must be added to the query's properties as well as set as the
                // context property, so that it is selected; IsHidden keeps it out of the visible
                // columns.
                thisQuery.TreeQueryProperties.Add(ownerIDProperty);
                thisQuery.ContextProperty = ownerIDProperty;
            }
            // Same linkage as the branch above, for the ActivityResourceProjectUserTreeViewData
            // parent.
            if (parentQuery.SourceTable.EntityName == "ACTIVITYRESOURCE" &&
                viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityResourceProjectUserTreeViewData")
            {
                thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
                thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;

                var ownerIDProperty = new TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryColumnValueProperty(thisQuery.SourceTable.BaseTableByEntityName("IElement"),
                                                                                                           typeof (long), "OwnerID")
                {
                    IsHidden = true
                };
                thisQuery.TreeQueryProperties.Add(ownerIDProperty);
                thisQuery.ContextProperty = ownerIDProperty;
            }
            // Same linkage, for the ActivityResourceWorkloadCalculationViewData parent.
            if (parentQuery.SourceTable.EntityName == "ACTIVITYRESOURCE" &&
                viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityResourceWorkloadCalculationViewData")
            {
                thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
                thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;

                var ownerIDProperty = new TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryColumnValueProperty(thisQuery.SourceTable.BaseTableByEntityName("IElement"),
                                                                                                           typeof (long), "OwnerID")
                {
                    IsHidden = true
                };
                thisQuery.TreeQueryProperties.Add(ownerIDProperty);
                thisQuery.ContextProperty = ownerIDProperty;
            }
            // Same linkage, for the ResourceAssignmentActivityResourceTreeViewData parent.
            if (parentQuery.SourceTable.EntityName == "ACTIVITYRESOURCE" &&
                viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ResourceAssignmentActivityResourceTreeViewData")
            {
                thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
                thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;

                var ownerIDProperty = new TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryColumnValueProperty(thisQuery.SourceTable.BaseTableByEntityName("IElement"),
                                                                                                           typeof (long), "OwnerID")
                {
                    IsHidden = true
                };
                thisQuery.TreeQueryProperties.Add(ownerIDProperty);
                thisQuery.ContextProperty = ownerIDProperty;
            }
            // Same linkage, for the ResourceActivityCalculationViewData parent.
            if (parentQuery.SourceTable.EntityName == "ACTIVITYRESOURCE" &&
                viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ResourceActivityCalculationViewData")
            {
                thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
                thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;

                var ownerIDProperty = new TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryColumnValueProperty(thisQuery.SourceTable.BaseTableByEntityName("IElement"),
                                                                                                           typeof (long), "OwnerID")
                {
                    IsHidden = true
                };
                thisQuery.TreeQueryProperties.Add(ownerIDProperty);
                thisQuery.ContextProperty = ownerIDProperty;
            }
            // Same linkage, for the ProjectTimeRecordingReportingActivityResourceTreeViewData
            // parent.
            if (parentQuery.SourceTable.EntityName == "ACTIVITYRESOURCE" &&
                viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectTimeRecordingReportingActivityResourceTreeViewData")
            {
                thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
                thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;

                var ownerIDProperty = new TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryColumnValueProperty(thisQuery.SourceTable.BaseTableByEntityName("IElement"),
                                                                                                           typeof (long), "OwnerID")
                {
                    IsHidden = true
                };
                thisQuery.TreeQueryProperties.Add(ownerIDProperty);
                thisQuery.ContextProperty = ownerIDProperty;
            }
        }


        public override void SetQueryContextForViewTypeExtension(TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQuery parentQuery,
                                                                 TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQuery thisQuery,
                                                                 ViewTypeExtension viewTypeExtension)
        {
            throw new NotImplementedException();
        }


        /// <summary>
        /// Returns false for every composition, so no child composition of this view type is
        /// treated as lazily loaded.
        /// </summary>
        public override bool IsLazyLoadViewTypeComposition(TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQuery parentQuery, ViewType parentViewType,
                                                           ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        /// <summary>
        /// The source of every query built by this service is the working-time table with its
        /// IElement base table; the alias and revision flag are passed straight through.
        /// </summary>
        public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
        {
            return GetQueryTable_ActivityResourceWorkingTime(aliasName, getRevisionTable);
        }

        /// <summary>
        /// Returns null for any context entity, revision point or filter.
        /// </summary>
        public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
        {
            return null;
        }
        #endregion // viewdatas

        #region aliases and table names

        /// <summary>
        /// Describes the ACTIVITYRESOURCETIME table for queries. In revision mode the physical
        /// table is ActivityResourceTimeRevision, with separate fields for the revision row, the
        /// entity and the revision point; otherwise the row ID is also the entity identifier. The
        /// logical entity name stays ACTIVITYRESOURCETIME in both modes.
        /// </summary>
        public TreeQueryTable GetQueryTable_ActivityResourceTime(string tableAlias, bool getRevisionTable)
        {
            var queryTable = new TreeQueryTable((getRevisionTable) ? "ActivityResourceTimeRevision" : "ACTIVITYRESOURCETIME",
                                                        "ACTIVITYRESOURCETIME", tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                queryTable.TableIdentifierField = "ActivityResourceTimeRevisionID";
                queryTable.EntityIdentifierField = "ActivityResourceTimeID";
                queryTable.RevisionPointIdentifierField = "ActivityResourceTimeRevisionPointID";
                queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ActivityResourceTimeRevision";
                queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                queryTable.TableIdentifierField = "ID";
                queryTable.EntityIdentifierField = queryTable.TableIdentifierField;
                queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityResourceTime";
                queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }

            // The base table alias is derived from this table's alias; an alias of t0 gives
            // t0_IElement, so two calls with different aliases never share a base alias.
            queryTable.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
            return queryTable;
        }

        /// <summary>
        /// The full type name of the entity this service's source table represents, matching the
        /// EntityTypeId that GetQueryTable_ActivityResourceWorkingTime sets for the current table.
        /// </summary>
        public override string SourceEntityFullName => "Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityResourceWorkingTime";

        /// <summary>
        /// Describes the shared IElement base table. Revision mode adds the revision point,
        /// revision kind and deleted-stub fields and uses IElementID as the entity identifier;
        /// current mode uses IElementID as both row and entity identifier. Both modes carry the
        /// Version field, the HierarchicalOwnerId path and the StereoTypeID field that identifies
        /// the owner of user-defined element properties.
        /// </summary>
        public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
        {
            var queryTable = new TreeQueryTable((getRevisionTable)
                                                    ? "IElementRevision"
                                                    : "IElement", "IElement", tableAlias, getRevisionTable);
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

            // Set after the branch because both current and revision tables use the same hierarchy
            // path and stereotype field names.
            queryTable.HierarchyIdPathField = "HierarchicalOwnerId";
            queryTable.IsElementUserdefinedPropertiesOwner = true;
            queryTable.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";

            return queryTable;
        }


        /// <summary>
        /// Matches the logical entity name given to the working-time table, which is the name a
        /// parent's SourceTable.EntityName is compared against.
        /// </summary>
        public override string SourceEntityTableName => "ACTIVITYRESOURCEWORKINGTIME";
        #endregion // aliases and table names


        /// <summary>
        /// Builds the planned working time unit property, typed as TimeUnit rather than long, so
        /// the value in the result row is expected to unbox to TimeUnit in CreateViewDatas.
        /// </summary>
        private TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryProperty CreatePlannedWorkingTimeUnitProperty(TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable attributeTable,
                                                                                                             EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
        {
            var plannedWorkingTimeUnitAttributeValueProperty = new TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryColumnValueProperty(attributeTable, typeof(TimeUnit), viewAttribute.Name, displayName, "PLANNEDWORKINGTIMEUNIT")
            {
                BuiltInPropertyName = nameof(ActivityResourceWorkingTimeRecordingViewData.PlannedWorkingTimeUnit),
                IsBuiltInProperty = true
            };

            return plannedWorkingTimeUnitAttributeValueProperty;
        }

        /// <summary>
        /// Converts result rows into view data. A null parent row selects the base query rows; a
        /// non-null parent row selects the rows of the sub-query named by queryKey that belong to
        /// that parent. A null row set yields an empty list rather than null.
        /// </summary>
        public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey,
                                                            TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
        {
            var viewDatas = new List<ViewData>();

            IEnumerable<Hashtable> resultRows;
            if (parentViewDataResultRow == null)
            {
                resultRows = GetBaseQueryResultRows(queryResult);
            }
            else
            {
                resultRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
            }

            // An empty list is returned here so callers can always enumerate the result.
            if (resultRows == null)
            {
                return viewDatas;
            }
            foreach (var viewDataResultRow in resultRows)
            {
                // Each row becomes one view data. The query id comes from the customized view type
                // when present, else from the plain view type. Each built-in value is fetched by
                // the alias recorded under its member name and unboxed directly, so every row must
                // hold a value of the matching type in those four aliases; a null cell fails the
                // unboxing. Columns outside the built-ins go into AdditionalValues.
                var viewData = new ActivityResourceWorkingTimeRecordingViewData
                               {
                                   QueryId = session.GetEntityId(customizedViewType ?? (object) viewType),
                                   DataServiceKind = DataServiceKind.TreeQueryService,
                                   EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session,
                                                                                               viewDataResultRow,
                                                                                               queryResult.TreeQuery.ContextRevisionPoint),
                                   
                                   OffsetFromStart = (long)viewDataResultRow[queryResult.BuiltInPropertyQueryResultAliases[nameof(ActivityResourceWorkingTimeRecordingViewData.OffsetFromStart)]],
                                   OffsetFromFinish = (long)viewDataResultRow[queryResult.BuiltInPropertyQueryResultAliases[nameof(ActivityResourceWorkingTimeRecordingViewData.OffsetFromFinish)]],
                                   PlannedWorkingTimeUnit = (TimeUnit)viewDataResultRow[queryResult.BuiltInPropertyQueryResultAliases[nameof(ActivityResourceWorkingTimeRecordingViewData.PlannedWorkingTimeUnit)]],
                                   PlannedWorkingTime = (long)viewDataResultRow[queryResult.BuiltInPropertyQueryResultAliases[nameof(ActivityResourceWorkingTimeRecordingViewData.PlannedWorkingTime)]],
                                   AdditionalValues = queryResult.GetAdditionalColumnValues(viewDataResultRow)
                               };

                // create child view datas
                CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, viewDataResultRow);
                // The view data is added only after its composition children have been visited, so
                // the list order follows the order of the result rows.
                viewDatas.Add(viewData);
            }

            return viewDatas;
        }

        /// <summary>
        /// Builds the planned working time property as a long on the PLANNEDWORKINGTIME column; its
        /// built-in name must equal the PlannedWorkingTime member for the alias lookup in
        /// CreateViewDatas to succeed.
        /// </summary>
        TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryProperty CreatePlannedWorkingTimeProperty(TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable attributeTable, EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
        {
            var plannedWorkingTimeAttributeValueProperty = new TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "PLANNEDWORKINGTIME")
            {
                BuiltInPropertyName = nameof(ActivityResourceWorkingTimeRecordingViewData.PlannedWorkingTime),
                IsBuiltInProperty = true
            };

            return plannedWorkingTimeAttributeValueProperty;
        }

        /// <summary>
        /// Describes the source table. Revision mode reads ActivityResourceWorkingTimeRevision,
        /// with distinct fields for the revision row, the working-time entity and the revision
        /// point; current mode reads ACTIVITYRESOURCEWORKINGTIME with ID as both row and entity
        /// identifier. The logical entity name is the same in both modes, so entity-name checks
        /// such as those in SetQueryContextForViewTypeComposition do not depend on the mode.
        /// </summary>
        public TreeQueryTable GetQueryTable_ActivityResourceWorkingTime(string tableAlias, bool getRevisionTable)
        {
            var queryTable = new TreeQueryTable((getRevisionTable) ? "ActivityResourceWorkingTimeRevision" : "ACTIVITYRESOURCEWORKINGTIME",
                                                        "ACTIVITYRESOURCEWORKINGTIME", tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                queryTable.TableIdentifierField = "ActivityResourceWorkingTimeRevisionID";
                queryTable.EntityIdentifierField = "ActivityResourceWorkingTimeID";
                queryTable.RevisionPointIdentifierField = "ActivityResourceWorkingTimeRevisionPointID";
                queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ActivityResourceWorkingTimeRevision";
                queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                queryTable.TableIdentifierField = "ID";
                queryTable.EntityIdentifierField = queryTable.TableIdentifierField;
                queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityResourceWorkingTime";
                queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }

            // Chaining the IElement base table here is what lets child queries resolve the
            // IElement base table by entity name for their OwnerID column.
            queryTable.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
            return queryTable;
        }


        /// <summary>
        /// Returns false for every composition, so none is marked as manual by this service.
        /// </summary>
        public override bool IsManualViewTypeComposition(TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        /// <summary>
        /// Returns false for every composition, so none is marked as using the hierarchical
        /// identifier for its entity relationship.
        /// </summary>
        public override bool IsEntityRelationshipUsingHierarchicalId(TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }
    }
}
