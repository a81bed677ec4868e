/*
 * Removes a step from its parent AI assistant test case and moves every later step up by one
 * position to close the gap; if the parent is not an AI assistant test case, nothing happens.
 */
namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands;

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaAccessScopes;
using System.Linq;

[CommandPosition(500)]
[CommandRequiredAccessRight(AccessKind.Read)]
public class AiAssistantItemTestCaseStepViewDeleteCommand : ViewModelCommand<AiAssistantItemTestCaseStepViewModel>
{
	public override void Execute( AiAssistantItemTestCaseStepViewModel contextViewModel, object contextView)
	{
		var parent = contextViewModel.ParentViewModel as AiAssistantItemTestCaseViewModel;
		if (parent != null)
		{
			long deletedPosition = contextViewModel.Position;
			// With steps 1–4, deleting step 2 turns steps 3 and 4 into 2 and 3.
			var updateStepDetails = parent.TestCaseSteps.Where(s => s.Position > deletedPosition);
			foreach (var stepDetail in updateStepDetails)
			{
				stepDetail.Position--;
			}

			parent.RemoveItemFromTestCaseSteps(contextViewModel);
		}
	}
}
