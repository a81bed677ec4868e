/*
 * Adds an import-activities-from-Excel command to file product views. Execute opens an Excel
 * import dialog for the activity entity type through ExcelImportDialogCommandService. The command
 * is enabled and visible only when the base checks pass, the user holds artefact-import rights and
 * the context refers to an Excel file.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    [CommandPosition(100)]
    [CommandContext("Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.FileProductViewModel")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class FileProductCommandsImportActivityFromExcelCommand : ExecuteCmd<ViewModel>
    {
        /// <summary>
        /// Rights required for import; checked on every CanExecute call.
        /// </summary>
        private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_ARTEFACT_IMPORT =
            ExportImportRights.ArtefactImport;

        /// <summary>
        /// The service and operation ids tell the base execute flow which model service builds the
        /// import dialog and mappings.
        /// </summary>
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.ProductComponent.ProductServices.ExcelImportDialogService";

        protected override string OperationId => "CreateDialogAndMappingsFromFile";

        /// <summary>
        /// Only the context view model is refreshed after the command runs.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
        {
            return new List<ViewModel> { contextViewModel };
        }

        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <summary>
        /// The entity type is passed by full name, so the dialog imports rows as activities.
        /// </summary>
        override public void Execute(ViewModel contextViewModel, object contextView)
        {
            new ExcelImportDialogCommandService(contextViewModel, contextView).ShowExcelImportDialog("Ixtevo.Objectif.Components.EntityComponent.Entities.Activity");
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            if (base.CanExecute(contextViewModel) == false)
                return false;
            // Missing import rights disable the command before the file type is checked.
            if (!ExportImportRightsService.HasNecessaryExportImportRights(NECESSARY_EXPORT_IMPORT_RIGHTS_ARTEFACT_IMPORT))
                return false;

            return ExcelImportDialogCommandService.IsExcelFile(contextViewModel);
        }

        /// <summary>
        /// Hidden whenever it cannot run, for example for non-Excel files.
        /// </summary>
        public override bool IsVisible(ViewModel contextViewModel)
        {
            return CanExecute(contextViewModel);
        }

    }
}
