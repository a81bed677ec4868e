/*
 * Provides test result data for the mailbox configuration dialog over plain objects;
 * CopyFromEntity sets nothing, so the result keeps whatever values its creation gave it.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
	public class ProjectMailboxConfigurationTestResultDataService : EntityViewDataServiceBase<ProjectMailboxConfigurationTestResultData, object>
	{
		protected override void CopyFromEntity(RiaSession session, ProjectMailboxConfigurationTestResultData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			return;
		}
	}
}
