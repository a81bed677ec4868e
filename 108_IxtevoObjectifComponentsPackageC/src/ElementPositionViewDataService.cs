/*
 * Converts between ElementPosition entities and ElementPositionViewData, and creates new positions
 * under a parent. CopyFromEntity fills Position, Uuid, Stub and TimeStamp from an existing entity,
 * or only the owner id when there is no entity yet. CopyToEntity writes those four fields back and
 * saves the entity through the session. CreateEntity attaches a new position to an IElement parent
 * and unwraps IDomainEntityWrapper parents first.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewDataServices
{
    public class ElementPositionViewDataService : EntityViewDataServiceBase<ElementPositionViewData, ElementPosition>
    {
        protected override void CopyFromEntity(RiaSession session, ElementPositionViewData resultViewData, object parentEntity, ElementPosition sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // With no source entity the view data stands for a position not yet created, so the
            // only thing it can carry is the id of the parent it will belong to.
            if (sourceEntity != null)
            {
                resultViewData.Position = sourceEntity.Position;
                resultViewData.Uuid = sourceEntity.Uuid;
                resultViewData.Stub = sourceEntity.Stub;
                resultViewData.TimeStamp = sourceEntity.TimeStamp;
                // OwnerEntityId stays unset when the position has no Element.
                if (sourceEntity.Element != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Element);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }

        protected override void CopyToEntity(RiaSession session, ElementPosition targetEntity, ElementPositionViewData sourceViewData)
        {
            targetEntity.Position = sourceViewData.Position;
            targetEntity.Uuid = sourceViewData.Uuid;
            targetEntity.Stub = sourceViewData.Stub;
            targetEntity.TimeStamp = sourceViewData.TimeStamp;
            // Element is not copied back from the view data, so the owner set in CreateEntity is
            // kept.
            session.SaveOrUpdate(targetEntity);
        }

        protected override ElementPosition CreateEntity(RiaSession session, object parentEntity)
        {
            ElementPosition result = null;
            // The result stays null when the parent is neither an IElement nor a wrapper.
            if (parentEntity is IElement)
            {
                IElement parentIElement = (IElement)parentEntity;
                result = new ElementPosition();
                result.Element = parentIElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper's inner instance goes back through CreateEntity, so nested wrappers
                // are unwrapped one level per call until an IElement is reached or null is
                // returned.
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }
    }
}
