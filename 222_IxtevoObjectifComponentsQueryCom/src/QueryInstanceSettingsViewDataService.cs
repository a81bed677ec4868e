/*
 * Converts a QueryInstanceSettings entity to and from its view data. The entity holds the query
 * instance uuid and the desktop and mobile grid settings, and may belong to a user. CopyFromEntity
 * reads those fields plus the owner id, and CopyToEntity writes them back and saves. CreateEntity
 * picks how to attach new settings from the parent's runtime type. The overload taking view data
 * then stamps the global stereotype and an empty name.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDataServices
{
    public class QueryInstanceSettingsViewDataService : EntityViewDataServiceBase<QueryInstanceSettingsViewData, QueryInstanceSettings>
    {
        protected override void CopyFromEntity(RiaSession session, QueryInstanceSettingsViewData resultViewData, object parentEntity,
            QueryInstanceSettings sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // For existing settings the owner id comes from the linked user, if there is one;
            // otherwise it comes from the parent.
            if (sourceEntity != null)
            {
                resultViewData.QueryInstanceUuid = sourceEntity.QueryInstanceUuid;
                resultViewData.GridSettings = sourceEntity.GridSettings;
                resultViewData.GridSettingsMobile = sourceEntity.GridSettingsMobile;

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


        protected override void CopyToEntity(RiaSession session, QueryInstanceSettings targetEntity, QueryInstanceSettingsViewData sourceViewData)
        {
            // Only the uuid and the two grid setting values are copied; the user link set at
            // creation is left unchanged here.
            targetEntity.QueryInstanceUuid = sourceViewData.QueryInstanceUuid;
            targetEntity.GridSettings = sourceViewData.GridSettings;
            targetEntity.GridSettingsMobile = sourceViewData.GridSettingsMobile;
            session.SaveOrUpdate(targetEntity);

        }

        protected override QueryInstanceSettings CreateEntity(RiaSession session, object parentEntity, QueryInstanceSettingsViewData sourceViewData)
        {
            // The returned settings get the global stereotype registered for QueryInstanceSettings
            // and an empty name after being linked to the parent.
            var instanceSettings = CreateEntity(session, parentEntity);
            instanceSettings.StereoType = session.GetGlobalStereoTypeByType(typeof(QueryInstanceSettings));
            instanceSettings.Name = string.Empty;

            return instanceSettings;
        }

        protected override QueryInstanceSettings CreateEntity(RiaSession session, object parentEntity)
        {
            QueryInstanceSettings entity = null;

            // A user parent is set as the owning user. A generic element parent is set as the
            // parent of the settings' underlying instance. A wrapper is unwrapped and dispatched
            // again.
            if (parentEntity is User)
            {
                var parentUser = (User)parentEntity;
                entity = new QueryInstanceSettings(session);
                entity.User = parentUser;
            }
            else if (parentEntity is IElement)
            {
                var parentElement = (IElement)parentEntity;
                entity = new QueryInstanceSettings(session);
                entity.Instance.Parent = parentElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            // Null when the parent matches none of the branches.
            return entity;
        }

    }
}
