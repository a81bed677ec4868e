/*
 * Hides the caption of a test case control link and sends the changed link for update, requesting
 * asynchronous execution.
 */
namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands;

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaAccessScopes;


[CommandPosition(2800)]
[CommandRequiredAccessRight(AccessKind.Read)]
public class TestCaseControlLinkViewHideCaptionsCommand : ViewModelCommand<TestCaseControlLinkViewModel>
{
	public override void Execute( TestCaseControlLinkViewModel contextViewModel, object contextView)
	{
		contextViewModel.IsEdgeLabelVisible = false;
		ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel, true, null);
	}

	/// <summary>
	/// The command is enabled only while the caption is shown, which makes it the counterpart of
	/// the show captions command; a null link disables it.
	/// </summary>
	public override bool CanExecute( TestCaseControlLinkViewModel contextViewModel)
	{
		if (contextViewModel == null)
		{
			return false;
		}

		return contextViewModel.IsEdgeLabelVisible;
	}
}
