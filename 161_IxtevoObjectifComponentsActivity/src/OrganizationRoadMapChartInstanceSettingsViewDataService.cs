/*
 * Moves the organization road-map chart settings of one view between the
 * OrganizationRoadMapChartInstanceSettings entity and its view data: scroll position, scroll scale
 * and the view's UUID. For writing, GetOrCreateEntity supplies the target, reusing the parent
 * User's settings whose ViewUuid matches the incoming data or building a new entity, and
 * CopyToEntity copies the three fields and saves through the session. CopyFromEntity goes the
 * other way and also reports the owning entity's id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;


namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    public class OrganizationRoadMapChartInstanceSettingsViewDataService : EntityViewDataServiceBase<OrganizationRoadMapChartInstanceSettingsViewData, OrganizationRoadMapChartInstanceSettings>
    {
        protected override bool IgnoreVersionConflicts { get { return true; } }

        /// <summary>
        /// With no source entity, only the parent's id is filled in as owner and the scroll values
        /// stay at their defaults.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session,
            OrganizationRoadMapChartInstanceSettingsViewData resultViewData,
            object parentEntity,
            OrganizationRoadMapChartInstanceSettings sourceEntity, 
            Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.ScrollPosition = sourceEntity.ScrollPosition;
                resultViewData.ScrollScale = sourceEntity.ScrollScale;
                resultViewData.ViewUuid = sourceEntity.ViewUuid;

                // An entity owned through an element rather than a User gets no OwnerEntityId
                // here.
                if (sourceEntity.User != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.User);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// One settings entity per user and view is kept by matching on ViewUuid, so repeated saves
        /// for the same view update it instead of adding new ones.
        /// </summary>
        protected override OrganizationRoadMapChartInstanceSettings GetOrCreateEntity(RiaSession session, object parentEntity, OrganizationRoadMapChartInstanceSettingsViewData sourceViewData)
        {
            if (parentEntity is User user)
            {
                // FirstOrDefault takes the first match if several share the UUID; no match falls
                // through to creation.
                var result = user.GetOrganizationRoadMapChartInstanceSettings(session).FirstOrDefault(cur => cur.ViewUuid == sourceViewData.ViewUuid);

                if (result != null)
                {
                    // A found entity is returned unchanged, so its Name and StereoType are not
                    // reset.
                    return result;
                }
            }

            // Only User parents are searched, so element and wrapper parents always get a new
            // entity. CreateEntity returns null for unhandled parent types, which makes the next
            // line throw NullReferenceException.
            var entity = CreateEntity(session, parentEntity);
            entity.Name = string.Empty;
            // Stereotype is set without checking, because this path only handles a new entity.
            entity.StereoType = session.GetGlobalStereoTypeByType(typeof(OrganizationRoadMapChartInstanceSettings));

            return entity;
        }

        protected override void CopyToEntity(RiaSession session, OrganizationRoadMapChartInstanceSettings targetEntity, OrganizationRoadMapChartInstanceSettingsViewData sourceViewData)
        {
            targetEntity.ScrollPosition = sourceViewData.ScrollPosition;
            targetEntity.ScrollScale = sourceViewData.ScrollScale;
            targetEntity.ViewUuid = sourceViewData.ViewUuid;
            // Saving follows the three copies so all of them are stored.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Dispatches on the parent's runtime type: User sets the User link, IElement sets
        /// Instance.Parent on the existing Instance, and an IDomainEntityWrapper is unwrapped and
        /// dispatched again. Other types return null; a null parent throws at GetType().
        /// </summary>
        protected override OrganizationRoadMapChartInstanceSettings CreateEntity(RiaSession session, object parentEntity)
        {
            OrganizationRoadMapChartInstanceSettings newProcessPageSettings = null;
            if (parentEntity is User user)
            {
                newProcessPageSettings = new OrganizationRoadMapChartInstanceSettings(session)
                {
                    User = user
                };
            }
            else if (parentEntity is IElement element)
            {
                newProcessPageSettings = new OrganizationRoadMapChartInstanceSettings(session)
                {
                    Instance =
                    {
                        Parent = element
                    }
                };
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                newProcessPageSettings = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return newProcessPageSettings;
        }
    }
}
