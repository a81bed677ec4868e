/*
 * Builds calendar rows for a tree grid. A calendar query is linked to its parent project, user or
 * project-user query through a hidden foreign-key column. QueryViewData runs the SQL base query
 * and its subqueries, then CreateViewDatas turns each result row into a CalendarDataViewData
 * holding four built-in columns. For each calendar, CreateChildViewDatasForViewCompositions hands
 * the matching working-weekday subquery rows to the working-weekday service. LoadSubTree later
 * walks those loaded weekday children recursively, lowering the depth by one per level.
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

    /// <summary>
    /// Tree-grid query service for calendars, reading from either the Calendar table or the
    /// CalendarRevision table.
    /// </summary>
    public class CalendarDataViewTreeGridService : TreeGridServiceBase
    {
        #region -------- Create Properties ----------

        /// <summary>
        /// Each factory below binds one built-in calendar attribute to a column value property
        /// typed for that column.
        /// </summary>
        private TreeQueryProperty CreateAvailableWorkingTimeUnitProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            // BuiltInPropertyName is the key later used in BuiltInPropertyQueryResultAliases when
            // the row is read in CreateViewDatas. Renaming it here without changing that lookup
            // would stop the column alias from being found.
            var property = new TreeQueryColumnValueProperty(attributeTable, typeof(TimeUnit), viewAttribute.Name, displayName, "AvailableWorkingTimeUnit") { BuiltInPropertyName = "AvailableWorkingTimeUnit", IsBuiltInProperty = true };
            return property;
        }

        private TreeQueryProperty CreateAvailableWorkingTimeProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            // Typed long, so CreateViewDatas unboxes this column with (long); the stored value
            // must be a boxed long or the unboxing throws InvalidCastException.
            var property = new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "AvailableWorkingTime") { BuiltInPropertyName = "AvailableWorkingTime", IsBuiltInProperty = true };
            return property;
        }

        private TreeQueryProperty CreateValidFromDateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            // Typed as nullable DateTime so rows without a start date can still be represented.
            var property = new TreeQueryColumnValueProperty(attributeTable, typeof(DateTime?), viewAttribute.Name, displayName, "ValidFromDate") { BuiltInPropertyName = "ValidFromDate", IsBuiltInProperty = true };
            return property;
        }

        private TreeQueryProperty CreateValidToDateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            // Nullable like ValidFromDate, so a calendar row may have no end date.
            var property = new TreeQueryColumnValueProperty(attributeTable, typeof(DateTime?), viewAttribute.Name, displayName, "ValidToDate") { BuiltInPropertyName = "ValidToDate", IsBuiltInProperty = true };
            return property;
        }

        #endregion

        public override Type ViewDataType
        {
            get { return typeof(CalendarDataViewData); }
        }

        /// <summary>
        /// Delegates to GetQueryTable_Calendar, so getRevisionTable chooses between the Calendar
        /// table and the CalendarRevision table.
        /// </summary>
        public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
        {
            return this.GetQueryTable_Calendar(aliasName, getRevisionTable);
        }

        public override string SourceEntityFullName
        {
            get { return @"Ixtevo.Objectif.Components.EntityComponent.Entities.Calendar"; }
        }

        public override string SourceEntityTableName
        {
            get { return @"Calendar"; }
        }

        /// <summary>
        /// Returns no join for any view type path.
        /// </summary>
        public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
        {
            return null;
        }

        /// <summary>
        /// Supports only the four built-in calendar attributes; every other attribute name is
        /// rejected.
        /// </summary>
        public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
        {
            // A customized attribute's DisplayName takes priority, e.g. a customized ValidToDate
            // shown as "Ends" gets "Ends"; without a customization the display name is the
            // attribute name itself.
            string displayName = customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;

            if (viewAttribute.Name == "AvailableWorkingTimeUnit")
            {
                return this.CreateAvailableWorkingTimeUnitProperty(attributeTable, viewAttribute, displayName);
            }

            if (viewAttribute.Name == "AvailableWorkingTime")
            {
                return this.CreateAvailableWorkingTimeProperty(attributeTable, viewAttribute, displayName);
            }

            if (viewAttribute.Name == "ValidFromDate")
            {
                return this.CreateValidFromDateProperty(attributeTable, viewAttribute, displayName);
            }

            if (viewAttribute.Name == "ValidToDate")
            {
                return this.CreateValidToDateProperty(attributeTable, viewAttribute, displayName);
            }

            // Reached for any attribute name not matched above, e.g. a misspelled "ValidFrom".
            throw new Exception("Invalid property name");
        }

        /// <summary>
        /// Runs once for the top-level calendars (parentViewDataResultRow null) and again from a
        /// parent service for calendars nested under a parent row.
        /// </summary>
        public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
        {
            var viewDatas = new List<ViewData>();
            // Top-level calls take all base query rows; nested calls take only the subquery rows
            // under queryKey that belong to the given parent row.
            var sqlResultRows = parentViewDataResultRow == null ? this.GetBaseQueryResultRows(queryResult) : this.GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
            // No result rows yields an empty list rather than null.
            if (sqlResultRows == null)
            {
                return viewDatas;
            }

            foreach (Hashtable sqlRow in sqlResultRows)
            {
                var viewData = new CalendarDataViewData();
                // The customized view type, when present, supplies the query id in place of the
                // base view type.
                viewData.QueryId = EntityService.GetEntityId(session, (object)customizedViewType ?? viewType);
                viewData.DataServiceKind = DataServiceKind.TreeQueryService;
                // The entity id is built from the source table's identifier fields and the query's
                // context revision point, so revision queries identify the calendar version they
                // read.
                viewData.EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, sqlRow, queryResult.TreeQuery.ContextRevisionPoint);
                // Each built-in value is read through the result alias registered for its
                // BuiltInPropertyName; these casts depend on the types given in the
                // Create...Property factories above.
                viewData.AvailableWorkingTimeUnit = (TimeUnit)sqlRow[queryResult.BuiltInPropertyQueryResultAliases["AvailableWorkingTimeUnit"]];
                viewData.AvailableWorkingTime = (long)sqlRow[queryResult.BuiltInPropertyQueryResultAliases["AvailableWorkingTime"]];
                viewData.ValidFromDate = (DateTime?)sqlRow[queryResult.BuiltInPropertyQueryResultAliases["ValidFromDate"]];
                viewData.ValidToDate = (DateTime?)sqlRow[queryResult.BuiltInPropertyQueryResultAliases["ValidToDate"]];
                // Any non-built-in columns in the row are carried over as additional values.
                viewData.AdditionalValues = queryResult.GetAdditionalColumnValues(sqlRow);

                // Children are attached before the calendar is added, so every returned view data
                // already holds its weekday collection when a subquery result exists.
                this.CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, sqlRow);

                viewDatas.Add(viewData);
            }

            return viewDatas;
        }

        /// <summary>
        /// Fills the child collections of one calendar from subquery results already fetched, using
        /// the calendar's own SQL row to select its children.
        /// </summary>
        private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, CalendarDataViewData viewData, Hashtable viewDataSqlResultRow)
        {
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                ViewType childViewType = viewTypeComposition.ChildViewType;
                // Child view types that are not tree-query view types are skipped, because there
                // is no tree-query result to read for them.
                if (!TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    continue;
                }
                CustomizedViewType customizedChildViewType = this.GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                string queryKey = this.GetQueryKey(queryResult.TreeQuery, viewTypeComposition);

                // Only the WorkingWeekdays role is handled; compositions with any other role name
                // produce no children here.
                if (viewTypeComposition.ChildRoleName == "WorkingWeekdays")
                {
                    TreeQuerySqlResult subQueryResult = this.SubQueryResult(queryResult, queryKey);
                    // Without a subquery result, WorkingWeekdays stays unset, which LoadSubTree
                    // treats as having no children.
                    if (subQueryResult != null)
                    {
                        // The cast assumes the child view type is served by
                        // CalendarWorkingWeekdayViewTreeGridService; any other service type throws
                        // InvalidCastException.
                        var treeGridService = (CalendarWorkingWeekdayViewTreeGridService)this.GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);
                        // The calendar's row is passed as the parent row, so the weekday service
                        // keeps only subquery rows belonging to this calendar.
                        var viewDatas = treeGridService.InternalCreateViewDatas(session, childViewType, customizedChildViewType, queryKey, subQueryResult, viewDataSqlResultRow);

                        // Each returned item is cast to CalendarWorkingWeekdayViewData, so a view
                        // data of another type makes the cast throw.
                        viewData.WorkingWeekdays = new ViewDataCollection<CalendarWorkingWeekdayViewData>(viewDatas.Cast<CalendarWorkingWeekdayViewData>().ToList());
                    }
                }

            }
        }

        /// <summary>
        /// Entry point for a calendar query.
        /// </summary>
        public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
        {
            var sqlService = new TreeQuerySqlService(session, query);
            // The base query and all subqueries must run before CreateViewDatas, because that
            // method and its child step read from sqlService.Result, including subquery results.
            sqlService.ExecuteSqlBaseQuery(queryContext);
            sqlService.ExecuteSqlSubQueries();
            this.ExecuteSqlManualViewCompositionSubQueries(session, sqlService, query, queryContext, viewType, customizedViewType);

            // A null parent row selects the base query rows, i.e. the top-level calendars.
            var viewDatas = this.CreateViewDatas(session, viewType, customizedViewType, query.Key, sqlService.Result, null);
            return viewDatas;
        }

        /// <summary>
        /// Marks the calendar's lazy children as loaded; no composition is queried per iteration.
        /// </summary>
        public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, CalendarDataViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters)
        {
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
            }

            viewData.AreLazyChildrenLoaded = true;
        }

        /// <summary>
        /// Recursively loads children of an already built calendar. A null subTreeRequest means
        /// load by depth; a non-null one limits loading to the children it names.
        /// </summary>
        public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
        {
            // Only CalendarDataViewData is accepted; any other view data type throws
            // ArgumentException naming the viewData parameter.
            var thisViewData = viewData as CalendarDataViewData;
            if (thisViewData == null)
            {
                throw new ArgumentException(@"view data must be of type CalendarDataViewData", "viewData");
            }

            if (subTreeRequest == null)
            {
                // With no request, depth 0 ends the walk here, before any child is visited.
                if (depth == 0)
                {
                    return;
                }

                this.LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, thisViewData, subTreeRequest, depth, filters);
            }
            else
            {
                // DontRefresh ends the call before lazy loading and before the child walk.
                if (subTreeRequest.DontRefresh)
                {
                    return;
                }

                // With a request, lazy children are loaded only when the request says they were
                // loaded before.
                if (subTreeRequest.AreLazyChildrenLoaded)
                {
                    this.LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, thisViewData, subTreeRequest, depth, filters);
                }
            }

            // The child walk below runs for both request and no-request calls, unless one of the
            // early returns above was taken.
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                ViewType childViewType = viewTypeComposition.ChildViewType;
                if (!TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    continue;
                }

                CustomizedViewType customizedChildViewType = this.GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);

                // The service is looked up per composition and used for every child of that
                // composition.
                TreeGridServiceBase treeGridService = this.GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);

                IEnumerable<ViewData> childViewDatas = null;
                // Only the WorkingWeekdays role supplies children, and only after CreateViewDatas
                // has filled the collection.
                if (viewTypeComposition.ChildRoleName == "WorkingWeekdays" && thisViewData.WorkingWeekdays != null)
                {
                    childViewDatas = thisViewData.WorkingWeekdays.Items;
                }

                if (childViewDatas != null)
                {
                    foreach (ViewData childViewData in childViewDatas)
                    {
                        if (subTreeRequest == null)
                        {
                            // Children get depth - 1, e.g. a call with depth 1 visits each weekday
                            // with depth 0.
                            treeGridService.LoadSubTree(session, customizedChildViewType, childViewType, childViewData, null, depth - 1, filters);
                        }
                        else
                        {
                            SubTreeRequest childSubTreeRequest;
                            // Only children whose ViewDataId has a sub-request are visited; the
                            // others are skipped, whatever the depth.
                            if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out childSubTreeRequest))
                            {
                                treeGridService.LoadSubTree(session, customizedChildViewType, childViewType, childViewData, childSubTreeRequest, depth - 1, filters);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Links a calendar query to its parent query when the calendar is nested under a project,
        /// user or project-user view. Both the parent table's entity name and the parent view
        /// type's full name must match; otherwise no context is set. The entity names differ, so at
        /// most one branch runs.
        /// </summary>
        public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
        {
            if (parentQuery.SourceTable.EntityName == "PROJECT" && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectCalendarViewData")
            {
                // The parent's identifier table, alias and field tell the calendar query which
                // parent value to filter by.
                thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
                thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;

                // Hidden column ProjectID on the calendar table is added to the query and made its
                // context property, so calendars are matched to the parent project id.
                var property = new TreeQueryColumnValueProperty(thisQuery.SourceTable, typeof(long), "ProjectID") { IsHidden = true };
                thisQuery.TreeQueryProperties.Add(property);
                thisQuery.ContextProperty = property;
            }

            if (parentQuery.SourceTable.EntityName == "USER" && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.UserCalendarViewData")
            {
                thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
                thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;

                // Same linkage as the project case, through a hidden UserID column.
                var property = new TreeQueryColumnValueProperty(thisQuery.SourceTable, typeof(long), "UserID") { IsHidden = true };
                thisQuery.TreeQueryProperties.Add(property);
                thisQuery.ContextProperty = property;
            }

            if (parentQuery.SourceTable.EntityName == "PROJECTUSER" && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectUserCalendarViewData")
            {
                thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
                thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;

                // Same linkage again, through a hidden ProjectUserID column.
                var property = new TreeQueryColumnValueProperty(thisQuery.SourceTable, typeof(long), "ProjectUserID") { IsHidden = true };
                thisQuery.TreeQueryProperties.Add(property);
                thisQuery.ContextProperty = property;
            }
        }

        public override void SetQueryContextForViewTypeExtension(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeExtension viewTypeExtension)
        {
            // Calendars cannot be attached to a parent through a view type extension; any such
            // call throws.
            throw new NotSupportedException();
        }

        public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            // No calendar composition is reported as lazy, whatever the parent.
            return false;
        }

        public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
        {
            // Returns no view data for any context entity or filter.
            return null;
        }

        /// <summary>
        /// Describes the calendar source table. The CalendarRevision table is used when revision
        /// data is requested and the Calendar table otherwise, with the logical name "Calendar" in
        /// both cases.
        /// </summary>
        public TreeQueryTable GetQueryTable_Calendar(string tableAlias, bool getRevisionTable)
        {
            TreeQueryTable table = new TreeQueryTable(getRevisionTable ? "CalendarRevision" : "Calendar", "Calendar", tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                // Revision rows have their own id, CalendarRevisionID, while CalendarID identifies
                // the calendar shared by all its revisions. Revision point, revision kind and
                // deleted-stub fields are set only on this branch.
                table.TableIdentifierField = "CalendarRevisionID";
                table.EntityIdentifierField = "CalendarID";
                table.RevisionPointIdentifierField = "CalendarRevisionPointID";
                table.RevisionKindField = "RevisionKind";
                table.DeletedRevisionStubField = "DeletedRevisionStub";
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.CalendarRevision";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.CalendarRevision";
                table.VersionField = "Version";
            }
            else
            {
                table.TableIdentifierField = "CalendarID";
                // In the live table the row id and the entity id are the same CalendarID column.
                table.EntityIdentifierField = table.TableIdentifierField;
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.Calendar";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.Calendar";
                table.VersionField = "Version";
            }
            return table;
        }

        public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            // No calendar composition is treated as manual, whatever the parent.
            return false;
        }

        public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            // Calendar relationships are never reported as using hierarchical ids.
            return false;
        }

    }
}
