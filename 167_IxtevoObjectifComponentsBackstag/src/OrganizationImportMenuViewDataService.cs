/*
 * Maps an Organization onto its import menu view data, where the only value written is
 * OwnerEntityId, resolved through EntityService from the organization's owner or from the parent
 * entity.
 */
using System;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

#region Additional Namespaces
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ria = Ixtevo.RiaFramework;
#endregion

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
	public class OrganizationImportMenuViewDataService : EntityViewDataServiceBase<OrganizationImportMenuViewData, Organization>
	{
		#region Methods
		/// <summary>
		/// The owner of an existing organization wins; parentEntity is consulted only when there is
		/// no organization, and if both are missing nothing is written.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, OrganizationImportMenuViewData resultViewData, object parentEntity, Organization sourceEntity, Type entityType, int depth, System.Collections.Generic.IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				if (sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
			else if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}
		#endregion
	}
}
