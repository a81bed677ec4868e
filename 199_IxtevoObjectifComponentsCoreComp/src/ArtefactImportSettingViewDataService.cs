/*
 * Maps any object to ArtefactImportSettingViewData with a copy step that does nothing, so no field
 * is filled from the source entity and the result holds only what the base class or defaults give
 * it.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
public class ArtefactImportSettingViewDataService : EntityViewDataServiceBase<ArtefactImportSettingViewData, object>
	{
		protected override void CopyFromEntity(RiaSession session, ArtefactImportSettingViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
		}
	}
}
