/*
 * Fills the delete-property-type dialog's StereoTypePropertyTypes collection by handing a list of
 * property types to the view data factory, which builds StereoTypePropertyTypeViewData items; the
 * parent and source entities it receives are not read.
 */
namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices {
    using System;
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;

    public class ConfirmDeletePropertyTypeDialogDataService : EntityViewDataServiceBase<ConfirmDeletePropertyTypeDialogData, object> {
        protected override void CopyFromEntity(RiaSession session, ConfirmDeletePropertyTypeDialogData resultViewData,
                object parentEntity, object sourceEntity,
                Type entityType, int depth, IEnumerable<Filter> filter) {

            var paneEntities = new List<IPropertyType>();

            // The new list is passed as the source collection, and depth and filter are forwarded
            // unchanged.
            resultViewData.StereoTypePropertyTypes = ViewDataServiceFactory.QueryViewDataCollection<StereoTypePropertyTypeViewData>(session,
                paneEntities, depth, filter);
        }
    }
}
