/*
 * Popup go-to-definition command for activity diagrams and diagram revisions. It needs read access
 * and is marked independent of the session context. Both Execute overloads pass the context entity
 * id, the browser service id, the QueryBrowserForGotoSemanticElement operation and the refresh
 * list to GotoDefinitionService. The interactive overload calls GotoDefinition. The other calls
 * QueryContextBrowser and returns its view model.
 */
using System.Collections.Generic;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
   [CommandPosition(400)]
   [GenericeCommandForEntityType ("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")]
   [GenericeCommandForEntityType ("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityDiagramRevision")]
   [PopupCommand(1)]
   [CommandRequiredAccessRight (AccessKind.Read)]
   [IsSessionContextIndependent]
   public   class ActivityDiagramCommandsGotoDefinitionCommand : GenericExecuteCmd
   {
      protected override string ModelServiceId
      {
         get
         {
            return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
         }
      }
      protected override string OperationId
      {
         get
         {
            return "QueryBrowserForGotoSemanticElement";
         }
      }

      protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
      {
         // Only the context view model is refreshed once the query completes.
         return new List<ViewModel> { contextViewModel };
      }

      protected override bool GetExecuteAsync(ViewModel contextViewModel)
      {
         bool result = base.GetExecuteAsync(contextViewModel);
         return result;
      }

      public override void Execute(ViewModel contextViewModel, object contextView)
      {
         // The async flag is taken from GetExecuteAsync, whereas the second Execute overload
         // receives it from its caller.
         GotoDefinitionService.GotoDefinition(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel));
      }

      protected override IEnumerable<ViewModel> GetInputViewModels (ViewModel contextViewModel)
      {
         // Yields one input view model, built from the context entity id alone.
         yield return GotoDefinitionService.GetInputViewModel(DevianceContextEntityId);
      }

      public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync)
      {
         // The query result is returned as is, and executeAsync goes through unchanged.
         return GotoDefinitionService.QueryContextBrowser(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), executeAsync);
      }
   }
}
