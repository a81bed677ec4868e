/*
 * Opens the organization export dialog from the export menu for the entity of the menu's context
 * view model. The command is offered only when a context exists and the required export rights
 * check passes.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Commands
{
    [CommandContext("Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.OrganizationExportMenuViewModel")]
    [CommandPosition(100)]
    [CommandRequiredAccessRight(AccessKind.Read)]

    public class OrganizationExportMenuCommandsExportOrganizationCommand : ViewModelCommand<ViewModel>
    {
        /// <summary>
        /// The SXMI and XMI export flags are combined into the single rights value that CanExecute
        /// passes to the rights check.
        /// </summary>
        private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_XMI_EXPORT = ExportImportRights.SxmiExport | ExportImportRights.XmiExport;

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            var viewModel = ViewModelService.QueryViewModel<ExportOrganizationDialogModel>(contextViewModel.EntityId);
            ViewModelService.ViewService.ShowDialog(viewModel, contextView);
            // The dialog model is dropped from the factory once ShowDialog returns.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModel);
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            return contextViewModel != null &&
                ExportImportRightsService.HasNecessaryExportImportRights(
                    NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_XMI_EXPORT);
        }
    }
}
