/*
 * Converts ProfileViewTypeExtension entities to view data and back, handling the extension UUID
 * and the owning profile component's id. CreateEntity attaches each new extension to its
 * ProfileComponent owner, unwrapping domain-entity wrappers first. CopyToEntity only writes the
 * UUID and saves.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewDataServices
{
    public class ProfileConfigurationViewTypeExtensionViewDataService : EntityViewDataServiceBase<ProfileConfigurationViewTypeExtensionViewData, ProfileViewTypeExtension>
    {
        protected override void CopyFromEntity(RiaSession session, ProfileConfigurationViewTypeExtensionViewData resultViewData, object parentEntity, ProfileViewTypeExtension sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // OwnerEntityId is filled only when an owner is known. It comes from the entity's own
            // ProfileComponent if that is set, otherwise from the parent when no entity exists.
            if (sourceEntity != null)
            {
                resultViewData.ExtensionUuid = sourceEntity.ExtensionUuid;
                if (sourceEntity.ProfileComponent != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ProfileComponent);
            }
            else if (parentEntity != null)
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
        }

        protected override void CopyToEntity(RiaSession session, ProfileViewTypeExtension targetEntity, ProfileConfigurationViewTypeExtensionViewData sourceViewData)
        {
            targetEntity.ExtensionUuid = sourceViewData.ExtensionUuid;
            // Only ExtensionUuid is written back. The owner link was fixed when CreateEntity
            // attached the entity.
            session.SaveOrUpdate(targetEntity);
        }

        protected override ProfileViewTypeExtension CreateEntity(RiaSession session, object parentEntity)
        {
            ProfileViewTypeExtension entity = null;
            if (parentEntity is ProfileComponent)
            {
                var owner = (ProfileComponent)parentEntity;
                entity = new ProfileViewTypeExtension();
                // The new extension is linked to its owner as soon as it is built, because
                // CopyToEntity never sets the owner.
                owner.AddItemToProfileViewTypeExtensions(entity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            return entity;
        }
    }
}
