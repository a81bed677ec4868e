using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.IViewServiceDelegates;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels.Commands
{
    /// <summary>
    /// The command for exporting the RestApi configuration. 
    /// </summary>
    [CommandPosition(200)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers.RestApiConfiguration")]
    [CommandRequiredAccessRight(AccessKind.NotDefined)]
    public class RestApiConfigurationCommandsExportCommand : GenericProceedToNextViewCmd<RestApiImportExportDialogModel>, IGenericConfigurableCommand
    {
        #region Private properties

        /// <summary>
        /// Id of the model service besides the gruop id. This is needed for querying view 
        /// from RiA. This is used with the model group id and the operation id.
        /// </summary>
        /// <remarks>
        /// Note, this is the model service id, not the service's (C#) class name.
        /// </remarks>
        private const string ModelServiceId = "Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.JiraAzureDevOpsSharedDialogService";

        /// <summary>
        /// ID of the Ria service operation for querying the export dialog.
        /// </summary>
        private const string OperationId = "QueryExportDialog";

        /// <summary>
        /// Required export/import rights right for command to be active.
        /// </summary>
        private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_JIRA_AZURE_EXPORT = ExportImportRights.JiraExport | ExportImportRights.AzureExport;

        #endregion

        #region Public methods
        
        /// <see cref="GenericViewModelCommand{TViewModel}.Execute(ViewModel, Object)"/>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // Adds nothing to the base behaviour. The base command queries the dialog through
            // QueryViewModelToProceed and then shows it through ShowView.
            base.Execute(contextViewModel, contextView);
        }

        /// <see cref="GenericProceedToNextViewCmd{TViewModelToQuery}.QueryViewModelToProceed(ViewModel)"/>
        /// <returns>The <see cref="RestApiImportExportDialogModel"/> to proceed to</returns>
        public override RestApiImportExportDialogModel QueryViewModelToProceed(ViewModel contextViewModel)
        {
            // This uses the same shared service as the import command but a different operation. A
            // result of another type becomes null through the as cast.
            var dialogModel = ViewModelService.ExecuteOperation(
               ModelServiceId,
               OperationId,
               contextViewModel,
               DevianceContextEntityId,
               new List<ViewModel>(),
               null) as RestApiImportExportDialogModel;

            if (dialogModel == null)
            {
                return null;
            }
            
            // This flag is the only thing that makes the shared dialog run an export instead of an
            // import.
            dialogModel.IsImport = false;

            return dialogModel;
        }

        /// <summary>
        /// Opens the export dialog
        /// </summary>
        /// <param name="viewModelToShow">The <see cref="RestApiImportExportDialogModel"/> to show</param>
        protected override void ShowView(RestApiImportExportDialogModel viewModelToShow)
        {
            ViewService.ShowDialog(viewModelToShow, null, null, result =>
            {
                // The callback removes the model from the factory however the dialog closes, so
                // the next export queries a new dialog.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow);
            });
        }

        /// <see cref="GenericViewModelCommand{TViewModel}.IsVisible(ViewModel)"/>
        public override bool IsVisible(ViewModel contextViewModel)
        {
            // The command is visible exactly when it can execute, so users without the export
            // rights never see it.
            return CanExecute(contextViewModel);
        }

        
        /// <see cref="GenericViewModelCommand{TViewModel}.CanExecute(ViewModel)"/>
        public override bool CanExecute(ViewModel contextViewModel)
        {
            // Both export flags are combined with a bitwise or. HasNecessaryExportImportRights
            // decides whether one of them is enough.
            return contextViewModel != null
                && ExportImportRightsService.HasNecessaryExportImportRights(NECESSARY_EXPORT_IMPORT_RIGHTS_JIRA_AZURE_EXPORT);
        }

        #endregion
    }
}
