/*
 * Deletes a use case story entry from a requirement slice. The command is only available when the
 * entry's parent is a RequirementSliceViewModel with write access. After the usual confirmation,
 * if this is the slice's only story relationship and delete access is held, a second question
 * offers to delete elements through the delete elements service. The view model is then deleted
 * whatever that answer was.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using System.Linq;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
	[CommandPosition(300)]
	public class SliceUseCaseStoryViewDeleteCommand : DeleteViewCmd<SliceUseCaseStoryViewModel>
	{
		protected override bool GetExecuteAsync(SliceUseCaseStoryViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		public override bool CanExecute(SliceUseCaseStoryViewModel contextViewModel)
		{
			if (contextViewModel == null)
			{
				return false;
			}
			// Without a RequirementSliceViewModel parent, both CanExecute and Execute refuse,
			// since the access checks and the relationship count come from the parent.
			var parentViewModel = contextViewModel.ParentViewModel as RequirementSliceViewModel;
			if (parentViewModel == null)
			{
				return false;
			}
			return base.CanExecute(contextViewModel) && parentViewModel.HasWriteAccessKind;
		}

		protected override string GetConfirmCaption(SliceUseCaseStoryViewModel contextViewModel, object contextView)
		{
			return LocalizationService.Localize("SliceUseCaseStoryViewDeleteCommand_ConfirmCaption");
		}

		protected override string GetConfirmQuestion(SliceUseCaseStoryViewModel contextViewModel, object contextView)
		{
			return LocalizationService.Localize("SliceUseCaseStoryViewDeleteCommand_ConfirmQuestion");
		}

		public override void Execute(SliceUseCaseStoryViewModel contextViewModel, object contextView)
		{
			var parent = contextViewModel.ParentViewModel as RequirementSliceViewModel;
			if (parent == null)
				return;
			
			// When confirmation is turned off, the deletion goes ahead without asking.
			if (!IsConfirmEnabled || Confirm(contextViewModel, contextView))
			{
				// A count of 1 means this entry is the slice's last story relationship.
				if (parent.UseCaseSliceStoryRshps.Count == 1 && parent.HasDeleteAccessKind)
				{
					AskToDeleteUseCaseStory(contextViewModel, contextView);
				}
				// This runs whether or not the second question was shown or accepted.
				DeleteViewModel(contextViewModel, GetExecuteAsync(contextViewModel));
			}
		}

		private static void AskToDeleteUseCaseStory(SliceUseCaseStoryViewModel contextViewModel, object contextView)
		{
			var caption = LocalizationService.Localize("DeleteSliceAndStory_ConfirmCaption");
			var question = LocalizationService.Localize("DeleteSliceAndStory_ConfirmQuestion");
			if (ViewModelService.ViewService.Confirm(question, caption, contextView))
			{
				// Runs the DeleteElements operation with this story view model as context and its
				// parent slice, passing no view models to refresh.
				ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.CoreComponent.CoreServices.DeleteElementsService", "DeleteElements", contextViewModel, contextViewModel.ParentViewModel, Enumerable.Empty<ViewModel>());
			}
		}

	}
}
