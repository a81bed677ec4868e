/*
 * Saves a single AI-generated item from an assistant pane through the
 * ConfigurableAiAssistantService operation named in OperationId. The Execute overload taking
 * executeAsync first copies the pane's entity, assistant, thread and prompt state into a temporary
 * transfer view model that holds only this item. It then runs the operation and discards the
 * transfer model. On a non-null result it removes the saved item from the pane. The item must sit
 * directly under an AiAssistantPaneViewModel, otherwise nothing is sent.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels.Commands
{
    [CommandPosition(700)]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class AiAssistantItemElementViewSaveItemCommand : ExecuteCmd<AiAssistantItemElementViewModel>
    {
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesServices.ConfigurableAiAssistantService";
        protected override string OperationId => "SaveAiGeneratedItems";

        protected override List<ViewModel> GetViewModelsToRefresh(AiAssistantItemElementViewModel contextViewModel)
        {
            var viewModelsToRefresh = new List<ViewModel>();
            viewModelsToRefresh.Add(contextViewModel);
            return new List<ViewModel>().ToList();
        }

        protected override bool GetExecuteAsync(AiAssistantItemElementViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(AiAssistantItemElementViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        public override ViewModel Execute(AiAssistantItemElementViewModel contextViewModel, bool executeAsync)
        {
            // Without a pane parent there is no entity, assistant or thread to save against, so
            // the command returns null and sends nothing.
            if (!(contextViewModel.ParentViewModel is AiAssistantPaneViewModel paneViewModel))
            {
                return null;
            }

            var dataTransferViewModel = new AiAssistantDataTransferViewModel();
            dataTransferViewModel.Init(paneViewModel.EntityId);
            dataTransferViewModel.ConfigurableAiAssistantId = paneViewModel.ConfigurableAiAssistantId;
            dataTransferViewModel.AssistantId = paneViewModel.AssistantId;
            dataTransferViewModel.ThreadId = paneViewModel.ThreadId;
            dataTransferViewModel.UserPrompt = paneViewModel.UserPrompt;
            // The flag is set on the pane's own item instance, not on a copy made here, so it
            // stays set whether or not the save succeeds.
            contextViewModel.IsSelected = true;
            dataTransferViewModel.AddAiAssistantItem(contextViewModel);

            var result =
                ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel,
                    new[] { dataTransferViewModel }, Enumerable.Empty<ViewModel>(), executeAsync) as
                    AiAssistantDataTransferViewModel;
            // The transfer model is removed from the factory right after the call, whatever the
            // result, so it does not outlive this command.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(dataTransferViewModel);

            // A null result, including one that is not an AiAssistantDataTransferViewModel, leaves
            // the item in the pane. Otherwise only items whose InstanceId matches this item are
            // cleaned up.
            if (result != null)
            {
                paneViewModel.CleanUpAiAssistantItems<AiAssistantItemElementViewModel>(vm =>
                    vm.InstanceId == contextViewModel.InstanceId);
            }

            return paneViewModel;
        }
    }
}
