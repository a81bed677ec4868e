/*
 * Fills the specification history dialog with a name and one history entry view per revision found
 * in a fixed, wide revision-time window. The entity and revision paths both fetch revisions by
 * revision time and pass them to ViewDataServiceFactory as SpecificationHistoryEntryViewData items
 * at the caller's depth. Only the entity path sets OwnerEntityId, taking it from the
 * specification's package or, when there is no specification, from the parent entity.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappersRevisions;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDataServices
{
    /// <summary>
    /// View data service for the specification history dialog.
    /// </summary>
    public class SpecificationHistoryDialogDataService : EntityAndRevisionViewDataServiceBase<SpecificationHistoryDialogData,Specification,SpecificationRevision>
    {
        /// <inheritdoc />
        protected override void CopyFromEntity(RiaSession session, SpecificationHistoryDialogData resultViewData, object parentEntity, Specification sourceEntity,Type entityType, int depth, IEnumerable<Filter> filter)
        {
            var computedDepth = Math.Max(0, depth - 1);
            // Starts empty, so a null source still yields an assigned, empty HistoryEntryView.
            IEnumerable<SpecificationRevision> historyEntrys = new List<SpecificationRevision>();

            if (sourceEntity != null)
            {
                // The fixed bounds span a wide range of centuries, so in practice every stored
                // revision falls inside the window.
                historyEntrys = sourceEntity.GetRevisionsByRevisionTime(session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1));
            }
            if (sourceEntity != null)
            {

                // Grandchild counts are fetched only for a query at exactly depth 1.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, entityId);
                }

                resultViewData.Name = sourceEntity.Instance.Name;

                // The owner id is taken from the package, if there is one; a specification without
                // a package leaves OwnerEntityId unset.
                if (sourceEntity.Package != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
                }
            }
            else if(parentEntity != null)
            {
                // When there is no specification, the owner falls back to the parent entity.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }

            // HistoryEntryView is always assigned, and each revision becomes one entry queried at
            // the caller's full depth.
            resultViewData.HistoryEntryView = ViewDataServiceFactory.QueryViewDataCollection<SpecificationHistoryEntryViewData>(session, historyEntrys, depth, filter);
        }

        /// <inheritdoc />
        protected override void CopyFromEntityRevision(RiaSession session, SpecificationHistoryDialogData resultViewData, object parentEntity, SpecificationRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            var computedDepth = Math.Max(0, depth - 1);
            IEnumerable<SpecificationRevision> historyEntrys = new List<SpecificationRevision>();

            if (sourceEntity != null)
            {
                // The revision is asked for revisions within the same fixed window as the entity
                // path.
                historyEntrys = sourceEntity.GetRevisionsByRevisionTime(session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1));
            }
            if (sourceEntity != null)
            {

                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, entityId);
                }

                resultViewData.Name = sourceEntity.Instance.Name;
            }
            // As on the entity path, the list is empty when the revision is null.
            resultViewData.HistoryEntryView = ViewDataServiceFactory.QueryViewDataCollection<SpecificationHistoryEntryViewData>(session, historyEntrys, depth, filter);
        }
    }
}
