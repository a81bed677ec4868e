namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Commands
{
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    /// <summary>
    /// Initializes the <see cref="ReqIfExportDialogModel"/>.
    /// </summary>
    [CommandContext("Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.ProjectExportMenuViewModel")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandPosition(100)]
    public class ProjectExportMenuCommandsExportReqIfCommand : ExecuteAndProceedCmd<
        ViewModel,
        ReqIfExportDialogExchangeViewModel>
    {
        /// <summary>
        /// Needed <see cref="ExportImportRights"/> to create reqif for selected configuration
        /// </summary>
        private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_REQIF_EXPORT = ExportImportRights.ReqIfExport;

        /// <summary>
        /// Gets the model service id
        /// </summary>
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfService";

        /// <summary>
        /// Gets oeration id
        /// </summary>
        protected override string OperationId => "QueryReqIfExportExchangeView";

        /// <summary>
        /// Return a list of all <see cref="ViewModel"/> instances that need be refreshed after execution the command.
        /// </summary>
        /// <param name="contextViewModel">The view model to use for the command invocation.</param>
        /// <returns>List of view models to refresh.</returns>
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
        {
            return new List<ViewModel>() { contextViewModel };
        }

        /// <inheritdoc />
        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <summary>
        /// Query the view model for proceeding
        /// </summary>
        /// <param name="contextViewModel">The view model to use for the command invocation.</param>
        /// <returns>View model base type.</returns>
        public override ReqIfExportDialogExchangeViewModel QueryViewModelToProceed(ViewModel contextViewModel)
        {
            // This is a direct cast, so a result of any other type throws an InvalidCastException.
            // No view models are refreshed.
            var viewModelToProceed = (ReqIfExportDialogExchangeViewModel)ViewModelService.ExecuteOperation(
                    this.ModelServiceId,
                    this.OperationId,
                    contextViewModel,
                    contextViewModel,
                    Enumerable.Empty<ViewModel>(),
                    false,
                    null);

            // When the service returns no file export data, an empty, freshly initialised one is
            // put in its place so the dialog always has something to bind to.
            if (viewModelToProceed.ReqIfFileExportDataView == null)
            {
                viewModelToProceed.ReqIfFileExportDataView = new ReqIfFileExportDataViewModel();
                viewModelToProceed.ReqIfFileExportDataView.InitNew(null);
            }

            return viewModelToProceed;
        }

        /// <inheritdoc />
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // The dialog is created as a new view for the entity of the selected project.
            var exportDialog = ViewModelService.InitViewModel<ReqIfExportDialogModel>(
                    null,
                    contextViewModel.EntityId, 
                    0, 
                    null);

            exportDialog.ShowExchangeView(
            this.QueryViewModelToProceed(contextViewModel));
            // ShowDialog is modal, so the factory cleanup below runs only after the user closes
            // the dialog.
            ViewModelService.ViewService.ShowDialog(exportDialog, contextView);

            // Removes the dialog model once it is closed, so that it does not stay registered in
            // the factory.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(exportDialog, true);
        }

        /// <inheritdoc />
        public override bool CanExecute(ViewModel contextViewModel)
        {
            // Three conditions must all hold: a context is present, the user has read access to
            // it, and the user holds the ReqIF export/import right. Lacking any one of them
            // disables the export.
            return contextViewModel != null &&
                contextViewModel.HasReadAccessKind &&
                ExportImportRightsService.HasNecessaryExportImportRights(NECESSARY_EXPORT_IMPORT_RIGHTS_REQIF_EXPORT);
        }
    }
}
