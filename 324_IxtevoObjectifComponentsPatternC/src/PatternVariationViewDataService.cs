/*
 * Maps a Variation to PatternVariationViewData and back, and creates variations under a variation
 * point or an element. CopyFromEntity reads the variation point id and the owner id. When there is
 * no source, it only records the parent as owner. CopyToEntity sets the variation point from the
 * id held in the view data, then saves. CreateEntity unwraps IDomainEntityWrapper parents by
 * recursion.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewDataServices
{
    public class PatternVariationViewDataService : EntityViewDataServiceBase<PatternVariationViewData, Variation>
    {
        protected override void CopyFromEntity(
            RiaSession session,
            PatternVariationViewData resultViewData,
            object parentEntity,
            Variation sourceEntity,
            System.Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            if (sourceEntity == null)
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
            else
            {
                if (sourceEntity.VariationPoint != null)
                {
                    resultViewData.VariationPointId = EntityService.GetEntityId(session, sourceEntity.VariationPoint);
                }
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
        }

        protected override void CopyToEntity(RiaSession session, Variation targetEntity, PatternVariationViewData sourceViewData)
        {
            // The variation point is looked up again by id, so the entity follows whatever id the
            // view data now holds.
            targetEntity.VariationPoint = EntityService.QueryEntity<VariationPoint>(session, sourceViewData.VariationPointId);
            session.SaveOrUpdate(targetEntity);
        }

        protected override Variation CreateEntity(RiaSession session, object parentEntity)
        {
            Variation newEntity = null;
            // VariationPoint is tested before IElement, so a parent matching both becomes the
            // variation point rather than the owner.
            if (parentEntity is VariationPoint variationPoint)
            {
                newEntity = new Variation();
                newEntity.VariationPoint = variationPoint;
            }
            else if (parentEntity is IElement element)
            {
                    newEntity = new Variation();
                // An element parent takes the variation into its owned elements and sets no
                // variation point.
                element.AddItemToOwnedElements(newEntity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return newEntity;
        }
    }
}
