/*
 * Fills an InputParameterData view object from a source of the same type by copying Id, Value and
 * Type; the session, parent, depth and filter arguments are not used.
 */
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDataServices
{
	public class InputParameterDataService : EntityViewDataServiceBase<InputParameterData, object>
	{
		protected override void CopyFromEntity(RiaSession session, InputParameterData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// Any source of another type casts to null here and leaves the result unchanged.
			InputParameterData sourceData = sourceEntity as InputParameterData;

			if(sourceData != null)
			{
				resultViewData.Id = sourceData.Id;
				resultViewData.Value = sourceData.Value;
				resultViewData.Type = sourceData.Type;
			}
		}
	}
}
