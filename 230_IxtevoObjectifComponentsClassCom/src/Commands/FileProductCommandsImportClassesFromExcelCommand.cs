using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
    /// <summary>
    /// Defines the <see cref="FileProductCommandsImportClassesFromExcelCommand" />
    /// </summary>
    [CommandContext("Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.FileProductViewModel")]
    [CommandPosition(100)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class FileProductCommandsImportClassesFromExcelCommand : ExecuteCmd<ViewModel>
    {
        /// <summary>
        /// The rights needed to import artefacts
        /// </summary>
        private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_ARTEFACT_IMPORT = ExportImportRights.ArtefactImport;

        /// <summary>
        /// Gets the ModelServiceId
        /// </summary>
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.ProductComponent.ProductServices.ExcelImportDialogService";

        /// <summary>
        /// Gets the OperationId
        /// </summary>
        protected override string OperationId => "CreateDialogAndMappingsFromFile";

        /// <summary>
        /// The GetViewModelsToRefresh
        /// </summary>
        /// <param name="contextViewModel">The contextViewModel<see cref="ViewModel"/></param>
        /// <returns>The <see cref="List{ViewModel}"/></returns>
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
        {
            // Only the file product view model is refreshed after the import.
            return new List<ViewModel> { contextViewModel };
        }

        /// <summary>
        /// The GetExecuteAsync
        /// </summary>
        /// <param name="contextViewModel">The contextViewModel<see cref="ViewModel"/></param>
        /// <returns>The <see cref="bool"/></returns>
        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <summary>
        /// The IsVisible
        /// </summary>
        /// <param name="contextViewModel">The contextViewModel<see cref="ViewModel"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public override bool IsVisible(ViewModel contextViewModel)
        {
            // The command is visible exactly when it can execute, so users without import rights
            // or with a non-spreadsheet file do not see it.
            return CanExecute(contextViewModel);
        }

        /// <summary>
        /// The Execute
        /// </summary>
        /// <param name="contextViewModel">The contextViewModel<see cref="ViewModel"/></param>
        /// <param name="contextView">The contextView<see cref="object"/></param>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // Classes are imported as the main elements and attributes as their child elements, in
            // that order.
            new ExcelImportDialogCommandService(contextViewModel, contextView).ShowExcelImportDialog(
                "Ixtevo.Objectif.Components.EntityComponent.Entities.IClass",
                "Ixtevo.Objectif.Components.EntityComponent.Entities.IAttribute");
        }

        /// <summary>
        /// The CanExecute
        /// </summary>
        /// <param name="contextViewModel">The contextViewModel<see cref="ViewModel"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public override bool CanExecute(ViewModel contextViewModel)
        {
            // The base check runs first, then the import right, then the file type; any failure
            // disables the command.
            if (!base.CanExecute(contextViewModel))
            {
                return false;
            }
            if (!ExportImportRightsService.HasNecessaryExportImportRights(NECESSARY_EXPORT_IMPORT_RIGHTS_ARTEFACT_IMPORT))
            {
                return false;
            }
            // The command is offered only when the context file is recognised as a spreadsheet.
            return ExcelImportDialogCommandService.IsExcelFile(contextViewModel);
        }
    }
}
