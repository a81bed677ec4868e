/*
 * Offers a write-access command in the file-product view model's context that opens an Excel
 * import dialog for the Goal entity wrapper type. CanExecute runs three checks in a fixed order:
 * the framework check, then the ArtefactImport right, then whether the context is an Excel file.
 * IsVisible reuses CanExecute, so the command is shown only when it can run. Execute builds an
 * ExcelImportDialogCommandService from the context view model and view, and only the context view
 * model is named for refresh.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    [CommandContext("Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.FileProductViewModel")]
    [CommandPosition(100)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class FileProductCommandsImportGoalFromExcelCommand : ExecuteCmd<ViewModel>
    {
        /// <summary>
        /// The import right required by CanExecute, held as a constant so the check names one fixed
        /// flag.
        /// </summary>
        private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_ARTEFACT_IMPORT = ExportImportRights.ArtefactImport;

        /// <summary>
        /// The ExecuteCmd base receives this service identifier; the overridden Execute opens the
        /// dialog through ExcelImportDialogCommandService instead.
        /// </summary>
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.ProductComponent.ProductServices.ExcelImportDialogService"; }
        }

        protected override string OperationId
        {
            get { return "CreateDialogAndMappingsFromFile"; }
        }

        /// <summary>
        /// Visibility follows the same three checks, so a non-Excel context or a missing import
        /// right hides the command.
        /// </summary>
        public override bool IsVisible(ViewModel contextViewModel)
        {
            return CanExecute(contextViewModel);
        }

        /// <summary>
        /// Only the view model the command ran on is listed for refresh, not its children or
        /// siblings.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
        {
            return new List<ViewModel> { contextViewModel };
        }

        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // The target type is passed as a fully qualified name string, so a renamed Goal
            // wrapper type must be updated here by hand.
            new ExcelImportDialogCommandService(contextViewModel, contextView).ShowExcelImportDialog("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal");
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            // The checks short-circuit; the first false result ends CanExecute.
            if (!base.CanExecute(contextViewModel))
            {
                return false;
            }

            if (!ExportImportRightsService.HasNecessaryExportImportRights(NECESSARY_EXPORT_IMPORT_RIGHTS_ARTEFACT_IMPORT))
            {
                return false;
            }

            // This is reached only after the base check and the rights check pass.
            return ExcelImportDialogCommandService.IsExcelFile(contextViewModel);
        }
    }
}
