/*
 * Provides a read-access custom-element command that navigates to the element's definition through
 * GotoDefinitionService, using the browser service's "QueryBrowserForGotoSemanticElement"
 * operation and the context entity id. The view-level Execute asks the service to perform the
 * navigation with the asynchrony chosen by GetExecuteAsync. The other Execute overload only
 * queries the context browser with a caller-supplied asynchrony flag and returns the resulting
 * view model. In both paths, only the context view model is listed for refresh.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
   [CommandPosition(300)]
   [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.CustomElement")]
   [CommandRequiredAccessRight(AccessKind.Read)]
   [IsSessionContextIndependent]
   public class CustomElementCommandsGotoDefinitionCommand : GenericExecuteCmd
   {
      protected override string ModelServiceId
      {
         get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
      }

      protected override string OperationId
      {
         get { return "QueryBrowserForGotoSemanticElement"; }
      }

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
         // The ids, refresh list and async flag are all computed here and handed to the service,
         // which performs the whole navigation.
         GotoDefinitionService.GotoDefinition(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel));
      }

      public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync)
      {
         // Unlike the view-level Execute, the async flag comes from the caller rather than from
         // GetExecuteAsync.
         return GotoDefinitionService.QueryContextBrowser(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), executeAsync);
      }

      protected override IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel)
      {
         // As an iterator, the service is called only when the sequence is enumerated, and it
         // always yields exactly one input view model.
         yield return GotoDefinitionService.GetInputViewModel(DevianceContextEntityId);
      }
   }
}
