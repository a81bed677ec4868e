/*
 * Turns tree-query SQL results into ActivityRealizeRelationshipViewData rows and loads their
 * subtrees. The overrides shape the query: the Requirement navigation joins the requirement's
 * IElement row, a few attribute names map to built-in properties, and under an activity parent the
 * query is tied to that activity through the link's ClientElementID. CreateViewDatas reads each
 * row through the result's alias map and fills the associated project user child rows. It then
 * sets stereotype hierarchies for all rows at once and finally serializes the sorted user names
 * into AssociatedProjectUsers. LoadSubTree walks the same user rows and the extension rows one
 * level deeper per call.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Types;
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
    using Ixtevo.RiaFramework.RiaServicesNHibernate;
    using Ixtevo.RiaFramework.RiaViewData;
    using Newtonsoft.Json;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// The ActivityRealizeReqRship links of an activity, seen from the activity: the same source
    /// tables as the realizing activities of a requirement, with the requirement (the server end of
    /// the link) joined instead of the activity.
    /// </summary>
    public class ActivityRealizeRelationshipViewTreeGridService : RequirementsHierarchyRealizingActivityViewTreeGridService
    {
        /// <summary>
        /// Names the view data type this service produces. CreateViewDatas builds exactly this
        /// type.
        /// </summary>
        public override Type ViewDataType
        {
            get { return typeof(ActivityRealizeRelationshipViewData); }
        }

        /// <summary>
        /// This applies only when the parent table has an IDependsRelationship base table and the
        /// path navigates Requirement. The link's ServerElementID is then matched to IElementID of
        /// a new IElement table with a "Requirement" alias, in revision form when the parent is a
        /// revision table.
        /// </summary>
        public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
        {
            // The requirement is the server element of the link; it is joined as its IElement row.
            if (parentTable.BaseTableByEntityName("IDependsRelationship") != null && viewTypePath.NavigationProperty == "Requirement")
                return new TreeQueryJoin(viewTypeNavigationPath, parentTable, "IDependsRelationship", "ServerElementID", GetQueryTable_IElement(treeQuery.CreateTableAlias("Requirement"), parentTable.IsRevisionTable), null, "IElementID") { IsBuiltIn = true };
            // Any other navigation, or a parent without IDependsRelationship, gets the inherited
            // join.
            return base.CreateQueryJoinForViewTypePath(treeQuery, parentTable, viewTypePath, customizedViewTypePath, viewTypeNavigationPath);
        }

        public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
        {
            // A customized attribute supplies the display name. The checks below still compare
            // viewAttribute.Name.
            string displayName = customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;
            // Exact, case-sensitive matches on the attribute name pick a built-in property. The
            // Requirement Id column reads IElementID and is marked not selectable, yet
            // CreateViewDatas still reads it as RequirementId.
            if (viewAttribute.Name == "Requirement Id")
                return new TreeQueryColumnValueProperty(attributeTable, typeof(Int64), viewAttribute.Name, displayName, "IElementID") { BuiltInPropertyName = "RequirementId", IsBuiltInProperty = true, IsSelectable = false };
            // The requirement time stamp is read from the IElement base table of the attribute
            // table, not from the attribute table itself.
            if (viewAttribute.Name == "Requirement TimeStamp")
                return new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(DateTime), viewAttribute.Name, displayName, "TimeStamp") { BuiltInPropertyName = "RequirementTimeStamp", IsBuiltInProperty = true };
            // The requirement's workload is its PlannedWorkload domain element value.
            if (viewAttribute.Name == "Workload")
                return new TreeQueryDomainElementProperty(attributeTable, TreeQueryDomainElementPropertyTypeKind.Long, typeof(long), viewAttribute.Name, displayName, "PlannedWorkload") { BuiltInPropertyName = "Workload", IsBuiltInProperty = true };
            // Filled after the query from the associated project users.
            if (viewAttribute.Name == "AssociatedProjectUsers")
                return new TreeQueryCustomProperty(attributeTable, typeof(string), viewAttribute.Name, displayName) { BuiltInPropertyName = "AssociatedProjectUsers", IsBuiltInProperty = true };
            // Names not matched above fall back to the inherited mapping.
            return base.CreateProperty(attributeTable, viewAttribute, customizedViewAttribute);
        }

        /// <summary>
        /// Without a parent row, the top-level rows of the result are used. With a parent row, only
        /// the subquery rows under queryKey for that parent are used. A null row set returns an
        /// empty list, never null.
        /// </summary>
        public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
        {
            var viewDatas = new List<ViewData>();
            var resultRows = parentViewDataResultRow == null ? GetBaseQueryResultRows(queryResult)
                : GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
            if (resultRows == null)
                return viewDatas;
            // Maps built-in property names to their column aliases in each row Hashtable. For
            // example, row[aliases["Name"]] is the Name column.
            var aliases = queryResult.BuiltInPropertyQueryResultAliases;
            foreach (Hashtable row in resultRows)
            {
                // QueryId comes from the customized view type when there is one, else from the
                // view type. RequirementTimeStamp falls back to default(DateTime) when the cell is
                // not a DateTime, such as a database null.
                var viewData = new ActivityRealizeRelationshipViewData
                {
                    QueryId = EntityService.GetEntityId(session, customizedViewType ?? (object)viewType),
                    DataServiceKind = DataServiceKind.TreeQueryService,
                    EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, row, queryResult.TreeQuery.ContextRevisionPoint),
                    RelativeWorkload = queryResult.BuiltInDomainElementPropertyValue<double>(row, "RelativeWorkload"),
                    Workload = queryResult.BuiltInDomainElementPropertyValue<long>(row, "Workload"),
                    Name = (string)row[aliases["Name"]],
                    StereoTypeName = (string)row[aliases["StereoTypeName"]],
                    CurrentStateIcon = (byte[])row[aliases["CurrentStateIcon"]],
                    CurrentStateName = (string)row[aliases["CurrentStateName"]],
                    RequirementId = queryResult.GetResultEntityId(row, "RequirementId", "IElement"),
                    StereoTypeId = queryResult.GetResultEntityId(row, "StereoTypeId", "IStereoType"),
                    CurrentStateId = queryResult.GetResultEntityId(row, "CurrentStateId", "IState"),
                    TimeStamp = (DateTime)row[aliases["TimeStamp"]],
                    RequirementTimeStamp = (row[aliases["RequirementTimeStamp"]] as DateTime?).GetValueOrDefault(),
                    AdditionalValues = queryResult.GetAdditionalColumnValues(row)
                };
                // This must run before the names loop below, which reads the
                // AssociatedProjectUserViews it fills.
                CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, row);
                // Set on every row so that LoadSubTree finds a collection to pass on for extension
                // rows.
                viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
                viewDatas.Add(viewData);
            }

            // Runs once over the whole list after the loop, using each row's StereoTypeId to fill
            // StereoTypeHierarchy.
            var stereoTypeSqlService = new StereoTypeSqlService(session.GetNHibernateSession());
            stereoTypeSqlService.SetStereotypeHierarchy(viewDatas, "StereoTypeId", "StereoTypeHierarchy");

            // The associated users of the requirement, sorted by full name, as the requirement rows
            // of the hierarchy show them.
            foreach (ActivityRealizeRelationshipViewData viewData in viewDatas)
            {
                var names = new AssignedResourcesProperty();
                // A row without a requirement id passes null here.
                AssignedResourcesPropertyHelper.InitAssignedResourcesPropertyForRequirement(names, viewData.RequirementId != null ? viewData.RequirementId.Id : null);
                // Missing child rows give no names, and blank or whitespace-only names are
                // dropped.
                var userNames = viewData.AssociatedProjectUserViews == null || viewData.AssociatedProjectUserViews.Items == null
                    ? Enumerable.Empty<string>()
                    : viewData.AssociatedProjectUserViews.Items.Select(user => user.DatabaseUserFullName).Where(name => !string.IsNullOrWhiteSpace(name));
                // Example: Zoe Brown, a blank name and Adam Clark give "Adam Clark, Zoe Brown".
                // With no names the result is an empty string.
                names.Names = string.Join(", ", userNames.OrderBy(name => name));
                // The row carries the property as a JSON string, not as an object.
                viewData.AssociatedProjectUsers = JsonConvert.SerializeObject(names);
            }
            return viewDatas;
        }

        /// <summary>
        /// Handles only the composition named AssociatedProjectUserViews whose child view type is a
        /// tree-query view type. Its rows are built by the user service from the subquery result. A
        /// composition without a subquery result is skipped, which leaves the collection null and
        /// the names empty.
        /// </summary>
        private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, ActivityRealizeRelationshipViewData viewData, Hashtable viewDataSqlResultRow)
        {
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                ViewType childViewType = viewTypeComposition.ChildViewType;
                if (!TreeQueryViewType.IsTreeQueryViewType(childViewType) || viewTypeComposition.ChildRoleName != "AssociatedProjectUserViews")
                    continue;
                CustomizedViewType childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                string queryKey = GetQueryKey(queryResult.TreeQuery, viewTypeComposition);
                TreeQuerySqlResult childQueryResult = SubQueryResult(queryResult, queryKey);
                if (childQueryResult == null)
                    continue;
                // The cast requires the service for this child view type to be an
                // AssociatedProjectUserViewTreeGridService. The current row is passed as the
                // parent row, the same role parentViewDataResultRow plays in CreateViewDatas.
                var childViewDatas = ((AssociatedProjectUserViewTreeGridService)GetTreeGridQueryService(session, childViewType)).InternalCreateViewDatas(session, childViewType, childCustomizedViewType, queryKey, childQueryResult, viewDataSqlResultRow);
                viewData.AssociatedProjectUserViews = new ViewDataCollection<AssociatedProjectUserViewData>(childViewDatas.Cast<AssociatedProjectUserViewData>().ToList());
            }
        }

        /// <summary>
        /// With no request, depth bounds the walk: at zero nothing loads, otherwise lazy
        /// collections are reset and every user child is visited with depth - 1. With a request,
        /// DontRefresh stops at once. Otherwise only the children the request names through
        /// TryGetSubTreeSubRequest are visited, each with its own sub-request.
        /// </summary>
        public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
        {
            var relationshipViewData = viewData as ActivityRealizeRelationshipViewData;
            // Any other view data type is rejected with ArgumentException before anything loads.
            if (relationshipViewData == null)
                throw new ArgumentException("view data must be of type ActivityRealizeRelationshipViewData", "viewData");
            if (subTreeRequest == null)
            {
                if (depth == 0)
                    return;
                LoadViewDataForLazyChildCollections(relationshipViewData);
            }
            else
            {
                if (subTreeRequest.DontRefresh)
                    return;
                // With a request, lazy collections are reset only when the request says they were
                // already loaded.
                if (subTreeRequest.AreLazyChildrenLoaded)
                    LoadViewDataForLazyChildCollections(relationshipViewData);
            }
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                ViewType childViewType = viewTypeComposition.ChildViewType;
                // Rows without user children skip the composition.
                if (!TreeQueryViewType.IsTreeQueryViewType(childViewType) || viewTypeComposition.ChildRoleName != "AssociatedProjectUserViews" || relationshipViewData.AssociatedProjectUserViews == null)
                    continue;
                CustomizedViewType childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                TreeGridServiceBase childService = GetTreeGridQueryService(session, childViewType);
                foreach (ViewData childViewData in relationshipViewData.AssociatedProjectUserViews.Items)
                {
                    SubTreeRequest childSubTreeRequest;
                    if (subTreeRequest == null)
                        childService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, null, depth - 1, filters);
                    else if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out childSubTreeRequest))
                        childService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, childSubTreeRequest, depth - 1, filters);
                }
            }
            // Extension rows are loaded one level deeper, with the same request and filters.
            if (relationshipViewData.AdditionalChildRows != null)
                LoadSubTreeForViewTypeExtensions(session, customizedViewType, viewType, relationshipViewData.AdditionalChildRows.Items, subTreeRequest, depth - 1, filters);
        }

        /// <summary>
        /// Replaces AdditionalChildRows with a new collection and sets AreLazyChildrenLoaded, so
        /// any extension rows held before are dropped.
        /// </summary>
        private static void LoadViewDataForLazyChildCollections(ActivityRealizeRelationshipViewData viewData)
        {
            viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
            viewData.AreLazyChildrenLoaded = true;
        }

        /// <summary>
        /// Applies only when the parent query's source entity is ACTIVITY and the parent view type
        /// is ActivityRealizeActivityViewData. Otherwise this method leaves thisQuery unchanged.
        /// </summary>
        public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
        {
            // Under an activity row the links are those whose client element is the activity.
            if (parentQuery.SourceTable.EntityName == "ACTIVITY" && viewTypeComposition.ParentViewType.FullyQualifiedName == typeof(ActivityRealizeActivityViewData).FullName)
            {
                // The parent's identifier table, alias and field give the parent value that each
                // child row is matched to.
                thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
                thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;
                // A hidden ClientElementID column on the link table is added to the query's
                // properties and made the context property, which forms the child side of that
                // match.
                var contextProperty = new TreeQueryColumnValueProperty(thisQuery.SourceTable.BaseTableByEntityName("IDependsRelationship"), typeof(Int64), "ClientElementID") { IsHidden = true };
                thisQuery.TreeQueryProperties.Add(contextProperty);
                thisQuery.ContextProperty = contextProperty;
            }
        }

        /// <summary>
        /// Returns false for every composition, so none of this view's compositions is treated as
        /// lazy.
        /// </summary>
        public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }
    }
}
