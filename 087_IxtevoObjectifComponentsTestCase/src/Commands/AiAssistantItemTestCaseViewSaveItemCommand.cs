/*
 * Saves one AI-generated test case item. The command copies the assistant context of the enclosing
 * pane into a transfer view model, marks the item selected and adds it to the transfer. It then
 * sends the transfer to the assistant service operation below. The transfer is discarded
 * afterwards, and when the call returns a transfer reply, the item is removed from the pane.
 */
namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands;

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaAccessScopes;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels;
using System.Linq;

[CommandPosition(1100)]
[CommandRequiredAccessRight(AccessKind.Read)]
public class AiAssistantItemTestCaseViewSaveItemCommand : ExecuteCmd<AiAssistantItemTestCaseViewModel>
{
	   
	#region Handle methods.	

	/// <summary>
	/// These service and operation ids are the target of the ExecuteOperation call in the bool
	/// overload of Execute.
	/// </summary>
	protected override string ModelServiceId
	{
		get { return "Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesServices.ConfigurableAiAssistantService"; }
	}

	protected override string OperationId
	{
		get { return "SaveAiGeneratedItems"; }
	}

	protected override List<ViewModel> GetViewModelsToRefresh( AiAssistantItemTestCaseViewModel contextViewModel)
	{
		List<ViewModel> viewModels = new List<ViewModel>();
		viewModels.Add(contextViewModel);

		return Enumerable.Empty<ViewModel>().ToList();
	} 
	#endregion
	
	#region Generated HandleShortcut methods
	
	protected override bool GetExecuteAsync(AiAssistantItemTestCaseViewModel contextViewModel)
	{
		return base.GetExecuteAsync(contextViewModel);
	}
	#endregion
	
	#region Execute methods.

	public override void Execute( AiAssistantItemTestCaseViewModel contextViewModel, object contextView)
	{
		base.Execute(contextViewModel, contextView);
	}

	public override ViewModel Execute( AiAssistantItemTestCaseViewModel contextViewModel, bool executeAsync)
	{
		var parent = contextViewModel.ParentViewModel as AiAssistantPaneViewModel;
		// Only an item inside an AI assistant pane can be saved; with any other parent, nothing is
		// sent and null is returned.
		if (parent == null)
		{
			return null;
		}

		var dataTransfer = new AiAssistantDataTransferViewModel();
		dataTransfer.Init(parent.EntityId, null); // The AiAssistantDataTransferViewModel is not stored in the database and has an optional parent view model.

		dataTransfer.ConfigurableAiAssistantId = parent.ConfigurableAiAssistantId;
		dataTransfer.AssistantId = parent.AssistantId;
		dataTransfer.ThreadId = parent.ThreadId;
		dataTransfer.UserPrompt = parent.UserPrompt;

		contextViewModel.IsSelected = true;

		dataTransfer.AddAiAssistantItem(contextViewModel);

		AiAssistantDataTransferViewModel savedItems = ViewModelService.ExecuteOperation(ModelServiceId, OperationId,
			contextViewModel, new[] {dataTransfer}, Enumerable.Empty<ViewModel>(), executeAsync) as AiAssistantDataTransferViewModel;
		// The transfer model is dropped from the factory right after the call, whatever the reply.
		ViewModelFactory.RemoveViewModelInstanceFromFactory(dataTransfer, true);
		if (savedItems != null)
		{
			// Matching on InstanceId removes only this item from the pane; a null or non-transfer
			// reply leaves the item in place.
			parent.CleanUpAiAssistantItems<AiAssistantItemTestCaseViewModel>(vm => vm.InstanceId == contextViewModel.InstanceId);
		}
		return parent;
	}

	#endregion
}
