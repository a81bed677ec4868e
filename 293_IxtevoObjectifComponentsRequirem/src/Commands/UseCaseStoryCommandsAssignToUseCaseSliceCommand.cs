/*
 * Adds a command to the use case slice story view model that assigns the story to the slices
 * selected under its parent view model. CanExecute and GetInputViewModels read the same selection:
 * the parent's selected children of type RequirementSliceViewModel, passing true to
 * GetSelectedChildren. The command is enabled only when at least one such slice is selected and
 * the first one has write access. Execute sends the selected slices as inputs to the
 * AssignUseCaseStoryToSlice operation of the slicing service and refreshes only the parent view
 * model.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;


namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
	[CommandContext("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseSliceStoryViewModel")]
	[CommandPosition(200)]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class UseCaseStoryCommandsAssignToUseCaseSliceCommand : ExecuteCmd<ViewModel>
	{
		public override void Execute(ViewModel contextViewModel, object contextView) {
			if (contextViewModel == null) {
				return;
			}

			List<ViewModel> viewModelsToRefresh = new List<ViewModel>();
			viewModelsToRefresh.Add(contextViewModel.ParentViewModel);

			// The refresh list holds only the parent view model, which may be null here because
			// Execute itself does not check it.
			ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, GetInputViewModels(contextViewModel), viewModelsToRefresh, false, null);
		}

		public override bool CanExecute(ViewModel contextViewModel) {
			if (contextViewModel == null) {
				return false;
			}

			var useCaseStoriesViewModel = contextViewModel.ParentViewModel;
			if(useCaseStoriesViewModel == null) {
				return false;
			}

			// Only the first selected slice's write access decides the result. For example, if the
			// first of two selected slices is writable, the command is enabled even when the
			// second slice is not.
			var selectedSlices = useCaseStoriesViewModel.GetSelectedChildren(true).OfType<RequirementSliceViewModel>();
			if(!selectedSlices.Any() ) {
				return false;
			}

			var sliceViewModel = selectedSlices.FirstOrDefault();
			return sliceViewModel.HasWriteAccessKind;
		}

		protected override string ModelServiceId {
			get { return "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.UseCaseSlicingService"; }
		}

		protected override string OperationId { get { return "AssignUseCaseStoryToSlice"; } }

		protected override IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel) {
			if (contextViewModel == null) {
				return Enumerable.Empty<ViewModel>();
			}

			var useCaseStoriesViewModel = contextViewModel.ParentViewModel;
			if (useCaseStoriesViewModel == null) {
				return Enumerable.Empty<ViewModel>();
			}

			// ToList captures the selection at call time, so the operation receives the slices
			// that were selected at that moment.
			return useCaseStoriesViewModel.GetSelectedChildren(true).OfType<RequirementSliceViewModel>().ToList();
		}
	}
}
