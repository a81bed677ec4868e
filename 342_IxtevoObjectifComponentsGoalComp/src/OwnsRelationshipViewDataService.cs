/*
 * Maps OwnsRelationship entities to a minimal view data that carries only the owner id. That id
 * comes from the stakeholder, or, for an item not yet created, from the parent. Writing back
 * copies no fields and just saves the entity. CreateEntity attaches a new relationship to a
 * Stakeholder, a generic element parent, or the instance inside a wrapper.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;

using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
    public class OwnsRelationshipViewDataService : EntityViewDataServiceBase<OwnsRelationshipViewData, OwnsRelationship>
    {
        protected override void CopyFromEntity(RiaSession session, OwnsRelationshipViewData resultViewData, object parentEntity, OwnsRelationship sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                if (sourceEntity.Stakeholder != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Stakeholder);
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

        /// <summary>
        /// No view data values are applied here; the entity is only saved as it stands.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, OwnsRelationship targetEntity, OwnsRelationshipViewData sourceViewData)
        {
            session.SaveOrUpdate(targetEntity);
        }

        protected override OwnsRelationship CreateEntity(RiaSession session, object parentEntity)
        {
            OwnsRelationship result = null;
            // A Stakeholder is tested before IElement, so a stakeholder parent becomes the owner
            // rather than the generic parent. Other types give null, and a wrapper is unwrapped
            // and tested again.
            if (parentEntity is Stakeholder)
            {
                Stakeholder by = (Stakeholder)parentEntity;
                result = new OwnsRelationship(session);
                result.Stakeholder = by;
            }
            else if (parentEntity is IElement)
            {
                IElement packageableElement = (IElement)parentEntity;
                result = new OwnsRelationship(session);
                result.Instance.Parent = packageableElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }
    }
}
