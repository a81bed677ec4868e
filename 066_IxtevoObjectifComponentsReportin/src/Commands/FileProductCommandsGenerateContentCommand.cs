/*
 * Generates content for a file product by choosing either the PowerPoint or the Excel generation
 * command from the element name, then running that command against the same entity. The command
 * can run when either sub-command's own check passes. It is visible only over a client connection.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;

using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Services;

using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Commands
{
   [CommandPosition(700)]
   [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct")]
   [CommandRequiredAccessRight(AccessKind.Write)]
   public class FileProductCommandsGenerateContentCommand : GenericViewModelCommand
   {
      public override void Execute(ViewModel contextViewModel, object contextView)
      {
         GenericExecuteCmd cmd = null;

         // When the name cannot be read, a warning goes to the output, and the type checks below
         // still run on the result.
         if (!contextViewModel.TryGetElementName(DevianceContextEntityId, out var fileName))
         {
            var notSupportedText = LocalizationService.BuildMessage("Documentation_Exceptions_NotSupportedForFileType");
            OutputProvider.Instance.AddMessage(MessageType.Warning, notSupportedText);
         }
         // PowerPoint is tested first, so a name that both checks accept is handled as PowerPoint.
         if (FileProductCommandService.ContextIsPowerPointFile(fileName))
         {
            cmd = new FileProductCommandsGeneratePowerpointContentCommand();
         }
         else if (FileProductCommandService.ContextIsExcelFile(fileName))
         {
            cmd = new FileProductCommandsGenerateExcelContentCommand();
         }
         else
         {
            var notSupportedText = LocalizationService.BuildMessage("Documentation_Exceptions_NotSupportedForFileType");
            OutputProvider.Instance.AddMessage(MessageType.Warning, notSupportedText);
         }

         if(cmd != null)
         {
            // The chosen command gets this command's context entity id before it runs, and it is
            // then executed with executeAsync set to true.
            cmd.SetDevianceContextEntityId(contextViewModel, DevianceContextEntityId);
            cmd.Execute(contextViewModel, true);
         }
      }
      public override bool CanExecute(ViewModel contextViewModel)
      {
         // True when either sub-command accepts the context. Fresh instances are created for these
         // checks only.
         return new FileProductCommandsGeneratePowerpointContentCommand().CanExecute(contextViewModel)
         || new FileProductCommandsGenerateExcelContentCommand().CanExecute(contextViewModel);
      }
      public override bool IsVisible(ViewModel contextViewModel)
      {
         return RiaServiceConnection.ClientKind == ClientKind.Client
            && CanExecute(contextViewModel);
      }
   }
}
