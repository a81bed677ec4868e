/*
 * Builds the extension import dialog data. It first checks the caller's import rights against the
 * source entity, then fills the list of extensions available from cloud storage through the view
 * data service factory.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class ExtensionImportDialogDataService : EntityViewDataServiceBase<ExtensionImportDialogData, object>
    {
    	/// <summary>
    	/// Names the right the dialog requires: importing extensions.
    	/// </summary>
    	private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_IMPORT_EXTENSIONS =
                                                ExportImportRights.ImportExtensions;

        protected override void CopyFromEntity(RiaSession session, ExtensionImportDialogData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
        	var dataDepth = Math.Max(0, depth - 1);
            IEnumerable<object> extensionFromCloudStorageList = new List<object>();

			// The rights check runs before any field of the view data is set.
			ExportImportRightsHelper.VerifyExportImportRights(session, sourceEntity, NECESSARY_EXPORT_IMPORT_RIGHTS_IMPORT_EXTENSIONS);

            // Queried from an empty list, with the caller's depth and filter passed unchanged.
            resultViewData.AvailableExtensionsFromCloudStorage = ViewDataServiceFactory.QueryViewDataCollection<ExtensionFromCloudStorageViewData>(
				session,
				extensionFromCloudStorageList,
				depth,
				filter);
        }
    }
}
