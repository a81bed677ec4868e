/*
 * Connects a tree-grid view of activities to SQL tree queries and turns the query rows into
 * ActivityRealizeActivityViewData objects. CreateProperty maps each view attribute name to a
 * column on the ACTIVITY table or its IElement base, or to a custom property whose value is
 * computed after the query. QueryViewData runs the base query and its sub-queries, then
 * CreateViewDatas reads the rows, builds child rows for each composition and computes the budget
 * and remaining-cost figures. Child activities can arrive eagerly from a sub-query or be left as
 * lazy placeholders. LoadSubTree and LoadViewDataForLazyChildCollections later fill those
 * placeholders by running a child query per parent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServicesNHibernate;


namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
    /// <summary>
    /// Holds no instance fields. All state travels through the session, the query objects and the
    /// view data passed to each method, so one instance can serve every level of the activity tree.
    /// </summary>
    public class ActivityRealizeActivityViewTreeGridService : TreeGridServiceBase
    {
        #region CreateProperties
        /// <summary>
        /// Not built in, so no BuiltInPropertyName is set and CreateViewDatas never reads it by
        /// alias; its value reaches the client only through whatever the query result returns for
        /// non-built-in columns.
        /// </summary>
        private TreeQueryProperty CreatePercentageDoneProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "PERCENTAGEDONE")
                {
                    IsBuiltInProperty = false
                };
        }

        /// <summary>
        /// Typed as ActivityRestrictionKind so the column is read as that enum. Like
        /// PercentageDone, it is not built in and is not copied into a named view-data field.
        /// </summary>
        private TreeQueryProperty CreateRestrictionProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(ActivityRestrictionKind), viewAttribute.Name, displayName, "RESTRICTION")
                {
                    IsBuiltInProperty = false
                };
        }

        /// <summary>
        /// Built in under the alias key "WorkloadUnit", which CreateViewDatas unboxes as
        /// WorkloadUnit. The property type and the cast there must stay in step.
        /// </summary>
        private TreeQueryProperty CreateWorkloadUnitProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(WorkloadUnit), viewAttribute.Name, displayName, "WORKLOADUNIT")
                {
                    BuiltInPropertyName = "WorkloadUnit",
                    IsBuiltInProperty = true
                };
        }

        /// <summary>
        /// StartDate and EndDate read DATETIME columns as plain DateTime but are not built in, so
        /// no named field in CreateViewDatas depends on them.
        /// </summary>
        private TreeQueryProperty CreateStartDateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(DateTime), viewAttribute.Name, displayName, "STARTDATE")
                {
                    IsBuiltInProperty = false
                };
        }

        /// <summary>
        /// Same shape as the start date property: a non-built-in DateTime column on the activity
        /// table.
        /// </summary>
        private TreeQueryProperty CreateEndDateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(DateTime), viewAttribute.Name, displayName, "ENDDATE")
                {
                    IsBuiltInProperty = false
                };
        }

        /// <summary>
        /// Built in as "DurationUnit", which CreateViewDatas casts to TimeUnit.
        /// </summary>
        private TreeQueryProperty CreateDurationUnitProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(TimeUnit), viewAttribute.Name, displayName, "DURATIONUNIT")
                {
                    BuiltInPropertyName = "DurationUnit",
                    IsBuiltInProperty = true
                };
        }

        /// <summary>
        /// Built in as "Duration" and unboxed as long in CreateViewDatas, so the column value must
        /// arrive boxed as a long.
        /// </summary>
        private TreeQueryProperty CreateDurationProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "DURATION")
                {
                    BuiltInPropertyName = "Duration",
                    IsBuiltInProperty = true
                };
        }

        /// <summary>
        /// The only date property typed as nullable DateTime, so a missing restriction date can be
        /// represented. It is not built in.
        /// </summary>
        private TreeQueryProperty CreateRestrictionDateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(DateTime?), viewAttribute.Name, displayName, "RESTRICTIONDATE")
                {
                    IsBuiltInProperty = false
                };
        }

        /// <summary>
        /// Built in as "Workload", unboxed as long in CreateViewDatas.
        /// </summary>
        private TreeQueryProperty CreateWorkloadProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "WORKLOAD")
                {
                    BuiltInPropertyName = "Workload",
                    IsBuiltInProperty = true
                };
        }

        /// <summary>
        /// Reads Name from the IElement base table found by BaseTableByEntityName rather than from
        /// the activity table, because the activity's name lives on its IElement row.
        /// </summary>
        private TreeQueryProperty CreateNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(string), viewAttribute.Name, displayName, "Name")
                {
                    BuiltInPropertyName = "Name",
                    IsBuiltInProperty = true
                };
        }

        /// <summary>
        /// Unlike the plain Name property, this reads the Name column from attributeTable itself,
        /// not from an IElement base, so the table passed in must be the one that carries the
        /// stereotype's Name column.
        /// </summary>
        private TreeQueryProperty CreateStereoTypeNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(string), viewAttribute.Name, displayName, "Name")
                {
                    BuiltInPropertyName = "StereoTypeName",
                    IsBuiltInProperty = true
                };
        }

        /// <summary>
        /// Returns the raw icon bytes marked as an image format. CreateViewDatas casts the cell to
        /// byte[] for CurrentStateIcon.
        /// </summary>
        private TreeQueryProperty CreateCurrentStateIconProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(byte[]), viewAttribute.Name, displayName, "Icon")
                {
                    ByteArrayFormat = ByteArrayFormat.Image,
                    BuiltInPropertyName = "CurrentStateIcon",
                    IsBuiltInProperty = true
                };
        }

        /// <summary>
        /// Reads Name from the IElement base of the table passed in, so it needs a table whose base
        /// chain reaches IElement, such as the IState table built by GetQueryTable_IState.
        /// </summary>
        private TreeQueryProperty CreateCurrentStateNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(string), viewAttribute.Name, displayName, "Name")
            {
                BuiltInPropertyName = "CurrentStateName",
                IsBuiltInProperty = true
            };
        }

        /// <summary>
        /// Built in but not selectable. CreateViewDatas reads it through GetResultEntityId with the
        /// key "StereoTypeId" and entity name "IStereoType" rather than by a direct cast.
        /// </summary>
        private TreeQueryProperty CreateStereoTypeIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "IStereoTypeID")
                {
                    BuiltInPropertyName = "StereoTypeId",
                    IsBuiltInProperty = true,
                    IsSelectable = false
                };
        }

        /// <summary>
        /// Same pattern as the stereotype id: built in, not selectable, and read through
        /// GetResultEntityId under "CurrentStateId" with entity name "IState".
        /// </summary>
        private TreeQueryProperty CreateCurrentStateIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "IStateID")
                {
                    BuiltInPropertyName = "CurrentStateId",
                    IsBuiltInProperty = true,
                    IsSelectable = false
                };
        }

        /// <summary>
        /// Built in and not selectable. CreateViewDatas still unboxes it as long under the alias
        /// key "Position".
        /// </summary>
        private TreeQueryProperty CreatePositionProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "POSITION")
                {
                    BuiltInPropertyName = "Position",
                    IsBuiltInProperty = true,
                    IsSelectable = false
                };
        }
        #endregion

        #region query methods

        /// <summary>
        /// The concrete type of every view data object built by CreateViewDatas.
        /// LoadViewDataForLazyChildCollections uses its FullName to pick requested ids out of a
        /// sub-tree request.
        /// </summary>
        public override Type ViewDataType
        {
            get { return typeof (ActivityRealizeActivityViewData); }
        }

        /// <summary>
        /// The source table is always the activity table chain from GetQueryTable_Activity, in
        /// either its live or its revision form.
        /// </summary>
        public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
        {
            return GetQueryTable_Activity(aliasName, getRevisionTable);
        }

        /// <summary>
        /// Full name of the model entity behind this grid.
        /// </summary>
        public override string SourceEntityFullName
        {
            get { return "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity"; }
        }

        /// <summary>
        /// Matches the entity name that GetQueryTable_Activity passes for both the live and the
        /// revision table.
        /// </summary>
        public override string SourceEntityTableName
        {
            get { return "ACTIVITY"; }
        }

        /// <summary>
        /// Supplies the joins for the two navigations this grid follows, StereoType and
        /// CurrentState. Each join runs from a column on the parent's IElement base to the
        /// identifier of a freshly aliased target table. The join is marked built in.
        /// </summary>
        public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
        {
            // All three conditions must hold: the parent must have an IElement base (the foreign
            // key sits there), the navigation name must match, and the target must be the
            // stereotype entity.
            if ((parentTable.BaseTableByEntityName("IElement") != null) &&
                (viewTypePath.NavigationProperty == "StereoType") &&
                (viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType"))
            {
                // Joins IElement.StereoTypeID to IStereoType.IStereoTypeID. The target table takes
                // the parent's IsRevisionTable flag, so a revision query joins the stereotype
                // revision table and a live query joins the live one. CreateTableAlias keeps each
                // joined alias distinct within the query.
                return new TreeQueryJoin(viewTypeNavigationPath, parentTable, "IElement", "StereoTypeID", GetQueryTable_IStereoType(treeQuery.CreateTableAlias("IStereoType"), parentTable.IsRevisionTable), null, "IStereoTypeID") {IsBuiltIn = true};
            }
            if ((parentTable.BaseTableByEntityName("IElement") != null) &&
                (viewTypePath.NavigationProperty == "CurrentState") &&
                (viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.IState"))
            {
                // Same pattern for the current state: IElement.CurrentStateID is joined to
                // IState.IStateID. GetQueryTable_IState also attaches the IStateElement and
                // IElement base tables under the new alias.
                return new TreeQueryJoin(viewTypeNavigationPath, parentTable, "IElement", "CurrentStateID", GetQueryTable_IState(treeQuery.CreateTableAlias("IState"), parentTable.IsRevisionTable), null, "IStateID") {IsBuiltIn = true};
            }
            // Any other navigation path gets no join from this service.
            return null;
        }

        /// <summary>
        /// Dispatches on the exact attribute name, including names with a space such as "StereoType
        /// Name". Each branch passes the same table, attribute and display name to a factory
        /// method. The factories split into column properties, read straight from a table column,
        /// and custom properties, whose values are set in CreateViewDatas after the query runs.
        /// </summary>
        public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
        {
            // When a customized attribute exists, its DisplayName is used even if it is null or
            // empty; otherwise the raw attribute name is the display name.
            var displayName = customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;
            // The comparisons are ordinal and case-sensitive, so "percentagedone" would fall
            // through to the exception at the end.
            if (viewAttribute.Name == "PercentageDone")
            {
                return CreatePercentageDoneProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "Restriction")
            {
                return CreateRestrictionProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "WorkloadUnit")
            {
                return CreateWorkloadUnitProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "StartDate")
            {
                return CreateStartDateProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "EndDate")
            {
                return CreateEndDateProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "DurationUnit")
            {
                return CreateDurationUnitProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "Duration")
            {
                return CreateDurationProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "RestrictionDate")
            {
                return CreateRestrictionDateProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "Workload")
            {
                return CreateWorkloadProperty(attributeTable, viewAttribute, displayName);
            }
            // "Name" and the space-separated names that follow differ only by prefix. "StereoType
            // Name" and "CurrentState Name" go to different factories, which read from different
            // tables.
            if (viewAttribute.Name == "Name")
            {
                return CreateNameProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "StereoType Name")
            {
                return CreateStereoTypeNameProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "CurrentState Icon")
            {
                return CreateCurrentStateIconProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "CurrentState Name")
            {
                return CreateCurrentStateNameProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "StereoType Id")
            {
                return CreateStereoTypeIdProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "CurrentState Id")
            {
                return CreateCurrentStateIdProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "Position")
            {
                return CreatePositionProperty(attributeTable, viewAttribute, displayName);
            }
            // Custom property: StereoTypeHierarchy has no column and is filled in CreateViewDatas
            // by StereoTypeSqlService, then possibly rewritten for reference activities.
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
            // The attribute is called PlannedBudget, but its factory reads the CUMULATEDBUDGET
            // column under the built-in key "CumulatedBudget". That key is what CreateViewDatas
            // reads for CumulatedBudget and what FreeBudget is computed from.
            if (viewAttribute.Name == "PlannedBudget")
            {
                return CreatePlannedBudgetProperty(attributeTable, viewAttribute, displayName);
            }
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
            if (viewAttribute.Name == "InternalPersonalPlannedCosts")
            {
                return CreateInternalPersonalPlannedCostsProperty(attributeTable, viewAttribute, displayName);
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
            // The last recognised name. AdditionalPlannedRemainingCosts and
            // RemainingAdditionalPlannedCosts are separate custom properties, each computed by its
            // own formula in CreateViewDatas.
            if (viewAttribute.Name == "AdditionalPlannedRemainingCosts")
            {
                return CreateAdditionalPlannedRemainingCostsProperty(attributeTable, viewAttribute, displayName);
            }
            // Any attribute name not matched above ends here, so adding an attribute to the view
            // type without adding a branch makes query construction throw.
            throw new Exception("Invalid property name");
        }

        /// <summary>
        /// Builds one view data per result row. With no parent row it reads the base query's rows;
        /// with a parent row it reads only the sub-query rows that belong to that parent under
        /// queryKey. Built-in columns are copied by alias. Child compositions are attached,
        /// stereotype hierarchies are filled for the whole batch, and then the derived budget and
        /// cost fields are computed per row.
        /// </summary>
        public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
        {
            var viewDatas = new List<ViewData>();
            IEnumerable<Hashtable> queryResultRows;
            // The null parent row marks the top level, as QueryViewData calls it. Child levels
            // come through CreateChildViewDatasForViewCompositions with the parent's row.
            if (parentViewDataResultRow == null)
            {
                queryResultRows = GetBaseQueryResultRows(queryResult);
            }
            else
            {
                queryResultRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
            }
            // No rows gives an empty list rather than null. Callers may still cast and enumerate
            // the result.
            if (queryResultRows == null)
            {
                return viewDatas;
            }
            // Each row is a Hashtable keyed by result alias. BuiltInPropertyQueryResultAliases
            // maps a built-in property name, such as "Duration", to the alias under which that
            // column was selected.
            foreach (Hashtable viewDataSqlResultRow in queryResultRows)
            {
                // Every direct cast is an unboxing cast, so each cell must hold exactly the boxed
                // type named: long for Duration, double for the cost columns, and the matching
                // enum for the kinds. QueryId comes from the customized view type when one exists,
                // otherwise from the view type. EntityId is built from the row and the query's
                // context revision point, so it can be a revision id.
                var viewData = new ActivityRealizeActivityViewData
                               {
                                   QueryId = EntityService.GetEntityId(session, customizedViewType ?? (object) viewType),
                                   DataServiceKind = DataServiceKind.TreeQueryService,
                                   EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, viewDataSqlResultRow, queryResult.TreeQuery.ContextRevisionPoint),
                                   WorkloadUnit = (WorkloadUnit)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["WorkloadUnit"]],
                                   DurationUnit = (TimeUnit)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["DurationUnit"]],
                                   Duration = (long)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["Duration"]],
                                   Workload = (long)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["Workload"]],
                                   Name = (string)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["Name"]],
                                   StereoTypeName = (string)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["StereoTypeName"]],
                                   CurrentStateIcon = (byte[])viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["CurrentStateIcon"]],
                                   CurrentStateName = (string)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["CurrentStateName"]],
                                   StereoTypeId = queryResult.GetResultEntityId(viewDataSqlResultRow, "StereoTypeId", "IStereoType"),
                                   CurrentStateId = queryResult.GetResultEntityId(viewDataSqlResultRow, "CurrentStateId", "IState"),
                                   Position = (long)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["Position"]],
                                   FixedPlannedWorkload = (long)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["FixedPlannedWorkload"]],
                                   SchedulingKind = (ActivitySchedulingKind)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["SchedulingKind"]],
                                   WorkloadFromRequirements = (long)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["WorkloadFromRequirements"]],
                                   ActivityKind = (ActivityKind)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["ActivityKind"]],
                                   TimeStamp = (DateTime)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["TimeStamp"]],
                                   InternalPersonalActualCosts = (double)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["InternalPersonalActualCosts"]],
                                   InternalPersonalPlannedCumulatedCosts = (double)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["InternalPersonalPlannedCumulatedCosts"]],
                                   ExternalPersonalPlannedCumulatedCosts = (double)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["ExternalPersonalPlannedCumulatedCosts"]],
                                   ExternalPersonalActualCosts = (double)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["ExternalPersonalActualCosts"]],
                                   ExternalPersonalPlannedCosts = (double)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["ExternalPersonalPlannedCosts"]],
                                   AdditionalPlannedCosts = (double)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["AdditionalPlannedCosts"]],
                                   AdditionalPlannedCumulatedCosts = (double)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["AdditionalPlannedCumulatedCosts"]],
                                   AdditionalActualCosts = (double)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["AdditionalActualCosts"]],
                                   AdditionalActualCumulatedCosts = (double)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["AdditionalActualCumulatedCosts"]],
                                   InternalPersonalActualCumulatedCosts = (double)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["InternalPersonalActualCumulatedCosts"]],
                                   ExternalPersonalActualCumulatedCosts = (double)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["ExternalPersonalActualCumulatedCosts"]],
                                   CumulatedBudget = (double)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["CumulatedBudget"]],
                                   InternalPersonalPlannedCosts = (double)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["InternalPersonalPlannedCosts"]],
                                   AdditionalValues = queryResult.GetAdditionalColumnValues(viewDataSqlResultRow),
                               };
                // Runs per row, before the row is added, so each row's child collections are
                // filled from the same query result while the row's Hashtable is still at hand.
                CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, viewDataSqlResultRow);
                // Resets the extension rows to an empty collection, built with 0, on every freshly
                // built row.
                viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
                // StereoTypeHierarchy is still unset at this point; it is filled below for the
                // whole list in one pass.
                viewDatas.Add(viewData);
            }
            // The hierarchy lookup runs once for the full list after the loop, using the
            // NHibernate session behind the RIA session. It reads each row's StereoTypeId and
            // writes StereoTypeHierarchy.
            var stereoTypeSqlService = new StereoTypeSqlService(session.GetNHibernateSession());
            stereoTypeSqlService.SetStereotypeHierarchy(viewDatas, "StereoTypeId", "StereoTypeHierarchy");
            // Every element is an ActivityRealizeActivityViewData because the loop above creates
            // only that type, so the Cast cannot fail here.
            foreach (var activity in viewDatas.Cast<ActivityRealizeActivityViewData>())
            {
                // For any ActivityKind other than Activity, the hierarchy text is rewritten. For
                // example, "Milestone" becomes "MilestoneReference" and "Activity" becomes
                // "ActivityReference". Milestone is replaced first, and "MilestoneReference"
                // contains no "Activity", so the second Replace leaves it unchanged.
                if (activity.ActivityKind != ActivityKind.Activity)
                {
                    activity.StereoTypeHierarchy = activity.StereoTypeHierarchy.Replace("Milestone", "MilestoneReference");
                    activity.StereoTypeHierarchy = activity.StereoTypeHierarchy.Replace("Activity", "ActivityReference");
                }
                // DistributedBudget is loaded from the entity model only for rows whose lazy
                // children have not been loaded and whose child collection is not empty. Every
                // other row keeps the DistributedBudget it already has, and FreeBudget below is
                // computed from that value either way.
                if (!activity.AreLazyChildrenLoaded && activity.ChildActivities.Count > 0)
                {
                    // A revision id must be resolved against ActivityRevision, and a live id
                    // against Activity, so the budget comes from the same point in history as the
                    // row.
                    if (activity.EntityId.EntityIdKind == EntityIdKind.EntityRevision)
                    {
                        var activityRevision = EntityService.QueryEntity<ActivityRevision>(session, activity.EntityId);
                        if (activityRevision != null)
                        {
                            IList<ActivityRevision> childRevisions = activityRevision.ChildActivities;
                            // Sums the children's CumulatedBudget. For example, children with 300
                            // and 200 give a DistributedBudget of 500. An entity that cannot be
                            // found leaves the value untouched.
                            activity.DistributedBudget = childRevisions.Sum(child => child.CumulatedBudget);
                        }
                    }
                    else
                    {
                        // Live branch: the same sum, taken over the model activity's
                        // ChildActivities instead of the revision's.
                        var modelActivity = EntityService.QueryEntity<Activity>(session, activity.EntityId);
                        if (modelActivity != null)
                        {
                            IList<Activity> childActivities = modelActivity.ChildActivities;
                            // An empty child list sums to 0, so FreeBudget would then equal
                            // CumulatedBudget.
                            activity.DistributedBudget = childActivities.Sum(child => child.CumulatedBudget);
                        }
                    }
                }

                // These three figures are planned minus planned-cumulated, for every row. For
                // example, InternalPersonalPlannedCosts 800 with
                // InternalPersonalPlannedCumulatedCosts 500 gives 300.
                activity.RemainingInternalPersonalPlannedCosts =  activity.InternalPersonalPlannedCosts -  activity.InternalPersonalPlannedCumulatedCosts;
                activity.RemainingExternalPersonalPlannedCosts = activity.ExternalPersonalPlannedCosts - activity.ExternalPersonalPlannedCumulatedCosts;
                activity.AdditionalPlannedRemainingCosts = activity.AdditionalPlannedCosts - activity.AdditionalPlannedCumulatedCosts;
                // Budget not handed down to children. For example, CumulatedBudget 1000 with
                // DistributedBudget 500 gives a FreeBudget of 500.
                activity.FreeBudget = activity.CumulatedBudget - activity.DistributedBudget;
                // Subtracts actual cumulated costs, not planned cumulated costs. For example,
                // InternalPersonalPlannedCosts 800 with InternalPersonalActualCumulatedCosts 650
                // gives 150.
                activity.RemainingInternalPersonalCosts = activity.InternalPersonalPlannedCosts - activity.InternalPersonalActualCumulatedCosts;
                // The external counterpart of the line above: planned minus actual cumulated, so
                // 400 planned and 100 actual cumulated gives 300.
                activity.RemainingExternalPersonalCosts = activity.ExternalPersonalPlannedCosts - activity.ExternalPersonalActualCumulatedCosts;
                // Planned minus actual for this activity alone. For example,
                // AdditionalPlannedCosts 100 with AdditionalActualCosts 40 gives 60.
                activity.RemainingAdditionalPlannedCosts = (activity.AdditionalPlannedCosts - activity.AdditionalActualCosts);
                // Adds this activity's own planned additional costs to the cumulated planned
                // figure before subtracting the cumulated actuals. For example, cumulated 200 plus
                // planned 100 minus actual cumulated 50 gives 250.
                activity.RemainingAdditionalPlannedCumulatedCosts = (activity.AdditionalPlannedCumulatedCosts + activity.AdditionalPlannedCosts) - activity.AdditionalActualCumulatedCosts;
            }
            // Callers receive these derived values already set, so the custom properties never
            // need a column of their own.
            return viewDatas;
        }

        /// <summary>
        /// Fills the child collections of one parent row from the same query result. Relationship
        /// children are built by ActivityRealizeRelationshipViewTreeGridService. Activity children
        /// are built by this service type, either eagerly from a sub-query or as a lazy placeholder
        /// sized 1 or 0 from the lazy sub-query result.
        /// </summary>
        private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, ActivityRealizeActivityViewData viewData, Hashtable viewDataSqlResultRow)
        {
            // Walks the view type definition, not the customized one. The customized child view is
            // looked up per composition.
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                var childViewType = viewTypeComposition.ChildViewType;
                // Compositions whose child view type is not a tree-query view type are skipped, so
                // their collections stay unset here.
                if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    var customizedChildViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                    var queryKey = GetQueryKey(queryResult.TreeQuery, viewTypeComposition);
                    // Only the role names "ChildActivityRealizeReqRships" and "ChildActivities"
                    // are handled; any other role name leaves its collection untouched.
                    if (viewTypeComposition.ChildRoleName == "ChildActivityRealizeReqRships")
                    {
                        var subQueryResult = SubQueryResult(queryResult, queryKey);
                        if (subQueryResult != null)
                        {
                            // The service returned for the child view type is cast to
                            // ActivityRealizeRelationshipViewTreeGridService, so that composition
                            // must be served by that class or the cast throws
                            // InvalidCastException. The parent's row is passed on so that only its
                            // child rows are read.
                            var childViewDatas = ((ActivityRealizeRelationshipViewTreeGridService)GetTreeGridQueryService(session, viewTypeComposition.ChildViewType)).InternalCreateViewDatas(session, childViewType, customizedChildViewType, queryKey, subQueryResult, viewDataSqlResultRow);
                            viewData.ChildActivityRealizeReqRships = new ViewDataCollection<ActivityRealizeRelationshipViewData>(childViewDatas.Cast<ActivityRealizeRelationshipViewData>().ToList());
                        }
                    }
                    else if (viewTypeComposition.ChildRoleName == "ChildActivities")
                    {
                        // A non-null sub-query result means the children were fetched eagerly
                        // together with the parent.
                        var subQueryResult = SubQueryResult(queryResult, queryKey);
                        if (subQueryResult != null)
                        {
                            // The child level is built by the same service type with the parent
                            // row as the filter. That path ends in CreateViewDatas again, so a
                            // tree nests level by level for as long as sub-query results exist.
                            var childViewDatas = ((ActivityRealizeActivityViewTreeGridService)GetTreeGridQueryService(session, viewTypeComposition.ChildViewType)).InternalCreateViewDatas(session, childViewType, customizedChildViewType, queryKey, subQueryResult, viewDataSqlResultRow);

                            // Wrapping a real list in the lazy collection type keeps the property
                            // type the same for eager and lazy children.
                            viewData.ChildActivities = new LazyViewDataCollection<ActivityRealizeActivityViewData>(childViewDatas.Cast<ActivityRealizeActivityViewData>().ToList());
                        }
                        else
                        {
                            // No eager result, so this falls back to the lazy sub-query result,
                            // which only tells whether children exist for a given original id.
                            var lazySubQueryResult = LazySubQueryResult(queryResult, queryKey);
                            if (lazySubQueryResult != null)
                            {
                                // GetOriginalId strips the row's entity id down to the id used by
                                // the lazy result. A revision id and a live id of the same
                                // activity should therefore give the same answer.
                                if (lazySubQueryResult.HasLazyLoadChildren(TreeGridServiceBase.GetOriginalId(viewData.EntityId)))
                                {
                                    // The placeholder is built with 1 when children exist and with
                                    // 0 otherwise, and that count drives the DistributedBudget
                                    // check in CreateViewDatas.
                                    viewData.ChildActivities = new LazyViewDataCollection<ActivityRealizeActivityViewData>(1);
                                }
                                else
                                {
                                    // When neither result exists, ChildActivities is left unset
                                    // for this row.
                                    viewData.ChildActivities = new LazyViewDataCollection<ActivityRealizeActivityViewData>(0);
                                }
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Runs the SQL in a fixed order, then turns the result into view data. CreateViewDatas
        /// reads treeQuerySqlService.Result, so all three execution steps must finish before it is
        /// called.
        /// </summary>
        public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
        {
            var treeQuerySqlService = new TreeQuerySqlService(session, query);
            // The base query runs first, with the query context that can narrow it to a parent or
            // to given element ids.
            treeQuerySqlService.ExecuteSqlBaseQuery(queryContext);
            treeQuerySqlService.ExecuteSqlSubQueries();
            // Manual view-type compositions run after the generated sub-queries. This service
            // reports none as manual; see IsManualViewTypeComposition.
            ExecuteSqlManualViewCompositionSubQueries(session, treeQuerySqlService, query, queryContext, viewType, customizedViewType);
            // A null parent row makes CreateViewDatas read the base rows, so this returns the top
            // level, with nested children attached as the result allows.
            return CreateViewDatas(session, viewType, customizedViewType, query.Key, treeQuerySqlService.Result, null);
        }

        /// <summary>
        /// Fills an activity's ChildActivities by running a fresh child query scoped to that
        /// activity, then marks the row's lazy children as loaded. LoadSubTree calls it when a
        /// sub-tree request asks for lazy children or when no request is given and depth is above
        /// zero.
        /// </summary>
        public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ActivityRealizeActivityViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters)
        {
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                var childViewType = viewTypeComposition.ChildViewType;
                if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    var customizedChildViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                    if (viewTypeComposition.ChildRoleName == "ChildActivities")
                    {
                        // An already loaded collection is left alone, so calling this twice on the
                        // same row does not query again.
                        if (viewData.ChildActivities == null || !viewData.ChildActivities.IsLoaded)
                        {
                            // The child service is cast to this class, so the ChildActivities view
                            // type must be served by ActivityRealizeActivityViewTreeGridService.
                            var childQueryService = (ActivityRealizeActivityViewTreeGridService)this.GetTreeGridQueryService(session, childViewType);
                            var viewDataOriginalId = TreeGridServiceBase.GetOriginalId(viewData.EntityId);
                            // The revision point comes from the parent's entity id, so children of
                            // a revision row are queried at that same revision point.
                            var revisionPoint = GetRevisionPoint(session, TreeGridServiceBase.GetRevisionPointId(viewData.EntityId));
                            var childQuery = childQueryService.CreateQuery(session, childViewType, customizedChildViewType,GetQueryKey(childViewType), true, revisionPoint, queryDepth, filters);
                            // Pairs the child's IElement OwnerID column with the parent's original
                            // id as the query context, keeping the child query to rows owned by
                            // this parent. IgnoreWhereCondition is carried over from this service.
                            var queryContext = new TreeQueryContext
                            {
                                ContextProperty = new TreeQueryColumnValueProperty(childQuery.SourceTable.BaseTableByEntityName("IElement"), typeof (long), "OwnerID"),
                                ContextConditionIdentifiers = new List<string>(new[] { viewDataOriginalId }),
                                IgnoreWhereCondition = IgnoreWhereCondition,
                            };
                            // A sub-tree request that does not ask to refresh all lazy children
                            // can narrow the query further to the child ids it names.
                            if (subTreeRequest != null && !subTreeRequest.RefreshAllLazyChildren)
                            {
                                List<EntityId> requestedEntityIds = TreeGridServiceBase.GetRequestedEntityIds(subTreeRequest.SubViewDataInstanceIds, childQueryService.ViewDataType.FullName);
                                if (requestedEntityIds != null && requestedEntityIds.Count > 0)
                                {
                                    // Requested ids are matched on this view data type's full name
                                    // and then reduced to original ids. An empty or null list
                                    // leaves ElementIdentifiers unset, so all children of the
                                    // parent are returned.
                                    queryContext.ElementIdentifiers = requestedEntityIds.Select(GetOriginalId).ToList();
                                }
                            }
                            // Goes through QueryViewData, so the children get the same derived
                            // budget fields and their own eager or lazy sub-collections.
                            var childViewDatas = childQueryService.QueryViewData(session, childQuery, queryContext, childViewType, customizedChildViewType).Cast<ActivityRealizeActivityViewData>().ToList();
                            viewData.ChildActivities = new LazyViewDataCollection<ActivityRealizeActivityViewData>(childViewDatas);
                        }
                    }
                }
            }
            // Runs even when no composition matched, so any call leaves the row with empty
            // extension rows and AreLazyChildrenLoaded set. That flag then switches off the
            // DistributedBudget lookup for this row in a later CreateViewDatas pass.
            viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
            viewData.AreLazyChildrenLoaded = true;
        }

        /// <summary>
        /// Loads children for one row and then recurses into them with depth reduced by one. With a
        /// sub-tree request, the request decides what loads and which children are visited; without
        /// one, depth alone limits how far it goes.
        /// </summary>
        public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
        {
            var treeGridViewData = viewData as ActivityRealizeActivityViewData;
            // Only this service's own view data type is accepted; anything else throws
            // ArgumentException naming the viewData parameter.
            if (treeGridViewData == null)
            {
                throw new ArgumentException("view data must be of type ActivityRealizeActivityViewData", "viewData");
            }
            // With a request, depth is never checked here, so the request tree alone bounds the
            // recursion.
            if (subTreeRequest != null)
            {
                // DontRefresh ends the walk at this row: its children are neither loaded nor
                // visited.
                if (subTreeRequest.DontRefresh)
                {
                    return;
                }
                // Lazy children load only when the request asks for them; the children already
                // present are still visited below either way.
                if (subTreeRequest.AreLazyChildrenLoaded)
                {
                    LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, treeGridViewData, subTreeRequest, depth, filters);
                }
            }
            else
            {
                // Without a request, depth 0 stops the walk. For example, depth 2 loads this row's
                // children and calls each child with 1, each child loads its own children and
                // calls them with 0, and those return, so two levels get loaded.
                if (depth == 0)
                {
                    return; 
                }
                // A null request is passed on, so the loader does not narrow by requested ids.
                LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, treeGridViewData, subTreeRequest, depth, filters);
            }
            // Visits the children that now exist, whether they came eagerly from the original
            // query or from the lazy load just above.
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                var childViewType = viewTypeComposition.ChildViewType;
                if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    var customizedChildViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                    var treeGridQueryService = GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);
                    IEnumerable<ViewData> childDatas = null;
                    // The two role checks name different roles, so at most one of them matches a
                    // given composition. A null collection leaves childDatas null and the
                    // composition is skipped.
                    if (viewTypeComposition.ChildRoleName == "ChildActivityRealizeReqRships" && treeGridViewData.ChildActivityRealizeReqRships != null)
                    {
                        childDatas = treeGridViewData.ChildActivityRealizeReqRships.Items;
                    }
                    if (viewTypeComposition.ChildRoleName == "ChildActivities" && treeGridViewData.ChildActivities != null)
                    {
                        childDatas = treeGridViewData.ChildActivities.Items;
                    }
                    if (childDatas != null)
                    {
                        foreach (ViewData childData in childDatas)
                        {
                            // With no request, every child is visited at depth minus one.
                            if (subTreeRequest == null)
                            {
                                treeGridQueryService.LoadSubTree(session, customizedChildViewType, childViewType, childData, null, depth - 1, filters);
                            }
                            else
                            {
                                SubTreeRequest childSubRequest;
                                // With a request, only children that have their own sub-request,
                                // looked up by ViewDataId, are visited; the others are left as
                                // they are.
                                if (subTreeRequest.TryGetSubTreeSubRequest(childData.ViewDataId, out childSubRequest))
                                {
                                    treeGridQueryService.LoadSubTree(session, customizedChildViewType, childViewType, childData, childSubRequest, depth - 1, filters);
                                }
                            }
                        }
                    }
                }
            }
            // Extension rows are walked with the same request and depth minus one. CreateViewDatas
            // and the lazy loader set them to an empty collection, so this is skipped only when
            // they are null.
            if (treeGridViewData.AdditionalChildRows != null)
            {
                LoadSubTreeForViewTypeExtensions(session, customizedViewType, viewType, treeGridViewData.AdditionalChildRows.Items, subTreeRequest, depth - 1, filters);
            }

        }

        /// <summary>
        /// Sets how a child query links back to its parent query, by parent source entity and
        /// parent view data type. The first two cases add a hidden OwnerID column on the child's
        /// IElement base and make it the context property, so child rows match the parent's entity
        /// identifier. The third case marks the context as the element id itself instead.
        /// </summary>
        public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
        {
            // Parent is a PROJECT-based requirements view: children are linked by their IElement
            // OwnerID to the project's identifier field.
            if (parentQuery.SourceTable.EntityName == "PROJECT" && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityRealizeRequirementsViewData")
            {
                thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
                thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;
                var contextIdentifierProperty = new TreeQueryColumnValueProperty(thisQuery.SourceTable.BaseTableByEntityName("IElement"), typeof (long), "OwnerID") {IsHidden = true};
                thisQuery.TreeQueryProperties.Add(contextIdentifierProperty);
                thisQuery.ContextProperty = contextIdentifierProperty;
            }
            // Parent is this activity view: a child activity is linked through OwnerID to the
            // parent activity's EntityIdentifierField. In a revision query that field is
            // ActivityID rather than the revision row id.
            if (parentQuery.SourceTable.EntityName == "ACTIVITY" && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityRealizeActivityViewData")
            {
                thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
                thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;
                var contextIdentifierProperty = new TreeQueryColumnValueProperty(thisQuery.SourceTable.BaseTableByEntityName("IElement"), typeof (long), "OwnerID") {IsHidden = true};
                thisQuery.TreeQueryProperties.Add(contextIdentifierProperty);
                thisQuery.ContextProperty = contextIdentifierProperty;

            }
            // Parent is the requirements-with-context view over ACTIVITY: the parent identifier is
            // recorded, but no OwnerID property is added.
            if (parentQuery.SourceTable.EntityName == "ACTIVITY" && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityRealizeRequirementsWithContextViewData")
            {
                thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
                thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;
                // With this flag, the context is matched against the element's own id, not against
                // an owner column.
                thisQuery.ContextPropertyIsElementId = true;
            }
        }

        /// <summary>
        /// Only compositions under this activity view type over an ACTIVITY source are lazy. The
        /// role name is not checked, so this covers every child composition of that parent,
        /// relationships included. Everything else loads eagerly.
        /// </summary>
        public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            if (parentQuery.SourceTable.EntityName == "ACTIVITY" && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityRealizeActivityViewData")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// No composition is treated as manual by this service, whatever its parent.
        /// </summary>
        public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        /// <summary>
        /// Only the ChildActivities composition under this activity view over ACTIVITY uses
        /// hierarchical ids. That fits the HierarchicalOwnerId path field that
        /// GetQueryTable_IElement sets on the IElement table.
        /// </summary>
        public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            if (parentQuery.SourceTable.EntityName == "ACTIVITY" && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityRealizeActivityViewData" && viewTypeComposition.ChildRoleName == "ChildActivities")
            {
                return true;
            }
            return false;
        }

        public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
        {
            return null;
        }
        #endregion


        #region CreateMethods
        /// <summary>
        /// Builds the activity table with its IElement base attached under the alias plus
        /// "_IElement". For example, alias "a1" gives a base alias of "a1_IElement", which keeps
        /// several activity tables in one query from clashing. The entity name passed stays
        /// "ACTIVITY" for both the live and the revision form.
        /// </summary>
        public TreeQueryTable GetQueryTable_Activity(string tableAlias, bool getRevisionTable)
        {
            // The first argument picks the physical table, ActivityRevision or ACTIVITY; the last
            // argument records whether it is a revision table, which the join methods read back
            // through IsRevisionTable.
            var entityTable = new TreeQueryTable(getRevisionTable ? "ActivityRevision" : "ACTIVITY", "ACTIVITY", tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                // The revision table has its own row id, ActivityRevisionID. ActivityID is kept as
                // the entity identifier, so revision rows of one activity share it, and
                // ActivityRevisionPointID ties a row to a revision point.
                entityTable.TableIdentifierField = "ActivityRevisionID";
                entityTable.EntityIdentifierField = "ActivityID";
                entityTable.RevisionPointIdentifierField = "ActivityRevisionPointID";
                entityTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ActivityRevision";
                entityTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                // On the live table, the row id and the entity id are the same ID column.
                entityTable.TableIdentifierField = "ID";
                entityTable.EntityIdentifierField = entityTable.TableIdentifierField;
                entityTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity";
                entityTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }
            // The base table takes the same revision flag, so a revision activity is always paired
            // with IElementRevision.
            entityTable.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
            return entityTable;
        }

        /// <summary>
        /// The IElement table carries the columns shared by elements: Name, OwnerID, StereoTypeID,
        /// CurrentStateID, TimeStamp and the hierarchy path. Both the live and the revision form
        /// set a Version field.
        /// </summary>
        public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
        {
            var entityTable = new TreeQueryTable(getRevisionTable ? "IElementRevision" : "IElement", "IElement", tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                entityTable.TableIdentifierField = "IElementRevisionID";
                entityTable.EntityIdentifierField = "IElementID";
                entityTable.RevisionPointIdentifierField = "IElementRevisionPointID";
                // Only the IElement and IStereoType revision tables name a revision kind field and
                // a deleted-stub field; the activity, state and state element revision tables do
                // not set them.
                entityTable.RevisionKindField = "RevisionKind";
                entityTable.DeletedRevisionStubField = "DeletedRevisionStub";
                entityTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
                entityTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
                entityTable.VersionField = "Version";
            }
            else
            {
                entityTable.TableIdentifierField = "IElementID";
                entityTable.EntityIdentifierField = entityTable.TableIdentifierField;
                entityTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
                entityTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
                entityTable.VersionField = "Version";
            }
            // Set for both forms, and it is the column that hierarchical-id relationships, enabled
            // for ChildActivities above, rely on.
            entityTable.HierarchyIdPathField = "HierarchicalOwnerId";
            entityTable.IsElementUserdefinedPropertiesOwner = true;
            entityTable.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";
            return entityTable;
        }

        /// <summary>
        /// Stands alone with no base table. The stereotype join reads its Name column directly,
        /// which is why CreateStereoTypeNameProperty uses attributeTable without a base lookup.
        /// </summary>
        public TreeQueryTable GetQueryTable_IStereoType(string tableAlias, bool getRevisionTable)
        {

            // The alias comes from the join's CreateTableAlias call. The revision choice follows
            // the parent table, as set in CreateQueryJoinForViewTypePath.
            var entityTable = new TreeQueryTable(getRevisionTable ? "IStereoTypeRevision" : "IStereoType", "IStereoType", tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                entityTable.TableIdentifierField = "IStereoTypeRevisionID";
                entityTable.EntityIdentifierField = "IStereoTypeID";
                entityTable.RevisionPointIdentifierField = "IStereoTypeRevisionPointID";
                entityTable.RevisionKindField = "RevisionKind";
                entityTable.DeletedRevisionStubField = "DeletedRevisionStub";
                entityTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision";
                entityTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision";
                entityTable.VersionField = "Version";
            }
            else
            {
                entityTable.TableIdentifierField = "IStereoTypeID";
                entityTable.EntityIdentifierField = entityTable.TableIdentifierField;
                entityTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType";
                entityTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType";
                entityTable.VersionField = "Version";
            }
            return entityTable;
        }

        /// <summary>
        /// Builds a three-level chain, IState over IStateElement over IElement. For example, alias
        /// "s" gives "s_IStateElement" and then "s_IStateElement_IElement", and the state's Name is
        /// read from that last table.
        /// </summary>
        public TreeQueryTable GetQueryTable_IState(string tableAlias, bool getRevisionTable)
        {
            var entityTable = new TreeQueryTable(getRevisionTable ? "IStateRevision" : "IState", "IState", tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                entityTable.TableIdentifierField = "IStateRevisionID";
                entityTable.EntityIdentifierField = "IStateID";
                entityTable.RevisionPointIdentifierField = "IStateRevisionPointID";
                entityTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStateRevision";
                entityTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                entityTable.TableIdentifierField = "IStateID";
                entityTable.EntityIdentifierField = entityTable.TableIdentifierField;
                entityTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IState";
                entityTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }
            // The intermediate base uses the same revision flag as the state table.
            entityTable.BaseTable = GetQueryTable_IStateElement(tableAlias + "_IStateElement", getRevisionTable);
            return entityTable;
        }

        /// <summary>
        /// The middle link of the state chain. Its own base is an IElement table, built the same
        /// way as the activity's.
        /// </summary>
        public TreeQueryTable GetQueryTable_IStateElement(string tableAlias, bool getRevisionTable)
        {
            var entityTable = new TreeQueryTable(getRevisionTable ? "IStateElementRevision" : "IStateElement", "IStateElement", tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                entityTable.TableIdentifierField = "IStateElementRevisionID";
                entityTable.EntityIdentifierField = "IStateElementID";
                entityTable.RevisionPointIdentifierField = "IStateElementRevisionPointID";
                entityTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStateElementRevision";
                entityTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                entityTable.TableIdentifierField = "IStateElementID";
                entityTable.EntityIdentifierField = entityTable.TableIdentifierField;
                entityTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IStateElement";
                entityTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }
            // The alias suffix is appended to the alias already extended with "_IStateElement",
            // which keeps the state's IElement alias apart from the activity's.
            entityTable.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
            return entityTable;
        }
        #endregion
        #region additional Properties
        /// <summary>
        /// A custom string property with no column, marked not selectable. StereoTypeSqlService
        /// fills the value in CreateViewDatas and then rewrites it for reference activities.
        /// </summary>
        private TreeQueryCustomProperty CreateStereoTypeHierarchyProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty(attributeTable, typeof(string), viewAttribute.Name, displayName)
                {
                    BuiltInPropertyName = "StereoTypeHierarchy",
                    IsBuiltInProperty = true,
                    IsSelectable = false
                };
        }
        /// <summary>
        /// Built in as "FixedPlannedWorkload" and unboxed as long in CreateViewDatas.
        /// </summary>
        private TreeQueryProperty CreateFixedPlannedWorkloadProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof (long), viewAttribute.Name, displayName, "FIXEDPLANNEDWORKLOAD")
                {
                    BuiltInPropertyName = "FixedPlannedWorkload",
                    IsBuiltInProperty = true
                };
        }

        /// <summary>
        /// Built in as "SchedulingKind" and cast to ActivitySchedulingKind in CreateViewDatas.
        /// </summary>
        private TreeQueryProperty CreateSchedulingKindProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof (ActivitySchedulingKind), viewAttribute.Name, displayName, "SCHEDULINGKIND")
                {
                    BuiltInPropertyName = "SchedulingKind",
                    IsBuiltInProperty = true
                };
        }

        /// <summary>
        /// Built in as "WorkloadFromRequirements" and unboxed as long.
        /// </summary>
        private TreeQueryProperty CreateWorkloadFromRequirementsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof (long), viewAttribute.Name, displayName, "WORKLOADFROMREQUIREMENTS")
                {
                    BuiltInPropertyName = "WorkloadFromRequirements",
                    IsBuiltInProperty = true
                };
        }

        /// <summary>
        /// Built in as "ActivityKind". CreateViewDatas casts it to ActivityKind and uses it to
        /// decide whether the stereotype hierarchy gets the Reference suffixes.
        /// </summary>
        private TreeQueryProperty CreateActivityKindProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof (ActivityKind), viewAttribute.Name, displayName, "ACTIVITYKIND")
                {
                    BuiltInPropertyName = "ActivityKind",
                    IsBuiltInProperty = true
                };
        }

        /// <summary>
        /// Read from the IElement base rather than the activity table, and unboxed as non-nullable
        /// DateTime under "TimeStamp".
        /// </summary>
        private TreeQueryProperty CreateTimeStampProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof (DateTime), viewAttribute.Name, displayName, "TimeStamp")
                {
                    BuiltInPropertyName = "TimeStamp",
                    IsBuiltInProperty = true
                };
        }

        /// <summary>
        /// A custom property with no column. Its value is the sum of the children's
        /// CumulatedBudget, computed in CreateViewDatas only for rows whose lazy children are not
        /// yet loaded.
        /// </summary>
        private TreeQueryProperty CreateDistributedBudgetProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty(attributeTable, typeof(double), viewAttribute.Name, displayName)
            {
                BuiltInPropertyName = "DistributedBudget",
                IsBuiltInProperty = true
            };
        }

        /// <summary>
        /// A custom property computed in CreateViewDatas as CumulatedBudget minus
        /// DistributedBudget.
        /// </summary>
        private TreeQueryProperty CreateFreeBudgetProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty(attributeTable, typeof(double), viewAttribute.Name, displayName)
            {
                BuiltInPropertyName = "FreeBudget",
                IsBuiltInProperty = true
            };
        }

        /// <summary>
        /// Built in as "InternalPersonalActualCosts" and unboxed as double, as are all the cost
        /// columns that follow.
        /// </summary>
        private TreeQueryProperty CreateInternalPersonalActualCostsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(double), viewAttribute.Name, displayName, "INTERNALPERSONALACTUALCOSTS")
            {
                BuiltInPropertyName = "InternalPersonalActualCosts",
                IsBuiltInProperty = true
            };
        }

        /// <summary>
        /// The planned cumulated figure that the remaining internal planned cost is subtracted from
        /// in CreateViewDatas.
        /// </summary>
        private TreeQueryProperty CreateInternalPersonalPlannedCumulatedCostsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(double), viewAttribute.Name, displayName, "INTERNALPERSONALPLANNEDCUMULATEDCOSTS")
            {
                BuiltInPropertyName = "InternalPersonalPlannedCumulatedCosts",
                IsBuiltInProperty = true
            };
        }

        /// <summary>
        /// The external planned cumulated figure used for RemainingExternalPersonalPlannedCosts.
        /// </summary>
        private TreeQueryProperty CreateExternalPersonalPlannedCumulatedCostsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(double), viewAttribute.Name, displayName, "EXTERNALPERSONALPLANNEDCUMULATEDCOSTS")
            {
                BuiltInPropertyName = "ExternalPersonalPlannedCumulatedCosts",
                IsBuiltInProperty = true
            };
        }

        /// <summary>
        /// Read into the view data under "ExternalPersonalActualCosts"; none of the derived figures
        /// in CreateViewDatas uses it.
        /// </summary>
        private TreeQueryProperty CreateExternalPersonalActualCostsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(double), viewAttribute.Name, displayName, "EXTERNALPERSONALACTUALCOSTS")
            {
                BuiltInPropertyName = "ExternalPersonalActualCosts",
                IsBuiltInProperty = true
            };
        }

        /// <summary>
        /// The minuend for both RemainingExternalPersonalPlannedCosts and
        /// RemainingExternalPersonalCosts.
        /// </summary>
        private TreeQueryProperty CreateExternalPersonalPlannedCostsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(double), viewAttribute.Name, displayName, "EXTERNALPERSONALPLANNEDCOSTS")
            {
                BuiltInPropertyName = "ExternalPersonalPlannedCosts",
                IsBuiltInProperty = true
            };
        }

        /// <summary>
        /// Feeds three derived figures: AdditionalPlannedRemainingCosts,
        /// RemainingAdditionalPlannedCosts and RemainingAdditionalPlannedCumulatedCosts.
        /// </summary>
        private TreeQueryProperty CreateAdditionalPlannedCostsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)    
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(double), viewAttribute.Name, displayName, "ADDITIONALPLANNEDCOSTS")
            {
                BuiltInPropertyName = "AdditionalPlannedCosts",
                IsBuiltInProperty = true
            };
        }

        /// <summary>
        /// Used in AdditionalPlannedRemainingCosts as the subtrahend and in
        /// RemainingAdditionalPlannedCumulatedCosts as an addend.
        /// </summary>
        private TreeQueryProperty CreateAdditionalPlannedCumulatedCostsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(double), viewAttribute.Name, displayName, "ADDITIONALPLANNEDCUMULATEDCOSTS")
            {
                BuiltInPropertyName = "AdditionalPlannedCumulatedCosts",
                IsBuiltInProperty = true
            };
        }

        /// <summary>
        /// Subtracted from the planned additional costs to give RemainingAdditionalPlannedCosts.
        /// </summary>
        private TreeQueryProperty CreateAdditionalActualCostsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(double), viewAttribute.Name, displayName, "ADDITIONALACTUALCOSTS")
            {
                BuiltInPropertyName = "AdditionalActualCosts",
                IsBuiltInProperty = true
            };
        }

        /// <summary>
        /// Subtracted in RemainingAdditionalPlannedCumulatedCosts after the planned cumulated and
        /// planned figures are added.
        /// </summary>
        private TreeQueryProperty CreateAdditionalActualCumulatedCostsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(double), viewAttribute.Name, displayName, "ADDITIONALACTUALCUMULATEDCOSTS")
            {
                BuiltInPropertyName = "AdditionalActualCumulatedCosts",
                IsBuiltInProperty = true
            };
        }

        /// <summary>
        /// Subtracted from the internal planned costs to give RemainingInternalPersonalCosts.
        /// </summary>
        private TreeQueryProperty CreateInternalPersonalActualCumulatedCostsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(double), viewAttribute.Name, displayName, "INTERNALPERSONALACTUALCUMULATEDCOSTS")
            {
                BuiltInPropertyName = "InternalPersonalActualCumulatedCosts",
                IsBuiltInProperty = true
            };
        }

        /// <summary>
        /// Subtracted from the external planned costs to give RemainingExternalPersonalCosts.
        /// </summary>
        private TreeQueryProperty CreateExternalPersonalActualCumulatedCostsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(double), viewAttribute.Name, displayName, "EXTERNALPERSONALACTUALCUMULATEDCOSTS")
            {
                BuiltInPropertyName = "ExternalPersonalActualCumulatedCosts",
                IsBuiltInProperty = true
            };
        }

        /// <summary>
        /// Reached through the attribute name "PlannedBudget" but stored under "CumulatedBudget".
        /// FreeBudget is derived from this value.
        /// </summary>
        private TreeQueryProperty CreatePlannedBudgetProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(double), viewAttribute.Name, displayName, "CUMULATEDBUDGET")
            {
                BuiltInPropertyName = "CumulatedBudget",
                IsBuiltInProperty = true
            };
        }

        /// <summary>
        /// A custom property: planned minus planned cumulated internal costs, set for every row in
        /// CreateViewDatas.
        /// </summary>
        private TreeQueryProperty CreateRemainingInternalPersonalPlannedCostsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {                    
            return new TreeQueryCustomProperty(attributeTable, typeof(double), viewAttribute.Name, displayName)
            {
                BuiltInPropertyName = "RemainingInternalPersonalPlannedCosts",
                IsBuiltInProperty = true
            };
        }

        /// <summary>
        /// A custom property: planned minus planned cumulated external costs, set in
        /// CreateViewDatas.
        /// </summary>
        private TreeQueryProperty CreateRemainingExternalPersonalPlannedCostsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty(attributeTable, typeof(double), viewAttribute.Name, displayName)
            {
                BuiltInPropertyName = "RemainingExternalPersonalPlannedCosts",
                IsBuiltInProperty = true
            };
        }


        /// <summary>
        /// Built in as "InternalPersonalPlannedCosts". Both internal remaining figures are computed
        /// from it.
        /// </summary>
        private TreeQueryProperty CreateInternalPersonalPlannedCostsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(double), viewAttribute.Name, displayName, "INTERNALPERSONALPLANNEDCOSTS")
            {
                BuiltInPropertyName = "InternalPersonalPlannedCosts",
                IsBuiltInProperty = true
            };
        }

        /// <summary>
        /// A custom property computed as AdditionalPlannedCosts minus AdditionalActualCosts, unlike
        /// AdditionalPlannedRemainingCosts, which subtracts the planned cumulated figure.
        /// </summary>
        private TreeQueryProperty CreateRemainingAdditionalPlannedCostsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty(attributeTable, typeof(double), viewAttribute.Name, displayName)
            {
                BuiltInPropertyName = "RemainingAdditionalPlannedCosts",
                IsBuiltInProperty = true
            };
        }

        /// <summary>
        /// A custom property computed as internal planned costs minus internal actual cumulated
        /// costs.
        /// </summary>
        private TreeQueryProperty CreateRemainingInternalPersonalCostsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty(attributeTable, typeof(double), viewAttribute.Name, displayName)
            {
                BuiltInPropertyName = "RemainingInternalPersonalCosts",
                IsBuiltInProperty = true
            };
        }

        /// <summary>
        /// A custom property computed as external planned costs minus external actual cumulated
        /// costs.
        /// </summary>
        private TreeQueryProperty CreateRemainingExternalPersonalCostsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty(attributeTable, typeof(double), viewAttribute.Name, displayName)
            {
                BuiltInPropertyName = "RemainingExternalPersonalCosts",
                IsBuiltInProperty = true
            };
        }

        /// <summary>
        /// A custom property computed as planned cumulated plus planned, minus actual cumulated
        /// additional costs.
        /// </summary>
        private TreeQueryProperty CreateRemainingAdditionalPlannedCumulatedCostsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty(attributeTable, typeof(double), viewAttribute.Name, displayName)
            {
                BuiltInPropertyName = "RemainingAdditionalPlannedCumulatedCosts",
                IsBuiltInProperty = true
            };
        }

        /// <summary>
        /// A custom property computed as AdditionalPlannedCosts minus
        /// AdditionalPlannedCumulatedCosts, the third figure named in the comment inside
        /// CreateViewDatas.
        /// </summary>
        private TreeQueryProperty CreateAdditionalPlannedRemainingCostsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty(attributeTable, typeof(double), viewAttribute.Name, displayName)
            {
                BuiltInPropertyName = "AdditionalPlannedRemainingCosts",
                IsBuiltInProperty = true
            };
        }
        #endregion
    }
}
