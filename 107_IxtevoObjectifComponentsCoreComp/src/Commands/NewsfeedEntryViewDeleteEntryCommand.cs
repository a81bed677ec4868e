/*
 * Deletes a newsfeed entry without asking for confirmation. If the deletion throws, the error is
 * logged and the parent view model, when present, is refreshed, so the exception is never passed
 * on to the caller.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
	/// <summary>
	/// Deletes a NewsfeedEntryEntry
	/// </summary>
	[Ixtevo.RiaFramework.RiaViewModel.Commands.CommandPositionAttribute(800)]
	public class NewsfeedEntryViewDeleteEntryCommand : Ixtevo.RiaFramework.RiaViewModel.Commands.DeleteViewCmd<Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.NewsfeedEntryViewModel>
	{
		/// <inheritdoc/>
		public override bool IsConfirmEnabled => false;

		/// <inheritdoc/>
		public override void Execute(NewsfeedEntryViewModel contextViewModel, object contextView)
		{
			// IsConfirmEnabled is false in this class, so the Confirm call is skipped and the
			// deletion proceeds at once.
			if (this.IsConfirmEnabled && !this.Confirm(contextViewModel, contextView))
				return;

			try
			{
				this.DeleteViewModel(contextViewModel, this.GetExecuteAsync(contextViewModel));
			}
			catch (System.Exception ex)
			{
				// Any exception is caught here, logged with its message, and not rethrown.
				Ixtevo.RiaFramework.RiaViewModel.ErrorProvider.Instance.LogError(ex.Message, ex);
				var parentViewModel = contextViewModel.ParentViewModel;
				// A root entry has no parent, so in that case no refresh is done after a failure.
				if (parentViewModel != null)
					Ixtevo.RiaFramework.RiaViewModel.ViewModelService.RefreshViewModel(parentViewModel, 1);
			}
		}
	}
}
