/*
 * Reads and writes the per-owner settings of a hierarchical query: the query's uuid and the grid
 * settings for the normal and mobile layouts. The two CreateEntity overloads chain together. The
 * overload that takes view data calls the parent-only overload to build and attach the entity,
 * then sets the global stereotype for HierarchicalQuerySettings and an empty name. Owners are a
 * User or an element, and domain entity wrappers are unwrapped first.
 */
using System;
using Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDataServices
{
    public class HierarchicalQuerySettingsViewDataService
        : EntityViewDataServiceBase<HierarchicalQuerySettingsViewData, HierarchicalQuerySettings>
    {
        protected override void CopyFromEntity(
            RiaSession session,
            HierarchicalQuerySettingsViewData resultViewData,
            object parentEntity,
            HierarchicalQuerySettings sourceEntity,
            Type entityType,
            int depth,
            System.Collections.Generic.IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.HierarchicalQueryUuid = sourceEntity.HierarchicalQueryUuid;
                resultViewData.GridSettings = sourceEntity.GridSettings;
                resultViewData.GridSettingsMobile = sourceEntity.GridSettingsMobile;

                // The owner id comes only from the user. Settings attached to an element through
                // Instance.Parent get no owner id here.
                if (sourceEntity.User != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.User);
                }
            }
            else if (parentEntity != null)
            {
                // With no source entity, the parent entity's id becomes the owner id.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(
            RiaSession session,
            HierarchicalQuerySettings targetEntity,
            HierarchicalQuerySettingsViewData sourceViewData)
        {
            // The three stored values are copied back one to one before saving. The user and
            // parent links keep what was set at creation.
            targetEntity.HierarchicalQueryUuid = sourceViewData.HierarchicalQueryUuid;
            targetEntity.GridSettings = sourceViewData.GridSettings;
            targetEntity.GridSettingsMobile = sourceViewData.GridSettingsMobile;
            session.SaveOrUpdate(targetEntity);
        }

        protected override HierarchicalQuerySettings CreateEntity(RiaSession session, object parentEntity, HierarchicalQuerySettingsViewData sourceViewData)
        {
            var hierarchicalQuerySettings = this.CreateEntity(session, parentEntity);
            // The stereotype and the empty name are set only on this path, after the other
            // overload has built and attached the entity.
            hierarchicalQuerySettings.StereoType = session.GetGlobalStereoTypeByType(typeof(HierarchicalQuerySettings));
            hierarchicalQuerySettings.Name = string.Empty;

            return hierarchicalQuerySettings;
        }
        
        protected override HierarchicalQuerySettings CreateEntity(RiaSession session, object parentEntity)
        {
            HierarchicalQuerySettings hierarchyrQuerySettings = null;
            // User is tested before IElement, so an object matching both would become the
            // settings' user and not its parent.
            if (parentEntity is User)
            { 
                var user = (User) parentEntity;
                hierarchyrQuerySettings = new HierarchicalQuerySettings(session);
                hierarchyrQuerySettings.User = user;
            }
            else if (parentEntity is IElement)
            {
                var owner = (IElement) parentEntity;
                hierarchyrQuerySettings = new HierarchicalQuerySettings(session);
                // For an element parent, the link is set on the settings' Instance.Parent rather
                // than on a User property.
                hierarchyrQuerySettings.Instance.Parent = owner;
            }
            else if (typeof (IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped with GetInstance and the method recurses. Any other
                // parent type returns null.
                hierarchyrQuerySettings = this.CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
            }

            return hierarchyrQuerySettings;
        }
    }
}
