/*
 * Serves the import and export dialogs for a REST API configuration, and both operations run
 * through one shared method. That method picks the required right from the dialog direction and
 * from whether the configuration's application is Jira, with any other application treated as
 * Azure DevOps. It has the rights helper verify the session against that right before it queries
 * the dialog view data for the configuration.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas.Constants;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiServices
{
    public class JiraAzureDevOpsSharedDialogService : IModelService
    {
        #region Implementation of IModelService

        /// <summary>
        /// An unknown operation id throws rather than returning null.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData result = null;

            switch (operationId)
            {
                case "QueryImportDialog":
                    result = QueryImportDialog(session, contextEntity, inputViewDatas, filter);
                    break;
                case "QueryExportDialog":
                    result = QueryExportDialog(session, contextEntity, inputViewDatas, filter);
                    break;
                default:
                    throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }

            return result;
        }

        #endregion

        public ViewData QueryImportDialog(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // The cast uses 'as', so a context entity of another type becomes null and triggers
            // the ArgumentNullException in the shared method.
            return QueryExportImportDialog(session, contextEntity as RestApiConfiguration, true);
        }

        public ViewData QueryExportDialog(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            return QueryExportImportDialog(session, contextEntity as RestApiConfiguration, false);
        }

        private ViewData QueryExportImportDialog(RiaSession session, RestApiConfiguration restApiConfiguration, bool isImportDialog)
        {
            if (session == null)
            {
                throw new ArgumentNullException(nameof(session));
            }
            if (restApiConfiguration == null)
            {
                throw new ArgumentNullException(nameof(restApiConfiguration));
            }

            bool isJiraConfiguration = RestApiApplicationConstants.IsJiraConfiguration(restApiConfiguration.Application);

            // The nested conditional maps direction and application to a right: import with Jira
            // gives JiraImport, import otherwise gives AzureImport, export with Jira gives
            // JiraExport, and export otherwise gives AzureExport.
            ExportImportRights exportImportRights = isImportDialog ? isJiraConfiguration ? ExportImportRights.JiraImport : ExportImportRights.AzureImport : isJiraConfiguration ? ExportImportRights.JiraExport : ExportImportRights.AzureExport;

            // The rights verification runs before the view data is queried.
            ExportImportRightsHelper.VerifyExportImportRights(session, restApiConfiguration, exportImportRights);

            return ViewDataServiceFactory.QueryViewData<RestApiImportExportDialogData>(session, restApiConfiguration);
        }
    }
}
