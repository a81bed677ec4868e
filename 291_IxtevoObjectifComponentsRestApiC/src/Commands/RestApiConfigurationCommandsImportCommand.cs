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
    /// The command for importing the RestApi configuration. 
    /// </summary>
    [CommandPosition(100)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers.RestApiConfiguration")]
    [CommandRequiredAccessRight(AccessKind.NotDefined)]
    public class RestApiConfigurationCommandsImportCommand : GenericProceedToNextViewCmd<RestApiImportExportDialogModel>, IGenericConfigurableCommand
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
        /// ID of the Ria service operation for querying the import dialog.
        /// </summary>
        private const string OperationId = "QueryImportDialog";

        /// <summary>
        /// Required export/import rights right for command to be active.
        /// </summary>
        private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_JIRA_AZURE_IMPORT = ExportImportRights.JiraImport | ExportImportRights.AzureImport;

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
            // DevianceContextEntityId is passed on to the service together with the context model,
            // and an empty list stands for no extra operation view models. A result of another
            // type becomes null through the as cast.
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
            
            // The import and export commands share one dialog type and one service, and this flag
            // is the only thing that makes the dialog run an import.
            dialogModel.IsImport = true;

            return dialogModel;
        }

        /// <see cref="GenericViewModelCommand{TViewModel}.IsVisible(ViewModel)"/>
        public override bool IsVisible(ViewModel contextViewModel)
        {
            // The command is visible exactly when it can execute, so users without the import
            // rights never see it.
            return CanExecute(contextViewModel);
        }

        /// <summary>
        /// Opens the import dialog
        /// </summary>
        /// <param name="viewModelToShow">The <see cref="RestApiImportExportDialogModel"/> to show</param>
        protected override void ShowView(RestApiImportExportDialogModel viewModelToShow)
        {
            // The callback removes the model from the factory however the dialog closes, so the
            // next import queries a new dialog.
            ViewService.ShowDialog(viewModelToShow, null, null, result =>
            {
                ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow);
            });
        }

        /// <see cref="GenericViewModelCommand{TViewModel}.CanExecute(ViewModel)"/>
        public override bool CanExecute(ViewModel contextViewModel)
        {
            // Both import flags are combined with a bitwise or. HasNecessaryExportImportRights
            // decides whether one of them is enough.
            return contextViewModel != null
                && ExportImportRightsService.HasNecessaryExportImportRights(NECESSARY_EXPORT_IMPORT_RIGHTS_JIRA_AZURE_IMPORT);
        }

        #endregion
    }
}
