/*
 * Produces a SimpleElementsViewData whose Elements list is built by the view-data factory as
 * SimpleElementViewData items.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
	public class SimpleElementsViewDataService : EntityViewDataServiceBase<SimpleElementsViewData, object>
	{
		protected override void CopyFromEntity(RiaSession session, SimpleElementsViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, System.Collections.Generic.IEnumerable<Filter> filter)
		{
			System.Collections.Generic.IEnumerable<Ixtevo.Objectif.Components.EntityComponent.Entities.IElement> sourceCollection = new System.Collections.Generic.List<Ixtevo.Objectif.Components.EntityComponent.Entities.IElement>();
			// The source sequence is the empty list just created, and sourceEntity is not read, so
			// the factory receives no elements whatever entity is passed in.
			resultViewData.Elements = ViewDataServiceFactory.QueryViewDataCollection<SimpleElementViewData>(session, sourceCollection, depth, filter);
		}
	}
}
