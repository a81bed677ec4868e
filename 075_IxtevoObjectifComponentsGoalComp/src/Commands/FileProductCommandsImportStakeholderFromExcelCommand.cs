/*
 * Offers a command on file products that opens an Excel import dialog for Stakeholder elements. It
 * is visible only when it can run. It can run only if the base write-access check passes, the user
 * holds the ArtefactImport right and the file is an Excel file. Execute then hands the whole
 * import to ExcelImportDialogCommandService.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
   [CommandContext(typeof(Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.FileProductViewModel))]
   [CommandPosition(200)]
   [CommandRequiredAccessRight(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Write)]
   public class FileProductCommandsImportStakeholderFromExcelCommand : ExecuteCmd<ViewModel>
   {
      private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_ARTEFACT_IMPORT = ExportImportRights.ArtefactImport;

      protected override string ModelServiceId => "Ixtevo.Objectif.Components.ProductComponent.ProductServices.ExcelImportDialogService";
      protected override string OperationId => "CreateDialogAndMappingsFromFile";

      public override bool IsVisible(ViewModel contextViewModel)
      {
         return CanExecute(contextViewModel);
      }

      public override bool CanExecute(ViewModel contextViewModel)
      {
         if (!base.CanExecute(contextViewModel))
         {
            return false;
         }

         // Checked after the base check, so users without write access are rejected before the
         // import-rights service is consulted.
         if (!ExportImportRightsService.HasNecessaryExportImportRights(NECESSARY_EXPORT_IMPORT_RIGHTS_ARTEFACT_IMPORT))
         {
            return false;
         }
         return ExcelImportDialogCommandService.IsExcelFile(contextViewModel);
      }

      /// <summary>
      /// Only the file product itself is refreshed after the command.
      /// </summary>
      protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
      {
         return new List<ViewModel>() { contextViewModel };
      }

      protected override bool GetExecuteAsync(ViewModel contextViewModel)
      {
         return base.GetExecuteAsync(contextViewModel);
      }

      public override void Execute(ViewModel contextViewModel, object contextView)
      {
         // A new service is built on each execution from the context and view, and the dialog is
         // given the full Stakeholder type name.
         var excelImportDialogCommandService = new ExcelImportDialogCommandService(contextViewModel, contextView);
         excelImportDialogCommandService.ShowExcelImportDialog(GoalEntityWrapper.Stakeholder.FullName);
      }
   }
}
