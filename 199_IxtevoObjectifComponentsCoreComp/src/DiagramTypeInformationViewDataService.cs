/*
 * Gives DiagramTypeInformationViewData a view-data service over untyped source entities; its
 * CopyFromEntity override has an empty body, so nothing is written into the result view data.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices {
	public class DiagramTypeInformationViewDataService : EntityViewDataServiceBase<DiagramTypeInformationViewData, Object> {
		protected override void CopyFromEntity(RiaSession session, DiagramTypeInformationViewData resultViewData, Object parentEntity, Object sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter) {
		}
	}
}
