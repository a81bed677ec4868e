/*
 * Navigates from a communicating use case row to the definition of the use case it refers to,
 * through the browser service's QueryBrowserForGotoDefinition operation. Both Execute overloads
 * pass the row's UseCaseId, ModelServiceId, OperationId and the refresh list to
 * GotoDefinitionService. The view overload calls GotoDefinition with the flag from
 * GetExecuteAsync. The other overload calls QueryContextBrowser with the caller's executeAsync and
 * returns its view model. GetInputViewModels yields exactly one input view model for the use case
 * id.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
   [CommandPosition(900)]
   [CommandRequiredAccessRight(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Read)]
   [IsSessionContextIndependent]
   public class CommunicatingUseCaseViewGotoDefinitionCommand : ExecuteCmd<CommunicatingUseCaseViewModel>
   {
      protected override string ModelServiceId
      {
         get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
      }

      protected override string OperationId
      {
         get { return "QueryBrowserForGotoDefinition"; }
      }

      protected override IEnumerable<Ixtevo.RiaFramework.RiaViewModel.ViewModel>
         GetInputViewModels(CommunicatingUseCaseViewModel contextViewModel)
      {
         yield return GotoDefinitionService.GetInputViewModel(contextViewModel.UseCaseId, null);
      }

      protected override List<Ixtevo.RiaFramework.RiaViewModel.ViewModel>
         GetViewModelsToRefresh(CommunicatingUseCaseViewModel contextViewModel)
      {
         // Only the row itself is refreshed after navigation.
         return new List<Ixtevo.RiaFramework.RiaViewModel.ViewModel> { contextViewModel };
      }

      protected override bool GetExecuteAsync(CommunicatingUseCaseViewModel contextViewModel)
      {
         // Keeps the base behaviour.
         return base.GetExecuteAsync(contextViewModel);
      }

      public override void Execute(CommunicatingUseCaseViewModel contextViewModel, object contextView)
      {
         // The trailing null, true and false are passed as they are; GotoDefinitionService decides
         // their meaning.
         GotoDefinitionService.GotoDefinition(contextViewModel,
            contextViewModel.UseCaseId, ModelServiceId, OperationId,
            GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel), null, true, false);
      }

      public override Ixtevo.RiaFramework.RiaViewModel.ViewModel Execute(CommunicatingUseCaseViewModel contextViewModel, bool executeAsync)
      {
         return GotoDefinitionService.QueryContextBrowser(contextViewModel,
            contextViewModel.UseCaseId, ModelServiceId, OperationId,
            GetViewModelsToRefresh(contextViewModel), executeAsync, null);
      }
   }
}
