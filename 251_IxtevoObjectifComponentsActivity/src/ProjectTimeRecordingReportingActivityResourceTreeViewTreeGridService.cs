/*
 * Builds and runs tree-grid queries over activity resource rows for a project time-recording
 * report, and turns each result row into a view-data object. CreateProperty maps view attribute
 * names to built-in column properties. CreateViewDatas reads those properties back through the
 * aliases kept in the query result, and nests working-time child rows produced by another service.
 * GetTreeQueryContext fills a shared ScaledCostContext with interval settings, grid columns and
 * view settings. CreateAdditionalQueryFilter later reads that context to keep only activities that
 * overlap the interval, so if the context is not filled first, no interval filter is added.
 * LoadSubTree walks composed child view data and hands each child to its own service with one less
 * depth.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices.Costs;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
    #region Project tree

    /// <summary>
    /// Get <see cref="ProjectTimeRecordingReportingActivityResourceTreeViewData"/>
    /// </summary>
    public class ProjectTimeRecordingReportingActivityResourceTreeViewTreeGridService : TreeGridServiceBase
    {
        #region CreateProperty

        /// <summary>
        /// Reads planned working time as a long from the PLANNEDWORKINGTIME column of the given
        /// table. The BuiltInPropertyName "PlannedWorkingTime" is the key CreateViewDatas uses in
        /// BuiltInPropertyQueryResultAliases to find the column again, so the two strings must be
        /// changed together.
        /// </summary>
        private TreeQueryProperty CreatePlannedWorkingTimeProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, @"PLANNEDWORKINGTIME")
                {
                    BuiltInPropertyName = @"PlannedWorkingTime",
                    IsBuiltInProperty = true,
                };
        }

        /// <summary>
        /// Binds the STARTDATE column as a DateTime under the built-in key "ActivityStartDate",
        /// which CreateViewDatas looks up when filling ActivityStartDate.
        /// </summary>
        private TreeQueryProperty CreateActivityStartDateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(DateTime), viewAttribute.Name, displayName, @"STARTDATE")
            {
                BuiltInPropertyName = @"ActivityStartDate",
                IsBuiltInProperty = true,
            };
        }

        /// <summary>
        /// Binds the ENDDATE column as a DateTime under the built-in key "ActivityEndDate".
        /// CreateViewDatas reads it the same tolerant way as the start date.
        /// </summary>
        private TreeQueryProperty CreateActivityEndDateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(DateTime), viewAttribute.Name, displayName, @"ENDDATE")
            {
                BuiltInPropertyName = @"ActivityEndDate",
                IsBuiltInProperty = true,
            };
        }

        /// <summary>
        /// The revision table holds the entity id in an ActivityID column, while the current
        /// table's key is ID, so the column is chosen by IsRevisionTable. CreateViewDatas turns the
        /// value back into an entity id through GetResultEntityId with the "ActivityId" key and the
        /// ACTIVITY entity name.
        /// </summary>
        private TreeQueryProperty CreateActivityIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, attributeTable.IsRevisionTable ? @"ActivityID" : @"ID")
            {
                BuiltInPropertyName = @"ActivityId",
                IsBuiltInProperty = true,
            };
        }

        /// <summary>
        /// Unlike the other built-ins, this is a custom property with no column name and
        /// IsSelectable set to false. CreateViewDatas reads no ProjectUserId value from the row.
        /// </summary>
        private TreeQueryProperty CreateProjectUserIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty(attributeTable, typeof(EntityId), viewAttribute.Name, displayName)
                {
                    BuiltInPropertyName = @"ProjectUserId",
                    IsBuiltInProperty = true,
                    IsSelectable = false,
                };
        }

        /// <summary>
        /// Name is stored on the IElement base table rather than on the attribute table itself, so
        /// the property binds to the base table found by entity name. Every GetQueryTable_ helper
        /// except those for IElement and IStereoType sets such a base table.
        /// </summary>
        private TreeQueryProperty CreateNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName(@"IElement"), typeof(string),
                                                    viewAttribute.Name, displayName, @"Name")
                {
                    BuiltInPropertyName = @"Name",
                    IsBuiltInProperty = true,
                };
        }

        #endregion CreateProperty
        /// <summary>
        /// The view-data type that CreateViewDatas instantiates for every row.
        /// </summary>
        public override Type ViewDataType
        {
            get
            {
                return typeof(ProjectTimeRecordingReportingActivityResourceTreeViewData);
            }
        }
        /// <summary>
        /// Entity type of the source rows; it matches EntityTypeId of the non-revision table built
        /// by GetQueryTable_ActivityResource.
        /// </summary>
        public override string SourceEntityFullName
        {
            get
            {
                return @"Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityResource";
            }
        }
        /// <summary>
        /// Table name of the non-revision source table, the same one GetQueryTable_ActivityResource
        /// uses when getRevisionTable is false.
        /// </summary>
        public override string SourceEntityTableName { get { return @"ACTIVITYRESOURCE"; } }

        #region Utility Methods
        /// <summary>
        /// Each call builds a new table description, together with an IElement base table aliased
        /// as aliasName plus "_IElement".
        /// </summary>
        public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
        {
            return GetQueryTable_ActivityResource(aliasName, getRevisionTable);
        }
        
        /// <summary>
        /// A join is built only when the parent has an IElement base table and the path is the
        /// Activity navigation to the Activity entity. The parent's IElement.OwnerID is matched to
        /// the activity's IElement.IElementID, so the joined activity is the owner of the resource
        /// element. The revision flag is carried over, so revision queries join revision tables.
        /// Every other path returns null.
        /// </summary>
        public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
        {
            if (parentTable.BaseTableByEntityName(@"IElement") != null)
            {
                if (viewTypePath.NavigationProperty == @"Activity"
                    && viewTypePath.TargetElementFullName == @"Ixtevo.Objectif.Components.EntityComponent.Entities.Activity")
                {
                    // join to activity
                    return new TreeQueryJoin(viewTypeNavigationPath, parentTable, @"IElement",
                                             @"OwnerID",
                                             GetQueryTable_Activity(treeQuery.CreateTableAlias(@"Activity"), parentTable.IsRevisionTable),
                                             @"IElement", @"IElementID")
                        {
                            IsBuiltIn = true
                        };
                }
            }
            return null;
        }

        public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
        {
            // A customized display name wins over the attribute name, but the attribute name
            // itself is still used for matching. For example, "Activity StartDate" customized as
            // "Start" gives a property named "Activity StartDate", shown as "Start", with the
            // built-in key "ActivityStartDate".
            var displayName = customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;

            // The names are compared by exact, case-sensitive string equality; note that several
            // of them contain a space that the built-in keys lack.
            if (viewAttribute.Name == @"PlannedWorkingTime")
            {
                return CreatePlannedWorkingTimeProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == @"Activity StartDate")
            {
                return CreateActivityStartDateProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == @"Activity EndDate")
            {
                return CreateActivityEndDateProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == @"Activity Id")
            {
                return CreateActivityIdProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == @"Name")
            {
                return CreateNameProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == @"ProjectUser Id")
            {
                return CreateProjectUserIdProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == @"PlannedWorkingTimeOnFirstDay")
            {
                return CreatePlannedWorkingTimeOnFirstDayProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == @"PlannedWorkingTimeOnLastDay")
            {
                return CreatePlannedWorkingTimeOnLastDayProperty(attributeTable, viewAttribute, displayName);
            }
            // Any attribute name not matched above ends here, so a new attribute on this view type
            // needs its own branch.
            throw new Exception("Invalid property name");
        }
        #endregion Utility Methods

        /// <summary>
        /// Builds one view-data object per result row. The root call takes the base query rows, and
        /// nested calls take only the sub-query rows that belong to the parent row.
        /// </summary>
        public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType,
                  string queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
        {
            var viewDatas = new List<ViewData>();

            IEnumerable<Hashtable> queryResultRows;
            // QueryViewData passes a null parent row, which marks the root level. Child services
            // receive the parent's row together with their queryKey.
            if (parentViewDataResultRow == null)
            {
                // root
                queryResultRows = GetBaseQueryResultRows(queryResult);
            }
            else
            {
                queryResultRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
            }

            // When no rows are found, an empty list is returned instead of null.
            if (queryResultRows == null)
            {
                return viewDatas;
            }

            foreach (Hashtable dataRow in queryResultRows)
            {
                var viewData = new ProjectTimeRecordingReportingActivityResourceTreeViewData();
                // The query id comes from the customized view type when there is one, otherwise
                // from the base view type.
                viewData.QueryId = EntityService.GetEntityId(session, (object)customizedViewType ?? viewType);
                viewData.DataServiceKind = DataServiceKind.TreeQueryService;
                // The entity id is built by the source table from the row together with the
                // query's ContextRevisionPoint.
                viewData.EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, dataRow, queryResult.TreeQuery.ContextRevisionPoint);
                // The values are looked up by the built-in names given in the Create...Property
                // methods, so renaming a name on one side only breaks this mapping.
                viewData.PlannedWorkingTime = (long)dataRow[queryResult.BuiltInPropertyQueryResultAliases[@"PlannedWorkingTime"]];
                // Dates are read with as DateTime? and GetValueOrDefault, so a value that is not a
                // DateTime becomes default(DateTime) rather than failing the cast. The long and
                // string fields use direct casts instead.
                viewData.ActivityStartDate = (dataRow[queryResult.BuiltInPropertyQueryResultAliases[@"ActivityStartDate"]] as DateTime?).GetValueOrDefault();
                viewData.ActivityEndDate = (dataRow[queryResult.BuiltInPropertyQueryResultAliases[@"ActivityEndDate"]] as DateTime?).GetValueOrDefault();
                viewData.ActivityId = queryResult.GetResultEntityId(dataRow, @"ActivityId", @"ACTIVITY");
                viewData.Name = (string)dataRow[queryResult.BuiltInPropertyQueryResultAliases[@"Name"]];
                viewData.PlannedWorkingTimeOnFirstDay = (long)dataRow[queryResult.BuiltInPropertyQueryResultAliases[@"PlannedWorkingTimeOnFirstDay"]];
                viewData.PlannedWorkingTimeOnLastDay = (long)dataRow[queryResult.BuiltInPropertyQueryResultAliases[@"PlannedWorkingTimeOnLastDay"]];
                // Columns that are not built-ins are collected separately from the row.
                viewData.AdditionalValues = queryResult.GetAdditionalColumnValues(dataRow);

                // Children are attached before the item is added, so each returned item already
                // carries its nested working times.
                CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType,
                    queryResult, viewData, dataRow);

                viewDatas.Add(viewData);
            }
            return viewDatas;
        }

        /// <summary>
        /// Prepares the ScaledCostContext that CreateAdditionalQueryFilter later reads. Values
        /// already in the context are kept unless the context view data supplies new ones, or
        /// unless they are missing.
        /// </summary>
        public override void GetTreeQueryContext(RiaSession session, CustomizedViewType customizedViewType,
                    TreeQuery treeQuery, ViewData contextViewData = null)
        {
            // With no query or no customized view type the method returns early, and Context is
            // left exactly as it was.
            if (treeQuery == null || customizedViewType == null)
            {
                return;
            }

            // An existing ScaledCostContext is reused. Any other value in Context, or null, is
            // replaced by a fresh one.
            var context = Context as ScaledCostContext;
            if (context == null)
            {
                context = new ScaledCostContext();
                Context = context;
            }

            // Only a ProjectTimeRecordingReportingViewData context supplies settings. Any other
            // view data type is treated like no context at all.
            var viewData = contextViewData as ProjectTimeRecordingReportingViewData;

            if (viewData != null && viewData.ScaledCostSettings != null)
            {
                context.CurrentSetting = viewData.ScaledCostSettings;
            }

            // The settings are refreshed when there are none, or when either interval bound is
            // missing. For example, a setting that has a start date but no end date is replaced by
            // the result of RefreshScaledCostSettings.
            if (context.CurrentSetting == null || 
                !context.CurrentSetting.IntervalStartDate.HasValue || !context.CurrentSetting.IntervalEndDate.HasValue)
            {
                context.CurrentSetting =
                    ActivityCostQueryUtil.RefreshScaledCostSettings(session, customizedViewType);
            }

            // Grid columns are recomputed from the query on every call, unlike the settings, which
            // can carry over.
            context.GridColumns = GetTreeGridColumns(treeQuery);

            if (viewData != null && viewData.Settings != null)
            {
                context.CurrentViewSettings = viewData.Settings;
            }

            // View settings are loaded only when neither the context nor the view data already
            // provides them.
            if (context.CurrentViewSettings == null)
            {
                context.CurrentViewSettings = GetSettings(
                    session, customizedViewType,
                    context.GridColumns);
            }
        }

        /// <summary>
        /// Fills the nested collections of one view-data item, drawing on the sub-query results
        /// already held in queryResult. Only tree-query child types in the
        /// "ActivityResourceWorkingTimes" role are handled; any other role is passed over.
        /// </summary>
        private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType,
                                     CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult,
                                     ProjectTimeRecordingReportingActivityResourceTreeViewData viewData, Hashtable viewDataSqlResultRow)
        {
            foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                var childViewType = viewTypeComposition.ChildViewType;

                if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    var customizedChildViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);

                    string queryKey = GetQueryKey(queryResult.TreeQuery, viewTypeComposition);

                    if (viewTypeComposition.ChildRoleName == @"ActivityResourceWorkingTimes")
                    {
                        #region ActivityResourceWorkingTimes
                        var subQueryResult = SubQueryResult(queryResult, queryKey);
                        if (subQueryResult != null)
                        {
                            // The child service must be an
                            // ActivityResourceWorkingTimeRecordingViewTreeGridService for this
                            // cast to succeed. Passing this row as the parent row makes the child
                            // select only the working-time rows that belong to this resource.
                            var viewDatas = ((ActivityResourceWorkingTimeRecordingViewTreeGridService)GetTreeGridQueryService(session, viewTypeComposition.ChildViewType))
                                                .InternalCreateViewDatas(session, childViewType, customizedChildViewType,
                                            queryKey, subQueryResult, viewDataSqlResultRow);

                            // When no sub-query result exists for the key, the collection is not
                            // assigned, so LoadSubTree later finds it null and skips the role.
                            viewData.ActivityResourceWorkingTimes = new ViewDataCollection<ActivityResourceWorkingTimeRecordingViewData>(
                                viewDatas.Cast<ActivityResourceWorkingTimeRecordingViewData>().ToList());
                        }
                        #endregion
                    }
                }
            }
        }
        /// <summary>
        /// Runs the base query first, then its sub-queries, then the manual composition
        /// sub-queries, all on one TreeQuerySqlService. Its accumulated Result is then turned into
        /// root view data by passing a null parent row.
        /// </summary>
        public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext,
            ViewType viewType, CustomizedViewType customizedViewType)
        {
            var sqlService = new TreeQuerySqlService(session, query);
            sqlService.ExecuteSqlBaseQuery(queryContext);
            sqlService.ExecuteSqlSubQueries();

            ExecuteSqlManualViewCompositionSubQueries(session, sqlService, query, queryContext, viewType, customizedViewType);

            return CreateViewDatas(session, viewType, customizedViewType, query.Key, sqlService.Result, null);
        }
        /// <summary>
        /// Sets AreLazyChildrenLoaded on the view data. This service reports no lazy compositions,
        /// because IsLazyLoadViewTypeComposition returns false.
        /// </summary>
        public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, 
            ProjectTimeRecordingReportingActivityResourceTreeViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters)
        {
            foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
            }
            viewData.AreLazyChildrenLoaded = true;
        }
        /// <summary>
        /// Descends through already-built view data and hands each child to the service for its
        /// view type. With no request (whole-tree mode), depth limits the recursion. With a
        /// request, only children that have their own sub-request are visited.
        /// </summary>
        public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, 
            ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
        {
            var viewTypeViewData = viewData as ProjectTimeRecordingReportingActivityResourceTreeViewData;
            // Only this service's view data type is accepted. Anything else throws an
            // ArgumentException naming the viewData parameter.
            if (viewTypeViewData == null)
            {
                throw new ArgumentException(@"view data must be of type ProjectTimeRecordingReportingActivityResourceTreeViewData", "viewData");
            }

            if (subTreeRequest == null)
            {
                // Wholetree is enabled but we ignore the total subtree in viewdata
                if (depth == 0)
                {
                    return;
                }
                LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, viewTypeViewData, subTreeRequest, depth, filters);
            }
            else 
            {
                // If user has selected no-refresh No vewdata to Refresh 
                if (subTreeRequest.DontRefresh)
                {
                    return;
                }
                // If user has selected lazychild viewdata should be Refreshed
                if (subTreeRequest.AreLazyChildrenLoaded)
                {
                    LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, viewTypeViewData, subTreeRequest, depth, filters);
                }
            }         

            // process subtrees
            foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                var childViewType = viewTypeComposition.ChildViewType;
                if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    var customizedChildViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);

                    var queryService = GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);

                    IEnumerable<ViewData> collection = null;
                    if (viewTypeComposition.ChildRoleName == @"ActivityResourceWorkingTimes")
                    {
                        if (viewTypeViewData.ActivityResourceWorkingTimes != null)
                        {
                            collection = viewTypeViewData.ActivityResourceWorkingTimes.Items;
                        }
                    }

                    if (collection != null)
                    {
                        foreach (var childViewData in collection)
                        {
                            // In whole-tree mode the null request is passed down. Otherwise only
                            // children whose ViewDataId has an entry in the request are descended,
                            // and all other children are left untouched.
                            if (subTreeRequest == null)
                            {
                                queryService.LoadSubTree(session, customizedChildViewType, childViewType, childViewData, 
                                    null, depth - 1, filters);
                            }
                            else
                            {
                                SubTreeRequest subTreeSubRequest;
                                if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out subTreeSubRequest))
                                {
                                    queryService.LoadSubTree(session, customizedChildViewType, childViewType, childViewData, 
                                        subTreeSubRequest, depth - 1, filters);
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Applies only when the parent query reads PROJECTUSER rows for the project-user tree view
        /// type. The parent's entity identifier becomes the context identifier of this query, and a
        /// hidden long property on this query's PROJECTUSER column becomes its ContextProperty.
        /// This links each child row to its parent project-user row. For any other parent, nothing
        /// is set.
        /// </summary>
        public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
        {
            // only set context for Activity of ProjectUser
            if (parentQuery.SourceTable.EntityName == @"PROJECTUSER" &&
                viewTypeComposition.ParentViewType.FullyQualifiedName ==
                @"Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectTimeRecordingReportingProjectUserTreeViewData")
            {
                thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
                thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;

                var contextProperty = new TreeQueryColumnValueProperty(thisQuery.SourceTable, typeof(long), @"PROJECTUSER")
                    {
                        IsHidden = true,
                    };

                thisQuery.TreeQueryProperties.Add(contextProperty);
                thisQuery.ContextProperty = contextProperty;
            }
        }
        /// <summary>
        /// View type extensions are not supported by this service, and calling this throws.
        /// </summary>
        public override void SetQueryContextForViewTypeExtension(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeExtension viewTypeExtension)
        {
            throw new NotSupportedException();
        }
        /// <summary>
        /// Compositions are never lazy, never manual and never linked by hierarchical id. Children
        /// therefore come from the sub-queries run in QueryViewData.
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

        public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, Int64 revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
        {
            return null;
        }
        /// <summary>
        /// Revision tables have their own row id, entity id and revision point fields. The current
        /// table uses ID for both the row id and the entity id. The IElement base alias is derived
        /// from the given alias; for example, "t0" gives "t0_IElement".
        /// </summary>
        public TreeQueryTable GetQueryTable_ActivityResource(string tableAlias, bool getRevisionTable)
        {
            var queryTable = new TreeQueryTable(getRevisionTable ? @"ActivityResourceRevision" : @"ACTIVITYRESOURCE",
                                                @"ACTIVITYRESOURCE", tableAlias, getRevisionTable);

            if (getRevisionTable)
            {
                queryTable.TableIdentifierField = @"ActivityResourceRevisionID";
                queryTable.EntityIdentifierField = @"ActivityResourceID";
                queryTable.RevisionPointIdentifierField = @"ActivityResourceRevisionPointID";
                queryTable.EntityTypeId = @"Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ActivityResourceRevision";
                queryTable.EntitySuperTypeId = @"Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                queryTable.TableIdentifierField = @"ID";
                queryTable.EntityIdentifierField = queryTable.TableIdentifierField;
                queryTable.EntityTypeId = @"Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityResource";
                queryTable.EntitySuperTypeId = @"Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }
            queryTable.BaseTable = GetQueryTable_IElement(tableAlias + @"_IElement", getRevisionTable);
            return queryTable;
        }
        /// <summary>
        /// IElement is the root of the table chain: it has no base table, and its super type is
        /// itself. It alone carries the revision kind, deleted stub, hierarchical owner path and
        /// the StereoTypeID field for user-defined properties; the version field is set in both
        /// modes.
        /// </summary>
        public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
        {
            var queryTable = new TreeQueryTable(getRevisionTable ? @"IElementRevision" : @"IElement",
                                               @"IElement", tableAlias, getRevisionTable);

            if (getRevisionTable)
            {
                queryTable.TableIdentifierField = @"IElementRevisionID";
                queryTable.EntityIdentifierField = @"IElementID";
                queryTable.RevisionPointIdentifierField = @"IElementRevisionPointID";
                queryTable.RevisionKindField = @"RevisionKind";
                queryTable.DeletedRevisionStubField = @"DeletedRevisionStub";
                queryTable.EntityTypeId = @"Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
                queryTable.EntitySuperTypeId = @"Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
                queryTable.VersionField = @"Version";
            }
            else
            {
                queryTable.TableIdentifierField = @"IElementID";
                queryTable.EntityIdentifierField = queryTable.TableIdentifierField;
                queryTable.EntityTypeId = @"Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
                queryTable.EntitySuperTypeId = @"Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
                queryTable.VersionField = @"Version";
            }
            queryTable.HierarchyIdPathField = @"HierarchicalOwnerId";
            queryTable.IsElementUserdefinedPropertiesOwner = true;
            queryTable.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = @"StereoTypeID";
            return queryTable;
        }

        /// <summary>
        /// Built like the activity resource table and used by CreateQueryJoinForViewTypePath as the
        /// join target, with an IElement base table aliased by the "_IElement" suffix.
        /// </summary>
        public TreeQueryTable GetQueryTable_Activity(string tableAlias, bool getRevisionTable)
        {
            var queryTable = new TreeQueryTable(getRevisionTable ? @"ActivityRevision" : @"ACTIVITY",
                                                @"ACTIVITY", tableAlias, getRevisionTable);

            if (getRevisionTable)
            {
                queryTable.TableIdentifierField = @"ActivityRevisionID";
                queryTable.EntityIdentifierField = @"ActivityID";
                queryTable.RevisionPointIdentifierField = @"ActivityRevisionPointID";
                queryTable.EntityTypeId = @"Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ActivityRevision";
                queryTable.EntitySuperTypeId = @"Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                queryTable.TableIdentifierField = @"ID";
                queryTable.EntityIdentifierField = queryTable.TableIdentifierField;
                queryTable.EntityTypeId = @"Ixtevo.Objectif.Components.EntityComponent.Entities.Activity";
                queryTable.EntitySuperTypeId = @"Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }
            queryTable.BaseTable = GetQueryTable_IElement(tableAlias + @"_IElement", getRevisionTable);
            return queryTable;
        }


        /// <summary>
        /// Same pattern for project users: separate revision id fields, ID in the current table,
        /// and an IElement base table.
        /// </summary>
        public TreeQueryTable GetQueryTable_ProjectUser(string tableAlias, bool getRevisionTable)
        {
            var queryTable = new TreeQueryTable(getRevisionTable ? @"ProjectUserRevision" : @"PROJECTUSER",
                                                @"PROJECTUSER", tableAlias, getRevisionTable);

            if (getRevisionTable)
            {
                queryTable.TableIdentifierField = @"ProjectUserRevisionID";
                queryTable.EntityIdentifierField = @"ProjectUserID";
                queryTable.RevisionPointIdentifierField = @"ProjectUserRevisionPointID";
                queryTable.EntityTypeId = @"Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectUserRevision";
                queryTable.EntitySuperTypeId = @"Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                queryTable.TableIdentifierField = @"ID";
                queryTable.EntityIdentifierField = queryTable.TableIdentifierField;
                queryTable.EntityTypeId = @"Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser";
                queryTable.EntitySuperTypeId = @"Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }
            queryTable.BaseTable = GetQueryTable_IElement(tableAlias + @"_IElement", getRevisionTable);
            return queryTable;
        }

        /// <summary>
        /// Same pattern for projects, with PROJECT as the entity name and an IElement base table.
        /// </summary>
        public TreeQueryTable GetQueryTable_Project(string tableAlias, bool getRevisionTable)
        {
            var queryTable = new TreeQueryTable(getRevisionTable ? @"ProjectRevision" : @"PROJECT",
                                                @"PROJECT", tableAlias, getRevisionTable);

            if (getRevisionTable)
            {
                queryTable.TableIdentifierField = @"ProjectRevisionID";
                queryTable.EntityIdentifierField = @"ProjectID";
                queryTable.RevisionPointIdentifierField = @"ProjectRevisionPointID";
                queryTable.EntityTypeId = @"Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectRevision";
                queryTable.EntitySuperTypeId = @"Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                queryTable.TableIdentifierField = @"ID";
                queryTable.EntityIdentifierField = queryTable.TableIdentifierField;
                queryTable.EntityTypeId = @"Ixtevo.Objectif.Components.EntityComponent.Entities.Project";
                queryTable.EntitySuperTypeId = @"Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }
            queryTable.BaseTable = GetQueryTable_IElement(tableAlias + @"_IElement", getRevisionTable);
            return queryTable;
        }
        /// <summary>
        /// Like IElement, IStereoType has no base table, names itself as its super type, and sets a
        /// version field in both modes.
        /// </summary>
        public TreeQueryTable GetQueryTable_IStereoType(string tableAlias, bool getRevisionTable)
        {
            var queryTable = new TreeQueryTable(getRevisionTable ? @"IStereoTypeRevision" : @"IStereoType",
                                               @"IStereoType", tableAlias, getRevisionTable);

            if (getRevisionTable)
            {
                queryTable.TableIdentifierField = @"IStereoTypeRevisionID";
                queryTable.EntityIdentifierField = @"IStereoTypeID";
                queryTable.RevisionPointIdentifierField = @"IStereoTypeRevisionPointID";
                queryTable.RevisionKindField = @"RevisionKind";
                queryTable.EntityTypeId = @"Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision";
                queryTable.EntitySuperTypeId = @"Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision";
                queryTable.VersionField = @"Version";
            }
            else
            {
                queryTable.TableIdentifierField = @"IStereoTypeID";
                queryTable.EntityIdentifierField = queryTable.TableIdentifierField;
                queryTable.EntityTypeId = @"Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType";
                queryTable.EntitySuperTypeId = @"Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType";
                queryTable.VersionField = @"Version";
            }
            return queryTable;
        }

        /// <summary>
        /// Keeps only activity resources whose activity overlaps the context interval, counting the
        /// whole end day. For an interval from day 10 to day 20, an activity running from day 18 to
        /// day 25 passes, because 18 is before day 21 and 25 is on or after day 10. An activity
        /// ending on day 9 is dropped.
        /// </summary>
        protected override ConditionBase CreateAdditionalQueryFilter(RiaSession session, TreeQuery query, IEnumerable<Filter> filters)
        {
            // The method returns null whenever the caller already passed a StartDate or EndDate
            // filter, so the interval filter is not added on top of it. A null filter list, or one
            // that holds only other properties, goes on.
            if (!(filters == null || 
                    filters.Count(ff => ((SimpleCondition)ff.Condition).PropertyName == @"StartDate") == 0 && 
                    filters.Count(ff => ((SimpleCondition)ff.Condition).PropertyName == @"EndDate") == 0))
            {
                return null;
            }

            var context = Context as ScaledCostContext;

            // Without a ScaledCostContext that has both interval bounds, which GetTreeQueryContext
            // fills, no filter is added.
            if (context == null ||
                context.CurrentSetting == null ||
                !context.CurrentSetting.IntervalStartDate.HasValue || !context.CurrentSetting.IntervalEndDate.HasValue)
            {
                return null;
            }
            var startDate = context.CurrentSetting.IntervalStartDate.Value;
            var endDate = context.CurrentSetting.IntervalEndDate.Value;
            var combinedCondition = new CombinedCondition();
            // The day after the end date is used with a strict less-than, and the time part is
            // dropped, so activities that start at any time on the last day still match. Invariant
            // culture keeps the parameter text the same on every server culture.
            var queryCondition1 = new QueryCondition
            {
                PropertyKind = ViewAttributeKind.BUILD_IN_PROPERTY.ToString(),
                PropertyTypeKind = TreeQueryPropertyTypeKind.Date.ToString(),
                SqlOperator = @"<",
                PropertyName = @"StartDate",
                NavigationPath = @"ActivityResource.Activity",
                Param = endDate.Date.AddDays(1).ToString(CultureInfo.InvariantCulture),
                CombinationOperatorToPreviousCondition = Operator.AND
            };
            combinedCondition.AddSubCondition(queryCondition1);
            // The activity must end on or after the start of the interval's first day. Together
            // with the first condition, this gives an overlap test.
            var queryCondition2 = new QueryCondition
            {
                PropertyKind = ViewAttributeKind.BUILD_IN_PROPERTY.ToString(),
                PropertyTypeKind = TreeQueryPropertyTypeKind.Date.ToString(),
                SqlOperator = @">=",
                PropertyName = @"EndDate",
                NavigationPath = @"ActivityResource.Activity",
                Param = startDate.Date.ToString(CultureInfo.InvariantCulture),
                CombinationOperatorToPreviousCondition = Operator.AND
            };
            combinedCondition.AddSubCondition(queryCondition2);
            return combinedCondition;
        }
        /// <summary>
        /// Binds the PLANNEDWORKINGTIMEONFIRSTDAY column as a long under the key that
        /// CreateViewDatas reads for PlannedWorkingTimeOnFirstDay.
        /// </summary>
        private TreeQueryProperty CreatePlannedWorkingTimeOnFirstDayProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, 
            string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, @"PLANNEDWORKINGTIMEONFIRSTDAY")
            {
                BuiltInPropertyName = @"PlannedWorkingTimeOnFirstDay",
                IsBuiltInProperty = true,
            };
        }

        /// <summary>
        /// Binds the PLANNEDWORKINGTIMEONLASTDAY column as a long under the key
        /// "PlannedWorkingTimeOnLastDay", which CreateViewDatas reads with a direct cast.
        /// </summary>
        private TreeQueryProperty CreatePlannedWorkingTimeOnLastDayProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute,
             string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, @"PLANNEDWORKINGTIMEONLASTDAY")
            {
                BuiltInPropertyName = @"PlannedWorkingTimeOnLastDay",
                IsBuiltInProperty = true,
            };
        }
    }

    #endregion
}
