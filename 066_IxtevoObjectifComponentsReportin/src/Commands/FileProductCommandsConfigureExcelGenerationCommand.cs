/*
 * Configures Excel generation for a file product through a dialog. The command is offered only
 * when the entity has a stereotype valid for Excel generation and an Excel file name can be
 * resolved. On execution it fetches the dialog model from the documentation service and sends the
 * edited model back to a save operation. Both service calls use the same service id, and the base
 * dialog command drives the order of query, display and update.
 */
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Services;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Commands
{
   [CommandPosition(600)]
   [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct")]
   [CommandRequiredAccessRight(AccessKind.Write)]
   public class FileProductCommandsConfigureExcelGenerationCommand
      : GenericUpdateViewWithDialogCmd<GeneratedExcelFileConfigurationDialogModel>
   {
      /// <summary>
      /// QueryDialog and UpdateDialogModel both use this id, so the query and the save reach the
      /// same service.
      /// </summary>
      private const string ServiceId = "Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DocumentationService";
      private const string QueryOperationId = "QueryGeneratedExcelFileConfigurationDialog";
      private const string UpdateOperationId = "SaveGeneratedExcelFileConfigurationDialog";

      public override void Execute(ViewModel contextViewModel, object contextView)
      {
         // Rechecks the file name at run time with the overload that takes no view model, and
         // returns without opening the dialog if none is found.
         if (!FileProductCommandService.TryGetExcelFileName(DevianceContextEntityId, out _))
         {
            return;
         }
         base.Execute(contextViewModel, contextView);
      }

      public override GeneratedExcelFileConfigurationDialogModel QueryDialog(ViewModel contextViewModel)
      {
         // The `as` cast yields null when the operation returns anything other than this dialog
         // model.
         return ViewModelService.ExecuteOperation(
            ServiceId, QueryOperationId, contextViewModel, this.DevianceContextEntityId)
            as GeneratedExcelFileConfigurationDialogModel;
      }

      public override void UpdateDialogModel(ViewModel contextViewModel, GeneratedExcelFileConfigurationDialogModel dialogModel, bool executeAsync)
      {
         ViewModelService.ExecuteOperation(ServiceId, UpdateOperationId, contextViewModel, dialogModel);
      }

      public override bool CanExecute(ViewModel contextViewModel)
      {
         if (!FileProductCommandService.IsValidStereoTypeForExcelGeneration(DevianceContextEntityId))
         {
            return false;
         }
         return FileProductCommandService.TryGetExcelFileName(contextViewModel, DevianceContextEntityId,
            out _);
      }
      public override bool IsVisible(ViewModel contextViewModel)
      {
         return CanExecute(contextViewModel);
      }
   }
}
