/*
 * Reuses the inherited activity port query and changes only how the rows become view data and how
 * the port query is tied to a road map activity. CreateViewDatas turns each base row, or each
 * sub-query row of one parent, into a port row with its built-in columns. It then sets the
 * stereotype hierarchy for all rows in one call. LoadSubTree only resets and walks extension rows.
 * SetQueryContextForViewTypeComposition falls back to the base class for every parent that is not
 * a road map activity.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
    /// <summary>
    /// Ports of a road map activity. The query is the activity port tree's (ActivityPort table,
    /// its joins and properties); the rows become RoadMapActivityPortViewData, whose ElementName is
    /// the port view's Name column.
    /// </summary>
    public class RoadMapActivityPortViewTreeGridService : ActivityPortTreeViewTreeGridService
    {
        public override Type ViewDataType { get { return typeof(RoadMapActivityPortViewData); } }

        public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
        {
            var viewDatas = new List<ViewData>();
            // Without a parent row the base query rows are read; otherwise only the sub-query rows
            // of that parent row.
            var resultRows = parentViewDataResultRow == null ? GetBaseQueryResultRows(queryResult)
                : GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
            // A query with no rows gives an empty list, and no stereotype lookup runs.
            if (resultRows == null)
                return viewDatas;
            foreach (Hashtable resultRow in resultRows)
            {
                // IsInput is unboxed with a bool cast, so its column must be present and non-null
                // in every row; ElementId and StereoTypeId go through GetResultEntityId for
                // IElement and IStereoType.
                var viewData = new RoadMapActivityPortViewData
                {
                    QueryId = EntityService.GetEntityId(session, (object)customizedViewType ?? viewType),
                    DataServiceKind = DataServiceKind.TreeQueryService,
                    EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, resultRow, queryResult.TreeQuery.ContextRevisionPoint),
                    IsInput = (bool)resultRow[queryResult.BuiltInPropertyQueryResultAliases["IsInput"]],
                    ElementName = (string)resultRow[queryResult.BuiltInPropertyQueryResultAliases["Name"]],
                    StereoTypeName = (string)resultRow[queryResult.BuiltInPropertyQueryResultAliases["StereoTypeName"]],
                    ElementId = queryResult.GetResultEntityId(resultRow, "ElementId", "IElement"),
                    StereoTypeId = queryResult.GetResultEntityId(resultRow, "StereoTypeId", "IStereoType"),
                    AdditionalValues = queryResult.GetAdditionalColumnValues(resultRow),
                    AdditionalChildRows = new LazyViewDataCollection<ViewData>(0)
                };
                viewDatas.Add(viewData);
            }
            // The hierarchy is keyed by the StereoTypeId set on each row above.
            var sqlService = new StereoTypeSqlService(session.GetNHibernateSession());
            sqlService.SetStereotypeHierarchy(viewDatas, "StereoTypeId", "StereoTypeHierarchy");
            return viewDatas;
        }

        public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
        {
            var portViewData = viewData as RoadMapActivityPortViewData;
            if (portViewData == null)
                throw new ArgumentException("view data must be of type RoadMapActivityPortViewData", "viewData");
            // Without a request, depth 0 ends the walk; a DontRefresh request ends it at any
            // depth.
            if (subTreeRequest == null)
            {
                if (depth == 0)
                    return;
                LoadViewDataForLazyChildCollections(portViewData);
            }
            else
            {
                if (subTreeRequest.DontRefresh)
                    return;
                if (subTreeRequest.AreLazyChildrenLoaded)
                    LoadViewDataForLazyChildCollections(portViewData);
            }
            // A port has no child compositions of its own; only extension rows are loaded deeper.
            if (portViewData.AdditionalChildRows != null)
                LoadSubTreeForViewTypeExtensions(session, customizedViewType, viewType, portViewData.AdditionalChildRows.Items, subTreeRequest, depth - 1, filters);
        }

        /// <summary>
        /// Ports have no lazy collections, so loading them only resets extension rows to empty and
        /// marks the row as loaded; it reads no service state, hence static.
        /// </summary>
        private static void LoadViewDataForLazyChildCollections(RoadMapActivityPortViewData viewData)
        {
            viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
            viewData.AreLazyChildrenLoaded = true;
        }

        public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
        {
            // Under a road map activity the ports are tied to their activity by the hidden OwnerID
            // column of the port's IElement base, as in the activity port tree.
            if (parentQuery.SourceTable.EntityName == "ACTIVITY"
                && viewTypeComposition.ParentViewType.FullyQualifiedName == typeof(RoadMapActivityViewData).FullName)
            {
                // The parent activity table's identifier is what the child port's OwnerID values
                // are matched against.
                thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
                thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;
                var queryProperty = new TreeQueryColumnValueProperty(thisQuery.SourceTable.BaseTableByEntityName("IElement"), typeof(Int64), "OwnerID") { IsHidden = true };
                thisQuery.TreeQueryProperties.Add(queryProperty);
                thisQuery.ContextProperty = queryProperty;
            }
            else
            {
                // Every other parent keeps the inherited activity port tree context.
                base.SetQueryContextForViewTypeComposition(parentQuery, thisQuery, viewTypeComposition);
            }
        }
    }
}
