/*
 * Builds view data for an element's history dialog from elements and their revisions.
 * ElementDialogHistoryDataViewDataService collects a list of revisions. It turns them into a
 * collection of ElementDialogHistoryEntryViewData through ViewDataServiceFactory. Each entry is
 * built from a revision and nests an ElementHistoryEntryViewData for that same revision.
 * ElementDialogHistoryViewDataService fills the owner id when given an element. Every method
 * passes the incoming depth through and calls GetGrandChildCounts with the source id when depth is
 * 1.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class ElementDialogHistoryEntryViewDataService : RevisionViewDataServiceBase<ElementDialogHistoryEntryViewData, IElementRevision>
    {
        protected override void CopyFromEntityRevision(RiaSession session, ElementDialogHistoryEntryViewData resultViewData, object parentEntity, IElementRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            int nextDepth = Math.Max(0, depth - 1);

            if (sourceEntity != null)
            {
                // Only at depth 1 is GetGrandChildCounts called with this revision's id; its
                // result is not kept here.
                if (depth == 1)
                {
                    var sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, sourceEntityId);
                }

                // The nested history entry is built from the same revision at the same depth, not
                // a lower one.
                resultViewData.ElementHistoryEntryView = ViewDataServiceFactory.QueryViewData<ElementHistoryEntryViewData>(session, sourceEntity, depth, filter);
            }
        }
    }



    public class ElementDialogHistoryDataViewDataService : EntityAndRevisionViewDataServiceBase<ElementDialogHistoryDataViewData, IElement, IElementRevision>
    {
        protected override void CopyFromEntity(RiaSession session, ElementDialogHistoryDataViewData resultViewData, object parentEntity, IElement sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int nextDepth = Math.Max(0, depth - 1);
            IEnumerable<IElementRevision> entryList = new List<IElementRevision>();

            if (sourceEntity != null)
            {
                // Revisions are fetched within the fixed time window passed here, so revisions
                // outside it are not listed. With no source entity the list stays empty.
                entryList =
                    sourceEntity.GetRevisionsByRevisionTime(session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1));
            }
            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    var sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, sourceEntityId);
                }

                // The owner id comes from the element's Owner, or from parentEntity when there is
                // no source entity.
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
            // This runs even with a null source, which yields an empty HistoryEntries collection.
            // The depth is passed on unchanged.
            resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<ElementDialogHistoryEntryViewData>(session, entryList, depth, filter);
        }

        /// <summary>
        /// For a revision, entries come from GetElementRevisions on that revision, not from a time
        /// window. This variant sets no owner id.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, ElementDialogHistoryDataViewData resultViewData, object parentEntity, IElementRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            int nextDepth = Math.Max(0, depth - 1);
            IEnumerable<IElementRevision> entryList = new List<IElementRevision>();
            if (sourceEntity != null)
            {
                entryList = sourceEntity.GetElementRevisions(session);
            }

            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    var sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, sourceEntityId);
                }
            }
            // As in the element variant, a null revision gives an empty entry collection.
            resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<ElementDialogHistoryEntryViewData>(session, entryList, depth, filter);
        }
    }



    public class ElementDialogHistoryViewDataService : EntityAndRevisionViewDataServiceBase<ElementDialogHistoryViewData, IElement, IElementRevision>
    {
        protected override void CopyFromEntity(RiaSession session, ElementDialogHistoryViewData resultViewData, object parentEntity, IElement sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int nextDepth = Math.Max(0, depth - 1);
            IElement historyEntry = null;

            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    var sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, sourceEntityId);
                }

                // Only the owner id is filled from the element here, or from parentEntity when
                // there is no element.
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }

            if (historyEntry != null)
                resultViewData.HistoryData = ViewDataServiceFactory.QueryViewData<ElementDialogHistoryDataViewData>(session, historyEntry, nextDepth, filter);
        }

        /// <summary>
        /// The revision variant sets no owner id; it only runs the depth-1 grandchild-count call.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, ElementDialogHistoryViewData resultViewData, object parentEntity, IElementRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            int nextDepth = Math.Max(0, depth - 1);
            IElementRevision historyEntity = null;
            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    var sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, sourceEntityId);
                }
            }

            if (historyEntity != null)

                resultViewData.HistoryData = ViewDataServiceFactory.QueryViewData<ElementDialogHistoryDataViewData>(session, historyEntity, nextDepth, filter);
        }
    }
}
