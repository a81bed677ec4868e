/*
 * Removes the selected communicating use case from the actor dialog. Its view model instance is
 * first removed from ViewModelFactory, then taken out of the list. CanExecute is false when no row
 * is selected, and Execute repeats the null check for direct calls.
 */
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
   [CommandPosition(1100)]
   [CommandRequiredAccessRight(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.None)]
   public class ActorDialogRemoveCommunicatingUseCaseCommand : ViewModelCommand<ActorDialogModel>
   {
      public override void Execute(ActorDialogModel contextViewModel, object contextView)
      {
         if (contextViewModel.SelectedUseCase != null)
         {
            Ixtevo.RiaFramework.RiaViewModel.ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel.SelectedUseCase, true);
            contextViewModel.RemoveItemFromCommunicatingUseCases(contextViewModel.SelectedUseCase);
         }
      }

      public override bool CanExecute(ActorDialogModel contextViewModel)
      {
         return base.CanExecute(contextViewModel) && contextViewModel.SelectedUseCase != null;
      }
   }
}
