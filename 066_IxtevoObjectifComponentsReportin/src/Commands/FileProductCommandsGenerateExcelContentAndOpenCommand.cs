/*
 * Generates a file product's Excel content through the documentation service's
 * GenerateExcelContent operation, then opens the file. Execute(ViewModel, bool) resolves the Excel
 * file name and posts a progress message. It runs the base operation, appends a finish note and
 * tries to open the file, and it reports open failures apart from generation failures.
 * BeginExecute runs the command on a background task and keeps IsWorking true until the task ends.
 * The command is available only when both the stereotype check and the file name check pass.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Services;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Services;

using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Commands
{
   [CommandPosition(500)]
   [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct")]
   [CommandRequiredAccessRight(AccessKind.Write)]
   public class FileProductCommandsGenerateExcelContentAndOpenCommand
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
         if (!FileProductCommandService.TryGetExcelFileName(DevianceContextEntityId, out var fileName))
         {
            // Without a resolvable Excel file name nothing is generated and null is returned.
            return null;
         }
         try
         {
            var messageTextToHideExecutionTime = LocalizationService.BuildMessage("Documentation_Messages_GeneratingExcelDocument", fileName);
            OutputProvider.Instance.AddMessage(messageTextToHideExecutionTime);
            base.Execute(contextViewModel, executeAsync);
            messageTextToHideExecutionTime = LocalizationService.BuildMessage("Documentation_Messages_FinishedGenerateContent");
            // The finish text is appended to the progress message posted above instead of being
            // added as a new message.
            OutputProvider.Instance.AddToLastMessage(messageTextToHideExecutionTime);

            // The file is opened whatever the operation returned and for any client kind. An open
            // failure becomes a GeneralError that names the file, while generation errors fall to
            // the outer catch.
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
         // The continuation runs whether the task succeeds or faults, so IsWorking is always
         // reset. On a fault, each inner exception is reported.
         task.ContinueWith(a =>
         {
            if (task.IsFaulted && task.Exception != null)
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
