/*
 * Serves a tree-grid view of organization road-map chart instances. It supplies the tree query's
 * source table and the properties it may select, runs the base and sub SQL queries, and turns each
 * result row into an OrganizationRoadMapViewData. Once all rows are converted, the per-user chart
 * settings are attached to each road map. Then its report date window is computed, and a second
 * tree query fetches the activities ("milestones") in that window under the road map's
 * organization. The field invalidDateErrorOcurred carries a flag from GetReportDates to its
 * caller, so the two must run in that order for each view data. LoadSubTree then hands each loaded
 * milestone to the child view type's tree-grid service.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
    using Ixtevo.Objectif.Components.AnalysisCoreComponent.AnalysisCoreConstants;
    using Ixtevo.Objectif.Components.AnalysisCoreComponent.AnalysisCoreCommon;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Conditions;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServiceInterface;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// Tree-grid service whose rows are OrganizationRoadMapChartInstance entities stored in the
    /// IDomainElement table with IElement as base table, each expanded into one view data that
    /// carries its chart settings and its milestone activities.
    /// </summary>
    public class OrganizationRoadMapViewTreeGridService : TreeGridServiceBase
    {
        /// <summary>
        /// Set by GetReportDates when no start date is fixed and the fixed end date is today or
        /// earlier. Read and cleared by the single-view LoadRoadMapMilestones right after that
        /// call, so it only holds a meaningful value between those two calls.
        /// </summary>
        private bool invalidDateErrorOcurred;

        /// <summary>
        /// Binds the "Name" attribute to the Name column of the IElement table in the attribute
        /// table's base chain. It is marked built-in so that CreateViewDatas can find it through
        /// BuiltInPropertyQueryResultAliases["Name"].
        /// </summary>
        private TreeQueryProperty CreateNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var columnValueProperty = new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName(typeof(IElement).Name), typeof(string), viewAttribute.Name, displayName, "Name");
            columnValueProperty.BuiltInPropertyName = "Name";
            columnValueProperty.IsBuiltInProperty = true;
            return columnValueProperty;
        }

        public override Type ViewDataType =>
            typeof(OrganizationRoadMapViewData);

        /// <summary>
        /// Delegates to GetQueryTable_OrganizationRoadMapChartInstance, which builds either the
        /// live table or the revision table depending on getRevisionTable.
        /// </summary>
        public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
        {
            return GetQueryTable_OrganizationRoadMapChartInstance(aliasName, getRevisionTable);
        }

        public override string SourceEntityFullName =>
            "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.OrganizationRoadMapChartInstance";

        /// <summary>
        /// Matches the logical table name given to the TreeQueryTable built in
        /// GetQueryTable_OrganizationRoadMapChartInstance.
        /// </summary>
        public override string SourceEntityTableName =>
            "IDomainElement";

        /// <summary>
        /// No join is built for any view type path; every call gets null.
        /// </summary>
        public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
        {
            return null;
        }

        /// <summary>
        /// Chooses the property builder by exact, case-sensitive attribute name. Only the six names
        /// checked below are accepted. Adding a column to the view type therefore needs a matching
        /// branch here, or the query build throws.
        /// </summary>
        public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
        {
            // A customized attribute's display name wins. For example, a customization with
            // DisplayName "Title" on the attribute "Name" yields "Title", and without a
            // customization the result is "Name".
            string displayName = customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;

            if (viewAttribute.Name == "Name")
            {
                return CreateNameProperty(attributeTable, viewAttribute, displayName);
            }

            if (viewAttribute.Name == "Uuid")
            {
                return CreateUuidProperty(attributeTable, viewAttribute, displayName);
            }

            if (viewAttribute.Name == "ReportMinDate")
            {
                return CreateReportMinDateProperty(attributeTable, viewAttribute, displayName);
            }

            if (viewAttribute.Name == "ReportMaxDate")
            {
                return CreateReportMaxDateProperty(attributeTable, viewAttribute, displayName);
            }

            if (viewAttribute.Name == "StereoTypeHierarchy")
            {
                return CreateStereoTypeHierarchyProperty(attributeTable, viewAttribute, displayName);
            }

            if (viewAttribute.Name == "InvalidDateNowExceedsMaxDateError")
            {
                return CreateInvalidDateNowExceedsMaxDateErrorProperty(attributeTable, viewAttribute, displayName);
            }

            // Reached for any attribute name not handled above. The message does not include the
            // offending name.
            throw new Exception("Invalid property name");
        }

        /// <summary>
        /// Converts query rows into road-map view datas, loads settings and milestones for all of
        /// them, and returns the list. The list is empty when no rows are found.
        /// </summary>
        public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType,
            string queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
        {
            var result = new List<ViewData>();

            IEnumerable<Hashtable> resultRows;
            // A null parent row means this is the top-level query, so the base query rows are
            // used. Otherwise only the sub-query rows belonging to that parent are used.
            if (parentViewDataResultRow == null)
            {
                resultRows = GetBaseQueryResultRows(queryResult);
            }
            else
            {
                resultRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
            }

            // With no rows, the list is returned empty, and neither settings nor milestones are
            // loaded.
            if (resultRows == null)
            {
                return result;
            }

            foreach (Hashtable row in resultRows)
            {
                // QueryId is taken from the customized view type when one is given, otherwise from
                // the view type itself.
                var viewData = new OrganizationRoadMapViewData
                {
                    QueryId = EntityService.GetEntityId(session, customizedViewType ?? (object)viewType),
                    DataServiceKind = DataServiceKind.TreeQueryService,
                    EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, row, queryResult.TreeQuery.ContextRevisionPoint),
                };

                // The casts expect the row to hold a string under the Name alias and a Guid under
                // the Uuid alias. Both aliases exist only because CreateProperty marks those two
                // properties as built-in.
                viewData.Name = (string)row[queryResult.BuiltInPropertyQueryResultAliases["Name"]];
                viewData.Uuid = (Guid)row[queryResult.BuiltInPropertyQueryResultAliases["Uuid"]];

                viewData.AdditionalValues = queryResult.GetAdditionalColumnValues(row);

                // Walks the view type's tree-query compositions. It does not add anything to
                // viewData.
                CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, row);

                // Starts with an empty lazy collection of initial size 0. LoadSubTree later passes
                // its items on to LoadSubTreeForViewTypeExtensions.
                viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);

                result.Add(viewData);
            }

            // Runs only after every row is converted, so both loaders see the full list. The Cast
            // works because the list holds nothing but OrganizationRoadMapViewData instances.
            LoadSettings(session, result.Cast<OrganizationRoadMapViewData>());
            LoadRoadMapMilestones(session, result.Cast<OrganizationRoadMapViewData>());

            foreach (var viewData in result)
            {
                var orgRoadMapData = (OrganizationRoadMapViewData)viewData;
                // Every road map gets the same fixed, pipe-separated hierarchy string, whatever
                // was queried.
                orgRoadMapData.StereoTypeHierarchy = @"OrganizationRoadMapChartInstance|DomainElement";
            }

            return result;
        }

        /// <summary>
        /// Attaches ChartSettings to each view data by matching a setting's ViewUuid to the view
        /// data's Uuid in string form. Without a session user it returns at once, leaving
        /// ChartSettings unset on every view data.
        /// </summary>
        private void LoadSettings(RiaSession session, IEnumerable<OrganizationRoadMapViewData> viewDatas)
        {
            var sessionInfo = (ObjectifSessionInfo)session.SessionInfo;
            var sessionUser = session.GetSessionUserOrDefault();

            if (sessionUser == null)
            {
                return;
            }

            foreach (var data in viewDatas)
            {
                var viewUuid = data.Uuid.ToString();
                // The user's settings are fetched again for every view data. If several settings
                // share a ViewUuid, the first one returned wins.
                var setting = sessionUser.GetOrganizationRoadMapChartInstanceSettings(session).FirstOrDefault(s => s.ViewUuid == viewUuid);

                if (setting == null)
                {
                    // No stored setting exists yet, so a new settings view data is built in memory
                    // with defaults: owned by the session user, scroll position 0.75 and scroll
                    // scale 0.3.
                    data.ChartSettings = new OrganizationRoadMapChartInstanceSettingsViewData();
                    data.ChartSettings.OwnerEntityId = EntityService.GetEntityId(session, sessionUser);
                    data.ChartSettings.ViewUuid = viewUuid;
                    data.ChartSettings.ScrollPosition = 0.75;
                    data.ChartSettings.ScrollScale = 0.3;
                }
                else
                {
                    // An existing setting entity is turned into its view data through the
                    // view-data factory.
                    data.ChartSettings = ViewDataServiceFactory.QueryViewData<OrganizationRoadMapChartInstanceSettingsViewData>(session, setting);
                }
            }
        }

        /// <summary>
        /// Loads milestones one road map at a time, so each road map issues its own entity lookup
        /// and its own tree query.
        /// </summary>
        private void LoadRoadMapMilestones(RiaSession session, IEnumerable<OrganizationRoadMapViewData> viewDatas)
        {
            foreach (var viewData in viewDatas)
            {
                LoadRoadMapMilestones(session, viewData);
            }
        }

        /// <summary>
        /// Loads the road map entity and resolves the element context of its Instance. When that
        /// context is not an Organization, it returns with the dates, the error text and Milestones
        /// all left unset. An empty or whitespace activity stereotype name throws.
        /// </summary>
        private void LoadRoadMapMilestones(RiaSession session, OrganizationRoadMapViewData viewData)
        {
            var roadmap = EntityService.QueryEntity<OrganizationRoadMapChartInstance>(session, viewData.EntityId);
            var organization = roadmap.Instance.GetElementContext(session) as Organization;

            if (organization == null)
            {
                return;
            }

            var activityStereoTypeName = roadmap.ActivityStereoTypeName;

            if (string.IsNullOrWhiteSpace(activityStereoTypeName))
            {
                throw new Exception("Stereotype for road map activities is not set.");
            }

            DateTime reportMinDate, reportMaxDate;
            // GetReportDates may set invalidDateErrorOcurred, so the check below must follow it
            // directly.
            GetReportDates(roadmap, out reportMinDate, out reportMaxDate);

            if (invalidDateErrorOcurred)
            {
                viewData.InvalidDateNowExceedsMaxDateError = "RoadMapInvalidDateTimeNowExceedsMaxDate_WarningText";
                // Cleared straight away so the next road map in the same loop does not inherit the
                // warning.
                invalidDateErrorOcurred = false;
            }

            // Only the date parts are stored on the view data. The milestone filter widens these
            // to whole days itself.
            viewData.ReportMinDate = reportMinDate.Date;
            viewData.ReportMaxDate = reportMaxDate.Date;

            // The filter uses the full computed dates, which may still carry a time of day when a
            // fixed end date was set.
            IEnumerable<Filter> filters = CreateRoadMapMilestoneFilter(organization, activityStereoTypeName, reportMinDate, reportMaxDate);
            var result = TreeQueryDataReader.QueryTreeViewData<RoadMapActivityViewData>(session, filters);

            viewData.Milestones = new ViewDataCollection<RoadMapActivityViewData>(result.Cast<RoadMapActivityViewData>().ToList());
        }

        /// <summary>
        /// Computes the report window. The start is the fixed ReportMinDate or today. A fixed
        /// ReportMaxDate takes priority over the relative interval. Without a fixed end, the
        /// interval unit and count derive the end and may move the start back to the start of a
        /// week, month or year.
        /// </summary>
        private void GetReportDates(OrganizationRoadMapChartInstance chartInstance, out DateTime reportMinDate, out DateTime reportMaxDate)
        {
            // Local date with no time. It serves as the start when no fixed start exists, and as
            // the reference for the past-end check.
            DateTime now = DateTime.Now.Date;
            DateTime minDate = chartInstance.ReportMinDate.HasValue ? chartInstance.ReportMinDate.Value : now;
            DateTime maxDate = minDate;

            if (chartInstance.ReportMaxDate.HasValue)
            {
                // Example: with no start set and a fixed end of yesterday, the window becomes
                // today through one month from today, and the warning flag is set.
                if (!chartInstance.ReportMinDate.HasValue && chartInstance.ReportMaxDate.Value.Date <= now)
                {
                    reportMaxDate = now.AddMonths(1);
                    reportMinDate = minDate;
                    invalidDateErrorOcurred = true;
                    return;
                }

                // The fixed end is used as stored, including any time part. The start stays as
                // computed above.
                maxDate = chartInstance.ReportMaxDate.Value;
                reportMinDate = minDate;
                reportMaxDate = maxDate;
                return;
            }

            // The stored unit value is cast to RelativeIntervalTimeUnit. Any value matching no
            // case leaves the end equal to the start.
            switch ((RelativeIntervalTimeUnit)chartInstance.ReportMaxDateRelativeIntervalTimeUnit)
            {
                case RelativeIntervalTimeUnit.Day:
                    // Example: count 10 gives an end ten days after the start date.
                    maxDate = minDate.AddDays(chartInstance.ReportMaxDateRelativeIntervalCount);
                    break;
                case RelativeIntervalTimeUnit.Week:
                    minDate = DateTimeUtil.GetFirstDayOfWeek(minDate);
                    // The start moves to the first day of its week, and the end is the last day of
                    // the count-th week. Example: count 2 gives an end 13 days after the week
                    // start, 14 days in total.
                    maxDate = minDate.AddDays((7 * chartInstance.ReportMaxDateRelativeIntervalCount) - 1);
                    break;
                case RelativeIntervalTimeUnit.Month:
                    minDate = DateTimeUtil.GetFirstDayOfMonth(minDate);
                    // The start moves to the first of its month. Example: count 3 runs to the last
                    // day of the second month after the start month, covering three calendar
                    // months.
                    maxDate = DateTimeUtil.GetLastDayOfMonth(minDate.AddMonths((int)chartInstance.ReportMaxDateRelativeIntervalCount - 1));
                    break;
                case RelativeIntervalTimeUnit.Year:
                    minDate = DateTimeUtil.GetFirstDayOfYear(minDate);
                    // The start moves to the first day of its year. Example: count 1 ends on the
                    // last day of that same year.
                    maxDate = DateTimeUtil.GetLastDayOfYear(minDate.AddYears((int)chartInstance.ReportMaxDateRelativeIntervalCount - 1));
                    break;
            }

            reportMinDate = minDate;
            reportMaxDate = maxDate;
        }

        /// <summary>
        /// Builds one filter for RoadMapActivityViewData. It ANDs these conditions: under the
        /// context element's hierarchy, project is not a template, activity is not under a pattern,
        /// project is not archived, stereotype is one of the listed names, and the dates overlap
        /// the report window.
        /// </summary>
        private List<Filter> CreateRoadMapMilestoneFilter(IElement contextElement, string activityStereoTypeName, DateTime reportMinDate, DateTime reportMaxDate)
        {
            ConditionBase excludePatternActivitiesCondition = CreateIsNotPatternActivityCondition();
            var elementContextCondition = CreateElementContextCondition(contextElement);
            var projectCondition = CreateTemplateProjectCondition();
            var archivedCondition = CreateArchivedProjectCondition();
            // The stored name may list several stereotypes separated by '|'. For example, "A|B"
            // matches activities of either stereotype.
            var activityStereoTypeNameCondition = CreateMultipleStereoTypesCondition(activityStereoTypeName.Split('|').ToList<string>());
            IEnumerable<ConditionBase> activityDateConditions = CreateActivityDateConditions(reportMinDate, reportMaxDate);

            var mainCondition = new CombinedCondition();
            // The first sub-condition sets no combination operator. Each later one is ANDed to the
            // condition before it.
            mainCondition.AddSubCondition(elementContextCondition);
            projectCondition.CombinationOperatorToPreviousCondition = Operator.AND;
            mainCondition.AddSubCondition(projectCondition);
            excludePatternActivitiesCondition.CombinationOperatorToPreviousCondition = Operator.AND;
            mainCondition.AddSubCondition(excludePatternActivitiesCondition);
            archivedCondition.CombinationOperatorToPreviousCondition = Operator.AND;
            mainCondition.AddSubCondition(archivedCondition);
            activityStereoTypeNameCondition.CombinationOperatorToPreviousCondition = Operator.AND;
            mainCondition.AddSubCondition(activityStereoTypeNameCondition);

            foreach (ConditionBase condition in activityDateConditions)
            {
                condition.CombinationOperatorToPreviousCondition = Operator.AND;
                mainCondition.AddSubCondition(condition);
            }

            mainCondition.CombinationOperatorToPreviousCondition = Operator.AND;

            var filter = new Filter();
            filter.ContextType = typeof(RoadMapActivityViewData).FullName;
            // "*" is passed as the collection name together with the RoadMapActivityViewData
            // context type.
            filter.CollectionName = "*";
            filter.Condition = mainCondition;

            return new List<Filter>() { filter };
        }

        /// <summary>
        /// Matches activities whose hierarchy lies under the context element's HierarchicalOwnerId.
        /// </summary>
        private static ConditionBase CreateElementContextCondition(IElement contextElement)
        {
            return HierarchicalElementExistsConditions.CreateIsHierarchicalChildSqlCondition(false, "Activity", contextElement.HierarchicalOwnerId);
        }

        /// <summary>
        /// Matches activities whose "Activity.StereoType" is any of the given names.
        /// </summary>
        private static ConditionBase CreateMultipleStereoTypesCondition(IEnumerable<string> stereotypes)
        {
            return HierarchicalElementExistsConditions.CreateMultipleStereoTypesCondition(false, "Activity.StereoType", stereotypes);
        }

        // Actitivities with complete overlap are included by this condition, e.g. a/s ends after reportMaxDate, a/s starts before reportMinDate
        private List<ConditionBase> CreateActivityDateConditions(DateTime reportMinDate, DateTime reportMaxDate)
        {
            // Two conditions that together form an overlap test: start <= end of the last report
            // day, and end >= start of the first report day. Both parameters are written with the
            // invariant culture, so their string form does not depend on the current culture.
            var resultList = new List<ConditionBase>();

            var filterStartBeforeMaxDate = new QueryCondition();
            filterStartBeforeMaxDate.PropertyKind = ViewAttributeKind.DOMAIN_ELEMENT_PROPERTY.ToString();
            filterStartBeforeMaxDate.PropertyTypeKind = TreeQueryPropertyTypeKind.DateTime.ToString();
            filterStartBeforeMaxDate.SqlOperator = "<=";
            filterStartBeforeMaxDate.PropertyName = "StartDate";
            filterStartBeforeMaxDate.NavigationPath = "Activity";
            // 23:59:59 on the report end day keeps activities that start at any time on that last
            // day.
            filterStartBeforeMaxDate.Param = new DateTime(reportMaxDate.Year, reportMaxDate.Month, reportMaxDate.Day, 23, 59, 59).ToString(System.Globalization.CultureInfo.InvariantCulture);
            resultList.Add(filterStartBeforeMaxDate);

            var endAfterMinDate = new QueryCondition();
            endAfterMinDate.PropertyKind = ViewAttributeKind.DOMAIN_ELEMENT_PROPERTY.ToString();
            endAfterMinDate.PropertyTypeKind = TreeQueryPropertyTypeKind.DateTime.ToString();
            endAfterMinDate.SqlOperator = ">=";
            endAfterMinDate.PropertyName = "EndDate";
            endAfterMinDate.NavigationPath = "Activity";
            // Midnight on the report start day keeps activities that end at any time on that first
            // day.
            endAfterMinDate.Param = new DateTime(reportMinDate.Year, reportMinDate.Month, reportMinDate.Day, 0, 0, 0).ToString(System.Globalization.CultureInfo.InvariantCulture);
            resultList.Add(endAfterMinDate);

            return resultList;
        }

        /// <summary>
        /// Excludes activities whose project kind is TemplateProject, compared on Activity.Project.
        /// </summary>
        private ConditionBase CreateTemplateProjectCondition()
        {
            var condition = new QueryCondition()
            {
                PropertyKind = ViewAttributeKind.DOMAIN_ELEMENT_PROPERTY.ToString(),
                PropertyTypeKind = TreeQueryPropertyTypeKind.Integer.ToString(),
                SqlOperator = "!=",
                PropertyName = "ProjectKind",
                NavigationPath = "Activity.Project",
                Param = ProjectKind.TemplateProject.ToString(),
            };

            return condition;
        }

        /// <summary>
        /// Excludes activities whose project status is Archived, compared on Activity.Project.
        /// </summary>
        private ConditionBase CreateArchivedProjectCondition()
        {
            var condition = new QueryCondition()
            {
                PropertyKind = ViewAttributeKind.DOMAIN_ELEMENT_PROPERTY.ToString(),
                PropertyTypeKind = TreeQueryPropertyTypeKind.Integer.ToString(),
                SqlOperator = "!=",
                PropertyName = "ProjectStatus",
                NavigationPath = "Activity.Project",
                Param = ProjectStatusKind.Archived.ToString(),
            };

            return condition;
        }

        /// <summary>
        /// Passes true where the context and stereotype conditions pass false. The filter uses this
        /// condition as excludePatternActivitiesCondition.
        /// </summary>
        private static ConditionBase CreateIsNotPatternActivityCondition()
        {
            return HierarchicalElementExistsConditions.CreateHierarchicalParentExistsSqlCondition(true, "Activity", "Pattern");
        }

        private static ConditionBase CreateOrganizationContextCondition(Organization organization)
        {
            return HierarchicalElementExistsConditions.CreateIsHierarchicalChildSqlCondition(false, "Activity", organization.HierarchicalOwnerId);
        }

        private static ConditionBase CreateStereotypeCondition(string stereoTypeName)
        {
            return HierarchicalElementExistsConditions.CreateStereoTypeCondition(false, "Activity.StereoType", stereoTypeName);
        }

        /// <summary>
        /// For each composition whose child is a tree-query view type, resolves the customized
        /// child view and the query key. viewData and the row are not changed.
        /// </summary>
        private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType,
            CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult,
            OrganizationRoadMapViewData viewData, Hashtable viewDataSqlResultRow)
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
        /// Runs the base query, then the sub-queries, then the manual composition sub-queries,
        /// which do nothing here. It then builds top-level view datas by passing a null parent row.
        /// </summary>
        public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext,
            ViewType viewType, CustomizedViewType customizedViewType)
        {
            var treeQuerySqlService = new TreeQuerySqlService(session, query);

            treeQuerySqlService.ExecuteSqlBaseQuery(queryContext);
            treeQuerySqlService.ExecuteSqlSubQueries();
            ExecuteSqlManualViewCompositionSubQueries(session, treeQuerySqlService, query, queryContext, viewType, customizedViewType);

            return CreateViewDatas(session, viewType, customizedViewType, query.Key, treeQuerySqlService.Result, null);
        }

        /// <summary>
        /// Resets AdditionalChildRows to an empty lazy collection and marks lazy children as
        /// loaded. Milestones are left as they are.
        /// </summary>
        public void LoadViewDataForLazyChildCollections(RiaSession session,
            CustomizedViewType customizedViewType, ViewType viewType, OrganizationRoadMapViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters)
        {
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
            }

            viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);

            viewData.AreLazyChildrenLoaded = true;
        }

        /// <summary>
        /// Loads children for one road-map view data. It throws for any other view data type. With
        /// no request, depth 0 stops at once. A request with DontRefresh stops, and a request with
        /// AreLazyChildrenLoaded reloads the lazy collections. Then each milestone is handed to the
        /// child tree-grid service with depth reduced by one.
        /// </summary>
        public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
        {
            var typedViewData = viewData as OrganizationRoadMapViewData;
            if (typedViewData == null)
            {
                throw new ArgumentException("view data must be of type OrganizationRoadMapViewData", nameof(viewData));
            }

            if (subTreeRequest == null)
            {
                if (depth == 0)
                {
                    return;
                }

                // With no request and depth above 0, the lazy collections are always reset before
                // the children are walked.
                LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, typedViewData, subTreeRequest, depth, filters);
            }
            else
            {
                if (subTreeRequest.DontRefresh)
                {
                    return;
                }

                if (subTreeRequest.AreLazyChildrenLoaded)
                {
                    LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, typedViewData, subTreeRequest, depth, filters);
                }
            }

            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                ViewType childViewType = viewTypeComposition.ChildViewType;
                if (!TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    continue;
                }

                CustomizedViewType childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);

                TreeGridServiceBase treeGridService = GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);

                // Milestones stays null when the road map's context is not an Organization. An
                // empty collection then makes the loop below do nothing.
                if (typedViewData.Milestones == null)
                {
                    typedViewData.Milestones = new ViewDataCollection<RoadMapActivityViewData>();
                }

                foreach (ViewData childViewData in typedViewData.Milestones.Items)
                {
                    // Without a request, every milestone is loaded. With a request, only
                    // milestones whose ViewDataId has a sub-request are visited. Example: with
                    // depth 2, children are called with depth 1.
                    if (subTreeRequest == null)
                    {
                        treeGridService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, null, depth - 1, filters);
                    }
                    else
                    {
                        SubTreeRequest childSubTreeRequest;
                        if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out childSubTreeRequest))
                        {
                            treeGridService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, childSubTreeRequest, depth - 1, filters);
                        }
                    }
                }
            }

            // Extension rows get the same reduced depth. Here this is the empty collection set in
            // CreateViewDatas or in the lazy loader.
            if (typedViewData.AdditionalChildRows != null)
            {
                LoadSubTreeForViewTypeExtensions(session, customizedViewType, viewType, typedViewData.AdditionalChildRows.Items, subTreeRequest, depth - 1, filters);
            }
        }

        /// <summary>
        /// Compositions need no query context from the parent query.
        /// </summary>
        public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
        {
        }

        /// <summary>
        /// View type extensions are not supported by this service, and any call throws.
        /// </summary>
        public override void SetQueryContextForViewTypeExtension(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeExtension viewTypeExtension)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Compositions here are neither lazy, nor manual, nor joined by hierarchical ID.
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

        /// <summary>
        /// This service returns no view data for a whole tree grid.
        /// </summary>
        public override ViewData QueryTreeGrid(RiaSession session, Object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
        {
            return null;
        }

        /// <summary>
        /// Builds the road-map table: either the live IDomainElement table or its revision table.
        /// The revision variant adds the entity ID and revision point fields. Both chain to an
        /// IElement base table whose alias is this alias plus "_IElement", so "t0" gives
        /// "t0_IElement".
        /// </summary>
        public TreeQueryTable GetQueryTable_OrganizationRoadMapChartInstance(string tableAlias, bool getRevisionTable)
        {
            var table = new TreeQueryTable(getRevisionTable ? "IDomainElementRevision" : "IDomainElement",
                "IDomainElement",
                tableAlias,
                getRevisionTable);

            if (getRevisionTable)
            {
                table.TableIdentifierField = "IDomainElementRevisionID";
                table.EntityIdentifierField = "IDomainElementID";
                table.RevisionPointIdentifierField = "IDomainElementRevisionPointID";

                table.EntityTypeId = "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions.OrganizationRoadMapChartInstanceRevision";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
                table.EntitySubTypeName = "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.OrganizationRoadMapChartInstance";
            }
            else
            {
                table.TableIdentifierField = "IDomainElementID";

                table.EntityIdentifierField = table.TableIdentifierField;
                table.EntityTypeId = "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.OrganizationRoadMapChartInstance";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
                table.EntitySubTypeName = "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.OrganizationRoadMapChartInstance";
            }

            // Both variants read the concrete subtype from the SubtypeName column.
            table.EntitySubTypeNameField = "SubtypeName";

            // Base tables
            table.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
            return table;
        }

        /// <summary>
        /// Builds the IElement base table, live or revision. The revision variant adds the revision
        /// kind and deleted-stub fields. Both expose Version, the HierarchicalOwnerId path and
        /// StereoTypeID as the owner of user-defined properties.
        /// </summary>
        public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
        {
            var table = new TreeQueryTable(getRevisionTable ? "IElementRevision" : "IElement",
                "IElement",
                tableAlias,
                getRevisionTable);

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
        /// Binds "Uuid" to the IElement Uuid column as a Guid. Being built-in, it is reachable
        /// through BuiltInPropertyQueryResultAliases["Uuid"].
        /// </summary>
        private TreeQueryProperty CreateUuidProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var columnValueProperty = new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName(typeof(IElement).Name), typeof(Guid), viewAttribute.Name, displayName, "Uuid");
            columnValueProperty.BuiltInPropertyName = "Uuid";
            columnValueProperty.IsBuiltInProperty = true;
            return columnValueProperty;
        }

        /// <summary>
        /// Unlike Name and Uuid, this is a custom property with no column name.
        /// LoadRoadMapMilestones fills the value on the view data.
        /// </summary>
        private TreeQueryProperty CreateReportMinDateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var columnValueProperty = new TreeQueryCustomProperty(attributeTable, typeof(DateTime), viewAttribute.Name, displayName);
            columnValueProperty.BuiltInPropertyName = "ReportMinDate";
            columnValueProperty.IsBuiltInProperty = true;
            return columnValueProperty;
        }
        /// <summary>
        /// Custom property with no column. LoadRoadMapMilestones sets its value from the computed
        /// report end.
        /// </summary>
        private TreeQueryProperty CreateReportMaxDateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var columnValueProperty = new TreeQueryCustomProperty(attributeTable, typeof(DateTime), viewAttribute.Name, displayName);
            columnValueProperty.BuiltInPropertyName = "ReportMaxDate";
            columnValueProperty.IsBuiltInProperty = true;
            return columnValueProperty;
        }
        /// <summary>
        /// Custom property with no column. CreateViewDatas assigns its value as a fixed string.
        /// </summary>
        private TreeQueryProperty CreateStereoTypeHierarchyProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var columnValueProperty = new TreeQueryCustomProperty(attributeTable, typeof(string), viewAttribute.Name, displayName);
            columnValueProperty.BuiltInPropertyName = "StereoTypeHierarchy";
            columnValueProperty.IsBuiltInProperty = true;
            return columnValueProperty;
        }

        /// <summary>
        /// This view type has no manual compositions, so there is nothing to run after the standard
        /// sub-queries.
        /// </summary>
        public override void ExecuteSqlManualViewCompositionSubQueries(RiaSession session, TreeQuerySqlService treeQuerySqlService,
            TreeQuery query, TreeQueryContext queryContext, ViewType viewType,
            CustomizedViewType customizedViewType)
        {
        }

        /// <summary>
        /// Custom string property with no column. LoadRoadMapMilestones fills it when
        /// GetReportDates has flagged a fixed end that is today or earlier.
        /// </summary>
        private TreeQueryProperty CreateInvalidDateNowExceedsMaxDateErrorProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var columnValueProperty = new TreeQueryCustomProperty(attributeTable, typeof(string), viewAttribute.Name, displayName);
            columnValueProperty.BuiltInPropertyName = "InvalidDateNowExceedsMaxDateError";
            columnValueProperty.IsBuiltInProperty = true;
            return columnValueProperty;
        }

    }
}
