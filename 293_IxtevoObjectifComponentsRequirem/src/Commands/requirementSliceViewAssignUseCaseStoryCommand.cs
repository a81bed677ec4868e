using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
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

		/// <summary>
		/// Assigns the selected use case story to the slice through the slicing service, which takes
		/// the story as context and the slice as input, as the story's assign-to-slice command does.
		/// </summary>
		public override IEnumerable<ViewModel> ProcessSelection(RequirementSliceViewModel contextViewModel, SelectElementDialogModel dialogModel)
		{
			var useCaseStory = dialogModel.SelectedElement;
			if (useCaseStory == null)
			{
				return Enumerable.Empty<ViewModel>();
			}

			var viewModelsToRefresh = new List<ViewModel> { contextViewModel };
			ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.UseCaseSlicingService", "AssignUseCaseStoryToSlice",
				useCaseStory, new List<ViewModel> { contextViewModel }, viewModelsToRefresh, false, null);
			return viewModelsToRefresh;
		}
	}

}
