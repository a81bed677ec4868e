/*
 * Builds the form edit-history dialog: the form's name and owner id, plus one history entry for
 * each FormRevision found within a fixed, widely spaced revision-time window, with each entry
 * converted by the view-data factory. The live-form and revision paths are assembled the same way,
 * except that the revision path sets no owner id.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDataServices
{
    public class FormEditHistoryDialogDataService : EntityAndRevisionViewDataServiceBase<FormEditHistoryDialogData, Form, FormRevision>
    {
        protected override void CopyFromEntity(RiaSession session, FormEditHistoryDialogData resultViewData, object parentEntity, Form sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int newDepth = Math.Max(0, depth - 1);
            // The list starts empty, so a null source still passes an empty list to the factory at
            // the end.
            IEnumerable<FormRevision> revisions = new List<FormRevision>();
            if (sourceEntity != null)
            {
                // The time bounds are fixed and far apart, so the results are limited in practice
                // only by what GetRevisionsByRevisionTime returns for this form.
                revisions = FormRevisionExtension.GetRevisionsByRevisionTime(sourceEntity, session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1));
            }

            if (sourceEntity != null)
            {
                // Grandchild counts are fetched only at depth 1, using the form's own id.
                if (depth == 1)
                {
                    EntityId ownerId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, ownerId);
                }

                resultViewData.Name = sourceEntity.Name;

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                // With no form, the parent supplies the owner id.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }

            // The revisions, possibly empty, are converted using the incoming depth and filter
            // unchanged.
            resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<FormEditHistoryEntryViewData>(session, revisions, depth, filter);
        }

        /// <summary>
        /// The revision itself is passed to GetRevisionsByRevisionTime, so the history is looked up
        /// starting from the revision rather than from a live form. No owner id is set on this
        /// path.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, FormEditHistoryDialogData resultViewData, object parentEntity, FormRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            int newDepth = Math.Max(0, depth - 1);
            IEnumerable<FormRevision> revisions = new List<FormRevision>();
            if (sourceEntity != null)
            {
                revisions = FormRevisionExtension.GetRevisionsByRevisionTime(sourceEntity, session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1));
            }

            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    EntityId ownerId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, ownerId);
                }

                resultViewData.Name = sourceEntity.Name;
            }

            resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<FormEditHistoryEntryViewData>(session, revisions, depth, filter);
        }
    }
}
