using System.Collections.Generic;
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
    /// The command for opening the Azure DevOps synchronization dialog.
    /// </summary>
    [CommandContext("Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.ProjectMenuViewModel")]
    [CommandPosition(500)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ProjectMenuCommandsOpenAzureRestApiSynchronizationCommand : ProceedToNextViewCmd<ViewModel, AzureRestApiSynchronizationDialogModel>
    {
        #region Private properties

        /// <summary>
        /// Id of the model service besides the gruop id. This is needed for querying view 
        /// from RiA. This is used with the model group id and the operation id.
        /// </summary>
        /// <remarks>
        /// Note, this is the model service id, not the service's (C#) class name.
        /// </remarks>
        private const string ModelServiceId = "Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.AzureDevOpsService";

        /// <summary>
        /// ID of the Ria service operation for querying the synxhronization dialog.
        /// </summary>
        private const string OperationId = "GetAzureDevOpsSynchronizationDialog";

        /// <summary>
        /// Required export/import rights right for command to be active.
        /// </summary>
        private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_AZURE = ExportImportRights.AzureImport | ExportImportRights.AzureExport;

        #endregion

        #region Public methods
        
        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="contextView">The context view.</param>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // Adds nothing to the base behaviour. The base command queries the dialog model
            // through QueryViewModelToProceed and then hands it to ShowView.
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// Queries the view model to proceed.
        /// </summary>
        /// <param name="contextViewModel">The view model.</param>
        /// <returns>The view model to model to</returns>
        /// <see cref="ProceedToNextViewCmd{TContextViewModel,TViewModelToQuery}.QueryViewModelToProceed"/>
        public override AzureRestApiSynchronizationDialogModel QueryViewModelToProceed(ViewModel contextViewModel)
        {
            // The service id and operation id together pick the server-side operation that builds
            // the dialog. An empty list is passed because this operation takes no extra view
            // models. A result of another type becomes null through the as cast.
            return ViewModelService.ExecuteOperation(
                           ModelServiceId,
                           OperationId,
                           contextViewModel,
                           new List<ViewModel>()) as AzureRestApiSynchronizationDialogModel;
        }

        /// <summary>
        /// Gets the value indicating if the command can execute.
        /// </summary>
        /// <param name="contextViewModel">The given context view model.</param>
        /// <returns>Value indicating if the command can execute.</returns>
        /// <see cref="ViewModelCommand{TContextViewModel}.CanExecute"/>
        public override bool CanExecute(ViewModel contextViewModel)
        {
            // The rights constant combines import and export with a bitwise or. Whether one of the
            // two flags is enough, or both are needed, is decided by
            // HasNecessaryExportImportRights and not by this command.
            return contextViewModel != null
                && ExportImportRightsService.HasNecessaryExportImportRights(NECESSARY_EXPORT_IMPORT_RIGHTS_AZURE);
        }

        #endregion

        #region Protected methods
        
        /// <summary>
        /// Show the RestApi synchronization dialog.
        /// </summary>
        /// <param name="viewModelToShow">View model to show.</param>
        /// <see cref="ProceedToNextViewCmd{TContextViewModel,TViewModelToQuery}.ShowView"/>
        protected override void ShowView(AzureRestApiSynchronizationDialogModel viewModelToShow)
        {
            // The dialog is shown without a parent view or extra options. The callback runs
            // however the dialog closes, and it removes the model from the factory so a later open
            // queries a fresh instance instead of reusing this one.
            ViewService.ShowDialog(viewModelToShow, null, null, result =>
                {
                    ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow);
                });
        }

        #endregion
    }
}
