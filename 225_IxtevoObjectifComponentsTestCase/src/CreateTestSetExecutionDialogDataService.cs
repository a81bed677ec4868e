/*
 * Builds the view data for the dialog that creates a test set execution. It first loads the
 * current database user's stored dialog settings for this view data type. It can then fill three
 * parts through ViewDataServiceFactory: the properties view from an Artifact, the sources view
 * from selected elements, and dialog settings from a diagram selection. Each part is only set when
 * its source object is present.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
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
    public class CreateTestSetExecutionDialogDataService : EntityViewDataServiceBase<CreateTestSetExecutionDialogData, object>
    {
        protected override void CopyFromEntity(RiaSession session, CreateTestSetExecutionDialogData resultViewData, object parentEntity, Object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Nested views get one level less than this one, clamped at zero: depth 2 gives 1,
            // depth 0 gives 0.
            int finalDepth = Math.Max(0, depth - 1);

            Artifact element = null;
            object selectedElementsObject = null;
            object diagramSelectedElementsObject = null;

            DatabaseUser databaseUser = session.GetDatabaseUser();
            //load dialogSettings
            resultViewData.DialogSettings = SettingsServices.GetDialogSettings(session, databaseUser, resultViewData.GetType());

            if (element != null)
            {
                // The properties view is built by
                // CreateTestSetExecutionDialogPropertiesViewDataService, which handles an Artifact
                // source.
                resultViewData.PropertiesView = ViewDataServiceFactory.QueryViewData<CreateTestSetExecutionDialogPropertiesViewData>(session, element, finalDepth, filter);
            }
            if (selectedElementsObject != null)
            {
                resultViewData.SourcesView = ViewDataServiceFactory.QueryViewData<CreateTestSetExecutionDialogSourcesViewData>(session, selectedElementsObject, finalDepth, filter);
            }
            if (diagramSelectedElementsObject != null)
            {
                // Because this follows the settings load, a value produced here takes the place of
                // the stored settings.
                resultViewData.DialogSettings = ViewDataServiceFactory.QueryViewData<DialogSettingsViewData>(session, diagramSelectedElementsObject, finalDepth, filter);
            }
        }
    }
}
