using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
	/// <summary>
	/// Uses the base dialog flow with the browser's select-elements query and no extra filters or
	/// setup.
	/// </summary>
	[CommandPosition(500)]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class RequirementSliceViewAssignUseCaseStoryCommand : SelectFromDialogAndProcessCmd<RequirementSliceViewModel, SelectElementDialogModel>
	{
		protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

		protected override string OperationId => "QueryBrowserForSelectElements";
	}

}
