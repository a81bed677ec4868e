/*
 * Serves FormDialogData only through the revision path, and the live-entity path refuses to run.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDataServices
{
    using System;
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
    using Ixtevo.RiaFramework.RiaServices;

    public class FormDialogDataService : EntityAndRevisionViewDataServiceBase<FormDialogData, object, object>
    {
        protected override void CopyFromEntity(RiaSession session, FormDialogData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            // Callers must load a form dialog through a service operation, not through this
            // service.
            throw new NotSupportedException("A FormDialog cannot be queried by this ViewDataService. Use a fitting ServiceOperation instead!");
        }

        protected override void CopyFromEntityRevision(RiaSession session, FormDialogData resultViewData, object parentEntity, object sourceEntity, int depth, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            // The source object is not read; ChildFormReferences is built by handing a new, empty
            // FormReferenceRevision list to the view data factory at the given depth.
            int queryDepth = Math.Max(0, depth - 1);
            List<FormReferenceRevision> childFormReferences = new List<FormReferenceRevision>();

            resultViewData.ChildFormReferences = ViewDataServiceFactory.QueryViewDataCollection<FormReferenceViewData>(session, childFormReferences, depth, filter);
        }
    }
}
