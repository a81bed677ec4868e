/*
 * Offers an Excel import of use cases when the context is a file product. CanExecute requires, in
 * this order, the base check, the ArtefactImport export/import right, and the context view model
 * being an Excel file. IsVisible returns CanExecute, so the command is hidden whenever it cannot
 * run. Execute creates an ExcelImportDialogCommandService for the context view model and view,
 * then shows its import dialog for the IUseCase entity type. ModelServiceId and OperationId name
 * the ExcelImportDialogService operation CreateDialogAndMappingsFromFile.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
   /// <summary>
   /// This command opens an excel import dialog to import a use case.
   /// </summary>
   [CommandPosition(100)]
   [CommandRequiredAccessRight(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Read)]
   [CommandContext("Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.FileProductViewModel")]
   public class FileProductCommandsImportUseCaseFromExcelCommand : ExecuteCmd<Ixtevo.RiaFramework.RiaViewModel.ViewModel>
   {
      private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_ARTEFACT_IMPORT =
         Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ExportImportRights.ArtefactImport;

      protected override string ModelServiceId
      { get { return "Ixtevo.Objectif.Components.ProductComponent.ProductServices.ExcelImportDialogService"; } }

      protected override string OperationId
      { get { return "CreateDialogAndMappingsFromFile"; } }

      public override bool CanExecute(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel)
      {
         if (!base.CanExecute(contextViewModel))
         {
            return false;
         }

         // Lacking the ArtefactImport right disables the command before the file check runs.
         if (!ExportImportRightsService.HasNecessaryExportImportRights(
                NECESSARY_EXPORT_IMPORT_RIGHTS_ARTEFACT_IMPORT))
         {
            return false;
         }

         return ExcelImportDialogCommandService.IsExcelFile(contextViewModel);
      }

      public override bool IsVisible(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel)
      {
         return CanExecute(contextViewModel);
      }

      public override void Execute(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel, object contextView)
      {
         var service = new ExcelImportDialogCommandService(contextViewModel, contextView);

         // The entity type is given as the full IUseCase interface name string.
         var entityType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase";

         service.ShowExcelImportDialog(entityType);
      }
   }
}
