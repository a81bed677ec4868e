/*
 * Saves one AI-generated requirement item through the configurable AI assistant service. Execute
 * works only when the item's parent is the assistant pane: it builds a fresh transfer view model
 * from the pane's entity, assistant, thread and prompt, marks the item selected, adds it, and runs
 * the save operation named by ModelServiceId and OperationId. The temporary transfer model is then
 * removed from the factory whatever the outcome. Only a non-null result clears the saved item from
 * the pane, and the pane is returned either way.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    [CommandPosition(700)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class AiAssistantItemRequirementViewSaveItemCommand : ExecuteCmd<AiAssistantItemRequirementViewModel>
    {
        #region State

        /// <summary>
        /// Service and operation identifiers are passed together to ExecuteOperation, so both must
        /// name the same save operation.
        /// </summary>
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesServices.ConfigurableAiAssistantService";

        protected override string OperationId => "SaveAiGeneratedItems";

        #endregion State

        #region Methods

        #region Base Overrides

        /// <summary>
        /// A new empty list is returned on every call, so this command names no view models to
        /// refresh.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(AiAssistantItemRequirementViewModel contextViewModel)
        {
            return Enumerable.Empty<ViewModel>().ToList();
        }

        protected override bool GetExecuteAsync(AiAssistantItemRequirementViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        #endregion Base Overrides

        public override void Execute(AiAssistantItemRequirementViewModel contextViewModel, object? contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        public override ViewModel? Execute(AiAssistantItemRequirementViewModel contextViewModel, bool executeAsync)
        {
            // An item not hosted in an assistant pane has no entity, assistant or thread to copy,
            // so nothing is saved and null is returned.
            if (contextViewModel.ParentViewModel is not AiAssistantPaneViewModel aiAssistantPaneViewModel)
            {
                return null;
            }

            var aiAssistantDataTransferViewModel = new AiAssistantDataTransferViewModel();
            aiAssistantDataTransferViewModel.Init(aiAssistantPaneViewModel.EntityId, null);
            aiAssistantDataTransferViewModel.ConfigurableAiAssistantId = aiAssistantPaneViewModel.ConfigurableAiAssistantId;
            aiAssistantDataTransferViewModel.AssistantId = aiAssistantPaneViewModel.AssistantId;
            aiAssistantDataTransferViewModel.ThreadId = aiAssistantPaneViewModel.ThreadId;
            aiAssistantDataTransferViewModel.UserPrompt = aiAssistantPaneViewModel.UserPrompt;

            contextViewModel.IsSelected = true;
            aiAssistantDataTransferViewModel.AddAiAssistantItem(contextViewModel);

            // A result that is not an AiAssistantDataTransferViewModel becomes null through the as
            // cast and is treated as a failed save.
            var result = ViewModelService.ExecuteOperation(this.ModelServiceId, this.OperationId, contextViewModel, new[]
            {
                aiAssistantDataTransferViewModel
            }, Enumerable.Empty<ViewModel>(), executeAsync, null) as AiAssistantDataTransferViewModel;
            // The transfer model is removed even when the result is null, so it does not stay
            // registered after this call.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(aiAssistantDataTransferViewModel, true);

            if (result is not null)
            {
                // Only the item whose InstanceId matches the saved one is cleaned up; any other
                // generated items stay in the pane.
                aiAssistantPaneViewModel.CleanUpAiAssistantItems<AiAssistantItemRequirementViewModel>(vm => vm.InstanceId == contextViewModel.InstanceId);
            }

            return aiAssistantPaneViewModel;
        }

        #endregion Methods
    }
}
