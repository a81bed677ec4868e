/*
 * Adds the ReqIF import entry to the project import menu. Executing it builds a
 * ReqIfImportDialogModel and fills its ImportView by running the base ExecuteAndProceedCmd
 * operation QueryReqIfImportView on the ReqIfService. It then shows that dialog modally and
 * removes the dialog model from the view-model factory once the dialog returns. The command is
 * offered only for a non-null context that may be listed and for a user holding the ReqIF import
 * right.
 */
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Commands
{
    using System;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using DataTypes = Ixtevo.RiaFramework.RiaViewModel;

    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

    /// <summary>
    /// Class outsource the logic of calling the conrete import formats from application
    /// </summary>
    [CommandContext("Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.ProjectImportMenuViewModel")]
    [CommandPosition(00100)]
    [CommandRequiredAccessRightAttribute(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Read)]
    public class ProjectImportMenuCommandsImportReqIfCommand : ExecuteAndProceedCmd<DataTypes::ViewModel, ReqIfImportDialogImportViewModel>
    {
        #region props

        /// <summary>
        /// CanExecute checks this right before the command is offered.
        /// </summary>
        private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_REQIF_IMPORT = ExportImportRights.ReqIfImport;
        public override string Name
        {
            // The displayed name is the base name passed through BackstageMenuCommandService, so
            // it changes with the project's stereotype.
            get => BackstageMenuCommandService.BuildCommandNameConsideringProjectStereoType(base.Name);
        }

        #endregion props

        #region functions

        /// <summary>
        /// The order matters: the import view is assigned and shown inside the dialog model before
        /// ShowDialog blocks, and the factory entry is removed only after the dialog has closed.
        /// </summary>
        public override void Execute(DataTypes::ViewModel contextViewModel, object contextView)
        {
            var dialogModel = ViewModelService.InitViewModel<ReqIfImportDialogModel>(contextViewModel);
            dialogModel.ImportView = QueryViewModelToProceed(contextViewModel);
            dialogModel.ShowImportView();
            ViewModelService.ViewService.ShowDialog(dialogModel, contextView);
            ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel);
        }

        #region ExecuteAndProceedCmd

        /// <summary>
        /// Runs the base operation with false as the second argument. The 'as' cast yields null
        /// when the service returns any other type, which leaves ImportView null.
        /// </summary>
        public override ReqIfImportDialogImportViewModel QueryViewModelToProceed(DataTypes::ViewModel contextViewModel)
            => base.Execute(contextViewModel, false) as ReqIfImportDialogImportViewModel;

        /// <summary>
        /// Together with OperationId, this names the service operation that the base Execute runs
        /// for QueryViewModelToProceed.
        /// </summary>
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfService";

        protected override string OperationId => "QueryReqIfImportView";

        #endregion ExecuteAndProceedCmd

        #region ViewModelCommand

        /// <summary>
        /// The null check short-circuits, so the access-right checks never run on a null context.
        /// </summary>
        public override Boolean CanExecute(DataTypes::ViewModel contextViewModel)
            => contextViewModel is not null

            && contextViewModel.HasAccessRightsToBeListed() && ExportImportRightsService.HasNecessaryExportImportRights(NECESSARY_EXPORT_IMPORT_RIGHTS_REQIF_IMPORT)
            ;

        #endregion ViewModelCommand

        #endregion functions
    }
}
