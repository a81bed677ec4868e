/*
 * Fills SelectActivityDialogData's Activities list by querying PatternActivityViewData through
 * ViewDataServiceFactory, at the caller's depth and with the caller's filters.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
	public class SelectActivityDialogDataService : EntityViewDataServiceBase<SelectActivityDialogData, object>
	{
		protected override void CopyFromEntity(RiaSession session, SelectActivityDialogData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// The collection handed to the factory is a new empty list of Activity, so the query
			// receives no entities from this method.
			IEnumerable<Ixtevo.Objectif.Components.EntityComponent.Entities.Activity> dataCollection = new List<Ixtevo.Objectif.Components.EntityComponent.Entities.Activity>();
			resultViewData.Activities = ViewDataServiceFactory.QueryViewDataCollection<PatternActivityViewData>(session, dataCollection, depth, filter);
		}
	}
}
