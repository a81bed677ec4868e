using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
	/// <summary>
	/// Unlike the slice delete, Execute removes the story directly instead of calling the base
	/// delete.
	/// </summary>
	[CommandPosition(200)]
	[IsSessionContextIndependent]
	public class UseCaseStoryViewDeleteCommand : DeleteViewCmd<UseCaseStoryViewModel>
	{
		/// <summary>
		/// <see cref="FilterCmd.GetExecuteAsync"/>
		/// </summary>
		/// <returns><see cref="FilterCmd.GetExecuteAsync"/></returns>
		/// <param name="contextViewModel"><see cref="FilterCmd.GetExecuteAsync"/></param>
		protected override bool GetExecuteAsync(UseCaseStoryViewModel contextViewModel)
		{
			// Async behaviour is taken from the base command unchanged.
			return base.GetExecuteAsync(contextViewModel);
		}

		/// <summary>
		/// <see cref="ICommand.CanExecute"/>
		/// </summary>
		/// <param name="contextViewModel"><see cref="ICommand.CanExecute"/></param>
		/// <returns><see cref="ICommand.CanExecute"/></returns>
		public override bool CanExecute(UseCaseStoryViewModel contextViewModel)
		{
			// No extra restriction beyond the base command.
			return base.CanExecute(contextViewModel);
		}

		/// <summary>
		/// <see cref="DeleteViewCmd{TView}.GetConfirmCaption"/>
		/// </summary>
		/// <param name="contextViewModel"><see cref="DeleteViewCmd{TView}.GetConfirmCaption"/></param>
		/// <param name="contextView"><see cref="DeleteViewCmd{TView}.GetConfirmCaption"/></param>
		/// <returns><see cref="DeleteViewCmd{TView}.GetConfirmCaption"/></returns>
		protected override string GetConfirmCaption(UseCaseStoryViewModel contextViewModel, object contextView)
		{
			return base.GetConfirmCaption(contextViewModel, contextView);
		}

		/// <summary>
		/// <see cref="DeleteViewCmd{TView}.GetConfirmQuestion"/>
		/// </summary>
		/// <param name="contextViewModel"><see cref="DeleteViewCmd{TView}.GetConfirmQuestion"/></param>
		/// <param name="contextView"><see cref="DeleteViewCmd{TView}.GetConfirmQuestion"/></param>
		/// <returns><see cref="DeleteViewCmd{TView}.GetConfirmQuestion"/></returns>
		protected override string GetConfirmQuestion(UseCaseStoryViewModel contextViewModel, object contextView)
		{
			return base.GetConfirmQuestion(contextViewModel, contextView);
		}

		/// <summary>
		/// <see cref="DeleteViewCmd{TView}.Execute"/>
		/// </summary>
		/// <param name="contextViewModel"><see cref="DeleteViewCmd{TView}.Execute"/></param>
		/// <param name="contextView"><see cref="DeleteViewCmd{TView}.Execute"/></param>
		public override void Execute(UseCaseStoryViewModel contextViewModel, object contextView)
		{
			// A direct cast; a story is assumed always to be owned by the use-case dialog.
			UseCaseDialogModel useCaseDialog = (UseCaseDialogModel)contextViewModel.ParentViewModel;

			// The selection is cleared before removal so the dialog never points at a removed
			// story.
			useCaseDialog.SelectedUseCaseStory = null;
			useCaseDialog.RemoveItemFromUseCaseStories(contextViewModel);
		}
	}
}
