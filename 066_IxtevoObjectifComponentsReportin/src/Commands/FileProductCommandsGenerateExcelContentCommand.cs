/*
 * Generates a file product's Excel content through the documentation service's
 * GenerateExcelContent operation and reports progress to the output. It opens the file afterwards
 * only when the operation reports success and the connection is a client. Execute(ViewModel, bool)
 * does the work, catches its own errors and always returns null. BeginExecute wraps the view
 * overload in a background task and flags IsWorking while that task runs. CanExecute requires a
 * stereotype valid for Excel generation and a resolvable Excel file name, and IsVisible shows the
 * command only when both hold.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Services;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;

using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Commands
{
   [CommandPosition(400)]
   [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct")]
   [CommandRequiredAccessRight(AccessKind.Write)]
   public class FileProductCommandsGenerateExcelContentCommand
      : GenericExecuteCmd, IAsyncViewModelCommand
   {
      protected override string ModelServiceId => "Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DocumentationService";
      protected override string OperationId => "GenerateExcelContent";

      protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
      {
         // The base command gets a list that holds just the context view model.
         ViewModel[] vms = { contextViewModel };
         return new List<ViewModel>(vms);
      }

      protected override bool GetExecuteAsync(ViewModel contextViewModel)
      {
         return base.GetExecuteAsync(contextViewModel);
      }
      public override void Execute(ViewModel contextViewModel, object contextView)
      {
         base.Execute(contextViewModel, contextView);
      }

      public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync)
      {
         // This overload resolves the file name without the view model. If that fails, nothing is
         // generated and null is returned.
         if (!FileProductCommandService.TryGetExcelFileName(DevianceContextEntityId, out var fileName))
         {
            return null;
         }
         try
         {
            var messageTextToHideExecutionTime = LocalizationService.BuildMessage("Documentation_Messages_GeneratingExcelDocument", fileName);
            OutputProvider.Instance.AddMessage(messageTextToHideExecutionTime);
            // The base result is read as a ResultViewModel. Any other type gives null, which later
            // skips opening the file.
            var result = base.Execute(contextViewModel, executeAsync) as ResultViewModel;
            messageTextToHideExecutionTime = LocalizationService.BuildMessage("Documentation_Messages_FinishedGenerateContent");
            OutputProvider.Instance.AddToLastMessage(messageTextToHideExecutionTime);

            // Example: a successful generation in a client opens the file. A null result, a false
            // BooleanResult or a non-client connection leaves the file unopened.
            if (result != null && result.BooleanResult && RiaServiceConnection.ClientKind == ClientKind.Client)
            {
               try
               {
                  FileProductService.OpenFile(DevianceContextEntityId);
               }
               catch (Exception ex)
               {
                  var errorMessage = LocalizationService.BuildMessage("Documentation_Exceptions_UnableToOpenExcelFile", fileName);
                  ErrorProvider.Instance.AddError(new GeneralError(errorMessage, ex.Message));
               }
            }
         }
         catch (Exception ex)
         {
            ErrorProvider.Instance.AddError(ex);
         }
         return null;
      }

      public void BeginExecute(ViewModel contextViewModel, object contextView)
      {
         IsWorking = true;
         var task = Task.Factory.StartNew(() => Execute(contextViewModel, contextView));
         // The continuation runs on success and on fault alike, so IsWorking is reset in both
         // cases. On a fault, each inner exception is added to the error provider.
         task.ContinueWith(a =>
         {
            if (task.IsFaulted && task.Exception !=null)
            {
               foreach (var ex in task.Exception.InnerExceptions)
               {
                  ErrorProvider.Instance.AddError(ex);
               }
            }
            IsWorking = false;
         });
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
