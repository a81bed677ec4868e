/*
 * Builds the extension import conflict dialog data by filling ConflictMessages with a collection
 * of import-conflict view data from the view data service factory.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class ExtensionImportConflictDialogDataService : EntityViewDataServiceBase<ExtensionImportConflictDialogData, object>
    {

        protected override void CopyFromEntity(RiaSession session, ExtensionImportConflictDialogData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
        	var dataDepth = Math.Max(0, depth - 1);
            IEnumerable<object> importExtensionsFromCloudStorageConflictEntries = new List<object>();

			// The source list is empty when queried, and the call receives the caller's depth and
			// filter unchanged.
			resultViewData.ConflictMessages = ViewDataServiceFactory.QueryViewDataCollection<ExtensionImportConflictViewData>(
				session,
				importExtensionsFromCloudStorageConflictEntries,
				depth,
				filter);

        }

    }
}
