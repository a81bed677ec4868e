/*
 * Builds and runs tree-grid queries over activity working-time records and turns each result row
 * into an ActivityWorkingTimeRecordingViewData. GetSourceTable supplies the working-time table as
 * the query root. CreateQueryJoinForViewTypePath joins project-user from that table and user from
 * project-user. CreateProperty maps each view attribute to a column property tagged with a
 * built-in name. QueryViewData runs the base query, its sub-queries and the manual composition
 * sub-queries on one TreeQuerySqlService, then hands the result to CreateViewDatas, which reads
 * the values back by those built-in names. Each GetQueryTable_ method describes either the live or
 * the revision table of one entity, and a parent table's revision flag decides which variant and
 * id column its joined tables use.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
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
using System;
using System.Collections;
using System.Collections.Generic;
using TreeQueryMetaData = Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
    /// <summary>
    /// Tree-grid query service whose source entity is ACTIVITYWORKINGTIME; the built-in names set
    /// by the Create*Property helpers must match the keys CreateViewDatas looks up, so renaming one
    /// side means renaming the other.
    /// </summary>
    public class ActivityWorkingTimeRecordingViewTreeGridService : TreeGridServiceBase
    {
        /// <summary>
        /// Maps the DATEVALUE column as a nullable DateTime under the built-in name DateValue,
        /// which CreateViewDatas later uses to find the result alias; because the type is nullable,
        /// rows without a date simply give a null DateValue.
        /// </summary>
        private TreeQueryProperty CreateDateValueProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var property = new TreeQueryColumnValueProperty(attributeTable, typeof(DateTime?), viewAttribute.Name, displayName, "DATEVALUE");
            property.BuiltInPropertyName = "DateValue";
            property.IsBuiltInProperty = true;
            return property;
        }
        /// <summary>
        /// Maps INTERNALCOSTS under the built-in name Costs; CreateViewDatas unboxes this value as
        /// a non-nullable Double, so every row must carry a numeric value here.
        /// </summary>
        private TreeQueryProperty CreateCostsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var property = new TreeQueryColumnValueProperty(attributeTable, typeof(double), viewAttribute.Name, displayName, "INTERNALCOSTS");
            property.BuiltInPropertyName = "Costs";
            property.IsBuiltInProperty = true;
            return property;
        }
        /// <summary>
        /// Tells the framework which view-data class this service produces; it must agree with the
        /// type CreateViewDatas instantiates and LoadSubTree checks for.
        /// </summary>
        public override Type ViewDataType
        {
            get
            {
                return typeof(ActivityWorkingTimeRecordingViewData);
            }
        }
        /// <summary>
        /// Supplies the joins this service knows for navigation paths and returns null for any
        /// other path. The parent's IsRevisionTable flag is passed to the joined table, so a
        /// revision query stays on revision tables across the join, and it also picks the key
        /// column: ProjectUserID or UserID on revision tables, ID on live ones.
        /// </summary>
        public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQueryMetaData.TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
        {
            // All three conditions must hold: the parent entity name, the navigation property and
            // the exact target type name, so a ProjectUser navigation to another type gets no join
            // here.
            if (parentTable.EntityName == "ACTIVITYWORKINGTIME" && viewTypePath.NavigationProperty == "ProjectUser" && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser")
            {
                return new TreeQueryMetaData.TreeQueryJoin(viewTypeNavigationPath, parentTable, null, "PROJECTUSER", GetQueryTable_ProjectUser(treeQuery.CreateTableAlias("ProjectUser"), parentTable.IsRevisionTable), null, parentTable.IsRevisionTable ? "ProjectUserID" : "ID") { IsBuiltIn = true };
            }
            // This branch only matches a PROJECTUSER parent, such as the table the first branch
            // creates, so User is reached through ProjectUser rather than directly from the
            // working-time table.
            if (parentTable.EntityName == "PROJECTUSER" && viewTypePath.NavigationProperty == "User" && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.User")
            {
                return new TreeQueryMetaData.TreeQueryJoin(viewTypeNavigationPath, parentTable, null, "USER", GetQueryTable_User(treeQuery.CreateTableAlias("User"), parentTable.IsRevisionTable), null, parentTable.IsRevisionTable ? "UserID" : "ID") { IsBuiltIn = true };
            }
            return null;
        }
        /// <summary>
        /// Picks the display name from the customized attribute when one exists, otherwise uses the
        /// attribute name, then dispatches on exact, case-sensitive attribute names. Note that the
        /// attribute names contain spaces ("User Id", "ProjectUser IsActive") while the built-in
        /// names the helpers assign do not ("UserId", "ProjectUserIsActive").
        /// </summary>
        public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
        {
            var displayName = customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;
            if (viewAttribute.Name == "DateValue")
            {
                return this.CreateDateValueProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "Costs")
            {
                return this.CreateCostsProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "ActualWorkingTime")
            {
                return this.CreateActualWorkingTimeProperty(attributeTable, viewAttribute, displayName);
            }
            // The attribute name here includes a space, but CreateUserIdProperty registers it
            // under the built-in name UserId, which is the name CreateViewDatas passes to
            // GetResultEntityId.
            if (viewAttribute.Name == "User Id")
            {
                return this.CreateUserIdProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "ProjectUser IsActive")
            {
                return this.CreateProjectUserIsActiveProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "ProjectUser Id")
            {
                return this.CreateProjectUserIdProperty(attributeTable, viewAttribute, displayName);
            }
            // Any attribute name other than the six above throws, so each attribute of the view
            // type must be one of them.
            throw new Exception("Invalid property name");
        }
        /// <summary>
        /// Walks the child compositions of the view type and, for each one whose child is a
        /// tree-query view type, resolves the customized child view and the query key against this
        /// result's tree query.
        /// </summary>
        private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, ActivityWorkingTimeRecordingViewData viewData, Hashtable viewDataSqlResultRow)
        {
            foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                if (TreeQueryViewType.IsTreeQueryViewType(viewTypeComposition.ChildViewType))
                {
                    this.GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                    this.GetQueryKey(queryResult.TreeQuery, viewTypeComposition);
                }
            }
        }
        /// <summary>
        /// All three steps run on the same TreeQuerySqlService instance, base query first, and its
        /// Result is read only after the sub-queries and manual composition sub-queries have run.
        /// Passing a null parent row makes CreateViewDatas take the base-query rows.
        /// </summary>
        public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQueryMetaData.TreeQuery query, TreeQueryMetaData.TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
        {
            var queryService = new TreeQuerySqlService(session, query);
            queryService.ExecuteSqlBaseQuery(queryContext);
            queryService.ExecuteSqlSubQueries();
            this.ExecuteSqlManualViewCompositionSubQueries(session, queryService, query, queryContext, viewType, customizedViewType);
            return this.CreateViewDatas(session, viewType, customizedViewType, query.Key, queryService.Result, null);
        }
        /// <summary>
        /// Sets AreLazyChildrenLoaded on the given view data; LoadSubTree calls it when there is no
        /// sub-tree request and the depth is non-zero, or when the request asks for lazy children.
        /// </summary>
        public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ActivityWorkingTimeRecordingViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters)
        {
            foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
            }
            viewData.AreLazyChildrenLoaded = true;
        }
        /// <summary>
        /// Loads children level by level, passing depth - 1 to each child service. Without a
        /// request the depth alone decides how far to go; with a request, only children for which
        /// the request holds a sub-request are descended into.
        /// </summary>
        public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
        {
            // The as-cast turns any other ViewData type into null, which becomes an
            // ArgumentException naming the viewData parameter instead of an InvalidCastException.
            var thisViewData = viewData as ActivityWorkingTimeRecordingViewData;
            if (thisViewData == null)
            {
                throw new ArgumentException("view data must be of type ActivityWorkingTimeRecordingViewData", "viewData");
            }
            // With no request, depth 0 returns before anything is marked or loaded; for example,
            // depth 2 marks lazy children loaded and then goes on to the compositions with depth 1
            // for the next level.
            if (subTreeRequest == null)
            {
                if (depth == 0)
                {
                    return;
                }
                this.LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, thisViewData, subTreeRequest, depth, filters);
            }
            else
            {
                // DontRefresh returns before either the lazy-children flag or any child
                // composition is touched.
                if (subTreeRequest.DontRefresh)
                {
                    return;
                }
                // With a request, lazy children are marked loaded only when the request itself
                // says they were loaded.
                if (subTreeRequest.AreLazyChildrenLoaded)
                {
                    this.LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, thisViewData, subTreeRequest, depth, filters);
                }
            }
            // load view datas for regular composition
            foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                ViewType childViewType = viewTypeComposition.ChildViewType;
                // Compositions whose child view type is not a tree-query view type are skipped.
                if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    CustomizedViewType customizedChildViewType = this.GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                    // The child view type resolves its own query service, so each level of the
                    // tree is loaded by that type's LoadSubTree and not by this class.
                    var childViewQueryService = this.GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);
                    IEnumerable<ViewData> childViewDatas = null;
                    if (childViewDatas != null)
                    {
                        foreach (var childViewData in childViewDatas)
                        {
                            if (subTreeRequest == null)
                            {
                                childViewQueryService.LoadSubTree(session, customizedChildViewType, childViewType, childViewData, null, depth - 1, filters);
                            }
                            else
                            {
                                SubTreeRequest childSubTreeRequest;
                                if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out childSubTreeRequest))
                                {
                                    childViewQueryService.LoadSubTree(session, customizedChildViewType, childViewType, childViewData, childSubTreeRequest, depth - 1, filters);
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Links a child query to its parent only when the parent query is over ACTIVITY and the
        /// parent view type is ActivityTimeRecordingViewData; for any other parent nothing is set.
        /// The parent's source table and its entity identifier alias and field become the context
        /// identifier, and a hidden long column named ACTIVITY on this query's source table is
        /// added and made the ContextProperty.
        /// </summary>
        public override void SetQueryContextForViewTypeComposition(TreeQueryMetaData.TreeQuery parentQuery, TreeQueryMetaData.TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
        {
            if (parentQuery.SourceTable.EntityName == "ACTIVITY" && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityTimeRecordingViewData")
            {
                thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
                thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;
                var column = new TreeQueryColumnValueProperty(
                    thisQuery.SourceTable,
                    typeof(long),
                    "ACTIVITY");
                column.IsHidden = true;
                thisQuery.TreeQueryProperties.Add(column);
                thisQuery.ContextProperty = column;
            }
        }
        /// <summary>
        /// Answers false for every composition, so no child composition of this view type is
        /// treated as lazily loaded.
        /// </summary>
        public override bool IsLazyLoadViewTypeComposition(TreeQueryMetaData.TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }
        public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
        {
            return null;
        }
        /// <summary>
        /// Describes the activity-time table. The revision variant has its own row id, keeps the
        /// entity id in ActivityTimeID and records the revision point and revision kind, while the
        /// live variant uses ID for both row and entity id.
        /// </summary>
        public TreeQueryTable GetQueryTable_ActivityTime(string tableAlias, bool getRevisionTable)
        {
            // Only the first name differs between the live and revision variants; the second stays
            // ACTIVITYTIME either way.
            var table = new TreeQueryTable(getRevisionTable ? "ActivityTimeRevision" : "ACTIVITYTIME", "ACTIVITYTIME", tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                table.TableIdentifierField = "ActivityTimeRevisionID";
                table.EntityIdentifierField = "ActivityTimeID";
                table.RevisionPointIdentifierField = "ActivityTimeRevisionPointID";
                table.RevisionKindField = "RevisionKind";
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ActivityTimeRevision";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ActivityTimeRevision";
                table.VersionField = "Version";
            }

            else
            {
                table.TableIdentifierField = "ID";
                table.EntityIdentifierField = table.TableIdentifierField;
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityTime";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityTime";
                table.VersionField = "Version";
            }
            return table;
        }
        /// <summary>
        /// The query root is always the working-time table, matching SourceEntityTableName and
        /// SourceEntityFullName below.
        /// </summary>
        public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
        {
            return this.GetQueryTable_ActivityWorkingTime(aliasName, getRevisionTable);
        }
        /// <summary>
        /// Describes the project-user table, whose super type is the IElement entity or
        /// IElementRevision. Unlike most tables here, neither variant sets a version field, and the
        /// revision variant sets no revision kind field.
        /// </summary>
        public TreeQueryTable GetQueryTable_ProjectUser(string tableAlias, bool getRevisionTable)
        {
            var table = new TreeQueryTable(getRevisionTable ? "ProjectUserRevision" : "PROJECTUSER", "PROJECTUSER", tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                table.TableIdentifierField = "ProjectUserRevisionID";
                table.EntityIdentifierField = "ProjectUserID";
                table.RevisionPointIdentifierField = "ProjectUserRevisionPointID";
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectUserRevision";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }

            else
            {
                table.TableIdentifierField = "ID";
                table.EntityIdentifierField = table.TableIdentifierField;
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }
            // The IElement base table is built with the same revision flag and an alias derived
            // from this one, for example alias A gives A_IElement, so both parts of a project user
            // come from the same variant.
            table.BaseTable = this.GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
            return table;
        }
        /// <summary>
        /// Full type name of the source entity; it names the same entity as SourceEntityTableName
        /// and the table GetSourceTable returns.
        /// </summary>
        public override string SourceEntityFullName
        {
            get
            {
                return "Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityWorkingTime";
            }
        }
        public override string SourceEntityTableName
        {
            get
            {
                return "ACTIVITYWORKINGTIME";
            }
        }
        /// <summary>
        /// Describes the IElement base table shared by project users and users. The live variant
        /// uses IElementID rather than ID as its id column, and only the revision variant has a
        /// deleted-revision-stub field.
        /// </summary>
        public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
        {
            var table = new TreeQueryTable(getRevisionTable ? "IElementRevision" : "IElement", "IElement", tableAlias, getRevisionTable);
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
            // These hierarchy and stereotype settings apply to both variants alike.
            table.HierarchyIdPathField = "HierarchicalOwnerId";
            table.IsElementUserdefinedPropertiesOwner = true;
            table.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";
            return table;
        }
        /// <summary>
        /// Builds one view data per result row. With no parent row it reads the base-query rows;
        /// with a parent row it reads the sub-query rows under queryKey that belong to that parent.
        /// A null row set yields an empty list rather than an exception.
        /// </summary>
        public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
        {
            var retVal = new List<ViewData>();
            IEnumerable<Hashtable> thisResultRows;
            if (parentViewDataResultRow == null)
            {
                thisResultRows = this.GetBaseQueryResultRows(queryResult);
            }
            else
            {
                thisResultRows = this.GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
            }
            if (thisResultRows == null)
            {
                return retVal;
            }
            foreach (Hashtable viewDataResultRow in thisResultRows)
            {
                ActivityWorkingTimeRecordingViewData viewData = new ActivityWorkingTimeRecordingViewData();
                // QueryId is the entity id of the customized view type when one exists, otherwise
                // that of the view type itself.
                viewData.QueryId = EntityService.GetEntityId(session, (object)customizedViewType ?? viewType);
                viewData.DataServiceKind = DataServiceKind.TreeQueryService;
                // The entity id is derived from the source table and the row, with the query's
                // ContextRevisionPoint passed along.
                viewData.EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, viewDataResultRow, queryResult.TreeQuery.ContextRevisionPoint);
                viewData.DateValue = (DateTime?)viewDataResultRow[queryResult.BuiltInPropertyQueryResultAliases["DateValue"]];
                // Unboxing to Double requires a boxed double; a null or a value of another numeric
                // type in the row throws here.
                viewData.Costs = (Double)viewDataResultRow[queryResult.BuiltInPropertyQueryResultAliases["Costs"]];
                // Unboxing to Int64 requires a boxed long exactly; a boxed Int32, for example,
                // throws InvalidCastException even though the value would fit.
                viewData.ActualWorkingTime = (Int64)viewDataResultRow[queryResult.BuiltInPropertyQueryResultAliases["ActualWorkingTime"]];
                // The two id values are resolved by built-in name and entity name through
                // GetResultEntityId, not by a direct alias lookup like the columns above.
                viewData.UserId = queryResult.GetResultEntityId(viewDataResultRow, "UserId", "USER");
                // The as-cast turns null or any non-boolean value into a null Boolean?, so such
                // rows give false instead of throwing.
                viewData.ProjectUserIsActive = (viewDataResultRow[queryResult.BuiltInPropertyQueryResultAliases["ProjectUserIsActive"]] as Boolean?).GetValueOrDefault();
                viewData.ProjectUserId = queryResult.GetResultEntityId(viewDataResultRow, "ProjectUserId", "PROJECTUSER");
                viewData.AdditionalValues = queryResult.GetAdditionalColumnValues(viewDataResultRow);
                this.CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, viewDataResultRow);
                retVal.Add(viewData);
            }
            return retVal;
        }
        /// <summary>
        /// Maps ACTUALWORKINGTIME as Int64 under the built-in name ActualWorkingTime;
        /// CreateViewDatas unboxes it as Int64, so the declared type and the column's runtime type
        /// must agree.
        /// </summary>
        private TreeQueryProperty CreateActualWorkingTimeProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var property = new TreeQueryColumnValueProperty(attributeTable, typeof(Int64), viewAttribute.Name, displayName, "ACTUALWORKINGTIME");
            property.BuiltInPropertyName = "ActualWorkingTime";
            property.IsBuiltInProperty = true;
            return property;
        }
        /// <summary>
        /// Describes the work-time description table with the same live and revision layout as the
        /// activity-time table.
        /// </summary>
        public TreeQueryTable GetQueryTable_WorkTimeDescription(string tableAlias, bool getRevisionTable)
        {
            var table = new TreeQueryTable(getRevisionTable ? "WorkTimeDescriptionRevision" : "WORKTIMEDESCRIPTION", "WORKTIMEDESCRIPTION", tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                table.TableIdentifierField = "WorkTimeDescriptionRevisionID";
                table.EntityIdentifierField = "WorkTimeDescriptionID";
                table.RevisionPointIdentifierField = "WorkTimeDescriptionRevisionPointID";
                table.RevisionKindField = "RevisionKind";
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.WorkTimeDescriptionRevision";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.WorkTimeDescriptionRevision";
                table.VersionField = "Version";
            }
            else
            {
                table.TableIdentifierField = "ID";
                table.EntityIdentifierField = table.TableIdentifierField;
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.WorkTimeDescription";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.WorkTimeDescription";
                table.VersionField = "Version";
            }
            return table;
        }
        /// <summary>
        /// Describes the source table itself. Like IElement, its revision variant also carries a
        /// deleted-revision-stub field, which the other entity-specific tables here do not set.
        /// </summary>
        public TreeQueryTable GetQueryTable_ActivityWorkingTime(string tableAlias, bool getRevisionTable)
        {
            var table = new TreeQueryTable(getRevisionTable ? "ActivityWorkingTimeRevision" : "ACTIVITYWORKINGTIME", "ACTIVITYWORKINGTIME", tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                table.TableIdentifierField = "ActivityWorkingTimeRevisionID";
                table.EntityIdentifierField = "ActivityWorkingTimeID";
                table.RevisionPointIdentifierField = "ActivityWorkingTimeRevisionPointID";
                table.RevisionKindField = "RevisionKind";
                table.DeletedRevisionStubField = "DeletedRevisionStub";
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ActivityWorkingTimeRevision";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ActivityWorkingTimeRevision";
                table.VersionField = "Version";
            }
            else
            {
                table.TableIdentifierField = "ID";
                table.EntityIdentifierField = table.TableIdentifierField;
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityWorkingTime";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityWorkingTime";
                table.VersionField = "Version";
            }
            return table;
        }
        /// <summary>
        /// Describes the working-time description table, laid out like the work-time description
        /// table but under its own names.
        /// </summary>
        public TreeQueryTable GetQueryTable_WorkingTimeDescription(string tableAlias, bool getRevisionTable)
        {
            var table = new TreeQueryTable(getRevisionTable ? "WorkingTimeDescriptionRevision" : "WORKINGTIMEDESCRIPTION", "WORKINGTIMEDESCRIPTION", tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                table.TableIdentifierField = "WorkingTimeDescriptionRevisionID";
                table.EntityIdentifierField = "WorkingTimeDescriptionID";
                table.RevisionPointIdentifierField = "WorkingTimeDescriptionRevisionPointID";
                table.RevisionKindField = "RevisionKind";
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.WorkingTimeDescriptionRevision";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.WorkingTimeDescriptionRevision";
                table.VersionField = "Version";
            }
            else
            {
                table.TableIdentifierField = "ID";
                table.EntityIdentifierField = table.TableIdentifierField;
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.WorkingTimeDescription";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.WorkingTimeDescription";
                table.VersionField = "Version";
            }
            return table;
        }
        /// <summary>
        /// The extra condition is built from the session and this service alone; the query and
        /// filters passed in are not consulted.
        /// </summary>
        protected override ConditionBase CreateAdditionalQueryFilter(RiaSession session, TreeQueryMetaData.TreeQuery query, IEnumerable<Filter> filters)
        {
            TimeRecordingConditionFactory conditionFactory = new TimeRecordingConditionFactory(session);
            return conditionFactory.CreateAdditionalQueryConditionForTreeGridService(this);
        }
        /// <summary>
        /// Answers false for every composition, so none is handled as a manual composition.
        /// </summary>
        public override bool IsManualViewTypeComposition(TreeQueryMetaData.TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }
        /// <summary>
        /// Picks the id column by the table variant: a revision table yields UserID and a live
        /// table yields ID, the same choice the User join makes.
        /// </summary>
        private TreeQueryProperty CreateUserIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var property = new TreeQueryColumnValueProperty(attributeTable, typeof(Int64), viewAttribute.Name, displayName, attributeTable.IsRevisionTable ? "UserID" : "ID");
            property.BuiltInPropertyName = "UserId";
            property.IsBuiltInProperty = true;
            return property;
        }
        /// <summary>
        /// Answers false for every composition, so no relationship is resolved through hierarchical
        /// ids.
        /// </summary>
        public override bool IsEntityRelationshipUsingHierarchicalId(TreeQueryMetaData.TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }
        /// <summary>
        /// Describes the user table, laid out like the project-user table and likewise given an
        /// IElement base table under the derived alias.
        /// </summary>
        public TreeQueryTable GetQueryTable_User(string tableAlias, bool getRevisionTable)
        {
            var table = new TreeQueryTable(getRevisionTable ? "UserRevision" : "USER", "USER", tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                table.TableIdentifierField = "UserRevisionID";
                table.EntityIdentifierField = "UserID";
                table.RevisionPointIdentifierField = "UserRevisionPointID";
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.UserRevision";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }

            else
            {
                table.TableIdentifierField = "ID";
                table.EntityIdentifierField = table.TableIdentifierField;
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.User";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }
            table.BaseTable = this.GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
            return table;
        }
        /// <summary>
        /// Maps ISACTIVE as Boolean under the built-in name ProjectUserIsActive; CreateViewDatas
        /// reads it leniently, so a missing value becomes false.
        /// </summary>
        private TreeQueryProperty CreateProjectUserIsActiveProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var property = new TreeQueryColumnValueProperty(attributeTable, typeof(Boolean), viewAttribute.Name, displayName, "ISACTIVE");
            property.BuiltInPropertyName = "ProjectUserIsActive";
            property.IsBuiltInProperty = true;
            return property;
        }
        /// <summary>
        /// Like CreateUserIdProperty, this picks ProjectUserID on a revision table and ID on a live
        /// one, matching the key column of the ProjectUser join.
        /// </summary>
        private TreeQueryProperty CreateProjectUserIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {

            var property = new TreeQueryColumnValueProperty(attributeTable, typeof(Int64), viewAttribute.Name, displayName, attributeTable.IsRevisionTable ? "ProjectUserID" : "ID");
            property.BuiltInPropertyName = "ProjectUserId";
            property.IsBuiltInProperty = true;
            return property;
        }
    }
}
