/*
 * Removes the selected communicating actor from a use case dialog. The selected view model is
 * dropped from the view model factory first and then from the CommunicatingActors collection.
 * CanExecute enables the command only while an actor is selected.
 */
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands {
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using Ixtevo.RiaFramework.RiaServiceInterface;
    using Ixtevo.RiaFramework.RiaFilter;
    
    
    /// <summary>
    /// Implementation of UseCaseDialog.RemoveCommunicatingActor command
    /// </summary>
    [Ixtevo.RiaFramework.RiaViewModel.Commands.CommandRequiredAccessRightAttribute(AccessKind.Write)]
    [Ixtevo.RiaFramework.RiaViewModel.Commands.CommandPositionAttribute(1600)]
	[IsSessionContextIndependent]
    public class UseCaseDialogRemoveCommunicatingActorCommand : ViewModelCommand<UseCaseDialogModel> {
		public override void Execute(UseCaseDialogModel contextViewModel, object contextView) {
			// This check repeats CanExecute's condition, so a direct call with nothing selected
			// does nothing.
			if (contextViewModel.SelectedActor != null) {
                ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel.SelectedActor, true);
				contextViewModel.RemoveItemFromCommunicatingActors(contextViewModel.SelectedActor);
			}
		}

		/// <summary>
		/// Adds the selection requirement on top of whatever the base class already demands.
		/// </summary>
		public override bool CanExecute(UseCaseDialogModel contextViewModel) {
			return base.CanExecute(contextViewModel)
				&& contextViewModel.SelectedActor != null;
		}
    }
}
