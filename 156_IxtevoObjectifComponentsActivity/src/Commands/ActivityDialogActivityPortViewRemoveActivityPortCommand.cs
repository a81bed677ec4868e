using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
	/// <summary>
	/// Command to be triggered in a <see cref="ActivityDialogActivityPortViewModel"/> instance.
	/// It should result in an deletion of the instance from the <see cref="ActivityDialogModel.ActivityPorts"/> list.
	/// </summary>
	[CommandPosition(1400)]
	[CommandRequiredAccessRight(AccessKind.Create)]
	[IsSessionContextIndependent]
	public class ActivityDialogActivityPortViewRemoveActivityPortCommand :
		ViewModelCommand<ActivityDialogActivityPortViewModel>
	{
		/// <summary>
		/// Performs the deletion
		/// </summary>
		/// <param name="contextViewModel">The ActivityDialogActivityPortViewModel instance.</param>
		/// <param name="contextView">The ActivityDialog from which this command was triggered.</param>
		public override void Execute(ActivityDialogActivityPortViewModel contextViewModel, object contextView)
		{
			var parent = contextViewModel.ParentViewModel as ActivityDialogModel;
			// A port whose parent is not an activity dialog is left alone, with no error raised.
			if (parent == null)
			{
				return;
			}

			parent.RemoveItemFromActivityPorts(contextViewModel);
		}
	}
}
