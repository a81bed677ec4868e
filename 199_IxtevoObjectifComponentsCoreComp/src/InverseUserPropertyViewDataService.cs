/*
 * Builds an InverseUserPropertyViewData from either an inverse user property or its revision. The
 * property type's id, name and type are copied, and the referencing elements are turned into child
 * view data. The children are requested from the view-data factory as
 * InverseUserPropertyElementViewData items, with this call's depth and filter passed on. Revision
 * copying follows a separate path that queries the factory without source items.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices.DataObjects;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
	public class InverseUserPropertyViewDataService : EntityAndRevisionViewDataServiceBase<InverseUserPropertyViewData, object, object>
	{
		protected override void CopyFromEntity(RiaSession session, InverseUserPropertyViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, System.Collections.Generic.IEnumerable<Filter> filter)
		{
			// Starting from an empty list means the factory call at the end always gets a non-null
			// sequence, even when the source is neither an InverseUserProperty nor its revision.
			System.Collections.Generic.IEnumerable<object> sourceCollection = new System.Collections.Generic.List<object>();
			InverseUserProperty inverseUserProperty = sourceEntity as InverseUserProperty;
			if (inverseUserProperty != null)
			{
				resultViewData.PropertyTypeId = EntityService.GetEntityId(session, inverseUserProperty.PropertyType);
				resultViewData.PropertyTypeName = inverseUserProperty.PropertyType.Name;
				resultViewData.PropertyTypeType = inverseUserProperty.PropertyType.Type;
				// Only the sequence reference is taken here; the elements themselves are converted
				// once, after both branches.
				sourceCollection = inverseUserProperty.ReferencingElements;
			}
			else
			{
				InverseUserPropertyRevision inverseUserPropertyRevision = sourceEntity as InverseUserPropertyRevision;
				if (inverseUserPropertyRevision != null)
				{
					resultViewData.PropertyTypeId = EntityService.GetEntityId(session, inverseUserPropertyRevision.PropertyType);
					resultViewData.PropertyTypeName = inverseUserPropertyRevision.PropertyType.Name;
					resultViewData.PropertyTypeType = inverseUserPropertyRevision.PropertyType.Type;
					sourceCollection = inverseUserPropertyRevision.ReferencingElements;
				}
			}
			// This runs in every branch, including the no-match case. Passing depth and filter
			// through unchanged lets the child conversion see the same query settings as this one.
			resultViewData.ReferencingElements = ViewDataServiceFactory.QueryViewDataCollection<InverseUserPropertyElementViewData>(session, sourceCollection, depth, filter);
		}

		protected override void CopyFromEntityRevision(RiaSession session, InverseUserPropertyViewData resultViewData, object parentEntity, object sourceEntity, int depth, System.Collections.Generic.IEnumerable<Filter> filter)
		{
			System.Collections.Generic.IEnumerable<object> sourceCollection = new System.Collections.Generic.List<object>();
			// Revision copying hands the factory the empty list created above, so
			// ReferencingElements is built from no source items.
			resultViewData.ReferencingElements = ViewDataServiceFactory.QueryViewDataCollection<InverseUserPropertyElementViewData>(session, sourceCollection, depth, filter);
		}
	}
}
