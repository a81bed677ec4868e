/*
 * Builds the tree-grid rows for project road map chart instances and attaches each chart's
 * milestone activities. QueryViewData runs the base and sub SQL queries, and CreateViewDatas turns
 * each result row into a ProjectRoadMapViewData. It then adds per-user chart settings and runs a
 * second, filtered activity query for each row. GetReportDates computes the reporting window that
 * LoadRoadMapMilestones uses both for the displayed dates and for the date-overlap filter. The
 * invalidDateErrorOcurred field is the one piece of instance state: GetReportDates sets it and
 * LoadRoadMapMilestones reads and clears it. LoadSubTree then walks the Milestones children by
 * delegating to the child view type's own tree-grid service.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions;
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
    using Ixtevo.Objectif.Components.AnalysisCoreComponent.AnalysisCoreCommon;
    using Ixtevo.Objectif.Components.AnalysisCoreComponent.AnalysisCoreConstants;
    using Ixtevo.Objectif.Components.CoreComponent.CoreCommon;
    using Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers;
    using Ixtevo.Objectif.Components.CoreComponent.CoreExtensions;
    using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Conditions;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaServiceInterface;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using RelativeIntervalTimeUnit = Ixtevo.Objectif.Components.AnalysisCoreComponent.AnalysisCoreConstants.RelativeIntervalTimeUnit;

    /// <summary>
    /// Tree-grid query service for ProjectRoadMapViewData. The source rows come from the
    /// IDomainElement table, chained to an IElement base table, and milestone children are loaded
    /// with a separate filtered query per row rather than through SQL joins.
    /// </summary>
    public class ProjectRoadMapViewTreeGridService : TreeGridServiceBase
    {
        /// <summary>
        /// Set by GetReportDates when a fixed max date lies on or before today and no min date is
        /// set. LoadRoadMapMilestones reads it immediately after that call and resets it to false,
        /// so the warning is attached only to the view data being processed and not carried over to
        /// the next one.
        /// </summary>
        private bool invalidDateErrorOcurred;

        /// <summary>
        /// Builds a string custom property for StereoTypeHierarchy. CreateViewDatas assigns the
        /// value in code after the query, so this property only registers the column under its
        /// built-in name.
        /// </summary>
        private TreeQueryProperty CreateStereoTypeHierarchyProperty(
            TreeQueryTable attributeTable,
            ViewAttribute viewAttribute,
            string displayName)
        {
            TreeQueryCustomProperty treeQueryStereoTypeHierarchyProperty = new TreeQueryCustomProperty(attributeTable, typeof(string), viewAttribute.Name, displayName);
            treeQueryStereoTypeHierarchyProperty.BuiltInPropertyName = "StereoTypeHierarchy";
            treeQueryStereoTypeHierarchyProperty.IsBuiltInProperty = true;
            return treeQueryStereoTypeHierarchyProperty;
        }

        /// <summary>
        /// Builds a nullable DateTime domain element property so the query result can expose
        /// ReportMinDate through BuiltInDomainElementPropertyValue. LoadRoadMapMilestones later
        /// replaces this value with the computed window start.
        /// </summary>
        private TreeQueryProperty CreateReportMinDateProperty(
            TreeQueryTable attributeTable,
            ViewAttribute viewAttribute,
            string displayName)
        {
            TreeQueryDomainElementProperty treeQueryDomainElementProperty = new TreeQueryDomainElementProperty(attributeTable, TreeQueryDomainElementPropertyTypeKind.DateTime, typeof(DateTime?), viewAttribute.Name, displayName, "ReportMinDate");
            treeQueryDomainElementProperty.BuiltInPropertyName = "ReportMinDate";
            treeQueryDomainElementProperty.IsBuiltInProperty = true;
            return treeQueryDomainElementProperty;
        }

        /// <summary>
        /// Same as the ReportMinDate builder but for ReportMaxDate. LoadRoadMapMilestones
        /// overwrites the queried value with the computed window end.
        /// </summary>
        private TreeQueryProperty CreateReportMaxDateProperty(
            TreeQueryTable attributeTable,
            ViewAttribute viewAttribute,
            string displayName)
        {
            TreeQueryDomainElementProperty treeQueryDomainElementProperty = new TreeQueryDomainElementProperty(attributeTable, TreeQueryDomainElementPropertyTypeKind.DateTime, typeof(DateTime?), viewAttribute.Name, displayName, "ReportMaxDate");
            treeQueryDomainElementProperty.BuiltInPropertyName = "ReportMaxDate";
            treeQueryDomainElementProperty.IsBuiltInProperty = true;
            return treeQueryDomainElementProperty;
        }

        /// <summary>
        /// Reads Name from the IElement base table rather than the chart table, which is why
        /// GetQueryTable_ProjectRoadMapChartInstance must chain that base table.
        /// </summary>
        private TreeQueryProperty CreateNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryProperty treeQueryNameProperty = new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(string), viewAttribute.Name, displayName, "Name");
            treeQueryNameProperty.BuiltInPropertyName = "Name";
            treeQueryNameProperty.IsBuiltInProperty = true;
            return treeQueryNameProperty;
        }

        /// <summary>
        /// Reads the Uuid column from the IElement base table as a Guid. CreateViewDatas unboxes it
        /// directly and LoadSettings uses it to match chart settings.
        /// </summary>
        private TreeQueryProperty CreateUuidProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryProperty treeQueryUuidProperty = new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(System.Guid), viewAttribute.Name, displayName, "Uuid");
            treeQueryUuidProperty.BuiltInPropertyName = "Uuid";
            treeQueryUuidProperty.IsBuiltInProperty = true;
            return treeQueryUuidProperty;
        }

        /// <summary>
        /// Tells the framework which view data class this service produces.
        /// </summary>
        public override System.Type ViewDataType
        {
            get
            {
                return typeof(ProjectRoadMapViewData);
            }
        }

        /// <summary>
        /// The source table is always the chart instance table with its IElement base.
        /// getRevisionTable switches between live and revision tables.
        /// </summary>
        public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
        {
            return this.GetQueryTable_ProjectRoadMapChartInstance(aliasName, getRevisionTable);
        }

        /// <summary>
        /// Full type name of the entity that each source row maps to.
        /// </summary>
        public override string SourceEntityFullName
        {
            get
            {
                return "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.ProjectRoadMapChartInstance";
            }
        }

        /// <summary>
        /// Name of the physical table that holds the source rows.
        /// </summary>
        public override string SourceEntityTableName
        {
            get
            {
                return "IDomainElement";
            }
        }

        /// <summary>
        /// Returns no join for any view type path, so no child data is pulled in through SQL joins
        /// on this path.
        /// </summary>
        public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewTypePath viewTypePath, Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
        {
            return null;
        }

        /// <summary>
        /// Maps a view attribute name to its property factory. Exactly six names are accepted, and
        /// the comparison is case-sensitive.
        /// </summary>
        public override TreeQueryProperty CreateProperty(
            TreeQueryTable attributeTable,
            ViewAttribute viewAttribute,
            CustomizedViewAttribute customizedViewAttribute)
        {
            // The customized display name wins when a customization exists; otherwise the raw
            // attribute name is shown.
            string displayName =
                customizedViewAttribute != null ?
                customizedViewAttribute.DisplayName :
                viewAttribute.Name;
            if (viewAttribute.Name == "ReportMinDate")
            {
                return this.CreateReportMinDateProperty(attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "ReportMaxDate")
            {
                return this.CreateReportMaxDateProperty(attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "Name")
            {
                return this.CreateNameProperty(attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "Uuid")
            {
                return this.CreateUuidProperty(attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "StereoTypeHierarchy")
            {
                return this.CreateStereoTypeHierarchyProperty(attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "InvalidDateNowExceedsMaxDateError")
            {
                return this.CreateInvalidDateNowExceedsMaxDateErrorProperty(attributeTable, viewAttribute, displayName);
            }
            else
            {
                // Any attribute name other than the six handled above stops query construction
                // here.
                throw new System.Exception("Invalid property name");
            }
        }

        /// <summary>
        /// Converts SQL result rows into view data. With no parent row it reads the base query
        /// rows; with a parent row it reads only the sub-query rows belonging to that parent under
        /// queryKey.
        /// </summary>
        public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult, System.Collections.Hashtable parentViewDataResultRow)
        {
            List<ViewData> viewDatas = new List<ViewData>();

            IEnumerable<System.Collections.Hashtable> queryResultRows;
            if (parentViewDataResultRow == null)
            {
                queryResultRows = this.GetBaseQueryResultRows(queryResult);
            }
            else
            {
                queryResultRows = this.GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
            }

            // With no rows available, an empty list is returned and neither settings nor
            // milestones are loaded.
            if (queryResultRows == null)
            {
                return viewDatas;
            }

            foreach (System.Collections.Hashtable queryResultRow in queryResultRows)
            {
                ProjectRoadMapViewData viewData = new ProjectRoadMapViewData();
                // A customized view type takes precedence over the plain one as the query
                // identifier.
                viewData.QueryId = EntityService.GetEntityId(session, customizedViewType ?? (object)viewType);
                viewData.DataServiceKind = DataServiceKind.TreeQueryService;
                // The entity id is built from the row against the query's context revision point,
                // so revision queries yield revision-bound ids.
                viewData.EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, queryResultRow, queryResult.TreeQuery.ContextRevisionPoint);
                viewData.ReportMinDate = queryResult.BuiltInDomainElementPropertyValue<System.DateTime?>(queryResultRow, "ReportMinDate");
                viewData.ReportMaxDate = queryResult.BuiltInDomainElementPropertyValue<System.DateTime?>(queryResultRow, "ReportMaxDate");
                viewData.Name = (string)queryResultRow[queryResult.BuiltInPropertyQueryResultAliases["Name"]];
                // The direct unboxing requires the row to hold a non-null Guid under the Uuid
                // alias; a null or DBNull value makes the cast throw.
                viewData.Uuid = (System.Guid)queryResultRow[queryResult.BuiltInPropertyQueryResultAliases["Uuid"]];
                viewData.AdditionalValues = queryResult.GetAdditionalColumnValues(queryResultRow);

                this.CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, queryResultRow);

                // The additional child rows start as an empty lazy collection; LoadSubTree later
                // walks whatever this collection holds.
                viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
                viewDatas.Add(viewData);
            }

            // Settings and milestones are loaded only after every row has been converted, each as
            // a pass over the full list.
            this.LoadSettings(session, viewDatas.Cast<ProjectRoadMapViewData>());

            // This runs one entity lookup and one activity query per view data, and it overwrites
            // the ReportMinDate and ReportMaxDate values read from the row.
            this.LoadRoadMapMilestones(session, viewDatas.Cast<ProjectRoadMapViewData>());

            foreach (ProjectRoadMapViewData viewData in viewDatas)
            {
                // Every row gets the same fixed hierarchy string, whatever the stereotype in the
                // result row.
                viewData.StereoTypeHierarchy = "ProjectRoadMapChartInstance|DomainElement";
            }

            return viewDatas;
        }

        /// <summary>
        /// Loads milestones for each view data in sequence. Any exception thrown for one chart
        /// aborts the whole pass.
        /// </summary>
        private void LoadRoadMapMilestones(RiaSession session, IEnumerable<ProjectRoadMapViewData> viewDatas)
        {
            foreach (ProjectRoadMapViewData viewData in viewDatas)
            {
                this.LoadRoadMapMilestones(session, viewData);
            }
        }

        /// <summary>
        /// Loads the chart entity, resolves its project context, computes the report window, and
        /// fills Milestones with activities that match the project, stereotype and date filters.
        /// </summary>
        private void LoadRoadMapMilestones(RiaSession session, ProjectRoadMapViewData viewData)
        {
            ProjectRoadMapChartInstance chartInstance = EntityService.QueryEntity<ProjectRoadMapChartInstance>(session, viewData.EntityId);

            // The chart's element context must be a Project; any other context type, or none,
            // throws.
            Project project = chartInstance.Instance.GetElementContext(session) as Project;
            if (project == null)
            {
                throw new System.InvalidOperationException("Context element must not be null.");
            }

            // The stereotype setting may hold several names separated by '|'; an empty or
            // whitespace value is rejected before any query runs.
            string stereoTypeName = chartInstance.SelectedStereotypeNames;
            if (string.IsNullOrWhiteSpace(stereoTypeName))
            {
                throw new System.Exception("Stereotype for road map activities is not set.");
            }

            DateTime reportMinDate;
            DateTime reportMaxDate;
            // This must run before the flag check below, because GetReportDates is what sets
            // invalidDateErrorOcurred.
            this.GetReportDates(chartInstance, out reportMinDate, out reportMaxDate);

            // The warning is stored as a text key for the client to resolve. The flag is cleared
            // right away so it cannot leak into the next chart.
            if (invalidDateErrorOcurred)
            {
                viewData.InvalidDateNowExceedsMaxDateError = "RoadMapInvalidDateTimeNowExceedsMaxDate_WarningText";
                invalidDateErrorOcurred = false;
            }

            // Only the date part is shown, although the filter below receives the full computed
            // values.
            viewData.ReportMinDate = reportMinDate.Date;
            viewData.ReportMaxDate = reportMaxDate.Date;

            // When value streams are considered, the activity query covers every distinct project
            // that the context project's value streams point to; value streams without a project
            // are skipped.
            var projectIdList = chartInstance.IsConsiderValueStreamsSelected
                ? project.ContainedValueStreams.Where(vs => vs.ValueStreamProject != null).Select(vs => vs.ValueStreamProject.Id).Distinct().ToList()
                : new List<long>();

            // The context project is always included, without duplicates. For example, value
            // streams pointing to projects 5, 7 and 5 with context project 3 give [5, 7, 3]; with
            // context project 5 the list stays [5, 7].
            if (!projectIdList.Contains(project.Id))
            {
                projectIdList.Add(project.Id);
            }

            // The context element argument is passed along with the stereotype string, the window
            // and the project ids; all of them together make up one AND-combined filter.
            List<Filter> filters = this.CreateRoadMapMilestoneFilter(project, stereoTypeName, reportMinDate, reportMaxDate, projectIdList.ToArray());
            // Runs a separate tree query for RoadMapActivityViewData, driven only by the filters.
            IEnumerable<ViewData> activityViewDatas = TreeQueryDataReader.QueryTreeViewData<RoadMapActivityViewData>(session, filters);

            // The result is materialized into a list so Milestones does not re-run the query when
            // it is enumerated again.
            viewData.Milestones = new ViewDataCollection<RoadMapActivityViewData>(
                activityViewDatas.Cast<RoadMapActivityViewData>().ToList());
        }

        /// <summary>
        /// Attaches the current user's saved chart settings to each view data, or defaults when
        /// none exist. Without a session user, ChartSettings is left unset.
        /// </summary>
        private void LoadSettings(RiaSession session, IEnumerable<ProjectRoadMapViewData> viewDatas)
        {
            _ = (ObjectifSessionInfo)session.SessionInfo;
            User user = session.GetSessionUserOrDefault();
            if (user == null)
            {
                return;
            }

            foreach (ProjectRoadMapViewData viewData in viewDatas)
            {
                // Settings are keyed by the view data's Uuid in string form, so the stored
                // ViewUuid must use the same Guid formatting.
                string viewUuid = viewData.Uuid.ToString();
                // The user's settings are fetched again for every view data, and the first setting
                // with a matching ViewUuid wins.
                var existingSetting = user.GetProjectRoadMapChartInstanceSettings(session).FirstOrDefault(setting => setting.ViewUuid == viewUuid);
                if (existingSetting == null)
                {
                    // Builds unsaved defaults owned by the current user, with scroll position 0.75
                    // and scroll scale 0.3.
                    viewData.ChartSettings = new ProjectRoadMapChartInstanceSettingsViewData();
                    viewData.ChartSettings.OwnerEntityId = EntityService.GetEntityId(session, user);
                    viewData.ChartSettings.ViewUuid = viewUuid;
                    viewData.ChartSettings.ScrollPosition = 0.75;
                    viewData.ChartSettings.ScrollScale = 0.3;
                }
                else
                {
                    // A stored setting is converted through the view data service factory, passing
                    // 0 as the last argument.
                    viewData.ChartSettings = ViewDataServiceFactory.QueryViewData<ProjectRoadMapChartInstanceSettingsViewData>(session, existingSetting, 0);
                }
            }
        }

        /// <summary>
        /// Builds one filter on RoadMapActivityViewData whose condition is the AND of all parts:
        /// the project-id condition, not a template project, one of the stereotypes, the
        /// pattern-parent check, not an archived project, and overlap with the report window.
        /// </summary>
        private List<Filter> CreateRoadMapMilestoneFilter(IElement contextElement, string activityStereoTypeName, DateTime reportMinDate, DateTime reportMaxDate, params long[] projectIds)
        {
            ConditionBase isNotPatternActivityCondition = CreateIsNotPatternActivityCondition();
            ConditionBase projectCondition = CreateActivityProjectSqlCondition(projectIds);
            Ixtevo.RiaFramework.RiaFilter.ConditionBase templateProjectCondition = this.CreateTemplateProjectCondition();
            Ixtevo.RiaFramework.RiaFilter.ConditionBase archivedProjectCondition = this.CreateArchivedProjectCondition();
            // The stereotype string is split on '|', so "A|B" matches activities with stereotype A
            // or B.
            ConditionBase stereoTypeCondition = CreateMultipleStereoTypesCondition(activityStereoTypeName.Split('|').ToList());
            var activityDateConditions = this.CreateActivityDateConditions(reportMinDate, reportMaxDate);

            CombinedCondition combinedCondition = new CombinedCondition();
            // The project condition is added first with no combination operator of its own,
            // because it has no previous condition to combine with.
            combinedCondition.AddSubCondition(projectCondition);

            templateProjectCondition.CombinationOperatorToPreviousCondition = Operator.AND;
            combinedCondition.AddSubCondition(templateProjectCondition);

            stereoTypeCondition.CombinationOperatorToPreviousCondition = Operator.AND;
            combinedCondition.AddSubCondition(stereoTypeCondition);

            isNotPatternActivityCondition.CombinationOperatorToPreviousCondition = Operator.AND;
            combinedCondition.AddSubCondition(isNotPatternActivityCondition);

            archivedProjectCondition.CombinationOperatorToPreviousCondition = Operator.AND;
            combinedCondition.AddSubCondition(archivedProjectCondition);

            // Both date conditions are ANDed, which together selects activities that overlap the
            // window rather than activities contained in it.
            foreach (ConditionBase dateCondition in activityDateConditions)
            {
                dateCondition.CombinationOperatorToPreviousCondition = Operator.AND;
                combinedCondition.AddSubCondition(dateCondition);
            }

            // The combined condition is itself ANDed to whatever precedes it at the filter level.
            combinedCondition.CombinationOperatorToPreviousCondition = Operator.AND;

            Filter filter = new Filter();
            // ContextType names the view data type being queried, and "*" as CollectionName
            // applies the filter to every collection.
            filter.ContextType = typeof(RoadMapActivityViewData).FullName;
            filter.CollectionName = "*";
            filter.Condition = combinedCondition;

            return new List<Filter>() { filter };
        }

        private static ConditionBase CreateStereotypeCondition(string stereoTypeName)
        {
            return HierarchicalElementExistsConditions.CreateStereoTypeCondition(
                false,
                "Activity.StereoType",
                stereoTypeName
            );
        }

        /// <summary>
        /// Returns two conditions that express overlap with the window. StartDate must be on or
        /// before the end of the max day, and EndDate must be on or after the start of the min day.
        /// </summary>
        private List<ConditionBase> CreateActivityDateConditions(DateTime reportMinDate, DateTime reportMaxDate)
        {
            var conditions = new List<ConditionBase>();

            QueryCondition startDateCondition = new QueryCondition();
            startDateCondition.PropertyKind = ViewAttributeKind.DOMAIN_ELEMENT_PROPERTY.ToString();
            startDateCondition.PropertyTypeKind = TreeQueryPropertyTypeKind.DateTime.ToString();
            // Sets the end of the window at 23:59:59 on the max day, so an activity starting at
            // any time that day still qualifies.
            startDateCondition.SqlOperator = "<=";
            startDateCondition.PropertyName = "StartDate";
            startDateCondition.NavigationPath = "Activity";
            // The date is rebuilt from year, month and day to drop the time part, then formatted
            // with the invariant culture so the parameter string does not depend on the server
            // culture.
            startDateCondition.Param = new System.DateTime(reportMaxDate.Year, reportMaxDate.Month, reportMaxDate.Day, 23, 59, 59).ToString(System.Globalization.CultureInfo.InvariantCulture);

            conditions.Add(startDateCondition);

            QueryCondition endDateCondition = new QueryCondition();
            endDateCondition.PropertyKind = ViewAttributeKind.DOMAIN_ELEMENT_PROPERTY.ToString();
            endDateCondition.PropertyTypeKind = TreeQueryPropertyTypeKind.DateTime.ToString();
            // Midnight on the min day, so activities ending at any time that day are still
            // included.
            endDateCondition.SqlOperator = ">=";
            endDateCondition.PropertyName = "EndDate";
            endDateCondition.NavigationPath = "Activity";
            endDateCondition.Param = new System.DateTime(reportMinDate.Year, reportMinDate.Month, reportMinDate.Day, 0, 0, 0).ToString(System.Globalization.CultureInfo.InvariantCulture);

            conditions.Add(endDateCondition);

            return conditions;
        }

        /// <summary>
        /// Matches activities whose stereotype is any of the given names, using Activity.StereoType
        /// as the path.
        /// </summary>
        private static ConditionBase CreateMultipleStereoTypesCondition(IEnumerable<string> stereotypes)
        {
            return HierarchicalElementExistsConditions.CreateMultipleStereoTypesCondition(
                false,
                "Activity.StereoType",
                stereotypes
            );
        }

        /// <summary>
        /// Builds the hierarchical-parent condition on Activity against Pattern with true as its
        /// first argument. It is the only condition builder here that passes true.
        /// </summary>
        private static ConditionBase CreateIsNotPatternActivityCondition()
        {
            return HierarchicalElementExistsConditions.CreateHierarchicalParentExistsSqlCondition(
                true,
                "Activity",
                "Pattern");
        }

        /// <summary>
        /// Excludes activities whose project status equals Archived. The enum is compared by its
        /// name string.
        /// </summary>
        private ConditionBase CreateArchivedProjectCondition()
        {
            QueryCondition templateProjectCondition = new QueryCondition
            {
                PropertyKind = ViewAttributeKind.DOMAIN_ELEMENT_PROPERTY.ToString(),
                PropertyTypeKind = TreeQueryPropertyTypeKind.Enum.ToString(),
                SqlOperator = "!=",
                PropertyName = "ProjectStatus",
                NavigationPath = "Activity.Project",
                Param = ProjectStatusKind.Archived.ToString()
            };

            return templateProjectCondition;
        }

        /// <summary>
        /// Excludes activities whose project kind is TemplateProject, also comparing by the enum
        /// name.
        /// </summary>
        private ConditionBase CreateTemplateProjectCondition()
        {
            QueryCondition templateProjectCondition = new QueryCondition
            {
                PropertyKind = ViewAttributeKind.DOMAIN_ELEMENT_PROPERTY.ToString(),
                PropertyTypeKind = TreeQueryPropertyTypeKind.Enum.ToString(),
                SqlOperator = "!=",
                PropertyName = "ProjectKind",
                NavigationPath = "Activity.Project",
                Param = ProjectKind.TemplateProject.ToString()
            };

            return templateProjectCondition;
        }

        /// <summary>
        /// Restricts activities to those whose PROJECT foreign key is one of the given ids.
        /// LoadRoadMapMilestones always passes at least the context project.
        /// </summary>
        private static ConditionBase CreateActivityProjectSqlCondition(params long[] projectKeys)
        {
            return HierarchicalElementExistsConditions.CreateForeignKeyInSqlCondition(
                false,
                "Activity",
                "PROJECT",
                projectKeys
            );
        }

        /// <summary>
        /// Computes the report window. A fixed max date takes precedence; otherwise the end is
        /// derived from the relative interval unit and count, starting at the min date or today.
        /// </summary>
        private void GetReportDates(ProjectRoadMapChartInstance chartInstance, out DateTime reportMinDate, out DateTime reportMaxDate)
        {
            // Uses local server time, truncated to midnight.
            DateTime today = DateTime.Now.Date;
            DateTime startDate =
                chartInstance.ReportMinDate.HasValue ? chartInstance.ReportMinDate.Value : today;
            // If no fixed max date exists and the unit matches no case below, the window collapses
            // to a single start date.
            DateTime endDate = startDate;

            if (chartInstance.ReportMaxDate.HasValue)
            {
                // A fixed max date on or before today, with no min date, would give a window
                // ending before its start. Instead, the window becomes today through today plus
                // one month, and the warning flag is set.
                if (!chartInstance.ReportMinDate.HasValue && chartInstance.ReportMaxDate.Value.Date <= today)
                {
                    reportMaxDate = today.AddMonths(1);
                    reportMinDate = startDate;

                    this.invalidDateErrorOcurred = true;

                    return;
                }
                else
                {
                    // With a min date set, the fixed max date is used even when it lies in the
                    // past; no warning is raised in that case.
                    endDate = chartInstance.ReportMaxDate.Value;
                }

                reportMinDate = startDate;
                reportMaxDate = endDate;

                return;
            }

            // The stored unit is cast through int to the analysis-core enum, so the numeric values
            // of both enums must line up.
            switch ((RelativeIntervalTimeUnit)(int)chartInstance.ReportMaxDateRelativeIntervalTimeUnit)
            {
                case RelativeIntervalTimeUnit.Day:
                    // Adds count days without subtracting one; a count of 5 spans six calendar
                    // days, from start to start plus 5.
                    endDate = startDate.AddDays(chartInstance.ReportMaxDateRelativeIntervalCount);

                    break;
                case RelativeIntervalTimeUnit.Week:
                    startDate = DateTimeUtil.GetFirstDayOfWeek(startDate);
                    // Aligns to the first day of the week, then spans whole weeks inclusively: a
                    // count of 2 gives start through start plus 13 days.
                    endDate = startDate.AddDays(7 * chartInstance.ReportMaxDateRelativeIntervalCount - 1);

                    break;
                case RelativeIntervalTimeUnit.Month:
                    startDate = DateTimeUtil.GetFirstDayOfMonth(startDate);
                    // Aligns to the first of the month, then ends on the last day of the month
                    // count minus one months later. A count of 3 covers three whole months, and a
                    // count of 1 stays within the start month.
                    endDate = DateTimeUtil.GetLastDayOfMonth(startDate.AddMonths((int)chartInstance.ReportMaxDateRelativeIntervalCount - 1));

                    break;
                case RelativeIntervalTimeUnit.Year:
                    startDate = DateTimeUtil.GetFirstDayOfYear(startDate);
                    // Aligns to the first day of the year and ends on the last day of the year
                    // count minus one years later; a count of 1 covers only the start year.
                    endDate = DateTimeUtil.GetLastDayOfYear(startDate.AddYears((int)chartInstance.ReportMaxDateRelativeIntervalCount - 1));

                    break;
            }

            // The out parameters are assigned on every path, including after an unmatched unit.
            reportMinDate = startDate;
            reportMaxDate = endDate;
        }

        private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, ProjectRoadMapViewData viewData, System.Collections.Hashtable viewDataSqlResultRow)
        {
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                if (TreeQueryViewType.IsTreeQueryViewType(viewTypeComposition.ChildViewType))
                {
                    this.GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                    this.GetQueryKey(queryResult.TreeQuery, viewTypeComposition);
                }
            }
        }

        /// <summary>
        /// The steps must run in this order. The base query fills the root rows, sub-queries and
        /// manual sub-queries add child rows to the same result, and only then are view datas built
        /// from the root rows.
        /// </summary>
        public override IEnumerable<ViewData> QueryViewData(
            RiaSession session,
            TreeQuery query,
            TreeQueryContext queryContext,
            ViewType viewType,
            CustomizedViewType customizedViewType)
        {
            TreeQuerySqlService sqlService = new TreeQuerySqlService(session, query);

            sqlService.ExecuteSqlBaseQuery(queryContext);

            sqlService.ExecuteSqlSubQueries();

            // This service's override of this step is empty, so it contributes no extra queries.
            this.ExecuteSqlManualViewCompositionSubQueries(session, sqlService, query, queryContext, viewType, customizedViewType);

            // Passing null as the parent row makes CreateViewDatas read the base query rows.
            return this.CreateViewDatas(session, viewType, customizedViewType, query.Key, sqlService.Result, null);
        }

        /// <summary>
        /// Resets the lazily loaded children of a road map view data: the additional child rows
        /// become empty and the lazy flag is marked as loaded.
        /// </summary>
        public void LoadViewDataForLazyChildCollections(
            RiaSession session,
            CustomizedViewType customizedViewType,
            ViewType viewType,
            ProjectRoadMapViewData viewData,
            SubTreeRequest subTreeRequest,
            int queryDepth,
            IEnumerable<Filter> filters)
        {
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
            }

            viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
            viewData.AreLazyChildrenLoaded = true;
        }

        /// <summary>
        /// Refreshes the subtree below a road map row and recurses into milestone rows through the
        /// child view type's service, reducing depth by one at each level.
        /// </summary>
        public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
        {
            // Only ProjectRoadMapViewData is accepted; any other view data type throws
            // ArgumentException.
            ProjectRoadMapViewData contextViewData = viewData as ProjectRoadMapViewData;
            if (contextViewData == null)
            {
                throw new System.ArgumentException("view data must be of type ProjectRoadMapViewData", "viewData");
            }

            // Without a request, depth 0 stops the recursion before any child work. With a
            // request, DontRefresh skips all work, including the child pass below.
            if (subTreeRequest == null)
            {
                if (depth == 0)
                {
                    return;
                }

                this.LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, contextViewData, subTreeRequest, depth, filters);
            }
            else
            {
                if (subTreeRequest.DontRefresh)
                {
                    return;
                }

                // Lazy children are reset only when the request says they were loaded on the
                // client.
                if (subTreeRequest.AreLazyChildrenLoaded)
                {
                    this.LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, contextViewData, subTreeRequest, depth, filters);
                }
            }

            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                ViewType childViewType = viewTypeComposition.ChildViewType;
                // Only child compositions of tree-query kind are walked; others are ignored.
                if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    CustomizedViewType customizedChildViewType = this.GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);

                    // Each child view type is loaded by its own tree-grid service, not by this
                    // one.
                    TreeGridServiceBase treeGridService = this.GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);

                    IEnumerable<ViewData> contextChildViewDatas = null;
                    // Only the Milestones role yields children here; any other tree-query
                    // composition produces no child view datas.
                    if (viewTypeComposition.ChildRoleName == "Milestones" && contextViewData.Milestones != null)
                    {
                        contextChildViewDatas = contextViewData.Milestones.Items;
                    }

                    if (contextChildViewDatas != null)
                    {
                        SubTreeRequest childSubTreeRequest;
                        foreach (ViewData childViewData in contextChildViewDatas)
                        {
                            // Without a request, every milestone is refreshed. With a request,
                            // only milestones that have their own sub-request under their
                            // ViewDataId are refreshed.
                            if (subTreeRequest == null)
                            {
                                treeGridService.LoadSubTree(
                                    session,
                                    customizedChildViewType,
                                    childViewType,
                                    childViewData,
                                    null,
                                    depth - 1,
                                    filters
                                );
                            }
                            else
                            {
                                if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out childSubTreeRequest))
                                {
                                    treeGridService.LoadSubTree(
                                        session,
                                        customizedChildViewType,
                                        childViewType,
                                        childViewData,
                                        childSubTreeRequest,
                                        depth - 1,
                                        filters
                                    );
                                }
                            }
                        }
                    }
                }
            }

            // The additional child rows are passed on with depth minus one, like the milestone
            // children.
            if (contextViewData.AdditionalChildRows != null)
            {
                this.LoadSubTreeForViewTypeExtensions(session, customizedViewType, viewType, contextViewData.AdditionalChildRows.Items, subTreeRequest, depth - 1, filters);
            }
        }

        public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
        {
        }

        /// <summary>
        /// Reports every composition as not lazily loaded.
        /// </summary>
        public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        /// <summary>
        /// Reports no composition as manual, which matches the empty
        /// ExecuteSqlManualViewCompositionSubQueries override.
        /// </summary>
        public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        public override void ExecuteSqlManualViewCompositionSubQueries(
            RiaSession session,
            TreeQuerySqlService treeQuerySqlService,
            TreeQuery query,
            TreeQueryContext queryContext,
            ViewType viewType,
            CustomizedViewType customizedViewType)
        {
        }

        /// <summary>
        /// Reports that no composition relates entities through the hierarchical id.
        /// </summary>
        public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        /// <summary>
        /// Returns null for every context; this service does not build a tree grid from a context
        /// entity.
        /// </summary>
        public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
        {
            return null;
        }

        /// <summary>
        /// Describes the chart instance table for the query engine. The live table is keyed by
        /// IDomainElementID; the revision table adds a revision-point field and a separate entity
        /// id field.
        /// </summary>
        public TreeQueryTable GetQueryTable_ProjectRoadMapChartInstance(string tableAlias, bool getRevisionTable)
        {
            // The second argument is the entity name that BaseTableByEntityName-style lookups use,
            // and it stays IDomainElement for both live and revision tables.
            TreeQueryTable attributeTable = new TreeQueryTable(getRevisionTable ? "IDomainElementRevision" : "IDomainElement", "IDomainElement", tableAlias, getRevisionTable);

            if (getRevisionTable)
            {
                attributeTable.TableIdentifierField              = "IDomainElementRevisionID";
                attributeTable.EntityIdentifierField             = "IDomainElementID";
                attributeTable.RevisionPointIdentifierField      = "IDomainElementRevisionPointID";
                attributeTable.EntityTypeId                      = "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions.ProjectRoadMapChartInstanceRevision";
                attributeTable.EntitySuperTypeId                 = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
                attributeTable.EntitySubTypeName                 = "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.ProjectRoadMapChartInstance";
            }
            else
            {
                attributeTable.TableIdentifierField              = "IDomainElementID";
                // In the live table, each row is the entity, so the table key and the entity key
                // are the same field.
                attributeTable.EntityIdentifierField             = attributeTable.TableIdentifierField;
                attributeTable.EntityTypeId                      = "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.ProjectRoadMapChartInstance";
                attributeTable.EntitySuperTypeId                 = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
                attributeTable.EntitySubTypeName                 = "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.ProjectRoadMapChartInstance";
            }

            // The same SubtypeName column separates subtypes in both table variants.
            attributeTable.EntitySubTypeNameField                = "SubtypeName";

            // Chains the IElement base table under a derived alias; an alias of "t0" gives
            // "t0_IElement". Name and Uuid are read from this base table.
            attributeTable.BaseTable = this.GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);

            return attributeTable;
        }

        /// <summary>
        /// Describes the IElement base table. The revision variant also names the revision-kind and
        /// deleted-stub columns that the live table lacks.
        /// </summary>
        public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
        {
            TreeQueryTable attributeTable = new TreeQueryTable(getRevisionTable ? "IElementRevision" : "IElement", "IElement", tableAlias, getRevisionTable);

            if (getRevisionTable)
            {
                attributeTable.TableIdentifierField              = "IElementRevisionID";
                attributeTable.EntityIdentifierField             = "IElementID";
                attributeTable.RevisionPointIdentifierField      = "IElementRevisionPointID";
                attributeTable.RevisionKindField                 = "RevisionKind";
                attributeTable.DeletedRevisionStubField          = "DeletedRevisionStub";
                attributeTable.EntityTypeId                      = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
                attributeTable.EntitySuperTypeId                 = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";

                attributeTable.VersionField                      = "Version";
            }
            else
            {
                attributeTable.TableIdentifierField              = "IElementID";
                attributeTable.EntityIdentifierField             = attributeTable.TableIdentifierField;
                attributeTable.EntityTypeId                      = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
                attributeTable.EntitySuperTypeId                 = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";

                attributeTable.VersionField                      = "Version";
            }

            // Both variants expose the hierarchical owner path and declare the table as owner of
            // user-defined properties, keyed by StereoTypeID.
            attributeTable.HierarchyIdPathField                 = "HierarchicalOwnerId";
            attributeTable.IsElementUserdefinedPropertiesOwner               = true;
            attributeTable.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";

            return attributeTable;
        }

        /// <summary>
        /// Builds a string custom property for the date warning. Its value comes only from
        /// LoadRoadMapMilestones, which assigns the warning key when the flag is set.
        /// </summary>
        private TreeQueryProperty CreateInvalidDateNowExceedsMaxDateErrorProperty(
            TreeQueryTable attributeTable,
            ViewAttribute viewAttribute,
            string displayName)
        {
            TreeQueryCustomProperty treeQueryInvalidDateNowExceedsMaxDateErrorProperty = new TreeQueryCustomProperty(attributeTable, typeof(string), viewAttribute.Name, displayName);
            treeQueryInvalidDateNowExceedsMaxDateErrorProperty.BuiltInPropertyName = "InvalidDateNowExceedsMaxDateError";
            treeQueryInvalidDateNowExceedsMaxDateErrorProperty.IsBuiltInProperty = true;
            return treeQueryInvalidDateNowExceedsMaxDateErrorProperty;
        }
    }
}
