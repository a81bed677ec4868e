/*
 * Builds the settings dialog view data for the Active Directory import, whose only filled member
 * is a property-mapping collection produced through the view-data factory from an empty source
 * list.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
	public class ActiveDirectoryImportSettingsDialogDataService : EntityViewDataServiceBase<ActiveDirectoryImportSettingsDialogData, object>
	{
		protected override void CopyFromEntity(RiaSession session, ActiveDirectoryImportSettingsDialogData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			int childDepth = Math.Max(0, depth - 1);

            IEnumerable<object> props = new List<object>();
			// The source list is a new empty list, so the factory gets no entities to map; depth
			// and filter are passed on unchanged rather than reduced for the children.
			resultViewData.PropertyMappings = ViewDataServiceFactory.QueryViewDataCollection<ActiveDirectoryImportPropertyMappingViewData>(session, props, depth, filter);
        }
	}
}
