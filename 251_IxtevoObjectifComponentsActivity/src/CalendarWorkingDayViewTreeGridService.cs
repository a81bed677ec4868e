/*
 * Builds tree-grid view data for working-day records by mapping three built-in columns (StartDate,
 * WorkingKind and EndDate) to query properties and turning SQL result rows into
 * CalendarWorkingDayViewData objects. It describes either the WorkingDay table or its revision
 * table as the query source. QueryViewData runs the base query, then the subqueries, then the
 * manual composition subqueries, and only then passes the combined result to CreateViewDatas. For
 * each row, the WorkingDayTimeIntervals child composition is filled by handing its subquery rows
 * to the time-interval service. LoadSubTree later walks those same child collections, passing a
 * reduced depth or a matching sub-request down to the child service.
 * SetQueryContextForViewTypeComposition links a child query to a parent project or user calendar
 * through a hidden ID column.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
    public class CalendarWorkingDayViewTreeGridService : TreeGridServiceBase
    {
        /// <summary>
        /// Marks the column as built-in under the name "StartDate". CreateViewDatas uses that same
        /// string as the key into BuiltInPropertyQueryResultAliases to find the column's alias in
        /// each row, so the two strings must stay identical.
        /// </summary>
        private TreeQueryProperty CreateStartDateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, String displayName)
        {
            TreeQueryColumnValueProperty property = new TreeQueryColumnValueProperty(attributeTable, typeof(System.DateTime), viewAttribute.Name, displayName, "StartDate");
            property.BuiltInPropertyName = "StartDate";
            property.IsBuiltInProperty = true;
            return property;
        }
        /// <summary>
        /// Works like the start-date builder, but the property is typed as the WorkingKind enum, so
        /// CreateViewDatas can unbox the row value straight to that enum.
        /// </summary>
        private TreeQueryProperty CreateWorkingKindProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, String displayName)
        {
            TreeQueryColumnValueProperty property = new TreeQueryColumnValueProperty(attributeTable, typeof(Ixtevo.Objectif.Components.EntityComponent.EntityEnums.WorkingKind), viewAttribute.Name, displayName, "WorkingKind");
            property.BuiltInPropertyName = "WorkingKind";
            property.IsBuiltInProperty = true;
            return property;
        }
        /// <summary>
        /// Follows the same pattern as the start-date builder; "EndDate" is the key CreateViewDatas
        /// later reads.
        /// </summary>
        private TreeQueryProperty CreateEndDateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, String displayName)
        {
            TreeQueryColumnValueProperty property = new TreeQueryColumnValueProperty(attributeTable, typeof(System.DateTime), viewAttribute.Name, displayName, "EndDate");
            property.BuiltInPropertyName = "EndDate";
            property.IsBuiltInProperty = true;
            return property;
        }
        /// <summary>
        /// Every object that CreateViewDatas produces is of this type.
        /// </summary>
        public override Type ViewDataType
        {
            get{return typeof(Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.CalendarWorkingDayViewData);}
        }
        /// <summary>
        /// The alias and the revision flag are passed through unchanged; the table layout comes
        /// from GetQueryTable_WorkingDay.
        /// </summary>
        public override TreeQueryTable GetSourceTable(String aliasName, Boolean getRevisionTable)
        {
            return this.GetQueryTable_WorkingDay(aliasName, getRevisionTable);
        }
        public override String SourceEntityFullName
        {
            get {return "Ixtevo.Objectif.Components.EntityComponent.Entities.WorkingDay";}
        }
        public override String SourceEntityTableName
        {
            get {return "WorkingDay";}
        }
        public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, String viewTypeNavigationPath)
        {
            return null;
        }
        /// <summary>
        /// Chooses one of the three built-in property builders by the attribute name. A customized
        /// display name takes precedence over the raw attribute name. Any other name throws, so
        /// adding a column to the view type needs a branch here as well as a matching assignment in
        /// CreateViewDatas.
        /// </summary>
        public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
        {
            string displayName = customizedViewAttribute != null? customizedViewAttribute.DisplayName: viewAttribute.Name;
            if (viewAttribute.Name == "StartDate")
            {
                return this.CreateStartDateProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "WorkingKind")
            {
                return this.CreateWorkingKindProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "EndDate")
            {
                return this.CreateEndDateProperty(attributeTable, viewAttribute, displayName);
            }
            throw new Exception("Invalid property name");
        }
        /// <summary>
        /// A null parent row means the rows come from the base query. Otherwise only the subquery
        /// rows under queryKey that belong to that parent row are used. A null row set gives an
        /// empty list, never null.
        /// </summary>
        public override List<ViewData> CreateViewDatas(Ixtevo.RiaFramework.RiaServices.RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, String queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
        {
            List<ViewData> viewDatas = new List<ViewData>();
            IEnumerable<Hashtable> sqlResultRows;
            if (parentViewDataResultRow == null)
            {
                sqlResultRows = this.GetBaseQueryResultRows(queryResult);
            }
            else
            {
                sqlResultRows = this.GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
            }
            if (sqlResultRows == null)
            {
                return viewDatas;
            }
            foreach (Hashtable sqlResultRow in sqlResultRows)
            {
                CalendarWorkingDayViewData viewData = new CalendarWorkingDayViewData();
                // The id of the customized view type is used when one exists, and the plain view
                // type otherwise, so every view data in this list carries the same QueryId.
                viewData.QueryId = EntityService.GetEntityId(session, customizedViewType != null? customizedViewType : viewType);
                viewData.DataServiceKind = DataServiceKind.TreeQueryService;
                // The entity id is built from the row together with the query's context revision
                // point, so the same row read at another revision point can give a different id.
                viewData.EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, sqlResultRow, queryResult.TreeQuery.ContextRevisionPoint);
                // Each row must hold a boxed DateTime under the start-date alias; the unboxing
                // cast throws if the value is missing or of another type. The same holds for the
                // WorkingKind and EndDate casts below.
                viewData.StartDate = (System.DateTime)sqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["StartDate"]];
                viewData.WorkingKind = (Ixtevo.Objectif.Components.EntityComponent.EntityEnums.WorkingKind)sqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["WorkingKind"]];
                viewData.EndDate = (System.DateTime)sqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["EndDate"]];
                // Columns not consumed above, such as hidden context columns, are collected here.
                viewData.AdditionalValues = queryResult.GetAdditionalColumnValues(sqlResultRow);
                // This same row is passed on as the parent row, so the child intervals attached to
                // this view data are looked up for this working day.
                this.CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, sqlResultRow);
                viewDatas.Add(viewData);
            }
            return viewDatas;
        }
        /// <summary>
        /// Only tree-query child view types are handled, and among those only the
        /// WorkingDayTimeIntervals role. Compositions with any other role name are passed over, and
        /// no field of the view data is set for them.
        /// </summary>
        private void CreateChildViewDatasForViewCompositions(Ixtevo.RiaFramework.RiaServices.RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, CalendarWorkingDayViewData viewData, Hashtable viewDataSqlResultRow)
        {
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                ViewType childViewType = viewTypeComposition.ChildViewType;
                if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    CustomizedViewType customizedViewTypeChild = base.GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                    // The key is derived from the parent query and the composition. It must match
                    // the key under which the subquery result was stored, or SubQueryResult finds
                    // nothing.
                    String queryKey = base.GetQueryKey(queryResult.TreeQuery, viewTypeComposition);
                    if (viewTypeComposition.ChildRoleName == "WorkingDayTimeIntervals" )
                    {
                        TreeQuerySqlResult queryResultTemp = base.SubQueryResult(queryResult, queryKey);
                        // When no subquery result exists, WorkingDayTimeIntervals stays null
                        // rather than becoming an empty collection; LoadSubTree checks for that
                        // null and skips the composition.
                        if (queryResultTemp == null)
                        {
                            continue;
                        }
                        // The service returned for the child view type must be a
                        // CalendarWorkingDayTimeIntervalViewTreeGridService, or this cast throws
                        // InvalidCastException. The current row goes in as the parent row for the
                        // child's row selection.
                        List<ViewData> viewDatasTemp = ((CalendarWorkingDayTimeIntervalViewTreeGridService)base.GetTreeGridQueryService(session, viewTypeComposition.ChildViewType)).InternalCreateViewDatas(session, childViewType, customizedViewTypeChild, queryKey, queryResultTemp, viewDataSqlResultRow);
                        // Cast throws if any returned item is not a
                        // CalendarWorkingDayTimeIntervalViewData.
                        viewData.WorkingDayTimeIntervals = new ViewDataCollection<CalendarWorkingDayTimeIntervalViewData>(viewDatasTemp.Cast<CalendarWorkingDayTimeIntervalViewData>().ToList());
                    }
                }
            }
        }
        /// <summary>
        /// All three query stages run on one sql service, in this order, before any view data is
        /// built. CreateViewDatas then reads the accumulated Result with a null parent row, so it
        /// starts from the base rows.
        /// </summary>
        public override IEnumerable<ViewData> QueryViewData(Ixtevo.RiaFramework.RiaServices.RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
        {
            TreeQuerySqlService querySqlService = new TreeQuerySqlService(session, query);
            querySqlService.ExecuteSqlBaseQuery(queryContext);
            querySqlService.ExecuteSqlSubQueries();
            this.ExecuteSqlManualViewCompositionSubQueries(session, querySqlService, query, queryContext, viewType, customizedViewType);
            return this.CreateViewDatas(session, viewType, customizedViewType, query.Key, querySqlService.Result, null);
        }
        public void LoadViewDataForLazyChildCollections(Ixtevo.RiaFramework.RiaServices.RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, CalendarWorkingDayViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters)
        {
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
            }
            viewData.AreLazyChildrenLoaded = true;
        }
        /// <summary>
        /// With no request, depth limits the recursion: each child is loaded with depth - 1, and a
        /// call made with 0 returns at once. For example, depth 2 loads this level, calls each
        /// interval with 1, and those pass 0 further down. A negative depth never equals 0, so this
        /// level does not stop early. With a request, DontRefresh ends the call, lazy children are
        /// loaded only when the request asks for them, and a child is visited only if the request
        /// holds a sub-request for its ViewDataId.
        /// </summary>
        public override void LoadSubTree(Ixtevo.RiaFramework.RiaServices.RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
        {
            CalendarWorkingDayViewData _viewData = viewData as CalendarWorkingDayViewData;
            // Only CalendarWorkingDayViewData can be walked here, because its
            // WorkingDayTimeIntervals collection is read below.
            if (_viewData == null)
            {
                throw new System.ArgumentException("view data must be of type CalendarWorkingDayViewData", "viewData");
            }
            if (subTreeRequest == null)
            {
                if (depth == 0)
                {
                    return; //don't query deeper
                }
                this.LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, _viewData, subTreeRequest, depth, filters);
            }
            else
            {
                if (subTreeRequest.DontRefresh)
                {
                    return;
                }
                if (subTreeRequest.AreLazyChildrenLoaded)
                {
                    this.LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, _viewData, subTreeRequest, depth, filters);
                }
            }
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                ViewType childViewType = viewTypeComposition.ChildViewType;
                if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    CustomizedViewType customizedViewTypeChild = base.GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                    TreeGridServiceBase childAdapter = base.GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);
                    IEnumerable<ViewData> childViewDatas = null;
                    // Only the interval collection is walked. It is null when CreateViewDatas
                    // found no subquery result, and in that case childViewDatas stays null and
                    // this composition is skipped.
                    if (viewTypeComposition.ChildRoleName == "WorkingDayTimeIntervals" && _viewData.WorkingDayTimeIntervals != null)
                    {
                        childViewDatas = _viewData.WorkingDayTimeIntervals.Items;
                    }
                    if (childViewDatas != null)
                    {
                        foreach (ViewData childViewData in childViewDatas)
                        {
                            if (subTreeRequest == null)
                            {
                                childAdapter.LoadSubTree(session, customizedViewTypeChild, childViewType, childViewData, null, depth - 1, filters);
                                continue;
                            }
                            SubTreeRequest subTreeRequestChild;
                            // Children that have no entry in the request are not loaded at all, so
                            // a request names exactly which branches to refresh.
                            if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out subTreeRequestChild))
                            {
                                childAdapter.LoadSubTree(session, customizedViewTypeChild, childViewType, childViewData, subTreeRequestChild, depth - 1, filters);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// When the parent is a project calendar over the PROJECT entity or a user calendar over
        /// the USER entity, the parent's identifier table, alias and field are recorded on this
        /// query. A hidden Int64 ProjectID or UserID column of the working-day table is then added
        /// and set as the context property. Both the entity name and the full parent view type name
        /// must match exactly; for any other parent the query is left unchanged. The two branches
        /// cannot both apply, since EntityName holds one value.
        /// </summary>
        public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
        {
            if (parentQuery.SourceTable.EntityName == "PROJECT" && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectCalendarViewData")
            {
                thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
                thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;
                TreeQueryColumnValueProperty projectIdProperty = new TreeQueryColumnValueProperty(thisQuery.SourceTable, typeof(Int64), "ProjectID");
                projectIdProperty.IsHidden = true;
                thisQuery.TreeQueryProperties.Add(projectIdProperty);
                thisQuery.ContextProperty = projectIdProperty;
            }
            if (parentQuery.SourceTable.EntityName == "USER" && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.UserCalendarViewData")
            {
                thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
                thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;
                TreeQueryColumnValueProperty userIdProperty = new TreeQueryColumnValueProperty(thisQuery.SourceTable, typeof(Int64), "UserID");
                userIdProperty.IsHidden = true;
                thisQuery.TreeQueryProperties.Add(userIdProperty);
                thisQuery.ContextProperty = userIdProperty;
            }
        }
        /// <summary>
        /// Reports every composition under this view type as not lazily loaded, whatever the
        /// arguments.
        /// </summary>
        public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }
        public override ViewData QueryTreeGrid(RiaSession session, Object contextEntity, Int64 revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
        {
            return null;
        }
        /// <summary>
        /// The revision table has its own row id plus the entity id, revision point, revision kind
        /// and deleted-stub fields, so one working day can span several revision rows. The live
        /// table uses "WorkingDayID" as both the table and the entity identifier. For example,
        /// getRevisionTable true reads from "WorkingDayRevision", while the second constructor
        /// argument stays "WorkingDay" in both cases.
        /// </summary>
        public TreeQueryTable GetQueryTable_WorkingDay(String tableAlias, Boolean getRevisionTable)
        {
            TreeQueryTable sourceTable = new TreeQueryTable(getRevisionTable? "WorkingDayRevision": "WorkingDay", "WorkingDay", tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                sourceTable.TableIdentifierField = "WorkingDayRevisionID";
                sourceTable.EntityIdentifierField = "WorkingDayID";
                sourceTable.RevisionPointIdentifierField = "WorkingDayRevisionPointID";
                sourceTable.RevisionKindField = "RevisionKind";
                sourceTable.DeletedRevisionStubField = "DeletedRevisionStub";
                sourceTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.WorkingDayRevision";
                sourceTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.WorkingDayRevision";
                sourceTable.VersionField = "Version";
            }
            else
            {
                sourceTable.TableIdentifierField = "WorkingDayID";
                sourceTable.EntityIdentifierField = sourceTable.TableIdentifierField;
                sourceTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.WorkingDay";
                sourceTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.WorkingDay";
                sourceTable.VersionField = "Version";
            }
            return sourceTable;
        }
        /// <summary>
        /// Reports every composition as not manual, regardless of the arguments.
        /// </summary>
        public override Boolean IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }
        /// <summary>
        /// Reports every composition as not using a hierarchical id, regardless of the arguments.
        /// </summary>
        public override Boolean IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }
    }
}
