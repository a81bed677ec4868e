/*
 * Toggles the text expansion of all steps of an AI assistant test case together.
 */
namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands;

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaAccessScopes;
using System.Linq;

[CommandPosition(700)]
[CommandRequiredAccessRight(AccessKind.Read)]
public class AiAssistantItemTestCaseViewExpandAllTestCaseStepsCommand : ViewModelCommand<AiAssistantItemTestCaseViewModel>
{
	public override void Execute( AiAssistantItemTestCaseViewModel contextViewModel, object contextView)
	{
		// If every step is expanded, all steps collapse; if even one is collapsed, all expand. An
		// empty step list counts as all expanded, and the loop then changes nothing.
		bool expandAll = contextViewModel.TestCaseSteps.All(cur => cur.IsExpandedText);

		if (expandAll)
		{
			foreach (var step in contextViewModel.TestCaseSteps)
			{
				step.IsExpandedText = false;
			}
		}
		else
		{
			foreach (var step in contextViewModel.TestCaseSteps)
			{
				step.IsExpandedText = true;
			}
		}
	}
}
