/*
 * Shows the caption of a test case control link and sends the changed link for update, requesting
 * asynchronous execution.
 */
namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands;

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaAccessScopes;


[CommandPosition(2700)]
[CommandRequiredAccessRight(AccessKind.Read)]
public class TestCaseControlLinkViewShowCaptionsCommand : ViewModelCommand<TestCaseControlLinkViewModel>
{
	public override void Execute( TestCaseControlLinkViewModel contextViewModel, object contextView)
	{
		contextViewModel.IsEdgeLabelVisible = true;
		ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel, true, null);
	}

	/// <summary>
	/// The command is enabled only while the caption is hidden, mirroring the hide captions
	/// command; a null link disables it.
	/// </summary>
	public override bool CanExecute( TestCaseControlLinkViewModel contextViewModel)
	{
		if (contextViewModel == null)
		{
			return false;
		}

		return !contextViewModel.IsEdgeLabelVisible;
	}
}
