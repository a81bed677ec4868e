/*
 * Fills PasswordSettingsViewData from a PasswordSettings object passed as a plain object, leaving
 * the field copying to PasswordSettingsHelper.InitPasswordSettingsViewData. Any other source,
 * including null, leaves the view data unchanged.
 */
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageServices;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.Helper;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions.DataObjects;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
	public class PasswordSettingsViewDataService
		: EntityViewDataServiceBase<PasswordSettingsViewData, object>
	{
		protected override void CopyFromEntity(
			RiaSession session,
			PasswordSettingsViewData resultViewData,
			object parentEntity,
			object sourceEntity,
			Type entityType,
			int depth,
			IEnumerable<Filter> filter)
		{
			PasswordSettings passwordSettings = sourceEntity as PasswordSettings;
			// The as cast yields null for a source that is not PasswordSettings, so the helper is
			// only called with a real settings object.
			if (passwordSettings != null)
			{
				PasswordSettingsHelper.InitPasswordSettingsViewData(passwordSettings, resultViewData);
			}
		}
	}
}
