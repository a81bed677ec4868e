using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
	/// <summary>
	/// Every override only defers to the base delete command; they are kept as explicit extension
	/// points.
	/// </summary>
	[CommandPosition(200)]
	public class UseCaseSliceStoryViewDeleteCommand : DeleteViewCmd<UseCaseSliceStoryViewModel>
	{
		/// <summary>
		/// <see cref="FilterCmd.GetExecuteAsync"/>
		/// </summary>
		/// <returns><see cref="FilterCmd.GetExecuteAsync"/></returns>
		/// <param name="contextViewModel"><see cref="FilterCmd.GetExecuteAsync"/></param>
		protected override bool GetExecuteAsync(UseCaseSliceStoryViewModel contextViewModel)
		{
			// Delegates to the base class; the story slice is deleted through the standard delete
			// flow.
			return base.GetExecuteAsync(contextViewModel);
		}

		/// <summary>
		/// <see cref="ICommand.CanExecute"/>
		/// </summary>
		/// <param name="contextViewModel"><see cref="ICommand.CanExecute"/></param>
		/// <returns><see cref="ICommand.CanExecute"/></returns>
		public override bool CanExecute(UseCaseSliceStoryViewModel contextViewModel)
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
		protected override string GetConfirmCaption(UseCaseSliceStoryViewModel contextViewModel, object contextView)
		{
			// The base caption and question are used unchanged for the confirmation.
			return base.GetConfirmCaption(contextViewModel, contextView);
		}

		/// <summary>
		/// <see cref="DeleteViewCmd{TView}.GetConfirmQuestion"/>
		/// </summary>
		/// <param name="contextViewModel"><see cref="DeleteViewCmd{TView}.GetConfirmQuestion"/></param>
		/// <param name="contextView"><see cref="DeleteViewCmd{TView}.GetConfirmQuestion"/></param>
		/// <returns><see cref="DeleteViewCmd{TView}.GetConfirmQuestion"/></returns>
		protected override string GetConfirmQuestion(UseCaseSliceStoryViewModel contextViewModel, object contextView)
		{
			return base.GetConfirmQuestion(contextViewModel, contextView);
		}

		/// <summary>
		/// <see cref="DeleteViewCmd{TView}.Execute"/>
		/// </summary>
		/// <param name="contextViewModel"><see cref="DeleteViewCmd{TView}.Execute"/></param>
		/// <param name="contextView"><see cref="DeleteViewCmd{TView}.Execute"/></param>
		public override void Execute(UseCaseSliceStoryViewModel contextViewModel, object contextView)
		{
			// Deletion, including confirmation handling, is left entirely to the base command.
			base.Execute(contextViewModel, contextView);
		}
	}
}
