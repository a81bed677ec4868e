/*
 * Maps HierarchicalQuery entities to and from HierarchicalQueryGridViewData. Reading passes the
 * query to the HierarchicalQueryGridService "Query" command through ModelServiceFactory, then
 * copies the grid view data it returns into the result field by field, then adds the stereotype
 * hierarchy. Writing stores the name and saves the query, then passes its owned command and
 * pattern items to the framework together with the lists in the view data. Creation chooses the
 * ownership link from the runtime type of the parent and unwraps domain entity wrappers first.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDataServices
{

    public class HierarchicalQueryGridViewDataService : EntityViewDataServiceBase<HierarchicalQueryGridViewData, HierarchicalQuery>
    {

        /// <summary>
        /// The grid is built by the model service and not from the entity's own fields, so columns,
        /// rows, paging and display flags all come from the command's result.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, HierarchicalQueryGridViewData resultViewData, object parentEntity, HierarchicalQuery sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {

            int childDepth = Math.Max(0, depth - 1);
            IEnumerable<QueryPatternItem> childQueryPatternItems = new List<QueryPatternItem>();
            IEnumerable<QueryCommandItem> childQueryCommandItems = new List<QueryCommandItem>();

            var hierarchicalQuerySettings = (HierarchicalQuerySettings)null;

            if (sourceEntity != null)
                childQueryCommandItems = GetItems(session, sourceEntity.GetChildQueryCommandItems(session), "ChildQueryCommandItems", filter);

            if (sourceEntity != null)
                childQueryPatternItems = GetItems(session, sourceEntity.GetChildQueryPatternItems(session), "ChildQueryPatternItems", filter);


            // Passes the entity, an empty view data array and the caller's filter to the command
            // named by its full service type name and the method "Query". The result is cast with
            // as to the same view data type that this service produces.
            var gridQueryService = ModelServiceFactory.ExecuteCommand(session, "Ixtevo.Objectif.Components.QueryComponent.QueryServices.HierarchicalQueryGridService", "Query", sourceEntity, new ViewData[0], filter) as QueryViewDatas.HierarchicalQueryGridViewData;
            // Fields are copied into the caller's instance one by one because reassigning the
            // resultViewData parameter would not reach the caller.
            resultViewData.Name = gridQueryService.Name;
            resultViewData.ObservedContextIds = gridQueryService.ObservedContextIds;
            resultViewData.Columns = gridQueryService.Columns;
            resultViewData.QueryId = gridQueryService.QueryId;
            resultViewData.Rows = gridQueryService.Rows;

            resultViewData.DataServiceKind = gridQueryService.DataServiceKind;
            resultViewData.HierarchicalQuerySettings = gridQueryService.HierarchicalQuerySettings;
            resultViewData.ShowMultiLineRTF = gridQueryService.ShowMultiLineRTF;
            resultViewData.ShowRTFAsPlainText = gridQueryService.ShowRTFAsPlainText;
            resultViewData.CommandItems = gridQueryService.CommandItems;
            resultViewData.PatternItems = gridQueryService.PatternItems;
            resultViewData.IsCalendarExportPossible = gridQueryService.IsCalendarExportPossible;
            resultViewData.IsPreviewAllowed = gridQueryService.IsPreviewAllowed;
            resultViewData.GridPagingIsEnabled = gridQueryService.GridPagingIsEnabled;
            resultViewData.GridPagingDefaultSize = gridQueryService.GridPagingDefaultSize;

            // The stereotype hierarchy is not taken from the command's result but read from the
            // entity itself, so it is set only when an entity was given.
            if (sourceEntity != null)
            {
                resultViewData.StereoTypeHierarchy = (sourceEntity.StereoType).GetStereoTypeHierarchy(session);
            }
        }

        /// <summary>
        /// Only the name is copied onto the query itself, and columns, rows and grid settings in
        /// the view data are not written back.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, HierarchicalQuery targetEntity, HierarchicalQueryGridViewData sourceViewData)
        {
            targetEntity.Name = sourceViewData.Name;
            // The query is saved before its owned lists are handled. Each SaveOwnedEntityList call
            // gets the query as owner, its current child list and the edited list from the view
            // data.
            session.SaveOrUpdate(targetEntity);
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.GetChildQueryCommandItems(session), sourceViewData.CommandItems);
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.GetChildQueryPatternItems(session), sourceViewData.PatternItems);
        }

        /// <summary>
        /// Returns a new query linked to its parent, or null when the parent matches none of the
        /// types below. Branches are tried in order, so a parent that is both an IPackage and an
        /// IElement is attached through ParentPackage.
        /// </summary>
        protected override HierarchicalQuery CreateEntity(RiaSession session, object parentEntity)
        {
            HierarchicalQuery newEntity = null;

            if (parentEntity is IPackage)
            {
                IPackage owner = (IPackage)(parentEntity);
                newEntity = new HierarchicalQuery();
                newEntity.ParentPackage = owner;
            }
            else if (parentEntity is HierarchicalQuery)
            {
                HierarchicalQuery owner = (HierarchicalQuery)(parentEntity);
                newEntity = new HierarchicalQuery();
                newEntity.ParentQuery = owner;
            }
            else if (parentEntity is Pattern)
            {
                Pattern owner = (Pattern)(parentEntity);
                newEntity = new HierarchicalQuery();
                newEntity.ParentPattern = owner;
            }
            else if (parentEntity is IElement)
            {
                // For a generic element the link is made from the owner's side by adding the query
                // to its owned elements, not by setting a parent property on the query.
                IElement owner = (IElement)(parentEntity);
                newEntity = new HierarchicalQuery();
                owner.AddItemToOwnedElements(newEntity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped and the call is repeated with the wrapped instance, so a
                // wrapped package, query, pattern or element reaches the branches above.
                newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return newEntity;
        }
    }
}
