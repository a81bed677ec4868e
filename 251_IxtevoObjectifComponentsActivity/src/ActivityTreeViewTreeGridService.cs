/*
 * Builds the SQL-backed tree grid of activities. It defines the ACTIVITY table together with its
 * IElement, IStereoType, IState and IStateElement tables, turns each view attribute name into a
 * query column or a computed property, and joins the stereotype and current state rows.
 * QueryViewData runs the base query and its sub-queries, then CreateViewDatas maps each result row
 * to an ActivityTreeViewData, fills the port and child activity collections through the child
 * services, and derives budget and remaining cost figures in memory. LoadSubTree and
 * LoadViewDataForLazyChildCollections later fill child activities on demand by querying rows whose
 * IElement OwnerID is the parent's id.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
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
    using Ixtevo.RiaFramework.RiaServiceInterface;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServicesNHibernate;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// Each built-in property created here carries a BuiltInPropertyName, and CreateViewDatas reads
    /// the result columns back through those same names. A name added to CreateProperty therefore
    /// needs a matching read or derived value in CreateViewDatas.
    /// </summary>
    public class ActivityTreeViewTreeGridService : TreeGridServiceBase
    {
       




        /// <summary>
        /// Reads the Name column from the IElement base table of the given table rather than from
        /// the table itself. The value is read back later under the built-in name Name.
        /// GetQueryTable_Activity always gives the activity table such an IElement base.
        /// </summary>
        private TreeQueryProperty CreateNameProperty(
            TreeQueryTable attributeTable,
            ViewAttribute viewAttribute,
            string displayName)
        {
            var property = new TreeQueryColumnValueProperty(
                attributeTable.BaseTableByEntityName("IElement"),
                typeof(string),
                viewAttribute.Name,
                displayName,
                "Name");

            property.BuiltInPropertyName = "Name";
            property.IsBuiltInProperty = true;

            return property;
        }

        /// <summary>
        /// Reads the Name column of whichever table is passed in, with no base table lookup. The
        /// value comes back under StereoTypeName, which CreateViewDatas casts to string.
        /// </summary>
        private TreeQueryProperty CreateStereoTypeNameProperty(
            TreeQueryTable attributeTable,
            ViewAttribute viewAttribute,
            string displayName)
        {
            var property = new TreeQueryColumnValueProperty(
                attributeTable,
                typeof(string),
                viewAttribute.Name,
                displayName,
                "Name");

            property.BuiltInPropertyName = "StereoTypeName";
            property.IsBuiltInProperty = true;

            return property;
        }

        /// <summary>
        /// Reads the Icon column of the given table as raw bytes. CreateViewDatas casts the value
        /// found under CurrentStateIcon straight to byte[].
        /// </summary>
        private TreeQueryProperty CreateCurrentStateIconProperty(
            TreeQueryTable attributeTable,
            ViewAttribute viewAttribute,
            string displayName)
        {
            var property = new TreeQueryColumnValueProperty(
                attributeTable,
                typeof(byte[]),
                viewAttribute.Name,
                displayName,
                "Icon");

            // The icon bytes are carried as an image.
            property.ByteArrayFormat = ByteArrayFormat.Image;
            property.BuiltInPropertyName = "CurrentStateIcon";
            property.IsBuiltInProperty = true;

            return property;
        }

        /// <summary>
        /// Like CreateNameProperty, this reads Name from the IElement base of the passed table, but
        /// stores it under CurrentStateName. The state table built by GetQueryTable_IState has
        /// IStateElement as its direct base and IElement beneath that.
        /// </summary>
        private TreeQueryProperty CreateCurrentStateNameProperty(
            TreeQueryTable attributeTable,
            ViewAttribute viewAttribute,
            string displayName)
        {
            var property = new TreeQueryColumnValueProperty(
                attributeTable.BaseTableByEntityName("IElement"),
                typeof(string),
                viewAttribute.Name,
                displayName,
                "Name");

            property.BuiltInPropertyName = "CurrentStateName";
            property.IsBuiltInProperty = true;

            return property;
        }

        /// <summary>
        /// Exposes the IStereoTypeID key of the given table as a long under StereoTypeId.
        /// CreateViewDatas turns it into an entity id through GetResultEntityId rather than a plain
        /// cast, and the stereotype hierarchy step later reads the StereoTypeId field by name.
        /// </summary>
        private TreeQueryProperty CreateStereoTypeIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var property = new TreeQueryColumnValueProperty(
                attributeTable,
                typeof(long),
                viewAttribute.Name,
                displayName,
                "IStereoTypeID");

            property.BuiltInPropertyName = "StereoTypeId";
            property.IsBuiltInProperty = true;
            property.IsSelectable = false;

            return property;
        }

        /// <summary>
        /// Same pattern as CreateStereoTypeIdProperty, applied to the IStateID key. The value is
        /// read back under CurrentStateId and resolved with the IState entity name.
        /// </summary>
        private TreeQueryProperty CreateCurrentStateIdProperty(
            TreeQueryTable attributeTable,
            ViewAttribute viewAttribute,
            string displayName)
        {
            var property = new TreeQueryColumnValueProperty(
                attributeTable,
                typeof(long),
                viewAttribute.Name,
                displayName,
                "IStateID");

            property.BuiltInPropertyName = "CurrentStateId";
            property.IsBuiltInProperty = true;
            property.IsSelectable = false;

            return property;
        }





        /// <summary>
        /// Also used as a filter key: LoadViewDataForLazyChildCollections passes its FullName to
        /// GetRequestedEntityIds, so only requested ids of this view data type narrow a child
        /// reload.
        /// </summary>
        public override Type ViewDataType
        {
            get { return typeof(ActivityTreeViewData); }
        }

        /// <summary>
        /// Delegates to GetQueryTable_Activity, so the source table always has an IElement base
        /// table. The name, time stamp, join and owner lookups all rely on that base.
        /// </summary>
        public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
        {
            return GetQueryTable_Activity(aliasName, getRevisionTable);
        }

        #region SourceEntity properties
        /// <summary>
        /// Matches the non-revision EntityTypeId set in GetQueryTable_Activity.
        /// </summary>
        public override string SourceEntityFullName
        {
            get { return "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity"; }
        }


        /// <summary>
        /// The composition checks below compare parentQuery.SourceTable.EntityName with this same
        /// string.
        /// </summary>
        public override string SourceEntityTableName
        {
            get { return "ACTIVITY"; }
        }
        #endregion

        /// <summary>
        /// Adds the two built-in joins that feed the stereotype and current state columns. Both
        /// start from the IElement part of the parent table: one runs from StereoTypeID to
        /// IStereoTypeID and the other from CurrentStateID to IStateID. The joined table gets a
        /// fresh alias from the query and follows the parent's revision mode, so revision queries
        /// join revision tables.
        /// </summary>
        public override TreeQueryJoin CreateQueryJoinForViewTypePath(
            TreeQuery treeQuery,
            TreeQueryTable parentTable,
            ViewTypePath viewTypePath,
            CustomizedViewTypePath customizedViewTypePath,
            string viewTypeNavigationPath)
        {
            // All three conditions must hold: an IElement base on the parent, the navigation
            // property name, and the full name of the target entity. A path with the same property
            // name but a different target falls through.
            if (parentTable.BaseTableByEntityName("IElement") != null
                && viewTypePath.NavigationProperty == "StereoType"
                && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType")
            {
                // The join links column StereoTypeID of the parent's IElement part to
                // IStereoTypeID of a newly aliased stereotype table. The null argument sits in the
                // target base-entity position, so the target column is taken from the stereotype
                // table itself.
                return new TreeQueryJoin(
                    viewTypeNavigationPath,
                    parentTable,
                    "IElement",
                    "StereoTypeID",
                    GetQueryTable_IStereoType(
                        treeQuery.CreateTableAlias("IStereoType"),
                        parentTable.IsRevisionTable),
                    null,
                    "IStereoTypeID")
                    {
                        IsBuiltIn = true
                    };
            }

            // Same shape as the stereotype join. The IState table brings its IStateElement and
            // IElement base tables along, each aliased from the alias created here.
            if (parentTable.BaseTableByEntityName("IElement") != null
                && viewTypePath.NavigationProperty == "CurrentState"
                && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.IState")
            {
                return new TreeQueryJoin(
                    viewTypeNavigationPath,
                    parentTable,
                    "IElement",
                    "CurrentStateID",
                    GetQueryTable_IState(
                        treeQuery.CreateTableAlias("IState"),
                        parentTable.IsRevisionTable),
                    null,
                    "IStateID")
                    {
                        IsBuiltIn = true
                    };
            }

            // Null means neither built-in join applies to this navigation path.
            return null;
        }

        /// <summary>
        /// Maps a view attribute to a query property by exact, case-sensitive comparison of its
        /// Name and passes the display name on. Some names with a space, such as StereoType Name,
        /// pick the stereotype or state helpers, while the others produce a column or custom
        /// property. An unmatched name throws, so every attribute of a view type bound to this
        /// service must appear in this chain.
        /// </summary>
        public override TreeQueryProperty CreateProperty(
            TreeQueryTable attributeTable,
            ViewAttribute viewAttribute,
            CustomizedViewAttribute customizedViewAttribute)
        {
            // A customized attribute overrides only the display name; matching below always uses
            // viewAttribute.Name. Example: attribute Name with a customized display name Title
            // yields a property labelled Title that still reads the Name column.
            var displayName = customizedViewAttribute != null
                ? customizedViewAttribute.DisplayName
                : viewAttribute.Name;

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

            if (viewAttribute.Name == "StereoTypeHierarchy")
            {
                return CreateStereoTypeHierarchyProperty(attributeTable, viewAttribute, displayName);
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

            // The attribute PlannedBudget produces a property stored under the built-in name
            // CumulatedBudget. That is the key CreateViewDatas reads; no PlannedBudget key is
            // produced.
            if (viewAttribute.Name == "PlannedBudget")
            {
                return CreatePlannedBudgetProperty(attributeTable, viewAttribute, displayName);
            }

            // DistributedBudget, FreeBudget and the remaining-cost names create custom properties
            // with no column. CreateViewDatas fills their values after the rows are read.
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
                return CreateRemainingAdditionalPlannedCumulatedCostsProperty(
                    attributeTable,
                    viewAttribute,
                    displayName);
            }

            if (viewAttribute.Name == "AdditionalPlannedRemainingCosts")
            {
                return CreateAdditionalPlannedRemainingCostsProperty(attributeTable, viewAttribute, displayName);
            }
            // Reached for any name not listed above, including a name that differs only in case or
            // spacing.
            throw new Exception("Invalid property name");
        }

        /// <summary>
        /// Turns query rows into ActivityTreeViewData objects in three passes. The first maps each
        /// row and attaches its child collections, the second resolves stereotype hierarchies for
        /// the whole list in one call, and the third derives reference labels, distributed budget
        /// and remaining figures per item. QueryViewData calls it with a null parent row for the
        /// top level.
        /// </summary>
        public override List<ViewData> CreateViewDatas(
            RiaSession session,
            ViewType viewType,
            CustomizedViewType customizedViewType,
            string queryKey,
            TreeQuerySqlResult queryResult,
            Hashtable parentViewDataResultRow)
        {
            var viewDatas = new List<ViewData>();

            // Without a parent row the base query rows are used. With one, only the sub-query rows
            // under queryKey that belong to that parent row are used.
            var resultRows = parentViewDataResultRow == null
                ? GetBaseQueryResultRows(queryResult)
                : GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);

            // No rows yields an empty list rather than null, and the stereotype and budget passes
            // are skipped.
            if (resultRows == null)
            {
                return viewDatas;
            }

            foreach (var resultRow in resultRows)
            {
                // Fixed fields are read through BuiltInPropertyQueryResultAliases, keyed by the
                // BuiltInPropertyName values that the Create…Property helpers set. Direct casts
                // are used, so each column's type must match: long for Position, double for costs,
                // ActivityKind for the kind. The two ids go through GetResultEntityId with their
                // entity names. The query id comes from the customized view type when one is
                // given, else from the view type.
                var viewData = new ActivityTreeViewData
                               {
                                    QueryId = EntityService.GetEntityId(session, (object)customizedViewType ?? viewType),
                                    DataServiceKind = DataServiceKind.TreeQueryService,
                                    EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(
                                        session,
                                        resultRow,
                                        queryResult.TreeQuery.ContextRevisionPoint),
                                    Name = (string)resultRow[queryResult.BuiltInPropertyQueryResultAliases["Name"]],
                                    StereoTypeName = (string)resultRow[queryResult.BuiltInPropertyQueryResultAliases["StereoTypeName"]],
                                    CurrentStateIcon = (byte[])resultRow[queryResult.BuiltInPropertyQueryResultAliases["CurrentStateIcon"]],
                                    CurrentStateName = (string)resultRow[queryResult.BuiltInPropertyQueryResultAliases["CurrentStateName"]],
                                    StereoTypeId = queryResult.GetResultEntityId(resultRow, "StereoTypeId", "IStereoType"),
                                    CurrentStateId = queryResult.GetResultEntityId(resultRow, "CurrentStateId", "IState"),
                                    Position = (long)resultRow[queryResult.BuiltInPropertyQueryResultAliases["Position"]],
                                    ActivityKind = (ActivityKind)resultRow[queryResult.BuiltInPropertyQueryResultAliases["ActivityKind"]],
                                    TimeStamp = (DateTime)resultRow[queryResult.BuiltInPropertyQueryResultAliases["TimeStamp"]],
                                    InternalPersonalPlannedCosts = (double)resultRow[queryResult.BuiltInPropertyQueryResultAliases["InternalPersonalPlannedCosts"]],
                                    InternalPersonalActualCosts = (double)resultRow[queryResult.BuiltInPropertyQueryResultAliases["InternalPersonalActualCosts"]],
                                    InternalPersonalPlannedCumulatedCosts = (double)resultRow[queryResult.BuiltInPropertyQueryResultAliases["InternalPersonalPlannedCumulatedCosts"]],
                                    ExternalPersonalPlannedCumulatedCosts = (double)resultRow[queryResult.BuiltInPropertyQueryResultAliases["ExternalPersonalPlannedCumulatedCosts"]],
                                    ExternalPersonalActualCosts = (double)resultRow[queryResult.BuiltInPropertyQueryResultAliases["ExternalPersonalActualCosts"]],
                                    ExternalPersonalPlannedCosts = (double)resultRow[queryResult.BuiltInPropertyQueryResultAliases["ExternalPersonalPlannedCosts"]],
                                    AdditionalPlannedCosts = (double)resultRow[queryResult.BuiltInPropertyQueryResultAliases["AdditionalPlannedCosts"]],
                                    AdditionalPlannedCumulatedCosts = (double)resultRow[queryResult.BuiltInPropertyQueryResultAliases["AdditionalPlannedCumulatedCosts"]],
                                    AdditionalActualCosts = (double)resultRow[queryResult.BuiltInPropertyQueryResultAliases["AdditionalActualCosts"]],
                                    AdditionalActualCumulatedCosts = (double)resultRow[queryResult.BuiltInPropertyQueryResultAliases["AdditionalActualCumulatedCosts"]],
                                    InternalPersonalActualCumulatedCosts = (double)resultRow[queryResult.BuiltInPropertyQueryResultAliases["InternalPersonalActualCumulatedCosts"]],
                                    ExternalPersonalActualCumulatedCosts = (double)resultRow[queryResult.BuiltInPropertyQueryResultAliases["ExternalPersonalActualCumulatedCosts"]],
                                    CumulatedBudget = (double)resultRow[queryResult.BuiltInPropertyQueryResultAliases["CumulatedBudget"]],
                                    AdditionalValues = queryResult.GetAdditionalColumnValues(resultRow)
                               };


                // Runs before the row is added to the list, handing the row's raw result to the
                // child builders so ports and child activities are attached to this item.
                CreateChildViewDatasForViewCompositions(
                    session, viewType, customizedViewType, queryResult, viewData, resultRow);

                // Each row starts with an empty extension-row collection, whose items LoadSubTree
                // later passes to LoadSubTreeForViewTypeExtensions.
                viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);

                viewDatas.Add(viewData);
            }

            // Hierarchy strings are filled for all rows at once after the loop: the service reads
            // each item's StereoTypeId and writes StereoTypeHierarchy. The next loop reads those
            // strings, so this call must come first.
            var stereoTypeSqlService = new StereoTypeSqlService(session.GetNHibernateSession());
            stereoTypeSqlService.SetStereotypeHierarchy(viewDatas, "StereoTypeId", "StereoTypeHierarchy");

            // Second pass over the items. The order inside matters, because FreeBudget uses the
            // DistributedBudget set just before it.
            foreach (var obj in viewDatas)
            {
                var viewData = (ActivityTreeViewData)obj;
                // Rows whose kind is not Activity get reference labels in their hierarchy:
                // Milestone becomes MilestoneReference and Activity becomes ActivityReference. The
                // Milestone replacement runs first, and MilestoneReference does not contain the
                // text Activity, so the second replacement leaves it alone.
                if (viewData.ActivityKind != ActivityKind.Activity)
                {
                    viewData.StereoTypeHierarchy = viewData.StereoTypeHierarchy.Replace("Milestone", "MilestoneReference");
                    viewData.StereoTypeHierarchy = viewData.StereoTypeHierarchy.Replace("Activity", "ActivityReference");
                }

                // DistributedBudget is computed only when lazy children were not loaded for this
                // item and at least one child activity is present; otherwise it keeps the value it
                // already had. The sum comes from the loaded entities, not from the child view
                // data.
                if (!viewData.AreLazyChildrenLoaded && viewData.ChildActivities.Count > 0)
                {
                    // Revision ids are resolved against ActivityRevision, so the children of that
                    // revision are summed; other ids load the current Activity. If the entity is
                    // not found, the budget is left as it is.
                    if (viewData.EntityId.EntityIdKind == EntityIdKind.EntityRevision)
                    {
                        var activityRevision = EntityService.QueryEntity<ActivityRevision>(session, viewData.EntityId);
                        if (activityRevision != null)
                        {
                            var childActivities = activityRevision.ChildActivities;
                            // Example: children with cumulated budgets 3000 and 2000 give a
                            // distributed budget of 5000.
                            viewData.DistributedBudget = childActivities.Sum(child => child.CumulatedBudget);
                        }
                    }
                    else
                    {
                        var activity = EntityService.QueryEntity<Activity>(session, viewData.EntityId);
                        if (activity != null)
                        {
                            var childActivities = activity.ChildActivities;
                            viewData.DistributedBudget = childActivities.Sum(child => child.CumulatedBudget);
                        }
                    }
                }

                // These three remaining planned figures are set for every row. For example, 1000
                // planned minus 400 planned cumulated gives 600.
                viewData.RemainingInternalPersonalPlannedCosts = viewData.InternalPersonalPlannedCosts - viewData.InternalPersonalPlannedCumulatedCosts;
                viewData.RemainingExternalPersonalPlannedCosts = viewData.ExternalPersonalPlannedCosts - viewData.ExternalPersonalPlannedCumulatedCosts;
                viewData.AdditionalPlannedRemainingCosts = viewData.AdditionalPlannedCosts - viewData.AdditionalPlannedCumulatedCosts;

                // Example: a cumulated budget of 10000 and a distributed budget of 5000 leave 5000
                // free. When no children were summed, the existing DistributedBudget is subtracted
                // instead.
                viewData.FreeBudget = viewData.CumulatedBudget - viewData.DistributedBudget;
                // These two compare the planned figure with the actual cumulated one. Example:
                // internal planned 1000 and actual cumulated 250 leave 750.
                viewData.RemainingInternalPersonalCosts = viewData.InternalPersonalPlannedCosts - viewData.InternalPersonalActualCumulatedCosts;
                viewData.RemainingExternalPersonalCosts = viewData.ExternalPersonalPlannedCosts - viewData.ExternalPersonalActualCumulatedCosts;
                // Uses the non-cumulated actual costs. Example: planned 300 minus actual 120 gives
                // 180.
                viewData.RemainingAdditionalPlannedCosts = viewData.AdditionalPlannedCosts - viewData.AdditionalActualCosts;
                // Adds the cumulated and own planned figures before subtracting the actual
                // cumulated costs. Example: 500 + 200 − 300 = 400.
                viewData.RemainingAdditionalPlannedCumulatedCosts = viewData.AdditionalPlannedCumulatedCosts + viewData.AdditionalPlannedCosts - viewData.AdditionalActualCumulatedCosts;
            }

            return viewDatas;
        }

        /// <summary>
        /// Fills one row's ActivityPorts and ChildActivities from sub-query results already held in
        /// queryResult, passing the row's raw result to the child service's
        /// InternalCreateViewDatas. Compositions whose child view type is not a tree-query view
        /// type are skipped. Role names other than these two are ignored.
        /// </summary>
        private void CreateChildViewDatasForViewCompositions(
            RiaSession session,
            ViewType viewType,
            CustomizedViewType customizedViewType,
            TreeQuerySqlResult queryResult,
            ActivityTreeViewData viewData,
            Hashtable viewDataSqlResultRow)
        {
            foreach (var viewComposition in viewType.ChildViewTypeCompositions)
            {
                var childViewType = viewComposition.ChildViewType;

                if (!TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    continue;
                }

                var childCustomizedViewType = GetCustomizedChildViewFromViewComposition(
                    viewType, customizedViewType, viewComposition);

                // The key derived from the parent tree query and the composition selects this
                // role's eager or lazy sub-query result.
                var queryKey = GetQueryKey(queryResult.TreeQuery, viewComposition);

                if (viewComposition.ChildRoleName == "ActivityPorts")
                {
                    var subResult = SubQueryResult(queryResult, queryKey);
                    if (subResult != null)
                    {
                        // The child view type must resolve to an
                        // ActivityPortTreeViewTreeGridService, or the cast throws.
                        var activityPortViewDatas = ((ActivityPortTreeViewTreeGridService)
                            GetTreeGridQueryService(session, viewComposition.ChildViewType))
                            .InternalCreateViewDatas(session, childViewType, childCustomizedViewType, queryKey, subResult, viewDataSqlResultRow);

                        // Each returned item must be an ActivityPortTreeViewData, or Cast throws
                        // when ToList enumerates it.
                        viewData.ActivityPorts = new ViewDataCollection<ActivityPortTreeViewData>(
                            activityPortViewDatas.Cast<ActivityPortTreeViewData>().ToList());
                    }
                }
                else if (viewComposition.ChildRoleName == "ChildActivities")
                {
                    // Eager case: when a sub-query result exists, the child activities are built
                    // now from it.
                    var subResult = SubQueryResult(queryResult, queryKey);
                    if (subResult != null)
                    {
                        // The child view type must resolve to an ActivityTreeViewTreeGridService,
                        // or the cast throws.
                        var activityViewDatas = ((ActivityTreeViewTreeGridService)
                            GetTreeGridQueryService(session, viewComposition.ChildViewType))
                            .InternalCreateViewDatas(session, childViewType, childCustomizedViewType, queryKey, subResult, viewDataSqlResultRow);

                        viewData.ChildActivities = new LazyViewDataCollection<ActivityTreeViewData>(
                            activityViewDatas.Cast<ActivityTreeViewData>().ToList());                        
                    }
                    else
                    {
                        // Lazy case: no rows are built. The collection is created with 1 when the
                        // lazy result reports children for this entity's original id, and with 0
                        // when it does not. When neither result exists, ChildActivities is left
                        // unset.
                        var lazySubResult = LazySubQueryResult(queryResult, queryKey);
                        if (lazySubResult != null)
                        {
                            if (lazySubResult.HasLazyLoadChildren(GetOriginalId(viewData.EntityId)))
                            {
                                viewData.ChildActivities = new LazyViewDataCollection<ActivityTreeViewData>(1);
                            }
                            else
                            {
                                viewData.ChildActivities = new LazyViewDataCollection<ActivityTreeViewData>(0);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs the base query, then the sub-queries, then the manual composition sub-queries
        /// against the same TreeQuerySqlService. It then builds view data from the combined
        /// sqlService.Result with no parent row. All three SQL steps run before CreateViewDatas
        /// reads that result.
        /// </summary>
        public override IEnumerable<ViewData> QueryViewData(
            RiaSession session,
            TreeQuery query,
            TreeQueryContext queryContext,
            ViewType viewType,
            CustomizedViewType customizedViewType)
        {
            var sqlService = new TreeQuerySqlService(session, query);
            sqlService.ExecuteSqlBaseQuery(queryContext);
            sqlService.ExecuteSqlSubQueries();
            ExecuteSqlManualViewCompositionSubQueries(
                session, sqlService, query, queryContext, viewType, customizedViewType);
            return CreateViewDatas(session, viewType, customizedViewType, query.Key, sqlService.Result, null);
        }

        /// <summary>
        /// Loads the child activities of one item on demand with a fresh query on the child
        /// service. The query is restricted to rows whose IElement OwnerID equals this item's
        /// original id and, when requested, to specific child ids. Afterwards the extension rows
        /// are reset and AreLazyChildrenLoaded is set, whatever was loaded.
        /// </summary>
        public void LoadViewDataForLazyChildCollections(
            RiaSession session,
            CustomizedViewType customizedViewType,
            ViewType viewType,
            ActivityTreeViewData viewData,
            SubTreeRequest subTreeRequest,
            int queryDepth,
            IEnumerable<Filter> filters)
        {
            foreach (var viewComposition in viewType.ChildViewTypeCompositions)
            {
                var childViewType = viewComposition.ChildViewType;

                if (!TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    continue;
                }

                var childCustomizedViewType = GetCustomizedChildViewFromViewComposition(
                    viewType, customizedViewType, viewComposition);

                if (viewComposition.ChildRoleName == "ChildActivities")
                {
                    // Skips the query when ChildActivities is already loaded, so repeated calls do
                    // not query again.
                    if (viewData.ChildActivities == null || !viewData.ChildActivities.IsLoaded)
                    {
                        var service = (ActivityTreeViewTreeGridService)GetTreeGridQueryService(
                            session, childViewType);

                        // The original id drives the owner filter. The revision point behind this
                        // item's id is passed to CreateQuery, so the child query uses the same
                        // revision context.
                        var originalId = GetOriginalId(viewData.EntityId);
                        var revisionPoint = GetRevisionPoint(session, GetRevisionPointId(viewData.EntityId));

                        var childQuery = service.CreateQuery(
                            session, childViewType, childCustomizedViewType, GetQueryKey(childViewType), true,
                            revisionPoint, queryDepth, filters);
                        var childQueryContext = new TreeQueryContext();
                        // The context property is IElement.OwnerID on the child source table, and
                        // the condition list holds only this item's original id, so the query
                        // returns rows owned by this item.
                        childQueryContext.ContextProperty = new TreeQueryColumnValueProperty(
                            childQuery.SourceTable.BaseTableByEntityName("IElement"),
                            typeof(long),
                            "OwnerID");
                        childQueryContext.ContextConditionIdentifiers = new List<string> { originalId };
                        childQueryContext.IgnoreWhereCondition = IgnoreWhereCondition;

                        // A partial request (RefreshAllLazyChildren not set) with requested ids of
                        // this view data type narrows the child query to those ids' original ids.
                        // A null or empty id list leaves the query unrestricted.
                        if (subTreeRequest != null && !subTreeRequest.RefreshAllLazyChildren)
                        {
                            var requestedEntityIds = GetRequestedEntityIds(
                                subTreeRequest.SubViewDataInstanceIds, service.ViewDataType.FullName);
                            if (requestedEntityIds != null && requestedEntityIds.Count > 0)
                            {
                                childQueryContext.ElementIdentifiers = requestedEntityIds.Select(GetOriginalId).ToList();
                            }
                        }

                        // QueryViewData on the child service runs the full SQL pipeline and
                        // CreateViewDatas, so loaded children get their ports, lazy markers and
                        // budget figures like a top-level query.
                        var childViewDatas = service.QueryViewData(
                            session, childQuery, childQueryContext, childViewType, childCustomizedViewType)
                            .Cast<ActivityTreeViewData>().ToList();

                        // Replaces the whole collection, including any placeholder created earlier
                        // by CreateChildViewDatasForViewCompositions.
                        viewData.ChildActivities = new LazyViewDataCollection<ActivityTreeViewData>(
                            childViewDatas);
                    }
                }
            }

            // Runs even when no ChildActivities composition matched, so the item is marked as
            // loaded anyway. CreateViewDatas checks this flag before summing child budgets.
            viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
            viewData.AreLazyChildrenLoaded = true;
        }

        /// <summary>
        /// Walks down the tree from one activity item. It first decides whether the item's lazy
        /// children must be loaded, then recurses into each port and child activity with the depth
        /// reduced by one, and finally passes extension rows on. Without a request, depth alone
        /// controls the walk; with a request, only children that have their own sub-request are
        /// visited.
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
            // Only ActivityTreeViewData is accepted; any other view data throws before anything is
            // loaded.
            var activityViewData = viewData as ActivityTreeViewData;
            if (activityViewData == null)
            {
                throw new ArgumentException("view data must be of type ActivityTreeViewData", "viewData");
            }

            // Example without a request: depth 2 loads this item's children and recurses with
            // depth 1 to load the grandchildren. The calls at depth 0 then return at once.
            if (subTreeRequest == null)
            {
                if (depth == 0)
                {
                    return;
                }

                LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, activityViewData, subTreeRequest, depth, filters);
            }
            else
            {
                // A request with DontRefresh stops here, skipping this item's children and
                // extension rows. Otherwise, lazy children are loaded only when the request's
                // AreLazyChildrenLoaded flag is set.
                if (subTreeRequest.DontRefresh)
                {
                    return;
                }

                if (subTreeRequest.AreLazyChildrenLoaded)
                {
                   LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, activityViewData, subTreeRequest, depth, filters);
                }
            }

            // Runs after any lazy load above, so freshly loaded child activities are the ones
            // visited.
            foreach (var viewComposition in viewType.ChildViewTypeCompositions)
            {
                var childViewType = viewComposition.ChildViewType;
                if (!TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    continue;
                }

                var childCustomizedViewType = GetCustomizedChildViewFromViewComposition(
                    viewType, customizedViewType, viewComposition);

                var childService = GetTreeGridQueryService(session, viewComposition.ChildViewType);

                IEnumerable<ViewData> childViewDatas = null;
                // Ports and child activities both recurse through the child service of their
                // composition. A null collection is skipped.
                if (viewComposition.ChildRoleName == "ActivityPorts" && activityViewData.ActivityPorts != null)
                {
                    childViewDatas = activityViewData.ActivityPorts.Items;
                }

                if (viewComposition.ChildRoleName == "ChildActivities" && activityViewData.ChildActivities != null)
                {
                    childViewDatas = activityViewData.ChildActivities.Items;
                }

                if (childViewDatas != null)
                {
                    foreach (var childViewData in childViewDatas)
                    {
                        // Without a request every child is visited. With one, a child is visited
                        // only if the request holds a sub-request for its ViewDataId, and that
                        // sub-request is passed on.
                        if (subTreeRequest == null)
                        {
                            childService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData,
                                null, depth - 1, filters);
                        }
                        else
                        {
                            SubTreeRequest childSubTreeSubRequest;
                            if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out childSubTreeSubRequest))
                            {
                                childService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData,
                                    childSubTreeSubRequest, depth - 1, filters);
                            }
                        }
                    }
                }
            }

            // Extension rows get depth − 1 and the same request, like the compositions above.
            if (activityViewData.AdditionalChildRows != null)
            {
                LoadSubTreeForViewTypeExtensions(session, customizedViewType, viewType,
                    activityViewData.AdditionalChildRows.Items, subTreeRequest, depth - 1, filters);
            }
        }

        /// <summary>
        /// Ties a child query to its parent query's entity identifier for three parent cases. For a
        /// PROJECT source under ActivityProductViewData, and for an ACTIVITY source under
        /// ActivityTreeViewData, the child gets a hidden OwnerID property on its IElement table as
        /// its context property. For an ACTIVITY source under ActivityProductWithContextViewData,
        /// ContextPropertyIsElementId is set instead. The conditions exclude one another, so at
        /// most one case runs.
        /// </summary>
        public override void SetQueryContextForViewTypeComposition(
            TreeQuery parentQuery,
            TreeQuery thisQuery,
            ViewTypeComposition viewTypeComposition)
        {
            if (parentQuery.SourceTable.EntityName == "PROJECT"
                && viewTypeComposition.ParentViewType.FullyQualifiedName
                    == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityProductViewData")
            {
                thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
                thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;
                var contextProperty = new TreeQueryColumnValueProperty(
                    thisQuery.SourceTable.BaseTableByEntityName("IElement"), typeof(long), "OwnerID");
                // The OwnerID property is both added to the query's property list and set as its
                // context property.
                contextProperty.IsHidden = true;
                thisQuery.TreeQueryProperties.Add(contextProperty);
                thisQuery.ContextProperty = contextProperty;
            }

            if (parentQuery.SourceTable.EntityName == "ACTIVITY"
                && viewTypeComposition.ParentViewType.FullyQualifiedName
                    == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityTreeViewData")
            {
                thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
                thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;
                var contextProperty = new TreeQueryColumnValueProperty(
                    thisQuery.SourceTable.BaseTableByEntityName("IElement"), typeof(long), "OwnerID");
                contextProperty.IsHidden = true;
                thisQuery.TreeQueryProperties.Add(contextProperty);
                thisQuery.ContextProperty = contextProperty;
            }

            if (parentQuery.SourceTable.EntityName == "ACTIVITY"
                && viewTypeComposition.ParentViewType.FullyQualifiedName
                    == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityProductWithContextViewData")
            {
                thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
                thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;
                // Unlike the two cases above, no OwnerID property is added; only
                // ContextPropertyIsElementId is set.
                thisQuery.ContextPropertyIsElementId = true;
            }
        }

        /// <summary>
        /// Returns true for every composition whose parent view type is ActivityTreeViewData on an
        /// ACTIVITY source. The child role is not checked, so ports are included as well as child
        /// activities. All other compositions return false.
        /// </summary>
        public override bool IsLazyLoadViewTypeComposition(
            TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            if (parentQuery.SourceTable.EntityName == "ACTIVITY"
                && viewTypeComposition.ParentViewType.FullyQualifiedName
                    == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityTreeViewData")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// No composition is treated as manual by this service.
        /// </summary>
        public override bool IsManualViewTypeComposition(
            TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        /// <summary>
        /// Only the ChildActivities role below ActivityTreeViewData on an ACTIVITY source uses the
        /// hierarchical id. The IElement table declares HierarchicalOwnerId as its hierarchy path
        /// field.
        /// </summary>
        public override bool IsEntityRelationshipUsingHierarchicalId(
            TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            if (parentQuery.SourceTable.EntityName == "ACTIVITY"
                && viewTypeComposition.ParentViewType.FullyQualifiedName
                    == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityTreeViewData"
                        && viewTypeComposition.ChildRoleName == "ChildActivities")
            {
                return true;
            }

            return false;
        }
        
        /// <summary>
        /// Always returns null; this service delivers its tree data through QueryViewData and
        /// LoadSubTree.
        /// </summary>
        public override ViewData QueryTreeGrid(
            RiaSession session,
            object contextEntity,
            long revisionPointId,
            ViewData contextViewData,
            IEnumerable<Filter> filter)
        {
            return null;
        }

        #region
        /// <summary>
        /// Builds the activity table in current or revision form, with an IElement base whose alias
        /// is this alias plus _IElement. Example: alias a1 with revisions gives table
        /// ActivityRevision keyed by ActivityRevisionID, with entity id ActivityID and base
        /// IElementRevision aliased a1_IElement. The first constructor argument switches between
        /// the two forms while the second stays ACTIVITY.
        /// </summary>
        public TreeQueryTable GetQueryTable_Activity(string tableAlias, bool getRevisionTable)
        {
            var table = new TreeQueryTable(
                getRevisionTable ? "ActivityRevision" : "ACTIVITY",
                "ACTIVITY",
                tableAlias,
                getRevisionTable);

            // Revision rows have their own row key plus separate entity and revision point fields.
            // The current table uses ID as both row and entity key.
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

            // The base table shares the revision mode, so a revision activity always pairs with a
            // revision IElement.
            table.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
            return table;
        }

        /// <summary>
        /// Base table shared by the activity and state element tables. Of the tables in this class,
        /// only this one and the stereotype table give revision rows a revision kind field and a
        /// deleted stub field. Both forms get a Version field, the HierarchicalOwnerId path and the
        /// StereoTypeID field for user-defined properties.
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

            table.HierarchyIdPathField = "HierarchicalOwnerId";
            table.IsElementUserdefinedPropertiesOwner = true;
            table.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";
            return table;
        }

        /// <summary>
        /// Stereotype table for the StereoType join. Unlike the activity and state tables it has no
        /// base table, and its super type is itself in both forms.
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

        /// <summary>
        /// State table for the CurrentState join, with IStateElement as its base, which in turn has
        /// IElement. Example: alias s1 gives s1_IStateElement and then s1_IStateElement_IElement.
        /// </summary>
        public TreeQueryTable GetQueryTable_IState(string tableAlias, bool getRevisionTable)
        {
            var table = new TreeQueryTable(
                getRevisionTable ? "IStateRevision" : "IState",
                "IState",
                tableAlias,
                getRevisionTable);

            if (getRevisionTable)
            {
                table.TableIdentifierField = "IStateRevisionID";
                table.EntityIdentifierField = "IStateID";
                table.RevisionPointIdentifierField = "IStateRevisionPointID";
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStateRevision";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                table.TableIdentifierField = "IStateID";
                table.EntityIdentifierField = table.TableIdentifierField;
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IState";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }

            table.BaseTable = GetQueryTable_IStateElement(tableAlias + "_IStateElement", getRevisionTable);

            return table;
        }

        /// <summary>
        /// Middle level between IState and IElement. It names its base alias by appending _IElement
        /// to its own alias.
        /// </summary>
        public TreeQueryTable GetQueryTable_IStateElement(string tableAlias, bool getRevisionTable)
        {
            var table = new TreeQueryTable(
                getRevisionTable ? "IStateElementRevision" : "IStateElement",
                "IStateElement",
                tableAlias,
                getRevisionTable);

            if (getRevisionTable)
            {
                table.TableIdentifierField = "IStateElementRevisionID";
                table.EntityIdentifierField = "IStateElementID";
                table.RevisionPointIdentifierField = "IStateElementRevisionPointID";
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStateElementRevision";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                table.TableIdentifierField = "IStateElementID";
                table.EntityIdentifierField = table.TableIdentifierField;
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IStateElement";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }

            table.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
            return table;
        }
        #endregion

        #region
        /// <summary>
        /// Exposes POSITION as a long under Position; CreateViewDatas casts it straight to long.
        /// </summary>
        private TreeQueryProperty CreatePositionProperty(
            TreeQueryTable attributeTable,
            ViewAttribute viewAttribute,
            string displayName)
        {
            var property = new TreeQueryColumnValueProperty(
                attributeTable,
                typeof(long),
                viewAttribute.Name,
                displayName,
                "POSITION");

            property.BuiltInPropertyName = "Position";
            property.IsBuiltInProperty = true;
            property.IsSelectable = false;
            return property;
        }

        /// <summary>
        /// A custom property with no column. StereoTypeSqlService sets its value after the query,
        /// and CreateViewDatas adjusts it for non-activity kinds.
        /// </summary>
        private TreeQueryProperty CreateStereoTypeHierarchyProperty(
            TreeQueryTable attributeTable,
            ViewAttribute viewAttribute,
            string displayName)
        {
            var property = new TreeQueryCustomProperty(
                attributeTable,
                typeof(string),
                viewAttribute.Name,
                displayName);

            property.BuiltInPropertyName = "StereoTypeHierarchy";
            property.IsBuiltInProperty = true;
            property.IsSelectable = false;
            return property;
        }

        /// <summary>
        /// Declared with the ActivityKind enum type. CreateViewDatas casts the result value to
        /// ActivityKind and compares it with ActivityKind.Activity to choose reference labels.
        /// </summary>
        private TreeQueryProperty CreateActivityKindProperty(
            TreeQueryTable attributeTable,
            ViewAttribute viewAttribute,
            string displayName)
        {
            var property = new TreeQueryColumnValueProperty(
                attributeTable,
                typeof(ActivityKind),
                viewAttribute.Name,
                displayName,
                "ACTIVITYKIND");

            property.BuiltInPropertyName = "ActivityKind";
            property.IsBuiltInProperty = true;

            return property;
        }

        /// <summary>
        /// Read from the IElement base table like Name, and cast to DateTime in CreateViewDatas.
        /// </summary>
        private TreeQueryProperty CreateTimeStampProperty(
            TreeQueryTable attributeTable,
            ViewAttribute viewAttribute,
            string displayName)
        {
            var property = new TreeQueryColumnValueProperty(
                attributeTable.BaseTableByEntityName("IElement"),
                typeof(DateTime),
                viewAttribute.Name,
                displayName,
                "TimeStamp");

            property.BuiltInPropertyName = "TimeStamp";
            property.IsBuiltInProperty = true;

            return property;
        }


        /// <summary>
        /// No column: when children are present, CreateViewDatas sums the child activities'
        /// cumulated budgets into it.
        /// </summary>
        private TreeQueryProperty CreateDistributedBudgetProperty(
           TreeQueryTable attributeTable,
           ViewAttribute viewAttribute,
           string displayName)
        {
            var property = new TreeQueryCustomProperty(
                attributeTable,
                typeof(double),
                viewAttribute.Name,
                displayName);

            property.BuiltInPropertyName = "DistributedBudget";
            property.IsBuiltInProperty = true;

            return property;
        }
        /// <summary>
        /// No column: CreateViewDatas sets it to CumulatedBudget minus DistributedBudget for every
        /// row.
        /// </summary>
        private TreeQueryProperty CreateFreeBudgetProperty(
            TreeQueryTable attributeTable,
            ViewAttribute viewAttribute,
            string displayName)
        {
            var property = new TreeQueryCustomProperty(
                attributeTable,
                typeof(double),
                viewAttribute.Name,
                displayName);

            property.BuiltInPropertyName = "FreeBudget";
            property.IsBuiltInProperty = true;

            return property;
        }

        /// <summary>
        /// Each column property from here on reads a double cost column from attributeTable. Its
        /// built-in name is the key CreateViewDatas uses for the ActivityTreeViewData field of the
        /// same name.
        /// </summary>
        private TreeQueryProperty CreateInternalPersonalPlannedCostsProperty(
            TreeQueryTable attributeTable,
            ViewAttribute viewAttribute,
            string displayName)
        {
            var property = new TreeQueryColumnValueProperty(
                attributeTable,
                typeof(double),
                viewAttribute.Name,
                displayName,
                "INTERNALPERSONALPLANNEDCOSTS");

            property.BuiltInPropertyName = "InternalPersonalPlannedCosts";
            property.IsBuiltInProperty = true;

            return property;
        }

        private TreeQueryProperty CreateInternalPersonalActualCostsProperty(
            TreeQueryTable attributeTable,
            ViewAttribute viewAttribute,
            string displayName)
        {
            var property = new TreeQueryColumnValueProperty(
                attributeTable,
                typeof(double),
                viewAttribute.Name,
                displayName,
                "INTERNALPERSONALACTUALCOSTS");

            property.BuiltInPropertyName = "InternalPersonalActualCosts";
            property.IsBuiltInProperty = true;

            return property;
        }

        /// <summary>
        /// Subtracted from the internal planned figure to give
        /// RemainingInternalPersonalPlannedCosts.
        /// </summary>
        private TreeQueryProperty CreateInternalPersonalPlannedCumulatedCostsProperty(
            TreeQueryTable attributeTable,
            ViewAttribute viewAttribute,
            string displayName)
        {
            var property = new TreeQueryColumnValueProperty(
                attributeTable,
                typeof(double),
                viewAttribute.Name,
                displayName,
                "INTERNALPERSONALPLANNEDCUMULATEDCOSTS");

            property.BuiltInPropertyName = "InternalPersonalPlannedCumulatedCosts";
            property.IsBuiltInProperty = true;

            return property;
        }

        /// <summary>
        /// Subtracted from ExternalPersonalPlannedCosts to give
        /// RemainingExternalPersonalPlannedCosts.
        /// </summary>
        private TreeQueryProperty CreateExternalPersonalPlannedCumulatedCostsProperty(
            TreeQueryTable attributeTable,
            ViewAttribute viewAttribute,
            string displayName)
        {
            var property = new TreeQueryColumnValueProperty(
                attributeTable,
                typeof(double),
                viewAttribute.Name,
                displayName,
                "EXTERNALPERSONALPLANNEDCUMULATEDCOSTS");

            property.BuiltInPropertyName = "ExternalPersonalPlannedCumulatedCosts";
            property.IsBuiltInProperty = true;

            return property;
        }

        private TreeQueryProperty CreateExternalPersonalActualCostsProperty(
            TreeQueryTable attributeTable,
            ViewAttribute viewAttribute,
            string displayName)
        {
            var property = new TreeQueryColumnValueProperty(
                attributeTable,
                typeof(double),
                viewAttribute.Name,
                displayName,
                "EXTERNALPERSONALACTUALCOSTS");

            property.BuiltInPropertyName = "ExternalPersonalActualCosts";
            property.IsBuiltInProperty = true;

            return property;
        }

        /// <summary>
        /// Base figure for both external remaining values: one subtracts the planned cumulated
        /// costs, the other the actual cumulated costs.
        /// </summary>
        private TreeQueryProperty CreateExternalPersonalPlannedCostsProperty(
            TreeQueryTable attributeTable,
            ViewAttribute viewAttribute,
            string displayName)
        {
            var property = new TreeQueryColumnValueProperty(
                attributeTable,
                typeof(double),
                viewAttribute.Name,
                displayName,
                "EXTERNALPERSONALPLANNEDCOSTS");

            property.BuiltInPropertyName = "ExternalPersonalPlannedCosts";
            property.IsBuiltInProperty = true;

            return property;
        }

        /// <summary>
        /// Feeds three derived values: AdditionalPlannedRemainingCosts,
        /// RemainingAdditionalPlannedCosts and RemainingAdditionalPlannedCumulatedCosts.
        /// </summary>
        private TreeQueryProperty CreateAdditionalPlannedCostsProperty(
            TreeQueryTable attributeTable,
            ViewAttribute viewAttribute,
            string displayName)
        {
            var property = new TreeQueryColumnValueProperty(
                attributeTable,
                typeof(double),
                viewAttribute.Name,
                displayName,
                "ADDITIONALPLANNEDCOSTS");

            property.BuiltInPropertyName = "AdditionalPlannedCosts";
            property.IsBuiltInProperty = true;

            return property;
        }

        /// <summary>
        /// Subtracted in AdditionalPlannedRemainingCosts but added in
        /// RemainingAdditionalPlannedCumulatedCosts.
        /// </summary>
        private TreeQueryProperty CreateAdditionalPlannedCumulatedCostsProperty(
            TreeQueryTable attributeTable,
            ViewAttribute viewAttribute,
            string displayName)
        {
            var property = new TreeQueryColumnValueProperty(
                attributeTable,
                typeof(double),
                viewAttribute.Name,
                displayName,
                "ADDITIONALPLANNEDCUMULATEDCOSTS");

            property.BuiltInPropertyName = "AdditionalPlannedCumulatedCosts";
            property.IsBuiltInProperty = true;

            return property;
        }



        /// <summary>
        /// This non-cumulated actual value is the one that feeds RemainingAdditionalPlannedCosts.
        /// </summary>
        private TreeQueryProperty CreateAdditionalActualCostsProperty(
            TreeQueryTable attributeTable,
            ViewAttribute viewAttribute,
            string displayName)
        {
            var property = new TreeQueryColumnValueProperty(
                attributeTable,
                typeof(double),
                viewAttribute.Name,
                displayName,
                "ADDITIONALACTUALCOSTS");

            property.BuiltInPropertyName = "AdditionalActualCosts";
            property.IsBuiltInProperty = true;

            return property;
        }

        /// <summary>
        /// Subtracted last in RemainingAdditionalPlannedCumulatedCosts.
        /// </summary>
        private TreeQueryProperty CreateAdditionalActualCumulatedCostsProperty(
            TreeQueryTable attributeTable,
            ViewAttribute viewAttribute,
            string displayName)
        {
            var property = new TreeQueryColumnValueProperty(
                attributeTable,
                typeof(double),
                viewAttribute.Name,
                displayName,
                "ADDITIONALACTUALCUMULATEDCOSTS");

            property.BuiltInPropertyName = "AdditionalActualCumulatedCosts";
            property.IsBuiltInProperty = true;

            return property;
        }

        /// <summary>
        /// Subtracted from InternalPersonalPlannedCosts to give RemainingInternalPersonalCosts.
        /// </summary>
        private TreeQueryProperty CreateInternalPersonalActualCumulatedCostsProperty(
            TreeQueryTable attributeTable,
            ViewAttribute viewAttribute,
            string displayName)
        {
            var property = new TreeQueryColumnValueProperty(
                attributeTable,
                typeof(double),
                viewAttribute.Name,
                displayName,
                "INTERNALPERSONALACTUALCUMULATEDCOSTS");

            property.BuiltInPropertyName = "InternalPersonalActualCumulatedCosts";
            property.IsBuiltInProperty = true;

            return property;
        }

        /// <summary>
        /// Subtracted from ExternalPersonalPlannedCosts to give RemainingExternalPersonalCosts.
        /// </summary>
        private TreeQueryProperty CreateExternalPersonalActualCumulatedCostsProperty(
            TreeQueryTable attributeTable,
            ViewAttribute viewAttribute,
            string displayName)
        {
            var property = new TreeQueryColumnValueProperty(
                attributeTable,
                typeof(double),
                viewAttribute.Name,
                displayName,
                "EXTERNALPERSONALACTUALCUMULATEDCOSTS");

            property.BuiltInPropertyName = "ExternalPersonalActualCumulatedCosts";
            property.IsBuiltInProperty = true;

            return property;
        }

        /// <summary>
        /// The attribute is called PlannedBudget, but the column is CUMULATEDBUDGET and the
        /// built-in name is CumulatedBudget. The FreeBudget computation starts from this value.
        /// </summary>
        private TreeQueryProperty CreatePlannedBudgetProperty(
            TreeQueryTable attributeTable,
            ViewAttribute viewAttribute,
            string displayName)
        {
            var property = new TreeQueryColumnValueProperty(
                attributeTable,
                typeof(double),
                viewAttribute.Name,
                displayName,
                "CUMULATEDBUDGET");

            property.BuiltInPropertyName = "CumulatedBudget";
            property.IsBuiltInProperty = true;

            return property;
        }
        /// <summary>
        /// Custom property; CreateViewDatas sets it to internal planned minus internal planned
        /// cumulated costs.
        /// </summary>
        private TreeQueryProperty CreateRemainingInternalPersonalPlannedCostsProperty(
            TreeQueryTable attributeTable,
            ViewAttribute viewAttribute,
            string displayName)
        {
            var property = new TreeQueryCustomProperty(
                attributeTable,
                typeof(double),
                viewAttribute.Name,
                displayName);

            property.BuiltInPropertyName = "RemainingInternalPersonalPlannedCosts";
            property.IsBuiltInProperty = true;

            return property;
        }

        /// <summary>
        /// Custom property; CreateViewDatas sets it to external planned minus external planned
        /// cumulated costs.
        /// </summary>
        private TreeQueryProperty CreateRemainingExternalPersonalPlannedCostsProperty(
            TreeQueryTable attributeTable,
            ViewAttribute viewAttribute,
            string displayName)
        {
            var property = new TreeQueryCustomProperty(
                attributeTable,
                typeof(double),
                viewAttribute.Name,
                displayName);

            property.BuiltInPropertyName = "RemainingExternalPersonalPlannedCosts";
            property.IsBuiltInProperty = true;

            return property;
        }

        /// <summary>
        /// Custom property; CreateViewDatas sets it to additional planned minus additional actual
        /// costs.
        /// </summary>
        private TreeQueryProperty CreateRemainingAdditionalPlannedCostsProperty(
            TreeQueryTable attributeTable,
            ViewAttribute viewAttribute,
            string displayName)
        {
            var property = new TreeQueryCustomProperty(
                attributeTable,
                typeof(double),
                viewAttribute.Name,
                displayName);

            property.BuiltInPropertyName = "RemainingAdditionalPlannedCosts";
            property.IsBuiltInProperty = true;

            return property;
        }

        /// <summary>
        /// Custom property; CreateViewDatas sets it to internal planned minus internal actual
        /// cumulated costs.
        /// </summary>
        private TreeQueryProperty CreateRemainingInternalPersonalCostsProperty(
            TreeQueryTable attributeTable,
            ViewAttribute viewAttribute,
            string displayName)
        {
            var property = new TreeQueryCustomProperty(
                attributeTable,
                typeof(double),
                viewAttribute.Name,
                displayName);

            property.BuiltInPropertyName = "RemainingInternalPersonalCosts";
            property.IsBuiltInProperty = true;

            return property;
        }

        /// <summary>
        /// Custom property; CreateViewDatas sets it to external planned minus external actual
        /// cumulated costs.
        /// </summary>
        private TreeQueryProperty CreateRemainingExternalPersonalCostsProperty(
            TreeQueryTable attributeTable,
            ViewAttribute viewAttribute,
            string displayName)
        {
            var property = new TreeQueryCustomProperty(
                attributeTable,
                typeof(double),
                viewAttribute.Name,
                displayName);

            property.BuiltInPropertyName = "RemainingExternalPersonalCosts";
            property.IsBuiltInProperty = true;

            return property;
        }


        /// <summary>
        /// Custom property; CreateViewDatas sets it to additional planned cumulated plus additional
        /// planned minus additional actual cumulated costs.
        /// </summary>
        private TreeQueryProperty CreateRemainingAdditionalPlannedCumulatedCostsProperty(
            TreeQueryTable attributeTable,
            ViewAttribute viewAttribute,
            string displayName)
        {
            var property = new TreeQueryCustomProperty(
                attributeTable,
                typeof(double),
                viewAttribute.Name,
                displayName);

            property.BuiltInPropertyName = "RemainingAdditionalPlannedCumulatedCosts";
            property.IsBuiltInProperty = true;

            return property;
        }

        /// <summary>
        /// Custom property set to additional planned minus additional planned cumulated costs. This
        /// is a different figure from RemainingAdditionalPlannedCosts, which subtracts actual costs
        /// instead.
        /// </summary>
        private TreeQueryProperty CreateAdditionalPlannedRemainingCostsProperty(
            TreeQueryTable attributeTable,
            ViewAttribute viewAttribute,
            string displayName)
        {
            var property = new TreeQueryCustomProperty(
                attributeTable,
                typeof(double),
                viewAttribute.Name,
                displayName);

            property.BuiltInPropertyName = "AdditionalPlannedRemainingCosts";
            property.IsBuiltInProperty = true;

            return property;
        }

        #endregion

    }
}
