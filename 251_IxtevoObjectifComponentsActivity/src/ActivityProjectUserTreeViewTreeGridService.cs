/*
 * Turns activity rows from a tree query into `ActivityProjectUserTreeViewData` records for a
 * project tree grid, filling in child activities, activity resources, derived cost and budget
 * figures and per-day resource workloads. Query setup starts in `CreateProperty`,
 * `GetQueryTable_Activity` and `CreateQueryJoinForViewTypePath`, which map view attributes to
 * columns or computed properties. `QueryViewData` runs the SQL and passes the result to
 * `CreateViewDatas`, which maps each row and recurses into child compositions. It then adds
 * stereotype hierarchies, per-day working times, remaining costs and workloads in a fixed order.
 * `LoadSubTree` and `LoadViewDataForLazyChildCollections` later fill in child activities that were
 * deferred, with a fresh query filtered by owner.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Calculators;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
    /// <summary>
    /// Tree grid query service for activities seen by a project user, used both for top-level rows
    /// and recursively for the `ChildActivities` composition of its own rows.
    /// </summary>
    public class ActivityProjectUserTreeViewTreeGridService : TreeGridServiceBase
    {
        /// <summary>
        /// The framework uses this type to build each row, and
        /// `LoadViewDataForLazyChildCollections` uses its `FullName` to pick requested ids from a
        /// sub-tree request.
        /// </summary>
        public override Type ViewDataType { get { return typeof(ActivityProjectUserTreeViewData); } }

        /// <summary>
        /// The source is the `ACTIVITY` table, or its revision table when a revision point is
        /// queried, with `IElement` as its base table.
        /// </summary>
        public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
        {
            return GetQueryTable_Activity(aliasName, getRevisionTable);
        }

        public override string SourceEntityFullName { get { return "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity"; } }

        public override string SourceEntityTableName { get { return "ACTIVITY"; } }

        /// <summary>
        /// Adds the only join this service builds itself: from an `IElement`-based table through
        /// the `StereoType` navigation to `IStereoType`. Every other path returns null and is left
        /// to the caller.
        /// </summary>
        public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
        {
            // All three conditions must hold; `BaseTableByEntityName` finds the `IElement` table
            // in the parent's base-table chain, so this also matches `ACTIVITY` tables, whose base
            // table is `IElement`.
            if (parentTable.BaseTableByEntityName("IElement") != null && viewTypePath.NavigationProperty == "StereoType" && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType")
            {
                // Joins `IElement.StereoTypeID` to `IStereoType.IStereoTypeID` under a fresh
                // alias. The stereotype table takes the parent's revision flag, so revision
                // queries join revision tables on both sides.
                return new TreeQueryJoin(viewTypeNavigationPath, parentTable, "IElement", "StereoTypeID", GetQueryTable_IStereoType(treeQuery.CreateTableAlias("IStereoType"), parentTable.IsRevisionTable), null, "IStereoTypeID") { IsBuiltIn = true };
            }
            return null;
        }

        /// <summary>
        /// Maps one view attribute name to a query property. Column properties read a named
        /// database column; `TreeQueryCustomProperty` entries have no column and get their values
        /// in `CreateViewDatas` or `SetStereoTypeHierarchy`. Any unlisted name throws.
        /// </summary>
        public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
        {
            // A customized attribute's display name takes precedence; with no customization the
            // attribute's own name is used as the display name.
            var displayName = (customizedViewAttribute != null) ? customizedViewAttribute.DisplayName : viewAttribute.Name;

            // The comparisons are exact and case-sensitive, so the attribute name must match
            // character for character, including the spaces in "StereoType Name" and "StereoType
            // Id".
            if (viewAttribute.Name == "Name")
            {
                return CreateNameProperty(attributeTable, viewAttribute, displayName);
            }

            if (viewAttribute.Name == "StartDate")
            {
                return CreateStartDateProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "EndDate")
            {
                return CreateEndDateProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "Position")
            {
                return CreatePositionProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "WorkloadUnit")
            {
                return CreateWorkloadUnitProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "Workload")
            {
                return CreateWorkloadProperty(attributeTable, viewAttribute, displayName);
            }
            // The attribute name differs from the built-in name: "StereoType Name" is stored under
            // the built-in key "StereoTypeName", which `CreateViewDatas` reads.
            if (viewAttribute.Name == "StereoType Name")
            {
                return CreateStereoTypeNameProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "StereoType Id")
            {
                return CreateStereoTypeIdProperty(attributeTable, viewAttribute, displayName);
            }

            // Computed property with no column; `SetStereoTypeHierarchy` fills it after all rows
            // are mapped.
            if (viewAttribute.Name == "StereoTypeHierarchy")
            {
                return CreateStereoTypeHierarchyProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "FixedPlannedWorkload")
            {
                return CreateFixedPlannedWorkloadProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "SchedulingKind")
            {
                return CreateSchedulingKindProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "WorkloadFromRequirements")
            {
                return CreateWorkloadFromRequirementsProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "ActivityKind")
            {
                return CreateActivityKindProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "TimeStamp")
            {
                return CreateTimeStampProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "InternalPersonalPlannedCosts")
            {
                return CreateInternalPersonalPlannedCostsProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "InternalPersonalActualCosts")
            {
                return CreateInternalPersonalActualCostsProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "InternalPersonalPlannedCumulatedCosts")
            {
                return CreateInternalPersonalPlannedCumulatedCostsProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "ExternalPersonalPlannedCumulatedCosts")
            {
                return CreateExternalPersonalPlannedCumulatedCostsProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "ExternalPersonalActualCosts")
            {
                return CreateExternalPersonalActualCostsProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "ExternalPersonalPlannedCosts")
            {
                return CreateExternalPersonalPlannedCostsProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "AdditionalPlannedCosts")
            {
                return CreateAdditionalPlannedCostsProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "AdditionalPlannedCumulatedCosts")
            {
                return CreateAdditionalPlannedCumulatedCostsProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "AdditionalActualCosts")
            {
                return CreateAdditionalActualCostsProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "AdditionalActualCumulatedCosts")
            {
                return CreateAdditionalActualCumulatedCostsProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "InternalPersonalActualCumulatedCosts")
            {
                return CreateInternalPersonalActualCumulatedCostsProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "ExternalPersonalActualCumulatedCosts")
            {
                return CreateExternalPersonalActualCumulatedCostsProperty(attributeTable, viewAttribute, displayName);
            }
            // "PlannedBudget" reads the `CUMULATEDBUDGET` column under the built-in key
            // "CumulatedBudget", which `CreateViewDatas` stores in `CumulatedBudget`.
            if (viewAttribute.Name == "PlannedBudget")
            {
                return CreatePlannedBudgetProperty(attributeTable, viewAttribute, displayName);
            }
            // `DistributedBudget`, `FreeBudget` and the remaining-cost attributes below are
            // computed properties; their values come from the arithmetic at the end of
            // `CreateViewDatas`.
            if (viewAttribute.Name == "DistributedBudget")
            {
                return CreateDistributedBudgetProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "FreeBudget")
            {
                return CreateFreeBudgetProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "RemainingInternalPersonalPlannedCosts")
            {
                return CreateRemainingInternalPersonalPlannedCostsProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "RemainingExternalPersonalPlannedCosts")
            {
                return CreateRemainingExternalPersonalPlannedCostsProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "RemainingAdditionalPlannedCosts")
            {
                return CreateRemainingAdditionalPlannedCostsProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "RemainingInternalPersonalCosts")
            {
                return CreateRemainingInternalPersonalCostsProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "RemainingExternalPersonalCosts")
            {
                return CreateRemainingExternalPersonalCostsProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "RemainingAdditionalPlannedCumulatedCosts")
            {
                return CreateRemainingAdditionalPlannedCumulatedCostsProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "AdditionalPlannedRemainingCosts")
            {
                return CreateAdditionalPlannedRemainingCostsProperty(attributeTable, viewAttribute, displayName);
            }
            // Reached for any attribute name not matched above.
            throw new Exception("Invalid property name");
        }

        /// <summary>
        /// Builds one view data per result row, for the base query when `parentViewDataResultRow`
        /// is null or for one parent's subquery rows otherwise. The work runs in order: map columns
        /// and child compositions per row, set stereotype hierarchies, clear milestone resources,
        /// then per-row working times and budget figures, and finally workloads across all rows.
        /// </summary>
        public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
        {
            var result = new List<ViewData>();
            IEnumerable<Hashtable> queryResultRows;
            // A null parent row means top-level rows; otherwise only the subquery rows that belong
            // to that parent row are taken.
            if (parentViewDataResultRow == null)
            {
                queryResultRows = GetBaseQueryResultRows(queryResult);
            }
            else
            {
                queryResultRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
            }
            // A missing row set yields an empty list, and none of the later steps run.
            if (queryResultRows == null)
            {
                return result;
            }

            foreach (Hashtable queryResultRow in queryResultRows)
            {
                var viewData = new ActivityProjectUserTreeViewData();
                // The query id comes from the customized view type when there is one, otherwise
                // from the base view type.
                viewData.QueryId = session.GetEntityId(customizedViewType ?? (object)viewType);
                viewData.DataServiceKind = DataServiceKind.TreeQueryService;
                // The entity id is built from the source table's identifier columns and the
                // query's context revision point, so rows from revision tables get revision ids;
                // the `EntityIdKind` check below relies on this.
                viewData.EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, queryResultRow, queryResult.TreeQuery.ContextRevisionPoint);

                // Each built-in value is looked up by the alias the SQL result gave to that
                // built-in property name. The casts unbox, so the stored object must be exactly
                // the target type: a long column must arrive as `long`, not `int`.
                viewData.Name = (string)queryResultRow[queryResult.BuiltInPropertyQueryResultAliases["Name"]];
                viewData.StartDate = (DateTime)queryResultRow[queryResult.BuiltInPropertyQueryResultAliases["StartDate"]];
                viewData.EndDate = (DateTime)queryResultRow[queryResult.BuiltInPropertyQueryResultAliases["EndDate"]];
                viewData.Position = (long)queryResultRow[queryResult.BuiltInPropertyQueryResultAliases["Position"]];
                viewData.WorkloadUnit = (WorkloadUnit)queryResultRow[queryResult.BuiltInPropertyQueryResultAliases["WorkloadUnit"]];
                viewData.Workload = (long)queryResultRow[queryResult.BuiltInPropertyQueryResultAliases["Workload"]];
                // Uses the key "StereoTypeName" set by `CreateStereoTypeNameProperty`, not the
                // attribute name "StereoType Name".
                viewData.StereoTypeName = (string)queryResultRow[queryResult.BuiltInPropertyQueryResultAliases["StereoTypeName"]];
                // The stereotype id is turned into an entity id from the "StereoTypeId" column in
                // `IStereoType` terms, not a raw number; `SetStereoTypeHierarchy` later reads this
                // property by name.
                viewData.StereoTypeId = queryResult.GetResultEntityId(queryResultRow, "StereoTypeId", "IStereoType");
                viewData.FixedPlannedWorkload = (long)queryResultRow[queryResult.BuiltInPropertyQueryResultAliases["FixedPlannedWorkload"]];
                viewData.SchedulingKind = (ActivitySchedulingKind)queryResultRow[queryResult.BuiltInPropertyQueryResultAliases["SchedulingKind"]];
                viewData.WorkloadFromRequirements = (long)queryResultRow[queryResult.BuiltInPropertyQueryResultAliases["WorkloadFromRequirements"]];
                viewData.ActivityKind = (Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ActivityKind)queryResultRow[queryResult.BuiltInPropertyQueryResultAliases["ActivityKind"]];
                viewData.TimeStamp = (DateTime)queryResultRow[queryResult.BuiltInPropertyQueryResultAliases["TimeStamp"]];
                viewData.InternalPersonalPlannedCosts = (double)queryResultRow[queryResult.BuiltInPropertyQueryResultAliases["InternalPersonalPlannedCosts"]];
                viewData.InternalPersonalActualCosts = (double)queryResultRow[queryResult.BuiltInPropertyQueryResultAliases["InternalPersonalActualCosts"]];
                viewData.InternalPersonalPlannedCumulatedCosts = (double)queryResultRow[queryResult.BuiltInPropertyQueryResultAliases["InternalPersonalPlannedCumulatedCosts"]];
                viewData.ExternalPersonalPlannedCumulatedCosts = (double)queryResultRow[queryResult.BuiltInPropertyQueryResultAliases["ExternalPersonalPlannedCumulatedCosts"]];
                viewData.ExternalPersonalActualCosts = (double)queryResultRow[queryResult.BuiltInPropertyQueryResultAliases["ExternalPersonalActualCosts"]];
                viewData.ExternalPersonalPlannedCosts = (double)queryResultRow[queryResult.BuiltInPropertyQueryResultAliases["ExternalPersonalPlannedCosts"]];
                viewData.AdditionalPlannedCosts = (double)queryResultRow[queryResult.BuiltInPropertyQueryResultAliases["AdditionalPlannedCosts"]];
                viewData.AdditionalPlannedCumulatedCosts = (double)queryResultRow[queryResult.BuiltInPropertyQueryResultAliases["AdditionalPlannedCumulatedCosts"]];
                viewData.AdditionalActualCosts = (double)queryResultRow[queryResult.BuiltInPropertyQueryResultAliases["AdditionalActualCosts"]];
                viewData.AdditionalActualCumulatedCosts = (double)queryResultRow[queryResult.BuiltInPropertyQueryResultAliases["AdditionalActualCumulatedCosts"]];
                viewData.InternalPersonalActualCumulatedCosts = (double)queryResultRow[queryResult.BuiltInPropertyQueryResultAliases["InternalPersonalActualCumulatedCosts"]];
                viewData.ExternalPersonalActualCumulatedCosts = (double)queryResultRow[queryResult.BuiltInPropertyQueryResultAliases["ExternalPersonalActualCumulatedCosts"]];
                // `CumulatedBudget` is filled from the `CUMULATEDBUDGET` column, which
                // `CreatePlannedBudgetProperty` registers under this key.
                viewData.CumulatedBudget = (double)queryResultRow[queryResult.BuiltInPropertyQueryResultAliases["CumulatedBudget"]];
                // Values of non-built-in columns, such as user-defined properties, are collected
                // separately from the typed fields.
                viewData.AdditionalValues = queryResult.GetAdditionalColumnValues(queryResultRow);

                // Fills `ChildActivities` and `ActivityResources` from the same result before the
                // row is added, so the loops below can walk each row's resources.
                CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, queryResultRow);

                // An empty collection with count 0 marks this row as having no extension child
                // rows yet.
                viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);

                result.Add(viewData);
            }

            // Must come before `RemoveMilestoneResources`, which reads the hierarchy text this
            // call writes.
            SetStereoTypeHierarchy(session, result.Cast<ActivityProjectUserTreeViewData>());

            // Runs before the per-resource loop, so milestone rows have an empty resource
            // collection there and get no per-day working times.
            RemoveMilestoneResources(session, result.Cast<ActivityProjectUserTreeViewData>());

            // One working-times service serves all rows and resources in this call.
            var timesService = new ActivityResourceWorkingTimesService(session);
            foreach (ActivityProjectUserTreeViewData activity in result)
            {
                // For each resource the per-day working times are built from the activity's date
                // span and the resource's planned times.
                foreach (var resource in activity.ActivityResources.Items)
                {
                    // `ProjectId` casts the session context to `Project`, so this step needs a
                    // project context whenever a row has resources. `ProjectUserId` stays null for
                    // resources with no project user, such as group or request resources.
                    var activityResourceData = new ActivityResourceData
                    {
                        ActivityId = activity.EntityId,
                        ActivityResourceId = resource.EntityId,
                        ProjectId = session.GetEntityId((Project)session.GetContext()),
                        ProjectUserId = resource.ProjectUser != null ? resource.ProjectUser.EntityId : null,
                        ActivityStartDate = activity.StartDate,
                        ActivityEndDate = activity.EndDate,
                        PlannedWorkingTime = resource.PlannedWorkingTime,
                        PlannedWorkingTimeOnFirstDay = resource.PlannedWorkingTimeOnFirstDay,
                        PlannedWorkingTimeOnLastDay = resource.PlannedWorkingTimeOnLastDay,
                        ActivityResourceWorkingTimes = resource.ActivityResourceWorkingTimes,
                    };
                    // The per-day records built here are later given available and total planned
                    // times by `SetResourceWorkloads`.
                    resource.ActivityResourceWorkingTimesPerDay = timesService.CreateActivityTimeRecViewDataForResource(activityResourceData);
                }
                // For any kind other than `Activity`, stereotype names are relabelled. For
                // example, "Activity|Milestone" becomes "ActivityReference|MilestoneReference".
                // "Milestone" is replaced first; its result does not contain "Activity", so the
                // second replace does not touch it.
                if (activity.ActivityKind != ActivityKind.Activity)
                {
                    activity.StereoTypeHierarchy = activity.StereoTypeHierarchy.Replace("Milestone", "MilestoneReference");
                    activity.StereoTypeHierarchy = activity.StereoTypeHierarchy.Replace("Activity", "ActivityReference");
                }

                // `DistributedBudget` is computed from entities only when this row's children have
                // not been loaded lazily and its child collection reports entries. Otherwise it
                // keeps the value it already has.
                if (!activity.AreLazyChildrenLoaded && activity.ChildActivities.Count > 0 )
                {
                    // Revision ids are looked up as `ActivityRevision` and current ids as
                    // `Activity`, so the children summed belong to the same revision state as the
                    // row.
                    if (activity.EntityId.EntityIdKind == EntityIdKind.EntityRevision)
                    {
                        var revi = session.QueryEntity<ActivityRevision>(activity.EntityId);
                        if (revi != null)
                        {
                            var childActivities = revi.ChildActivities;
                            // Sums the children's cumulated budgets, for example children with
                            // 1200 and 800 give 2000. If the lookup returns null the value stays
                            // unchanged.
                            activity.DistributedBudget = childActivities.Sum(child => child.CumulatedBudget);
                        }
                    }
                    else
                    {
                        var activ = session.QueryEntity<Activity>(activity.EntityId);
                        if (activ != null)
                        {
                            var childActivities = activ.ChildActivities;
                            activity.DistributedBudget = childActivities.Sum(child => child.CumulatedBudget);
                        }
                    }
                }
                // These three remaining values are set for every row.
                // Example: planned 1000 and planned cumulated 400 give 600.
                activity.RemainingInternalPersonalPlannedCosts = activity.InternalPersonalPlannedCosts - activity.InternalPersonalPlannedCumulatedCosts;
                activity.RemainingExternalPersonalPlannedCosts = activity.ExternalPersonalPlannedCosts - activity.ExternalPersonalPlannedCumulatedCosts;
                activity.AdditionalPlannedRemainingCosts = activity.AdditionalPlannedCosts - activity.AdditionalPlannedCumulatedCosts;

                // Free budget is what this activity's budget leaves after its children's share:
                // cumulated budget 5000 and distributed 2000 give 3000.
                activity.FreeBudget = activity.CumulatedBudget - activity.DistributedBudget;
                // Unlike the planned-remaining values above, these subtract actual cumulated costs
                // from planned costs: planned 1000 and actual cumulated 250 give 750.
                activity.RemainingInternalPersonalCosts = activity.InternalPersonalPlannedCosts - activity.InternalPersonalActualCumulatedCosts;
                activity.RemainingExternalPersonalCosts = activity.ExternalPersonalPlannedCosts - activity.ExternalPersonalActualCumulatedCosts;
                // Additional costs use the non-cumulated actual value here: planned 500 and actual
                // 120 give 380.
                activity.RemainingAdditionalPlannedCosts = activity.AdditionalPlannedCosts - activity.AdditionalActualCosts;
                // Adds planned cumulated and planned additional costs before subtracting actual
                // cumulated costs: 400 + 1000 - 300 gives 1100.
                activity.RemainingAdditionalPlannedCumulatedCosts = activity.AdditionalPlannedCumulatedCosts + activity.AdditionalPlannedCosts - activity.AdditionalActualCumulatedCosts;
            }

            // Runs once over all rows, so the workload calculation covers one date range and one
            // list of resources.
            CalculateResourceWorkloads(session, result.Cast<ActivityProjectUserTreeViewData>());
            return result;
        }

        /// <summary>
        /// Builds a stereotype lookup on the NHibernate session and writes each row's hierarchy
        /// text into the property named "StereoTypeHierarchy", keyed by its "StereoTypeId".
        /// </summary>
        private void SetStereoTypeHierarchy(RiaSession session, IEnumerable<ActivityProjectUserTreeViewData> viewDatas)
        {
            var service = new StereoTypeSqlService(session.GetNHibernateSession());
            service.SetStereotypeHierarchy(viewDatas, "StereoTypeId", "StereoTypeHierarchy");
        }

        /// <summary>
        /// Clears the resources of every row whose stereotype hierarchy has a "Milestone" segment,
        /// by replacing the collection with an empty one.
        /// </summary>
        private void RemoveMilestoneResources(RiaSession session,  IEnumerable<ActivityProjectUserTreeViewData> viewDatas)
        {
            foreach (var activity in viewDatas)
            {
                // Hierarchy segments are separated by '|'; a null hierarchy becomes an empty
                // string, which splits into one empty segment.
                var hierarchys = (activity.StereoTypeHierarchy ?? string.Empty).Split('|');
                if (hierarchys.Count() == 0)
                    continue;

                // Matches a whole segment only, so a segment such as "MilestoneReference" does not
                // count.
                if (hierarchys.Contains("Milestone"))
                {
                    activity.ActivityResources = new ViewDataCollection<ActivityResourceProjectUserTreeViewData>();
                }
            }
        }

        /// <summary>
        /// Calculates hourly resource workloads over the span of all rows and copies them into the
        /// per-day working times. It returns early when the context is not a `Project` or there are
        /// no rows.
        /// </summary>
        private void CalculateResourceWorkloads(RiaSession session, IEnumerable<ActivityProjectUserTreeViewData> resultViewDatas)
        {
            if (!(session.GetContext() is Project) || resultViewDatas.Count() == 0)
            {
                return;
            }

            var projectEntityId = session.GetEntityId((Project)session.GetContext());
            // The range runs from the earliest start to the latest end, for example rows running 3
            // to 10 and 8 to 20 give 3 to 20.
            var startDate = resultViewDatas.Min(activity => activity.StartDate);
            var endDate = resultViewDatas.Max(activity => activity.EndDate);
            // Collects each distinct resource key once, using `EntityId` equality for duplicates.
            var resourceEntityIds = new List<EntityId>();
            foreach (var activity in resultViewDatas)
            {
                foreach (var resource in activity.ActivityResources.Items)
                {
                    // The same key function is used when matching results in
                    // `SetResourceWorkloads`, so collected ids and looked-up ids agree.
                    var entityId = GetResourceEntityId(resource, projectEntityId);
                    if (entityId != null && !resourceEntityIds.Contains(entityId))
                    {
                        resourceEntityIds.Add(entityId);
                    }
                }
            }

            var projectResourceCalculationService = new ProjectResourceCalculationService();
            // Workloads are requested at hour resolution for the project, the collected resources
            // and the full date range.
            var workloads = projectResourceCalculationService.CalculateProjectResourceWorkloads(session, projectEntityId, resourceEntityIds, startDate, endDate, TimeUnit.Hour);

            SetResourceWorkloads(resultViewDatas, workloads, projectEntityId);
        }

        /// <summary>
        /// Copies each day's available and planned working time from the calculated workloads onto
        /// the matching per-day record of every resource.
        /// </summary>
        private void SetResourceWorkloads(IEnumerable<ActivityProjectUserTreeViewData> resultViewDatas, ProjectResourcesWorkloadViewData workloads, EntityId projectEntityId)
        {
            foreach (var activity in resultViewDatas)
            {
                foreach (var resource in activity.ActivityResources.Items)
                {
                    var resourceEntityId = GetResourceEntityId(resource, projectEntityId);
                    // Matches on resource id while ignoring the version, so a versioned id still
                    // finds its workload; a resource with no match keeps its per-day values
                    // unchanged.
                    var projectResourceWorkload = workloads.ProjectResourceWorkloads.Items.FirstOrDefault(workload => resourceEntityId.EqualsIgnoreVersion(workload.ResourceId));
                    if (projectResourceWorkload != null)
                    {
                        foreach (var resourceWorkingTimePerDay in resource.ActivityResourceWorkingTimesPerDay.Items)
                        {
                            var reportDate = resourceWorkingTimePerDay.Date;
                            // Days match on the date part only, so a per-day record at 14:00
                            // matches a workload entry at midnight of the same day; the first
                            // match wins.
                            var resourceWorkloadPerDayViewData = projectResourceWorkload.ResourceWorkloadsPerDay.Items.FirstOrDefault(workload => workload.ReportDateTime.Date == reportDate.Date);
                            if (resourceWorkloadPerDayViewData != null)
                            {
                                // The day's total planned time goes into
                                // `TotalPlannedWorkingTime`, across the whole project rather than
                                // only this activity.
                                resourceWorkingTimePerDay.AvailableWorkingTime = resourceWorkloadPerDayViewData.AvailableWorkingTime;
                                resourceWorkingTimePerDay.TotalPlannedWorkingTime = resourceWorkloadPerDayViewData.PlannedWorkingTime;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Picks the key a resource's workload is tracked under, in fixed priority: resource
        /// request, then project group, then project user, else the project itself.
        /// </summary>
        private EntityId GetResourceEntityId(ActivityResourceProjectUserTreeViewData activityResource, EntityId projectEntityId)
        {
            if (activityResource.ResourceRequestId != null)
            {
                return activityResource.ResourceRequestId;
            }

            if (activityResource.ProjectGroupId != null)
            {
                return activityResource.ProjectGroupId;
            }

            if (activityResource.ProjectUser != null)
            {
                return activityResource.ProjectUser.EntityId;
            }

            // A resource with none of the three ids is counted against the project id, so all such
            // resources share one workload entry.
            return projectEntityId;
        }

        /// <summary>
        /// Fills a row's `ChildActivities` and `ActivityResources` from subquery results of the
        /// same SQL run; compositions that are not tree-query views are skipped.
        /// </summary>
        private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, ActivityProjectUserTreeViewData viewData, Hashtable viewDataSqlResultRow)
        {
            foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                var childViewType = viewTypeComposition.ChildViewType;
                if (!childViewType.IsTreeQueryViewType())
                    continue;
                // The child's customization is resolved from the parent's customized view, and the
                // query key picks this composition's subquery in the result.
                var childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                var childKey = GetQueryKey(queryResult.TreeQuery, viewTypeComposition);

                if (viewTypeComposition.ChildRoleName == "ChildActivities")
                {
                    // A non-null subquery result means the children were queried eagerly with the
                    // parent.
                    var result = SubQueryResult(queryResult, childKey);
                    if (result != null)
                    {
                        // Recurses through the child view type's service, which this cast requires
                        // to be an `ActivityProjectUserTreeViewTreeGridService`, passing this row
                        // so only its children are mapped.
                        var childViewDatas = ((ActivityProjectUserTreeViewTreeGridService)GetTreeGridQueryService(session, viewTypeComposition.ChildViewType)).InternalCreateViewDatas(session, childViewType, childCustomizedViewType, childKey, result, viewDataSqlResultRow);
                        viewData.ChildActivities = new LazyViewDataCollection<ActivityProjectUserTreeViewData>(childViewDatas.Cast<ActivityProjectUserTreeViewData>().ToList());
                    }
                    else
                    {
                        // Without an eager result the composition may be lazy. The placeholder
                        // count says only whether children exist: 1 if the lazy result lists any
                        // for this entity's original id, else 0.
                        LazyTreeQuerySqlResult lazyResult = LazySubQueryResult(queryResult, childKey);
                        if (lazyResult != null)
                        {
                            // Uses the original id, without the revision part, because the lazy
                            // result is keyed that way.
                            if (lazyResult.HasLazyLoadChildren(GetOriginalId(viewData.EntityId)))
                            {
                                viewData.ChildActivities = new LazyViewDataCollection<ActivityProjectUserTreeViewData>(1);
                            }
                            else
                            {
                                viewData.ChildActivities = new LazyViewDataCollection<ActivityProjectUserTreeViewData>(0);
                            }
                        }
                    }
                }
                else if (viewTypeComposition.ChildRoleName == "ActivityResources")
                {
                    // Resources are only filled from an eager subquery result. Without one the row
                    // keeps whatever resource collection it already has.
                    var result = SubQueryResult(queryResult, childKey);
                    if (result != null)
                    {
                        // The child service must be the resource tree grid service, which this
                        // cast requires.
                        var childViewDatas = ((ActivityResourceProjectUserTreeViewTreeGridService)GetTreeGridQueryService(session, viewTypeComposition.ChildViewType)).InternalCreateViewDatas(session, childViewType, childCustomizedViewType, childKey, result, viewDataSqlResultRow);
                        viewData.ActivityResources = new ViewDataCollection<ActivityResourceProjectUserTreeViewData>(childViewDatas.Cast<ActivityResourceProjectUserTreeViewData>().ToList());
                    }
                }
            }
        }

        /// <summary>
        /// Runs the base query, then its subqueries, then the manual composition subqueries. The
        /// order matters because `CreateViewDatas` expects every subquery result to be present when
        /// it maps rows.
        /// </summary>
        public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
        {
            var sqlService = new TreeQuerySqlService(session, query);
            sqlService.ExecuteSqlBaseQuery(queryContext);
            sqlService.ExecuteSqlSubQueries();
            ExecuteSqlManualViewCompositionSubQueries(session, sqlService, query, queryContext, viewType, customizedViewType);

            // A null parent row makes `CreateViewDatas` use the base query rows.
            var result = CreateViewDatas(session, viewType, customizedViewType, query.Key, sqlService.Result, null);
            return result;
        }

        /// <summary>
        /// Loads a row's deferred child activities with a separate query for the children owned by
        /// this activity. It then marks the row's lazy children as loaded.
        /// </summary>
        public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ActivityProjectUserTreeViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters)
        {
            foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                var childViewType = viewTypeComposition.ChildViewType;
                if (!childViewType.IsTreeQueryViewType())
                    continue;

                var childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);

                if (viewTypeComposition.ChildRoleName == "ChildActivities")
                {
                    // Runs only when the child collection is missing or not yet loaded, so rows
                    // loaded eagerly are not queried again.
                    if (viewData.ChildActivities == null || !viewData.ChildActivities.IsLoaded)
                    {
                        var treeService = (ActivityProjectUserTreeViewTreeGridService)GetTreeGridQueryService(session, childViewType);
                        // The original id is the entity id without its revision part, and the
                        // revision point comes from the row's id. The child query therefore looks
                        // at the same revision state as the parent.
                        var originalId = TreeGridServiceBase.GetOriginalId(viewData.EntityId);
                        var revisionPoint = GetRevisionPoint(session, TreeGridServiceBase.GetRevisionPointId(viewData.EntityId));
                        // Builds the query through the child view type's service with the `true`
                        // argument, passing the caller's depth and filters.
                        var query = treeService.CreateQuery(session, childViewType, childCustomizedViewType, GetQueryKey(childViewType), true, revisionPoint, queryDepth, filters);

                        var queryContext = new TreeQueryContext();
                        // Filters children by the `OwnerID` column of their `IElement` base table;
                        // the only value allowed is this row's original id.
                        queryContext.ContextProperty = new TreeQueryColumnValueProperty(query.SourceTable.BaseTableByEntityName("IElement"), typeof (long), "OwnerID");
                        queryContext.ContextConditionIdentifiers = new List<string>() { originalId } ;
                        queryContext.IgnoreWhereCondition = IgnoreWhereCondition;

                        // With a request that does not refresh all lazy children, only the
                        // requested child rows of this view data type are queried. An empty or
                        // null selection leaves the owner filter alone.
                        if( subTreeRequest != null && ! subTreeRequest.RefreshAllLazyChildren)
                        {
                            var lazyLoadedViewsGuids = TreeGridServiceBase.GetRequestedEntityIds(subTreeRequest.SubViewDataInstanceIds, treeService.ViewDataType.FullName);
                            if (lazyLoadedViewsGuids != null && lazyLoadedViewsGuids.Count > 0)
                            {
                                // Requested ids are reduced to original ids to match the element
                                // identifiers the query compares against.
                                queryContext.ElementIdentifiers = lazyLoadedViewsGuids.Select(entityId => TreeGridServiceBase.GetOriginalId(entityId)).ToList();
                            }
                        }

                        // Runs the full `QueryViewData` pipeline, so the loaded children get the
                        // same derived values and workloads as top-level rows.
                        var childView = treeService.QueryViewData(session, query, queryContext, childViewType, childCustomizedViewType);
                        var childViewDatas = childView.Cast<ActivityProjectUserTreeViewData>().ToList();
                        viewData.ChildActivities = new LazyViewDataCollection<ActivityProjectUserTreeViewData>(childViewDatas);
                    }
                }
            }
            // Resets extension rows to an empty collection whether or not any children were
            // loaded.
            viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);

            // Set unconditionally, even when no composition matched.
            viewData.AreLazyChildrenLoaded = true;
        }

        /// <summary>
        /// Expands one row to the given depth, first loading its lazy children and then recursing
        /// into child activities and resources. With a request, recursion only goes into children
        /// named in it.
        /// </summary>
        public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
        {
            // Only this service's own view data type is accepted; any other type throws.
            var activityViewData = viewData as ActivityProjectUserTreeViewData;
            if (activityViewData == null)
                throw new ArgumentException("view data must be of type ActivityProjectUserTreeViewData", "viewData");

            // Without a request, depth 0 stops here; with a request, depth is not checked at this
            // point and `DontRefresh` stops instead.
            if (subTreeRequest == null)
            {
                if (depth == 0)
                    return;
            }
            else if (subTreeRequest.DontRefresh)
            {
                return;
            }

            // Lazy children are loaded when there is no request, or when the request asks for lazy
            // children.
            if (subTreeRequest == null)
            {
                LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, activityViewData, subTreeRequest, depth, filters);
            }
            else if (subTreeRequest.AreLazyChildrenLoaded)
            {
                LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, activityViewData, subTreeRequest, depth, filters);
            }

            // Recursion goes through each child's own service with depth reduced by one. For
            // example, with no request and depth 2, grandchildren are reached with depth 0 and
            // return at once.
            foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                var childViewType = viewTypeComposition.ChildViewType;
                if (!childViewType.IsTreeQueryViewType())
                    continue;
                var childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                // The service is resolved per composition, so child activities and resources each
                // use their own service's `LoadSubTree`.
                var childTreeGridService = GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);

                IEnumerable<ViewData> childViewDatas = null;
                // Each composition uses its own collection; a null collection skips the
                // composition.
                if (viewTypeComposition.ChildRoleName == "ChildActivities" && activityViewData.ChildActivities != null)
                {
                    childViewDatas = activityViewData.ChildActivities.Items;
                }
                if (viewTypeComposition.ChildRoleName == "ActivityResources" && activityViewData.ActivityResources != null)
                {
                    childViewDatas = activityViewData.ActivityResources.Items;
                }
                if (childViewDatas != null)
                {
                    foreach (var childViewData in childViewDatas)
                    {
                        SubTreeRequest childSubTreeRequest = null;
                        if (subTreeRequest == null)
                        {
                            // With no request every child is expanded.
                            childTreeGridService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, null, depth - 1, filters);
                        }
                        else if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out childSubTreeRequest))
                        {
                            // With a request only children whose `ViewDataId` has a sub-request
                            // are expanded, each with its own sub-request.
                            childTreeGridService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, childSubTreeRequest, depth - 1, filters);
                        }
                    }
                }
            }

            // Extension rows are expanded last, with the same request and reduced depth.
            if (activityViewData.AdditionalChildRows != null)
            {
                LoadSubTreeForViewTypeExtensions(session, customizedViewType, viewType, activityViewData.AdditionalChildRows.Items, subTreeRequest, depth - 1, filters);
            }
        }

        /// <summary>
        /// Links a child query to its parent activity query. For a tree-grid parent, children are
        /// matched by their `IElement.OwnerID` against the parent's entity identifier. For the
        /// `ActivityProjectUserViewData` parent, the child context property is treated as an
        /// element id instead.
        /// </summary>
        public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
        {
            // The children grid of an activity tree grid has an activity as parent context element.

            if (parentQuery.SourceTable.EntityName == "ACTIVITY" && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityProjectUserTreeViewData")
            {
                // The parent side of the link is the parent source table's entity identifier
                // column and its result alias.
                thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
                thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;

                // The owner column is added as a hidden property so the SQL selects it for
                // matching without showing it as a grid column.
                var ownerIdProperty = new TreeQueryColumnValueProperty(thisQuery.SourceTable.BaseTableByEntityName("IElement"), typeof(long), "OwnerID") { IsHidden = true };
                thisQuery.TreeQueryProperties.Add(ownerIdProperty);
                thisQuery.ContextProperty = ownerIdProperty;
            }
            // Same parent identifier, but no `OwnerID` property is added;
            // `ContextPropertyIsElementId` tells the query to match on the element id instead.
            if (parentQuery.SourceTable.EntityName == "ACTIVITY" && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityProjectUserViewData")
            {
                thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
                thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;
                thisQuery.ContextPropertyIsElementId = true;
            }
        }

        /// <summary>
        /// Extensions get no query context from this service.
        /// </summary>
        public override void SetQueryContextForViewTypeExtension(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeExtension viewTypeExtension)
        {
        }

        /// <summary>
        /// Every composition under a tree-grid activity parent on the `ACTIVITY` source is lazy.
        /// This service builds placeholders for `ChildActivities` when there is no eager result,
        /// and `LoadViewDataForLazyChildCollections` loads them later.
        /// </summary>
        public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            if (parentQuery.SourceTable.EntityName == "ACTIVITY" && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityProjectUserTreeViewData")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// No composition is manual for this service.
        /// </summary>
        public override bool IsManualViewTypeComposition(TreeQuery parentQuery, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        /// <summary>
        /// This service does not build a whole tree grid from a context entity; it returns null.
        /// </summary>
        public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
        {
            return null;
        }

        #region Create TreeQueryTables

        /// <summary>
        /// Builds the activity source table. In revision mode it uses the revision table and its
        /// revision point column; otherwise `ID` serves as both table and entity id. Either way
        /// `IElement` is attached as the base table.
        /// </summary>
        public TreeQueryTable GetQueryTable_Activity(string tableAlias, bool getRevisionTable)
        {
            // The second argument stays "ACTIVITY" in both modes, which is the `EntityName` that
            // `SetQueryContextForViewTypeComposition`, `IsLazyLoadViewTypeComposition` and
            // `IsEntityRelationshipUsingHierarchicalId` compare against.
            var table = new TreeQueryTable(
                getRevisionTable ? "ActivityRevision" : "ACTIVITY",
                "ACTIVITY",
                tableAlias,
                getRevisionTable);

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
            // The base table's alias is derived from this one: alias "a1" gives "a1_IElement".
            // Properties such as `Name` and `TimeStamp` find this table through
            // `BaseTableByEntityName`.
            table.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);

            return table;
        }

        /// <summary>
        /// The activity name is read from the `IElement` base table's `Name` column, not from the
        /// activity table.
        /// </summary>
        private TreeQueryProperty CreateNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(string), viewAttribute.Name, displayName, "Name") { BuiltInPropertyName = "Name", IsBuiltInProperty = true };
        }


        /// <summary>
        /// Builds the shared element table. Revision mode adds revision kind and deleted-stub
        /// columns; both modes share the version and hierarchical owner id columns.
        /// </summary>
        public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
        {
            var table = new TreeQueryTable(
                getRevisionTable ? "IElementRevision" : "IElement",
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
            // Set in both modes; `HierarchicalOwnerId` is the table's `HierarchyIdPathField`.
            table.HierarchyIdPathField = "HierarchicalOwnerId";

            // Marks this table as the owner of element user-defined properties, with
            // `StereoTypeID` identifying the stereotype they belong to.
            table.IsElementUserdefinedPropertiesOwner = true;
            table.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";

            return table;
        }

        /// <summary>
        /// Builds the stereotype table joined by `CreateQueryJoinForViewTypePath`, with the same
        /// revision and non-revision split as the element table.
        /// </summary>
        public TreeQueryTable GetQueryTable_IStereoType(string tableAlias, bool getRevisionTable)
        {
            var table = new TreeQueryTable(
                getRevisionTable ? "IStereoTypeRevision" : "IStereoType",
                "IStereoType",
                tableAlias,
                getRevisionTable);

            if (getRevisionTable)
            {
                table.TableIdentifierField = "IStereoTypeRevisionID";
                table.EntityIdentifierField = "IStereoTypeID";
                table.RevisionPointIdentifierField = "IStereoTypeRevisionPointID";
                table.RevisionKindField = "RevisionKind";
                table.DeletedRevisionStubField = "DeletedRevisionStub";
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision";
                table.VersionField = "Version";
            }
            else
            {
                table.TableIdentifierField = "IStereoTypeID";
                table.EntityIdentifierField = table.TableIdentifierField;
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType";
                table.VersionField = "Version";
            }
            return table;
        }
        #endregion
        /// <summary>
        /// Start and end dates are read from the activity table's own columns, not from the base
        /// table.
        /// </summary>
        private TreeQueryProperty CreateStartDateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(DateTime), viewAttribute.Name, displayName, "STARTDATE") { BuiltInPropertyName = "StartDate", IsBuiltInProperty = true };
        }

        private TreeQueryProperty CreateEndDateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(DateTime), viewAttribute.Name, displayName, "ENDDATE") { BuiltInPropertyName = "EndDate", IsBuiltInProperty = true };
        }

        /// <summary>
        /// Only the `ChildActivities` composition under a tree-grid activity parent relates parent
        /// and child through hierarchical ids; all others use the normal relationship.
        /// </summary>
        public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType,  ViewTypeComposition viewTypeComposition)
        {
            if (parentQuery.SourceTable.EntityName == "ACTIVITY" && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityProjectUserTreeViewData" && viewTypeComposition.ChildRoleName == "ChildActivities")
            {
                return true;
            }

            return false;
        }

        private TreeQueryProperty CreatePositionProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "POSITION") { BuiltInPropertyName = "Position", IsBuiltInProperty = true };
        }

        private TreeQueryProperty CreateWorkloadUnitProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(WorkloadUnit), viewAttribute.Name, displayName, "WORKLOADUNIT") { BuiltInPropertyName = "WorkloadUnit", IsBuiltInProperty = true };
        }

        private TreeQueryProperty CreateWorkloadProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "WORKLOAD") { BuiltInPropertyName = "Workload", IsBuiltInProperty = true };
        }

        /// <summary>
        /// Reads the `Name` column of the table given in `attributeTable`. The name becomes the
        /// stereotype's name only when that table is the joined `IStereoType` table.
        /// </summary>
        private TreeQueryProperty CreateStereoTypeNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(string), viewAttribute.Name, displayName, "Name") { BuiltInPropertyName = "StereoTypeName", IsBuiltInProperty = true };
        }

        /// <summary>
        /// The stereotype id is a hidden helper column; `CreateViewDatas` turns it into an entity
        /// id, and `SetStereoTypeHierarchy` reads it.
        /// </summary>
        private TreeQueryProperty CreateStereoTypeIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "IStereoTypeID") { BuiltInPropertyName = "StereoTypeId", IsBuiltInProperty = true, IsSelectable = false };
        }

        private TreeQueryProperty CreateStereoTypeHierarchyProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty(attributeTable, typeof(string), viewAttribute.Name, displayName) { BuiltInPropertyName = "StereoTypeHierarchy", IsBuiltInProperty = true, IsSelectable = false };
        }

        private TreeQueryProperty CreateFixedPlannedWorkloadProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "FIXEDPLANNEDWORKLOAD") { BuiltInPropertyName = "FixedPlannedWorkload", IsBuiltInProperty = true };
        }

        private TreeQueryProperty CreateSchedulingKindProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(ActivitySchedulingKind), viewAttribute.Name, displayName, "SCHEDULINGKIND") { BuiltInPropertyName = "SchedulingKind", IsBuiltInProperty = true };
        }

        private TreeQueryProperty CreateWorkloadFromRequirementsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "WORKLOADFROMREQUIREMENTS") { BuiltInPropertyName = "WorkloadFromRequirements", IsBuiltInProperty = true };
        }

        private TreeQueryProperty CreateActivityKindProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(ActivityKind), viewAttribute.Name, displayName, "ACTIVITYKIND") { BuiltInPropertyName = "ActivityKind", IsBuiltInProperty = true };
        }

        /// <summary>
        /// The time stamp comes from the `IElement` base table, like the name.
        /// </summary>
        private TreeQueryProperty CreateTimeStampProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(DateTime), viewAttribute.Name, displayName, "TimeStamp") { BuiltInPropertyName = "TimeStamp", IsBuiltInProperty = true };
        }

        /// <summary>
        /// No column backs `DistributedBudget`; `CreateViewDatas` sums it from child entities.
        /// </summary>
        private TreeQueryProperty CreateDistributedBudgetProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty(attributeTable, typeof(double), viewAttribute.Name, displayName) { BuiltInPropertyName = "DistributedBudget", IsBuiltInProperty = true };
        }

        /// <summary>
        /// No column backs `FreeBudget`; `CreateViewDatas` computes it as cumulated budget minus
        /// distributed budget.
        /// </summary>
        private TreeQueryProperty CreateFreeBudgetProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty(attributeTable, typeof(double), viewAttribute.Name, displayName) { BuiltInPropertyName = "FreeBudget", IsBuiltInProperty = true };
        }

        private TreeQueryProperty CreateInternalPersonalPlannedCostsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(double), viewAttribute.Name, displayName, "INTERNALPERSONALPLANNEDCOSTS") { BuiltInPropertyName = "InternalPersonalPlannedCosts", IsBuiltInProperty = true };
        }

        private TreeQueryProperty CreateInternalPersonalActualCostsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(double), viewAttribute.Name, displayName, "INTERNALPERSONALACTUALCOSTS") { BuiltInPropertyName = "InternalPersonalActualCosts", IsBuiltInProperty = true };
        }

        private TreeQueryProperty CreateInternalPersonalPlannedCumulatedCostsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(double), viewAttribute.Name, displayName, "INTERNALPERSONALPLANNEDCUMULATEDCOSTS") { BuiltInPropertyName = "InternalPersonalPlannedCumulatedCosts", IsBuiltInProperty = true };
        }

        private TreeQueryProperty CreateExternalPersonalPlannedCumulatedCostsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(double), viewAttribute.Name, displayName, "EXTERNALPERSONALPLANNEDCUMULATEDCOSTS") { BuiltInPropertyName = "ExternalPersonalPlannedCumulatedCosts", IsBuiltInProperty = true };
        }

        private TreeQueryProperty CreateExternalPersonalActualCostsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(double), viewAttribute.Name, displayName, "EXTERNALPERSONALACTUALCOSTS") { BuiltInPropertyName = "ExternalPersonalActualCosts", IsBuiltInProperty = true };
        }

        private TreeQueryProperty CreateExternalPersonalPlannedCostsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(double), viewAttribute.Name, displayName, "EXTERNALPERSONALPLANNEDCOSTS") { BuiltInPropertyName = "ExternalPersonalPlannedCosts", IsBuiltInProperty = true };
        }

        private TreeQueryProperty CreateAdditionalPlannedCostsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(double), viewAttribute.Name, displayName, "ADDITIONALPLANNEDCOSTS") { BuiltInPropertyName = "AdditionalPlannedCosts", IsBuiltInProperty = true };
        }

        private TreeQueryProperty CreateAdditionalPlannedCumulatedCostsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(double), viewAttribute.Name, displayName, "ADDITIONALPLANNEDCUMULATEDCOSTS") { BuiltInPropertyName = "AdditionalPlannedCumulatedCosts", IsBuiltInProperty = true };
        }

        private TreeQueryProperty CreateAdditionalActualCostsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(double), viewAttribute.Name, displayName, "ADDITIONALACTUALCOSTS") { BuiltInPropertyName = "AdditionalActualCosts", IsBuiltInProperty = true };
        }

        private TreeQueryProperty CreateAdditionalActualCumulatedCostsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(double), viewAttribute.Name, displayName, "ADDITIONALACTUALCUMULATEDCOSTS") { BuiltInPropertyName = "AdditionalActualCumulatedCosts", IsBuiltInProperty = true };
        }

        private TreeQueryProperty CreateInternalPersonalActualCumulatedCostsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(double), viewAttribute.Name, displayName, "INTERNALPERSONALACTUALCUMULATEDCOSTS") { BuiltInPropertyName = "InternalPersonalActualCumulatedCosts", IsBuiltInProperty = true };
        }

        private TreeQueryProperty CreateExternalPersonalActualCumulatedCostsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(double), viewAttribute.Name, displayName, "EXTERNALPERSONALACTUALCUMULATEDCOSTS") { BuiltInPropertyName = "ExternalPersonalActualCumulatedCosts", IsBuiltInProperty = true };
        }

        /// <summary>
        /// The attribute is named "PlannedBudget" but reads `CUMULATEDBUDGET` under the built-in
        /// name "CumulatedBudget".
        /// </summary>
        private TreeQueryProperty CreatePlannedBudgetProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(double), viewAttribute.Name, displayName, "CUMULATEDBUDGET") { BuiltInPropertyName = "CumulatedBudget", IsBuiltInProperty = true };
        }

        /// <summary>
        /// This and the remaining-cost properties below have no column; each is a difference
        /// computed per row at the end of `CreateViewDatas`.
        /// </summary>
        private TreeQueryProperty CreateRemainingInternalPersonalPlannedCostsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty(attributeTable, typeof(double), viewAttribute.Name, displayName) { BuiltInPropertyName = "RemainingInternalPersonalPlannedCosts", IsBuiltInProperty = true };
        }

        private TreeQueryProperty CreateRemainingExternalPersonalPlannedCostsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty(attributeTable, typeof(double), viewAttribute.Name, displayName) { BuiltInPropertyName = "RemainingExternalPersonalPlannedCosts", IsBuiltInProperty = true };
        }

        private TreeQueryProperty CreateRemainingAdditionalPlannedCostsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty(attributeTable, typeof(double), viewAttribute.Name, displayName) { BuiltInPropertyName = "RemainingAdditionalPlannedCosts", IsBuiltInProperty = true };
        }

        private TreeQueryProperty CreateRemainingInternalPersonalCostsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty(attributeTable, typeof(double), viewAttribute.Name, displayName) { BuiltInPropertyName = "RemainingInternalPersonalCosts", IsBuiltInProperty = true };
        }

        private TreeQueryProperty CreateRemainingExternalPersonalCostsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty(attributeTable, typeof(double), viewAttribute.Name, displayName) { BuiltInPropertyName = "RemainingExternalPersonalCosts", IsBuiltInProperty = true };
        }

        private TreeQueryProperty CreateRemainingAdditionalPlannedCumulatedCostsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty(attributeTable, typeof(double), viewAttribute.Name, displayName) { BuiltInPropertyName = "RemainingAdditionalPlannedCumulatedCosts", IsBuiltInProperty = true };
        }

        private TreeQueryProperty CreateAdditionalPlannedRemainingCostsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty(attributeTable, typeof(double), viewAttribute.Name, displayName) { BuiltInPropertyName = "AdditionalPlannedRemainingCosts", IsBuiltInProperty = true };
        }
    }
}
