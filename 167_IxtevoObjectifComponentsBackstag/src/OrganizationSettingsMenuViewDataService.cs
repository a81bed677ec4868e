/*
 * Fills the organization settings menu view with an owner reference only. The id comes from the
 * organization's Owner, or from the parent when no organization is given; no other field is set
 * and nothing is saved back.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
	[CompiledRiaService]
    [ViewDataService]
    public class OrganizationSettingsMenuViewDataService : EntityViewDataServiceBase<OrganizationSettingsMenuViewData, Organization>
    {
        protected override void CopyFromEntity(RiaSession session, OrganizationSettingsMenuViewData resultViewData, object parentEntity, Organization sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {

            // An organization whose Owner is null leaves OwnerEntityId unset, and the parent is
            // not used as a fallback in that case.
            if (sourceEntity != null)
            {
                if (sourceEntity.Owner != null)
                {
	                resultViewData.OwnerEntityId = EntityService.GetEntityId( session, sourceEntity.Owner );
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }
    }
}
