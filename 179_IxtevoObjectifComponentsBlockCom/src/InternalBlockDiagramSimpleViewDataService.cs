/*
 * Builds the simple view data for an internal block diagram, live or from a revision, together
 * with its part nodes, block interface nodes and extending entities. Each override first gathers
 * the three child lists through GetItems and ViewDataServiceFactory.LoadExtendingEntities, and
 * each list stays empty when the source is null. It then copies the name and stereotype and turns
 * each list into child view data with QueryViewDataCollection. At depth 1 it also looks up
 * grandchild counts for the diagram and hands them to every child query. Only the live path
 * records an owner: the diagram's Block, or parentEntity when there is no source.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

#endregion

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
    public class InternalBlockDiagramSimpleViewDataService :
        EntityAndRevisionViewDataServiceBase<InternalBlockDiagramSimpleViewData, InternalBlockDiagram,
            InternalBlockDiagramRevision>
    {
        protected override void CopyFromEntity(RiaSession session,
            InternalBlockDiagramSimpleViewData resultViewData,
            object parentEntity,
            InternalBlockDiagram sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            int nextDepth = Math.Max(0, depth - 1);
            // Each list starts empty so that a null source still has a defined list, though the
            // lists are only read inside the non-null branch below.
            IEnumerable<PartNode> partNodes = new List<PartNode>();
            if (sourceEntity != null)
            {
                // The child collection is passed together with its relation name and the caller's
                // filter, and the result replaces the empty default.
                partNodes = GetItems(session, sourceEntity.PartNodes, "PartNodes", filter);
            }

            IEnumerable<BlockInterfaceNode> blockInterfaceNodes = new List<BlockInterfaceNode>();
            if (sourceEntity != null)
            {
                blockInterfaceNodes = GetItems(session, sourceEntity.BlockInterfaceNodes, "BlockInterfaceNodes", filter);
            }

            IEnumerable<KeyValuePair<object, Type>> additionalChildren = new List<KeyValuePair<object, Type>>();
            if (sourceEntity != null)
            {
                // Extending entities come back as pairs of an object and its Type, which are
                // passed unchanged to QueryViewDataCollection<ViewData> further down.
                additionalChildren = ViewDataServiceFactory.LoadExtendingEntities<InternalBlockDiagramSimpleViewData>(session, "AdditionalChildren", sourceEntity, filter);
            }

            if (sourceEntity != null)
            {
                // Counts are fetched only when depth is exactly 1; at depth 0 or 2 every child
                // query receives null instead.
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    // The counts are keyed by the diagram's own entity id, so they describe the
                    // children of this diagram's children.
                    EntityId parentEntityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, parentEntityId);
                }

                resultViewData.Name = sourceEntity.Instance.Name;
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                // All three child collections receive the same depth value and the same counts
                // object, so they are expanded to the same level.
                resultViewData.SimplePartNodes = ViewDataServiceFactory.QueryViewDataCollection<PartNodeSimpleViewData>(session, partNodes, depth, filter, grandChildCounts);
                resultViewData.SimpleBlockInterfaceNodes = ViewDataServiceFactory.QueryViewDataCollection<BlockInterfaceNodeSimpleViewData>(session, blockInterfaceNodes, depth, filter, grandChildCounts);
                resultViewData.AdditionalChildren = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, additionalChildren, depth, filter, grandChildCounts);
                // The owner is the diagram's Block; when that is null, OwnerEntityId stays unset
                // and parentEntity is not consulted.
                if (sourceEntity.Block != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Block);
                }
            }
            else
            {
                // With no source only the owner id is filled from parentEntity; name, stereotype
                // and the three child collections keep their defaults.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }

        /// <summary>
        /// Same steps as the live path with the revision child types, but no OwnerEntityId is set
        /// and a null revision changes nothing.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session,
            InternalBlockDiagramSimpleViewData resultViewData,
            object parentEntity,
            InternalBlockDiagramRevision sourceEntity,
            int depth,
            IEnumerable<Filter> filter)
        {
            int nextDepth = Math.Max(0, depth - 1);
            IEnumerable<PartNodeRevision> partNodes = new List<PartNodeRevision>();
            if (sourceEntity != null)
            {
                partNodes = GetItems(session, sourceEntity.PartNodes, "PartNodes", filter);
            }

            IEnumerable<BlockInterfaceNodeRevision> blockInterfaceNodes = new List<BlockInterfaceNodeRevision>();
            if (sourceEntity != null)
            {
                blockInterfaceNodes = GetItems(session, sourceEntity.BlockInterfaceNodes, "BlockInterfaceNodes", filter);
            }

            IEnumerable<KeyValuePair<object, Type>> additionalChildren = new List<KeyValuePair<object, Type>>();
            if (sourceEntity != null)
            {
                additionalChildren = ViewDataServiceFactory.LoadExtendingEntities<InternalBlockDiagramSimpleViewData>(session, "AdditionalChildren", sourceEntity, filter);
            }

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // The same depth-1 rule applies, with the id taken from the revision object
                // itself.
                if (depth == 1)
                {
                    EntityId parentEntityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, parentEntityId);
                }

                resultViewData.Name = sourceEntity.Instance.Name;
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                resultViewData.SimplePartNodes = ViewDataServiceFactory.QueryViewDataCollection<PartNodeSimpleViewData>(session, partNodes, depth, filter, grandChildCounts);
                resultViewData.SimpleBlockInterfaceNodes = ViewDataServiceFactory.QueryViewDataCollection<BlockInterfaceNodeSimpleViewData>(session, blockInterfaceNodes, depth, filter, grandChildCounts);
                resultViewData.AdditionalChildren = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, additionalChildren, depth, filter, grandChildCounts);
            }
        }
    }
}
