/*
 * Converts stored system browser settings to their view data and back, and creates new settings
 * under a given parent. Reading copies the last expanded package UUID and takes the owner ID from
 * the settings' project user, or from the parent when no settings entity exists. Writing
 * overwrites the name and stereotype before saving. Creation depends on the parent's kind, and a
 * wrapped parent is first unwrapped.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.SystemBrowserComponent.SystemBrowserEntityWrappers;
using Ixtevo.Objectif.Components.SystemBrowserComponent.SystemBrowserViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.SystemBrowserComponent.SystemBrowserViewDataServices
{
	public class SystemBrowserSettingsViewDataService : EntityViewDataServiceBase<SystemBrowserSettingsViewData, SystemBrowserSettings>
	{
		protected override void CopyFromEntity(RiaSession session, SystemBrowserSettingsViewData resultViewData, object parentEntity, SystemBrowserSettings sourceEntity, Type entityType, int depth, System.Collections.Generic.IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				resultViewData.LastExpandedPackageUuid = sourceEntity.LastExpandedPackageUuid;
				if (sourceEntity.ProjectUser != null)
				{
					// The owner ID is taken from the linked project user, not from parentEntity.
					// With no project user, OwnerEntityId is left unset.
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ProjectUser);
				}
			}
			else if (parentEntity != null)
			{
				// Without a settings entity, only the owner ID is filled in, taken from the
				// parent.
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		protected override void CopyToEntity(RiaSession session, SystemBrowserSettings targetEntity, SystemBrowserSettingsViewData sourceViewData)
		{
			// Name and stereotype are reset on every save, whatever the view data holds. Only
			// LastExpandedPackageUuid comes from the client.
			targetEntity.Name = string.Empty;
			targetEntity.StereoType = session.GetGlobalStereoTypeByType(typeof(SystemBrowserSettings));
			targetEntity.LastExpandedPackageUuid = sourceViewData.LastExpandedPackageUuid;

			session.SaveOrUpdate(targetEntity);
		}

		protected override SystemBrowserSettings CreateEntity(RiaSession session, object parentEntity)
		{
			SystemBrowserSettings systemBrowserSettings = null;
			// For a non-null parent that matches none of the three branches, the method returns
			// null.
			if (parentEntity is ProjectUser parentProjectUser)
			{
				systemBrowserSettings = new SystemBrowserSettings(session)
				{
					ProjectUser = parentProjectUser
				};
			}
			else if (parentEntity is IElement parentElement)
			{
				systemBrowserSettings = new SystemBrowserSettings(session);
				// An element parent is linked through Instance.Parent rather than through the
				// ProjectUser property.
				systemBrowserSettings.Instance.Parent = parentElement;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// Unwraps the wrapper and retries with its inner instance, so a wrapped
				// ProjectUser or IElement ends in one of the branches above.
				systemBrowserSettings = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return systemBrowserSettings;
		}
	}
}
