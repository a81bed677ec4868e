/*
 * Builds the view data for the dialog that adds test set execution sources. It reads the current
 * database user from the session and loads that user's stored dialog settings for this view data
 * type. The sources view and the dialog settings can then be filled from further objects through
 * ViewDataServiceFactory.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDataServices
{
    public class AddTestSetExecutionSourcesDialogDataService : EntityViewDataServiceBase<AddTestSetExecutionSourcesDialogData, object>
    {
        protected override void CopyFromEntity(RiaSession session, AddTestSetExecutionSourcesDialogData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // One level is taken off for nested view data and clamped at zero, so depth 3 gives 2
            // and depth 0 or 1 gives 0.
            int childrenDepth = Math.Max(0, depth - 1);
            object selectedElementsObject = null;
            object diagramSelectedElementsObject = null;

            //load dialogSettings
            var databaseUser = session.GetDatabaseUser();
            // Settings are looked up by user and by the runtime type of the result view data, so
            // each dialog type keeps its own stored settings.
            resultViewData.DialogSettings = CoreComponent.CoreServices.Utils.SettingsServices.GetDialogSettings(session, databaseUser, resultViewData.GetType());

            if (selectedElementsObject != null)
            {
                resultViewData.SourcesView = ViewDataServiceFactory.QueryViewData<CreateTestSetExecutionDialogSourcesViewData>(session, selectedElementsObject, childrenDepth, filter);
            }
            if (diagramSelectedElementsObject != null)
            {
                // Runs after the stored settings are loaded, so a result here replaces them.
                resultViewData.DialogSettings = ViewDataServiceFactory.QueryViewData<DialogSettingsViewData>(session, diagramSelectedElementsObject, childrenDepth, filter);
            }
        }
    }
}
