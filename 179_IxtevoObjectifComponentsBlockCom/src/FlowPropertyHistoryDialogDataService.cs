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
    public class FlowPropertyHistoryEntryViewDataService : RevisionViewDataServiceBase<FlowPropertyHistoryEntryViewData, FlowPropertyRevision>
    {
        /// <summary>
        /// Copies the history entry dialog data from the given flowProperty revision.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="resultViewData">The result view data.</param>
        /// <param name="parentEntity">The parent entity.</param>
        /// <param name="sourceEntity">The flow property revision.</param>
        /// <param name="depth">The depth.</param>
        /// <param name="filter">The filter criteria to apply.</param>
        protected override void CopyFromEntityRevision(RiaSession session, FlowPropertyHistoryEntryViewData resultViewData, object parentEntity, FlowPropertyRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            // This clamps at zero, so depth 1 or lower gives a child depth of 0.
            int childrenDepth = Math.Max(0, depth - 1);

            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    EntityId flowPropertyId = EntityService.GetEntityId(session, sourceEntity);
                    GrandChildCounts grandChildCounts = GetGrandChildCounts(session, flowPropertyId);
                }
                // The element history part is filled from the revision's instance at the unchanged
                // depth.
                resultViewData.ElementHistoryEntryView = ViewDataServiceFactory.QueryViewData<ElementHistoryEntryViewData>(session, sourceEntity.Instance, depth, filter);
            }
        }
    }

    /// <summary>
    /// Auto generated class
    /// </summary>
    public class FlowPropertyHistoryDialogDataService : EntityAndRevisionViewDataServiceBase<FlowPropertyHistoryDialogData, FlowProperty, FlowPropertyRevision>
    {
        /// <summary>
        /// Copies the history entry dialog data from the given flowProperty.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="resultViewData">The result view data.</param>
        /// <param name="parentEntity">The parent entity.</param>
        /// <param name="sourceEntity">The flowProperty.</param>
        /// <param name="depth">The depth.</param>
        /// <param name="filter">The filter criteria to apply.</param>
        protected override void CopyFromEntity(RiaSession session, FlowPropertyHistoryDialogData resultViewData, object parentEntity, FlowProperty sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int childrenDepth = Math.Max(0, depth - 1);
            // The empty default means a null flow property gives an empty history list, never
            // null.
            IEnumerable<FlowPropertyRevision> historyEntries = new List<FlowPropertyRevision>();
            if (sourceEntity != null)
            {
                // The range from 1800 to 2100 is wide enough to take in every revision of the flow
                // property.
                historyEntries = FlowPropertyRevisionExtension.GetRevisionsByRevisionTime(sourceEntity, session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1));
            }
            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    EntityId flowPropertyId = EntityService.GetEntityId(session, sourceEntity);
                    GrandChildCounts grandChildCounts = GetGrandChildCounts(session, flowPropertyId);
                }
                resultViewData.Name = sourceEntity.Instance.Name;
                // The flow specification is preferred as owner, and the block is used only when no
                // flow specification is set.
                if (sourceEntity.FlowSpecification != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.FlowSpecification);
                }
                else if (sourceEntity.Block != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Block);
                }
            } 
            else if (parentEntity != null) 
            {
                // The parent given by the caller is the owner only when there is no flow property.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
            /* At the moment we cannot handle hierarchical view data structures.
             * If one is created chilren identifiers must be set correspondingly.
             * This is typically handeled in the copyFromEntityChildren method.
             */
            resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<FlowPropertyHistoryEntryViewData>(session, historyEntries, depth, filter);
        }
        
        /// <summary>
        /// Copies the history entry dialog data from the given flowProperty revision.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="resultViewData">The result view data.</param>
        /// <param name="parentEntity">The parent entity.</param>
        /// <param name="sourceEntity">The flowProperty revision.</param>
        /// <param name="depth">The depth.</param>
        /// <param name="filter">The filter criteria to apply.</param>
        protected override void CopyFromEntityRevision(RiaSession session, FlowPropertyHistoryDialogData resultViewData, object parentEntity, FlowPropertyRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            int childrenDepth = Math.Max(0, depth - 1);
            // The empty default keeps the query below working when the revision is null.
            IEnumerable<FlowPropertyRevision> historyEntries = new List<FlowPropertyRevision>();
            if (sourceEntity != null)
            {
                // This revision overload uses its own extension class and the same wide time range
                // as the entity overload.
                historyEntries = FlowPropertyHistoryExtension.GetRevisionsByRevisionTime(sourceEntity, session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1));
            }
            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    EntityId flowPropertyId = EntityService.GetEntityId(session, sourceEntity);
                    GrandChildCounts grandChildCounts = GetGrandChildCounts(session, flowPropertyId);
                }
                // The name comes from this revision's instance, and no owner id is set from a
                // revision.
                resultViewData.Name = sourceEntity.Instance.Name;
            }
            /* At the moment we cannot handle hierarchical view data structures.
             * If one is created chilren identifiers must be set correspondingly.
             * This is typically handeled in the copyFromEntityRevisionChildren method.
             */
            resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<FlowPropertyHistoryEntryViewData>(session, historyEntries, depth, filter);
        }
    }
}
