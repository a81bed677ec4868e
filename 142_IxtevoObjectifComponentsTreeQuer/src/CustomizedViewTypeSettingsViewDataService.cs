/*
 * Maps per-user customized view type settings between stored entities and their view data,
 * carrying the view type UUID and the desktop and mobile grid settings in both directions. When
 * saving, GetOrCreateEntity first reuses the settings a parent User already holds for the incoming
 * UUID. Only when there are none does it call CreateEntity and give the new entity the global
 * stereotype for this type and an empty name. CreateEntity attaches the new entity to a User, or
 * to an IElement as its instance parent, or unwraps an IDomainEntityWrapper and retries with the
 * wrapped instance.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryEntityWrappers;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Utils;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDataServices
{
    public class CustomizedViewTypeSettingsViewDataService :
        EntityViewDataServiceBase<CustomizedViewTypeSettingsViewData, CustomizedViewTypeSettings>
    {
        protected override bool IgnoreVersionConflicts
        {
            get { return true; }
        }

        /// <summary>
        /// With no source entity, only the owner id is filled in, taken from the parent. A source
        /// entity without a User leaves the owner id unset.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, CustomizedViewTypeSettingsViewData resultViewData, object parentEntity, CustomizedViewTypeSettings sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.CustomizedViewTypeUuid = sourceEntity.CustomizedViewTypeUuid;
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

        protected override void CopyToEntity(RiaSession session, CustomizedViewTypeSettings targetEntity, CustomizedViewTypeSettingsViewData sourceViewData)
        {
            targetEntity.CustomizedViewTypeUuid = sourceViewData.CustomizedViewTypeUuid;
            targetEntity.GridSettings = sourceViewData.GridSettings;
            targetEntity.GridSettingsMobile = sourceViewData.GridSettingsMobile;

            // Saving happens right after the copy, so every call to CopyToEntity persists the
            // target, including one that GetOrCreateEntity has just created.
            session.SaveOrUpdate(targetEntity);
        }

        protected override CustomizedViewTypeSettings GetOrCreateEntity(RiaSession session, object parentEntity, CustomizedViewTypeSettingsViewData sourceViewData)
        {
            var parentUser = parentEntity as User;
            if (parentUser != null)
            {
                // The lookup is keyed by the view type UUID from the incoming view data; a
                // non-null result is returned as is, and none of the new-entity setup below is
                // applied to it.
                var queryResult = parentUser.GetCustomizedViewTypeSettings(session, sourceViewData.CustomizedViewTypeUuid);

                if (queryResult != null)
                    return queryResult;
            }

            // Every non-User parent reaches this point, so settings under an element or a wrapper
            // are always newly created here.
            var newEntity = CreateEntity(session, parentEntity);
            newEntity.StereoType = session.GetGlobalStereoTypeByType(typeof (CustomizedViewTypeSettings));
            newEntity.Name = string.Empty;

            return newEntity;
        }

        protected override CustomizedViewTypeSettings CreateEntity(RiaSession session, object parentEntity)
        {
            CustomizedViewTypeSettings entity = null;
            var parentUser = parentEntity as User;
            if (parentUser != null)
            {
                var user = parentUser;
                entity = new CustomizedViewTypeSettings(session);
                entity.User = user;
            }
            else
            {
                var element = parentEntity as IElement;
                if (element != null)
                {
                    var parentElement = element;
                    entity = new CustomizedViewTypeSettings(session);
                    entity.Instance.Parent = parentElement;
                }
                else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
                {
                    // Each call unwraps one wrapper level. If the inner instance is neither a
                    // User, an IElement nor another wrapper, the entity stays null.
                    entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
                }
            }

            // Null is returned when the parent matches none of the branches.
            return entity;
        }
    }
}
