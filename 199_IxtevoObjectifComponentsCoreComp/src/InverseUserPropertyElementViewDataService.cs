/*
 * Maps one element referenced by an inverse user property into an
 * InverseUserPropertyElementViewData, giving it that element's entity id and name. The source
 * arrives as object, so it can be either the live InverseUserPropertyElement or its revision.
 * Whichever type test succeeds decides which Element is read.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices.DataObjects;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
	public class InverseUserPropertyElementViewDataService : EntityAndRevisionViewDataServiceBase<InverseUserPropertyElementViewData, object, object>
	{
		protected override void CopyFromEntity(RiaSession session, InverseUserPropertyElementViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, System.Collections.Generic.IEnumerable<Filter> filter)
		{
			// The as cast yields null for any other type, so a source that matches neither type
			// leaves the view data untouched.
			InverseUserPropertyElement inverseUserPropertyElement = sourceEntity as InverseUserPropertyElement;
			if (inverseUserPropertyElement != null)
			{
				resultViewData.ElementId = EntityService.GetEntityId(session, inverseUserPropertyElement.Element);
				resultViewData.Name = inverseUserPropertyElement.Element.Name;
				// Returning here ends the method once the live entity is copied, so the revision
				// check below is only reached for sources of another type.
				return;
			}
			InverseUserPropertyElementRevision inverseUserPropertyElementRevision = sourceEntity as InverseUserPropertyElementRevision;
			if (inverseUserPropertyElementRevision != null)
			{
				resultViewData.ElementId = EntityService.GetEntityId(session, inverseUserPropertyElementRevision.Element);
				resultViewData.Name = inverseUserPropertyElementRevision.Element.Name;
			}
		}

		protected override void CopyFromEntityRevision(RiaSession session, InverseUserPropertyElementViewData resultViewData, object parentEntity, object sourceEntity, int depth, System.Collections.Generic.IEnumerable<Filter> filter)
		{
		}
	}
}
