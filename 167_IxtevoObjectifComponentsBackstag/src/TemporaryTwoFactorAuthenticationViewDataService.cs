/*
 * Builds the temporary two-factor setup view for a database user. It passes the user's full name
 * and temporary secret to ProvisionUrlService to build a provisioning URL, copies the secret
 * itself, and takes the owner id from the user's Owner or, with no user, from the parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.Helper;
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
	public class TemporaryTwoFactorAuthenticationViewDataService : EntityViewDataServiceBase<TemporaryTwoFactorAuthenticationViewData, DatabaseUser>
	{
		protected override void CopyFromEntity(RiaSession session, TemporaryTwoFactorAuthenticationViewData resultViewData,
			object parentEntity, DatabaseUser sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				// The null-conditional ToArray passes null rather than throwing when the user has
				// no temporary secret. The full name goes in as the first argument.
				resultViewData.TemporaryProvisionUrl = ProvisionUrlService.CreateProvisionUrl(sourceEntity.FullName, sourceEntity.TemporaryTwoFactorAuthenticationSecret?.ToArray());
			}
			
			if (sourceEntity != null)
			{
				resultViewData.TemporaryTwoFactorAuthenticationSecret = sourceEntity.TemporaryTwoFactorAuthenticationSecret;

				// As in the other services, a user with no Owner leaves OwnerEntityId unset and
				// does not fall back to the parent.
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
	}
}
