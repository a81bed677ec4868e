/*
 * Maps ProfileViewTypeComposition entities to and from their view data, carrying the composition
 * UUID and the id of the owning profile component. New entities are created only under a
 * ProfileComponent, directly or through a domain-entity wrapper. Each new entity is added to that
 * owner's composition list when it is created.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewDataServices
{
    public class ProfileConfigurationViewTypeCompositionViewDataService : EntityViewDataServiceBase<ProfileConfigurationViewTypeCompositionViewData, ProfileViewTypeComposition>
    {
        protected override void CopyFromEntity(RiaSession session, ProfileConfigurationViewTypeCompositionViewData resultViewData, object parentEntity, ProfileViewTypeComposition sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.CompositionUuid = sourceEntity.CompositionUuid;
                if (sourceEntity.ProfileComponent != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ProfileComponent);
            }
            else if (parentEntity != null)
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
        }

        protected override void CopyToEntity(RiaSession session, ProfileViewTypeComposition targetEntity, ProfileConfigurationViewTypeCompositionViewData sourceViewData)
        {
            targetEntity.CompositionUuid = sourceViewData.CompositionUuid;
            // Only the UUID is copied back. Ownership is set in CreateEntity, not here.
            session.SaveOrUpdate(targetEntity);
        }

        protected override ProfileViewTypeComposition CreateEntity(RiaSession session, object parentEntity)
        {
            ProfileViewTypeComposition entity = null;
            if (parentEntity is ProfileComponent)
            {
                var owner = (ProfileComponent)parentEntity;
                entity = new ProfileViewTypeComposition();
                owner.AddItemToProfileViewTypeCompositions(entity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            return entity;
        }
    }
}
