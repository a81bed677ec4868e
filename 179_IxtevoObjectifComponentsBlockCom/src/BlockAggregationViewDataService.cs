/*
 * Fills a BlockAggregationViewData from a BlockAggregation wrapper. The name comes from the part
 * role name, and the stereotype's hierarchy, id and name are copied when one is set. OwnerEntityId
 * points at the parent block or, when no source entity is given, at the parent entity passed in.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;


namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
    public class BlockAggregationViewDataService : EntityViewDataServiceBase<BlockAggregationViewData, BlockAggregation>
    {


        /// <summary>
        /// Copies to the ViewData ...
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, BlockAggregationViewData resultViewData, object parentEntity, BlockAggregation sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // The stereotype hierarchy is resolved in its own null check before the other fields
            // are copied. A null source skips both this block and the next.
            if (sourceEntity != null)
            {
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
                }
            }
            if (sourceEntity != null)
            {
                // The view data's Name is the aggregation's PartRoleName, not the underlying
                // instance's Name.
                resultViewData.Name = sourceEntity.PartRoleName;
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                // A source without a ParentBlock leaves OwnerEntityId as it was in the view data.
                if (sourceEntity.ParentBlock != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentBlock);
                }
            }
            else
            {
                // Fallback for a null source: the owner id is taken from the caller's parent
                // entity. If that is also null, nothing at all is written to the view data.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }
    }
}
