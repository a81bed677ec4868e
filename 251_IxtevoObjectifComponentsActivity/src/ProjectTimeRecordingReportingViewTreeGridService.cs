/*
 * Builds the Project time recording reporting grid, in which each Project row becomes a
 * ProjectTimeRecordingReportingViewData with its ProjectUsers children. QueryTreeGrid resolves the
 * customized view type and its context element and creates the query. QueryViewData runs the SQL
 * base query and sub queries, then hands the result to CreateViewDatas. GetTreeQueryContext stores
 * scaled cost settings, grid columns and view settings in a ScaledCostContext on this.Context.
 * CreateViewDatas reads that context, throws if an interval date is missing, and rebuilds each
 * item's columns so that every time-recording column is repeated once per time interval.
 * LoadSubTree walks the already loaded ProjectUsers children with a decreasing depth.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices.Costs;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Calculators;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Calculators.Costs;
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
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
    /// <summary>
    /// TreeQueryService for querying Project with the Project Time Recording Reporting column set; supports Time Scale Unit parameter.
    /// </summary>
    public class ProjectTimeRecordingReportingViewTreeGridService : TreeGridServiceBase
    {
        #region Property Creation

        /// <summary>
        /// Creates the only property this service supports. It is typed as the TimeScaleUnit enum,
        /// keyed by the view attribute name, shown under the given display name, and marked as the
        /// built-in property named TimeScaleUnit.
        /// </summary>
        private TreeQueryProperty CreateTimeScaleUnitProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty(attributeTable, typeof(TimeScaleUnit), viewAttribute.Name, displayName)
            {
                BuiltInPropertyName = "TimeScaleUnit",
                IsBuiltInProperty = true
            };
        }

        #endregion

        #region QueryTreeGrid

        /// <summary>
        /// CreateViewDatas builds instances of this type, and LoadSubTree rejects any other view
        /// data type.
        /// </summary>
        public override Type ViewDataType => typeof(ProjectTimeRecordingReportingViewData);

        /// <summary>
        /// Passes the alias and revision flag straight to GetQueryTable_Project, so the source is
        /// the PROJECT table or ProjectRevision, with IElement as its base table.
        /// </summary>
        public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
        {
            return this.GetQueryTable_Project(aliasName, getRevisionTable);
        }

        public override string SourceEntityFullName => "Ixtevo.Objectif.Components.EntityComponent.Entities.Project";

        /// <summary>
        /// Matches the table name that GetQueryTable_Project gives the non-revision table.
        /// </summary>
        public override string SourceEntityTableName => "PROJECT";

        public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath,
                                                                    CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
        {
            // No join is created for view type paths, so this service adds no path-based tables to
            // the query.
            return null;
        }

        public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
        {
            // The customized attribute's display name wins when one exists; otherwise the
            // attribute's own name is used.
            var displayName = customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;
            if (viewAttribute.Name == "TimeScaleUnit")
            {
                return this.CreateTimeScaleUnitProperty(attributeTable, viewAttribute, displayName);
            }

            // Any attribute other than TimeScaleUnit ends here, so a new column in this view type
            // needs its own branch above.
            throw new Exception("Invalid property name");
        }

        public override void GetTreeQueryContext(RiaSession session, CustomizedViewType customizedViewType, TreeQuery treeQuery, ViewData contextViewData = null)
        {
            // With no query or no customized view type, this.Context is left as it is, and
            // CreateViewDatas may later throw for missing settings.
            if (treeQuery == null || customizedViewType == null)
            {
                return;
            }

            // An existing ScaledCostContext is reused so that settings stored by earlier calls
            // survive; a context of any other type is replaced by a new one.
            if (!(this.Context is ScaledCostContext context))
            {
                context = new ScaledCostContext();
                this.Context = context;
            }

            var viewData = contextViewData as ProjectTimeRecordingReportingViewData;
            if (viewData != null && viewData.ScaledCostSettings != null)
            {
                // Settings carried by the incoming view data override whatever the context held
                // before.
                context.CurrentSetting = viewData.ScaledCostSettings;
            }

            // CreateViewDatas needs both interval dates and throws without them, so a setting
            // lacking either date is replaced by one refreshed from the session and customized
            // view type.
            if (context.CurrentSetting == null || !context.CurrentSetting.IntervalStartDate.HasValue || !context.CurrentSetting.IntervalEndDate.HasValue)
            {
                context.CurrentSetting = TimeRecordingReportingCalculationService.RefreshTimeRecordingReportingSettings(session, customizedViewType);
            }

            // Columns are computed once per context and reused while the list is non-empty.
            if (context.GridColumns == null || context.GridColumns.Count == 0)
            {
                context.GridColumns = this.GetTreeGridColumns(treeQuery);
            }

            if (viewData != null && viewData.Settings != null)
            {
                context.CurrentViewSettings = viewData.Settings;
            }

            // View settings come from the view data when present; otherwise they are computed only
            // if the context has none yet.
            if (context.CurrentViewSettings == null)
            {
                context.CurrentViewSettings = this.GetSettings(session, customizedViewType, context.GridColumns);
            }
        }

        #endregion

        #region CreateViewDatas

        /// <summary>
        /// Picks the root rows when no parent row is given, otherwise the sub-query rows belonging
        /// to that parent. It builds one view data per row, with its children, and then checks that
        /// the feature is enabled and the context is complete. Finally it rewrites each item's
        /// column list.
        /// </summary>
        public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType,
                                                    string queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
        {
            var result = new List<ViewData>();
            IEnumerable<Hashtable> rows;
            if (parentViewDataResultRow == null)
            {
                rows = this.GetBaseQueryResultRows(queryResult);
            }
            else
            {
                rows = this.GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
            }

            // A null row set returns an empty list before the enabled check, so that path never
            // throws; an empty but non-null set still reaches the checks below.
            if (rows == null)
            {
                return result;
            }

            foreach (Hashtable row in rows)
            {
                // Each item gets its own column collection, because the loop further down clears
                // and rebuilds it per item. QueryId uses the customized view type when there is
                // one, otherwise the view type.
                var viewDataItem = new ProjectTimeRecordingReportingViewData
                {
                    QueryId = EntityService.GetEntityId(session, (object)customizedViewType ?? viewType),
                    Name = customizedViewType != null ? customizedViewType.Name : string.Empty,
                    GridColumns = new ViewDataCollection<GridColumnViewData>(this.GetTreeGridColumns(queryResult.TreeQuery)),
                    DataServiceKind = DataServiceKind.TreeQueryService,
                    EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, row, queryResult.TreeQuery.ContextRevisionPoint),
                    AdditionalValues = queryResult.GetAdditionalColumnValues(row)
                };
                // Fills ProjectUsers from the sub query results, using this row as the parent row.
                this.CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewDataItem, row);
                result.Add(viewDataItem);
            }

            // Check that Project Time Recording Reporting is enabled BEFORE populating the grids.
            if (!GetBoolSettingValue(session.GetNHibernateSession().CreateCriteria<GlobalSettingGroup>()
                .List<GlobalSettingGroup>().FirstOrDefault(g => g.Name == "TimeRecordingReportingSettingsGroup"), "IsTimeRecordingReportingEnabled"))
            {
                // A missing settings group or setting counts as disabled, so the whole call fails
                // with this message key instead of returning rows.
                throw new Exception("_MESSAGE_|TimeRecordingReporting_Disabled_Error_Message");
            }

            // Requires the ScaledCostContext prepared by GetTreeQueryContext, with both interval
            // dates set.
            if (!(this.Context is ScaledCostContext context) || context.CurrentSetting == null || !context.CurrentSetting.IntervalStartDate.HasValue || !context.CurrentSetting.IntervalEndDate.HasValue)
            {
                throw new Exception("internal error: Missing currentSettings");
            }

            var startDate = context.CurrentSetting.IntervalStartDate.Value;
            var endDate = context.CurrentSetting.IntervalEndDate.Value;
            // The setting's unit is converted through int, so it maps onto TimeScaleUnit by
            // numeric value.
            var unit = (TimeScaleUnit)(int)context.CurrentSetting.TimeScaleUnit;
            foreach (ProjectTimeRecordingReportingViewData viewDataItem in result)
            {
                // View settings stored in the context take precedence; only when they are null are
                // settings computed from this item's columns.
                viewDataItem.Settings = context.CurrentViewSettings ?? this.GetSettings(session, customizedViewType, viewDataItem.GridColumns.Items);
                viewDataItem.ScaledCostSettings = context.CurrentSetting;

                var cols = viewDataItem.GridColumns.Items.ToList();
                // Keys of the columns to be repeated once per time interval; all other columns are
                // copied once.
                var scaledColKeys = TimeRecordingReportingCalculationService.GetTimeRecordingReportingColumns(cols);
                // A fixed culture (LCID 1031) is used for the intervals regardless of the
                // session's culture.
                var culture = new CultureInfo(1031);

                // Each interval maps an original column key to its scaled key through
                // ScaledColKeysByColKey.
                var intervals = ActivityCostCalculator.CreateScaledCostIntervals(startDate, endDate, unit, scaledColKeys, culture);

                // The list is cleared only after cols has copied it, so every original column is
                // still available for the rebuild.
                viewDataItem.GridColumns.Items.Clear();

                int idx = 0;

                // Non-scaled columns keep their original order and are renumbered from 0.
                var nonScaledCols = cols.Where(col => !scaledColKeys.Contains(col.Key)).ToList();
                foreach (var col in nonScaledCols)
                {
                    col.Index = idx;
                    viewDataItem.GridColumns.Items.Add(col);
                    idx++;
                }

                var scaledCols = cols.Where(col => scaledColKeys.Contains(col.Key)).ToList();
                // Iterate over scaled columns
                for (int i = 0; i < scaledCols.Count; i++)
                {
                    // Collects this column and the scaled columns after it into one group. Because
                    // scaledCols is already filtered to scaled keys, the group takes every
                    // remaining scaled column and i moves past them.
                    var col = scaledCols[i];
                    var group = new List<GridColumnViewData> { col };
                    for (int j = i + 1; j < scaledCols.Count; j++)
                    {
                        var next = scaledCols[j];
                        if (!scaledColKeys.Contains(next.Key))
                        {
                            break;
                        }

                        group.Add(next);
                        i++;
                    }

                    // Output is interval-major. With non-scaled X, Y at indexes 0 and 1, scaled A
                    // and B, and intervals I1 and I2, the result is A/I1=2, B/I1=3, A/I2=4,
                    // B/I2=5. A column with no entry in an interval's map is skipped for that
                    // interval and uses no index.
                    foreach (var interval in intervals)
                    {
                        foreach (var gCol in group)
                        {
                            if (interval.ScaledColKeysByColKey.TryGetValue(gCol.Key, out var scaledKey))
                            {
                                // The new column is built from the original column as a template,
                                // with the interval's scaled key and the next sequential index.
                                viewDataItem.GridColumns.Items.Add(ActivityCostCalculator.CreateScaleGridColumn(gCol, scaledKey, idx));
                                idx++;
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the boolean value of a specific setting within a specific global setting group.
        /// </summary>
        /// <param name="timeRecordingReportingSettingsGroup">The global setting group</param>
        /// <param name="settingName">The name of the setting</param>
        /// <returns>True/false matching the setting value</returns>
        private static bool GetBoolSettingValue(GlobalSettingGroup timeRecordingReportingSettingsGroup, string settingName)
        {
            // Returns false for a missing group or a missing setting.
            if (timeRecordingReportingSettingsGroup == null)
            {
                return false;
            }

            var setting = timeRecordingReportingSettingsGroup.GlobalSettings.FirstOrDefault(gs => gs.Name == settingName);
            // bool.Parse accepts only "true" or "false", ignoring case and surrounding whitespace,
            // and throws for any other value, including null.
            return setting != null && bool.Parse(setting.Value);
        }

        /// <summary>
        /// Only child compositions that are tree query view types with the role name ProjectUsers
        /// are handled. The child service is cast to
        /// ProjectTimeRecordingReportingProjectUserTreeViewTreeGridService, so any other service
        /// type throws an InvalidCastException.
        /// </summary>
        private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType,
                                                            TreeQuerySqlResult queryResult, ProjectTimeRecordingReportingViewData viewData, Hashtable viewDataSqlResultRow)
        {
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                var childViewType = viewTypeComposition.ChildViewType;
                if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    var childCustomizedViewType = this.GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                    var childTreeQueryKey = this.GetQueryKey(queryResult.TreeQuery, viewTypeComposition);
                    if (viewTypeComposition.ChildRoleName == "ProjectUsers")
                    {
                        var childTreeQueryResult = this.SubQueryResult(queryResult, childTreeQueryKey);
                        // With no sub query result under this composition's key, ProjectUsers is
                        // left unset, and LoadSubTree then skips it.
                        if (childTreeQueryResult != null)
                        {
                            var childViewDatas = ((ProjectTimeRecordingReportingProjectUserTreeViewTreeGridService)this.GetTreeGridQueryService(session, viewTypeComposition.ChildViewType))
                                .InternalCreateViewDatas(session, childViewType, childCustomizedViewType, childTreeQueryKey, childTreeQueryResult, viewDataSqlResultRow);
                            // Replaces any earlier ProjectUsers collection with the child view
                            // datas cast to the ProjectUser view data type.
                            viewData.ProjectUsers = new ViewDataCollection<ProjectTimeRecordingReportingProjectUserTreeViewData>(childViewDatas.Cast<ProjectTimeRecordingReportingProjectUserTreeViewData>().ToList());
                        }
                    }
                }
            }
        }

        #endregion

        #region QueryViewData

        public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query,
                                                            TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
        {
            // Order matters: the base query with the context element filter runs first, then the
            // sub queries, then the manual composition sub queries, because CreateViewDatas reads
            // all of their results.
            var sqlService = new TreeQuerySqlService(session, query);
            sqlService.ExecuteSqlBaseQuery(queryContext);
            sqlService.ExecuteSqlSubQueries();
            this.ExecuteSqlManualViewCompositionSubQueries(session, sqlService, query, queryContext, viewType, customizedViewType);
            // No parent row is passed, so CreateViewDatas reads the root rows of the base query.
            var rows = this.CreateViewDatas(session, viewType, customizedViewType, query.Key, sqlService.Result, null);
            return rows;
        }

        /// <summary>
        /// Only marks the view data's lazy children as loaded, because ProjectUsers is already
        /// filled in CreateViewDatas.
        /// </summary>
        public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType,
                                                                        ProjectTimeRecordingReportingViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters)
        {
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
            }

            viewData.AreLazyChildrenLoaded = true;
        }

        /// <summary>
        /// Without a request, depth 0 stops at once; otherwise every loaded child is visited with
        /// depth - 1. With a request, DontRefresh stops at once, and only children that have a sub
        /// request under their ViewDataId are visited. For example, depth 2 with no request passes
        /// 1 to each ProjectUser.
        /// </summary>
        public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData,
                                        SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
        {
            if (!(viewData is ProjectTimeRecordingReportingViewData projectViewData))
            {
                // The view data must be this service's view data type, because ProjectUsers is
                // read from it below.
                throw new ArgumentException("view data must be of type ProjectTimeRecordingReportingViewData", nameof(viewData));
            }

            if (subTreeRequest == null)
            {
                if (depth == 0)
                {
                    return;
                }

                this.LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, projectViewData, subTreeRequest, depth, filters);
            }
            else
            {
                if (subTreeRequest.DontRefresh)
                {
                    return;
                }

                if (subTreeRequest.AreLazyChildrenLoaded)
                {
                    this.LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, projectViewData, subTreeRequest, depth, filters);
                }
            }

            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                var childViewType = viewTypeComposition.ChildViewType;
                if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    var childCustomizedViewType = this.GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                    var childTreeGridService = this.GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);
                    IEnumerable<ViewData> childViewDatas = null;
                    // Children are reached only through ProjectUsers, and only when that
                    // collection was filled.
                    if (viewTypeComposition.ChildRoleName == "ProjectUsers" && projectViewData.ProjectUsers != null)
                    {
                        childViewDatas = projectViewData.ProjectUsers.Items;
                    }

                    if (childViewDatas != null)
                    {
                        foreach (var childViewData in childViewDatas)
                        {
                            if (subTreeRequest == null)
                            {
                                childTreeGridService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData,
                                                                null, depth - 1, filters);
                            }
                            else
                            {
                                if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out var childSubTreeRequest))
                                {
                                    childTreeGridService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, childSubTreeRequest,
                                                                    depth - 1, filters);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Passes no extra context from the parent query to composition queries.
        /// </summary>
        public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery,
                                                                    ViewTypeComposition viewTypeComposition)
        {
        }

        public override void SetQueryContextForViewTypeExtension(TreeQuery parentQuery, TreeQuery thisQuery,
                                                                ViewTypeExtension viewTypeExtension)
        {
            // View type extensions are not supported by this service.
            throw new NotSupportedException();
        }

        public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType,
                                                            ViewTypeComposition viewTypeComposition)
        {
            // Compositions are never lazy, so ProjectUsers arrives with the main query in
            // CreateViewDatas.
            return false;
        }

        public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType,
                                                        ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        /// <summary>
        /// We do not support hierarchical ids.
        /// </summary>
        public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType,
                                                            ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        /// <summary>
        /// contextEntity must be a CustomizedViewType. The context element is its ContextElement,
        /// or else the project of its package; if neither exists, an exception carrying the view's
        /// name is thrown. The query runs with depth 0 at the requested revision point.
        /// </summary>
        public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId,
                                                ViewData contextViewData, IEnumerable<Filter> filter)
        {
            if (contextEntity == null)
            {
                throw new ArgumentNullException(nameof(contextEntity));
            }
            var customizedViewType = contextEntity as CustomizedViewType;
            var viewType = customizedViewType.GetViewType(session);
            if (customizedViewType == null)
            {
                throw new ArgumentException("context entity must be of type CustomizedViewType", nameof(contextEntity));
            }

            // Resolves the revision point that the created query runs against.
            var revisionPoint = this.GetRevisionPoint(session, revisionPointId);
            var query = this.CreateQuery(session, viewType, customizedViewType,
                                        this.GetQueryKey(viewType), true, revisionPoint, 0, filter);

            var contextElement = customizedViewType.ContextElement;
            if (contextElement == null)
            {
                contextElement = customizedViewType.GetPackage(session).GetProject();
            }

            if (contextElement == null)
            {
                throw new Exception($"_MESSAGE_|TreeQueryComponent_Exceptions_CustomizedViewTypeHasNoContextElementSet|{customizedViewType.Name}");
            }

            // The context element's id is the base query's only element identifier.
            var contextElementIdentifierValues = new List<string> { contextElement.Id.ToString() };
            var context = new TreeQueryContext()
            {
                ElementIdentifiers = contextElementIdentifierValues,
                IgnoreWhereCondition = this.IgnoreWhereCondition
            };

            var viewDatas = this.QueryViewData(session, query, context, viewType, customizedViewType);

            // Only the first view data is returned, or null when the query yields none.
            return viewDatas.FirstOrDefault();
        }
        #endregion

        #region TreeQueryTables

        /// <summary>
        /// The revision flag selects ProjectRevision, with its own identifier and revision point
        /// fields, or PROJECT keyed by ID. The IElement base table gets the alias suffixed with
        /// _IElement; for example, alias p gives p_IElement.
        /// </summary>
        public TreeQueryTable GetQueryTable_Project(string tableAlias, bool getRevisionTable)
        {
            var result = new TreeQueryTable(getRevisionTable ? "ProjectRevision" : "PROJECT", "PROJECT", tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                result.TableIdentifierField = "ProjectRevisionID";
                result.EntityIdentifierField = "ProjectID";
                result.RevisionPointIdentifierField = "ProjectRevisionPointID";
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectRevision";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                result.TableIdentifierField = "ID";
                result.EntityIdentifierField = result.TableIdentifierField;
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }

            result.BaseTable = this.GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
            return result;
        }

        /// <summary>
        /// Follows the same revision switch as the Project table. Only the revision variant has
        /// revision kind and deleted-stub fields, while both variants carry Version.
        /// </summary>
        public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
        {
            var result = new TreeQueryTable(getRevisionTable ? "IElementRevision" : "IElement", "IElement", tableAlias, getRevisionTable);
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

            // Set for both variants: the hierarchy path field, and the owner of element
            // user-defined properties identified through StereoTypeID.
            result.HierarchyIdPathField = "HierarchicalOwnerId";
            result.IsElementUserdefinedPropertiesOwner = true;
            result.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";
            return result;
        }
        #endregion
    }
}
