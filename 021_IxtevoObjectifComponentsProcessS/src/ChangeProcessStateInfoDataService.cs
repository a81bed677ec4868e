/*
 * Provides the view data service for ChangeProcessStateInfoData over entities of any type. Its
 * copy-from-entity step writes nothing from the source or parent entity into the view data.
 */
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDataServices
{
	public class ChangeProcessStateInfoDataService : EntityViewDataServiceBase<ChangeProcessStateInfoData, object>
	{
		protected override void CopyFromEntity(RiaSession session, ChangeProcessStateInfoData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{

		}
	}
}
