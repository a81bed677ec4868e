using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
    /// <summary>
    /// Auto generated class
    /// </summary>
    public class PortHistoryEntryViewDataService : RevisionViewDataServiceBase<PortHistoryEntryViewData, PortRevision>
    {
        /// <summary>
        /// Copies the history entry dialog data from the given port revision.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="resultViewData">The result view data.</param>
        /// <param name="parentEntity">The parent entity.</param>
        /// <param name="sourceEntity">The port revision.</param>
        /// <param name="depth">The depth.</param>
        /// <param name="filter">The filter criteria to apply.</param>
        protected override void CopyFromEntityRevision(RiaSession session, PortHistoryEntryViewData resultViewData, object parentEntity, PortRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            // This clamps at zero, so depth 1 or lower gives a child depth of 0.
            int childrenDepth = Math.Max(0, depth - 1);

            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    EntityId portId = EntityService.GetEntityId(session, sourceEntity);
                    GrandChildCounts grandChildCounts = GetGrandChildCounts(session, portId);
                }
                // The element part of the entry is built from the revision's instance, at the same
                // depth the entry was requested with.
                resultViewData.ElementHistoryEntryView = ViewDataServiceFactory.QueryViewData<ElementHistoryEntryViewData>(session, sourceEntity.Instance, depth, filter);
            }
        }
    }

    /// <summary>
    /// Auto generated class
    /// </summary>
    public class PortHistoryDialogDataService : EntityAndRevisionViewDataServiceBase<PortHistoryDialogData, Port, PortRevision>
    {
        /// <summary>
        /// Copies the history entry dialog data from the given port.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="resultViewData">The result view data.</param>
        /// <param name="parentEntity">The parent entity.</param>
        /// <param name="sourceEntity">The port.</param>
        /// <param name="depth">The depth.</param>
        /// <param name="filter">The filter criteria to apply.</param>
        protected override void CopyFromEntity(RiaSession session, PortHistoryDialogData resultViewData, object parentEntity, Port sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int childrenDepth = Math.Max(0, depth - 1);
            // This starts as an empty list so that a missing port yields an empty history rather
            // than null.
            IEnumerable<PortRevision> historyEntries = new List<PortRevision>();
            if (sourceEntity != null)
            {
                // The range from 1800 to 2100 is meant to cover every revision the port has, so in
                // effect no time filter applies.
                historyEntries = PortRevisionExtension.GetRevisionsByRevisionTime(sourceEntity, session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1));
            }
            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    EntityId portId = EntityService.GetEntityId(session, sourceEntity);
                    GrandChildCounts grandChildCounts = GetGrandChildCounts(session, portId);
                }
                // The name comes from the live port instance, while the revision overload below
                // reads it from the revision's instance.
                resultViewData.Name = sourceEntity.Instance.Name;
                if (sourceEntity.Block != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Block);
                }
            } 
            else if (parentEntity != null) 
            {
                // Without a port the caller's parent stands in as owner, and with neither the
                // owner id is left unset.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
            /* At the moment we cannot handle hierarchical view data structures.
             * If one is created chilren identifiers must be set correspondingly.
             * This is typically handeled in the copyFromEntityChildren method.
             */
            resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<PortHistoryEntryViewData>(session, historyEntries, depth, filter);
        }
        
        /// <summary>
        /// Copies the history entry dialog data from the given port revision.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="resultViewData">The result view data.</param>
        /// <param name="parentEntity">The parent entity.</param>
        /// <param name="sourceEntity">The port revision.</param>
        /// <param name="depth">The depth.</param>
        /// <param name="filter">The filter criteria to apply.</param>
        protected override void CopyFromEntityRevision(RiaSession session, PortHistoryDialogData resultViewData, object parentEntity, PortRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            int childrenDepth = Math.Max(0, depth - 1);
            // The empty list keeps the collection query below from getting null when no revision
            // is passed in.
            IEnumerable<PortRevision> historyEntries = new List<PortRevision>();
            if (sourceEntity != null)
            {
                // This lists revisions starting from a single revision, using a different
                // extension class than the entity overload and the same time range.
                historyEntries = PortHistoryExtension.GetRevisionsByRevisionTime(sourceEntity, session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1));
            }
            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    EntityId portId = EntityService.GetEntityId(session, sourceEntity);
                    GrandChildCounts grandChildCounts = GetGrandChildCounts(session, portId);
                }
                // The name is taken as it was in this revision, and no owner id is set on this
                // path.
                resultViewData.Name = sourceEntity.Instance.Name;
            }
            /* At the moment we cannot handle hierarchical view data structures.
             * If one is created chilren identifiers must be set correspondingly.
             * This is typically handeled in the copyFromEntityRevisionChildren method.
             */
            resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<PortHistoryEntryViewData>(session, historyEntries, depth, filter);
        }
    }
}
