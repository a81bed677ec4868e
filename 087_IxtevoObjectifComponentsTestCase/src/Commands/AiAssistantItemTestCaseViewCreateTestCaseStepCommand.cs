/*
 * Adds an empty, expanded step to an AI assistant test case, either after the first selected step
 * or at the end when no step is selected.
 */
namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands;

using System;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaAccessScopes;
using System.Linq;

[CommandPosition(600)]
[CommandRequiredAccessRight(AccessKind.Read)]
public class AiAssistantItemTestCaseViewCreateTestCaseStepCommand : ViewModelCommand<AiAssistantItemTestCaseViewModel>
{
	public override void Execute( AiAssistantItemTestCaseViewModel contextViewModel, object contextView)
	{
		var selectedStep = contextViewModel.TestCaseSteps.FirstOrDefault(s => s.IsSelected);
		long position;
		if(selectedStep == null)
		{
			// This appends after the last step; with three steps the new step gets position 4.
			position = contextViewModel.TestCaseSteps.Count + 1;
		}
		else
		{
			// With steps 1–4 and step 2 selected, steps 3 and 4 move to 4 and 5 and the new step
			// takes 3. The shift runs before the new item exists, so the new item is not moved.
			var updatingStepDetails = contextViewModel.TestCaseSteps.Where(s => s.Position > selectedStep.Position);
			foreach (var stepDetail in updatingStepDetails)
			{
				stepDetail.Position++;
			}

			position = selectedStep.Position + 1;
		}

		var newItem = contextViewModel.CreateItemInTestCaseSteps(true);
		newItem.Name = String.Empty;
		newItem.Position = position;
		newItem.IsExpandedText = true;
	}
}
