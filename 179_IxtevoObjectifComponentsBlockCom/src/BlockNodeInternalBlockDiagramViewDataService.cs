/*
 * Fills a BlockNodeInternalBlockDiagramViewData from either a live InternalBlockDiagram or one of
 * its revisions. Both paths copy the instance name and, when a stereotype is present, its
 * hierarchy, id and name. Only the live-entity path sets OwnerEntityId, from the owning block or,
 * for a null source, from the parent entity. The revision path leaves the owner untouched and
 * writes nothing for a null source.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;


namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
    public class BlockNodeInternalBlockDiagramViewDataService : EntityAndRevisionViewDataServiceBase<BlockNodeInternalBlockDiagramViewData, InternalBlockDiagram, InternalBlockDiagramRevision>
    {


        /// <summary>
        /// Copies to the ViewData ...
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, BlockNodeInternalBlockDiagramViewData resultViewData, object parentEntity, InternalBlockDiagram sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // The stereotype hierarchy is resolved first, under the same null guard as the field
            // copy below.
            if (sourceEntity != null)
            {
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
                }
            }
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Instance.Name;
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                // The diagram's Block is its owner. A diagram with no Block leaves OwnerEntityId
                // unchanged.
                if (sourceEntity.Block != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Block);
                }
            }
            else
            {
                // With no source diagram, the owner id comes from the parent entity the caller
                // supplied. If that is null as well, the view data is returned unchanged.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }

        /// <summary>
        /// Reads a revision the same way as CopyFromEntity reads an entity, but never sets
        /// OwnerEntityId, even when parentEntity is given. A null revision leaves the view data as
        /// it was.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, BlockNodeInternalBlockDiagramViewData resultViewData, object parentEntity, InternalBlockDiagramRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
                }
            }
            if (sourceEntity != null)
            {
                // Name and stereotype fields are read from the revision's Instance, the same as
                // for a live diagram.
                resultViewData.Name = sourceEntity.Instance.Name;
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
            }
        }
    }
}
