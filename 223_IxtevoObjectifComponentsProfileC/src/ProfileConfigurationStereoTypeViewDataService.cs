/*
 * Maps ProfileStereoType, which links a profile to a stereotype, to and from
 * ProfileConfigurationStereoTypeViewData. Reading exposes the stereotype's id and the owning
 * profile's id. Writing resolves the stereotype id back to an entity and saves the link. Creation
 * attaches a new link to a Profile parent, unwrapping domain-entity wrappers first.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewDataServices
{
    /// <summary>
    /// Service for viewData ProfileConfigurationStereoTypeViewData
    /// </summary>
    [Service(typeof(IViewDataService<ProfileConfigurationStereoTypeViewData>))]
    [Service(typeof(IViewDataService))]
    public class ProfileConfigurationStereoTypeViewDataService : EntityViewDataServiceBase<ProfileConfigurationStereoTypeViewData, ProfileStereoType>
    {

        /// <see cref="EntityViewDataServiceBase{TViewData, TEntity}.CopyFromEntity"/>
        protected override void CopyFromEntity(RiaSession session, ProfileConfigurationStereoTypeViewData resultViewData, object parentEntity, ProfileStereoType sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                if (sourceEntity.StereoType != null)
                {
                    // Only the stereotype's id is exposed, not the stereotype's data itself.
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                }
                // Handle OwnerPropertyName:
                if (sourceEntity.Profile != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Profile);
                }
            }
            else
            {
                // Handle new instances of nonexistent entities:
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }

        /// <see cref="EntityViewDataServiceBase{TViewData, TEntity}.CopyToEntity"/>
        protected override void CopyToEntity(RiaSession session, ProfileStereoType targetEntity, ProfileConfigurationStereoTypeViewData sourceViewData)
        {
            // The id from the view data is resolved through QueryEntity<IStereoType> and
            // overwrites the current stereotype on every save.
            targetEntity.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            session.SaveOrUpdate(targetEntity);
        }

        /// <see cref="EntityViewDataServiceBase{TViewData, TEntity}.CreateEntity"/>
        protected override ProfileStereoType CreateEntity(RiaSession session, object parentEntity)
        {
            ProfileStereoType entity = null;
            if (parentEntity is Profile)
            {
                Profile profile = (Profile) parentEntity;
                entity = new ProfileStereoType();
                // The new link is added to the profile's ProfileStereoTypes through
                // AddItemToProfileStereoTypes.
                profile.AddItemToProfileStereoTypes(entity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Wrapped parents are unwrapped via GetInstance and retried, so nested wrappers
                // are peeled one per call until a non-wrapper object appears.
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            // Null when the unwrapped parent is not a Profile.
            return entity;
        }

    }
}
