/*
 * Implements go-to-definition for a refining use case shown in an activity context, together with
 * the browser service id and its generic go-to-definition operation. The use case's
 * TargetUseCaseId is the target for the input view model, the direct jump and the browser query
 * alike. Only the use case view model is refreshed afterwards, and the direct jump takes its async
 * mode from the base class.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    [CommandPosition(400)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class RefiningUseCaseViewGotoDefinitionCommand : ExecuteCmd<RefiningUseCaseViewModel>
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
                return "QueryBrowserForGotoDefinition";
            }
        }
        
         protected override IEnumerable<ViewModel> GetInputViewModels(RefiningUseCaseViewModel contextViewModel)
        {
            // Yields a single input view model; because the method is an iterator,
            // GetInputViewModel runs only when the caller enumerates the sequence.
            yield return GotoDefinitionService.GetInputViewModel(contextViewModel.TargetUseCaseId);
        }
        
        protected override List<ViewModel> GetViewModelsToRefresh(RefiningUseCaseViewModel contextViewModel)
        {
            return new List<ViewModel>
                {
                    contextViewModel
                };
        }

        protected override bool GetExecuteAsync(RefiningUseCaseViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(RefiningUseCaseViewModel contextViewModel, object contextView)
        {
            GotoDefinitionService.GotoDefinition(contextViewModel, contextViewModel.TargetUseCaseId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel));
        }

        public override ViewModel Execute(RefiningUseCaseViewModel contextViewModel, bool executeAsync)
        {
            // Returns the browser view model from the query instead of navigating, and the caller
            // decides whether the query runs asynchronously.
            return GotoDefinitionService.QueryContextBrowser(contextViewModel, contextViewModel.TargetUseCaseId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), executeAsync);
        }
    }
}
