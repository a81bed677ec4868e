/*
 * Fills the backlog-assignment step of the value-stream creation dialog with two child
 * collections, the source value streams and the backlog views, each built by the view-data factory
 * from a list of entities.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    public class CreateValueStreamsDialogBacklogAssignmentViewDataService : EntityViewDataServiceBase<CreateValueStreamsDialogBacklogAssignmentViewData, object>
    {
        protected override void CopyFromEntity(RiaSession session, CreateValueStreamsDialogBacklogAssignmentViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int newDepth = Math.Max(0, depth - 1);
            IEnumerable<ValueStream> valueStreams = new List<ValueStream>();
            IEnumerable<CustomizedViewType> backlogViews = new List<CustomizedViewType>();
            // Both queries receive newly created, empty entity lists together with the caller's
            // depth and filter.
            resultViewData.ValueStreams = ViewDataServiceFactory.QueryViewDataCollection<CreateValueStreamsDialogSourceValueStreamViewData>(session, valueStreams, depth, filter);
            resultViewData.BacklogViews = ViewDataServiceFactory.QueryViewDataCollection<CreateValueStreamsDialogBacklogViewViewData>(session, backlogViews, depth, filter);
        }
    }
}
