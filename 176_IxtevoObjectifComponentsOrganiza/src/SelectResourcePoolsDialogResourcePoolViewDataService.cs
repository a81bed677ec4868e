/*
 * Builds the leaf node for a resource pool in the select resource pools dialog tree. It copies the
 * pool's name, stereotype hierarchy, stereotype id and name, and owner id. A null source stands
 * for a new element, and then only the owner id is set, taken from the parent entity.
 */
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDataServices;
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.UtilsComponent.Conversion;
using System.Linq;

/// <summary>
/// Class that handles creation of <see cref="SelectResourcePoolsDialogResourcePoolViewData">viewdatas for nodes (select resource pools components)</see>.
/// Class is named what its view data is named + ViewDataService.
/// This class inherits from EntityViewDataServiceBase.
/// </summary>
namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDataServices
{
    public class SelectResourcePoolsDialogResourcePoolViewDataService : EntityViewDataServiceBase<SelectResourcePoolsDialogResourcePoolViewData, EntityComponent.Entities.ResourcePool>
    {
        protected override void CopyFromEntity(RiaSession session, SelectResourcePoolsDialogResourcePoolViewData resultViewData, object parentEntity, EntityComponent.Entities.ResourcePool sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
            }

            // sourceEntity will be null for a new element.

            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                // A pool without a stereotype leaves its stereotype id and name unset.
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }
                // The owner id is taken from the pool's owner when there is one. A pool with no
                // owner leaves it unset.
                if (sourceEntity.Owner != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
            }
            else
            {
                // For a new element that also has no parent, the view data keeps no owner id.
                if (parentEntity != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }
    }
}
