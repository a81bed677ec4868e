/*
 * Removes the project from a value stream in the create-value-streams dialog. A project that
 * already has an id is queued for removal on the parent portfolio view model. The value stream's
 * project and its stored create-project dialog are cleared in every case.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
   [CommandPosition(500)]
   [CommandRequiredAccessRight(AccessKind.Write)]
   public class CreateValueStreamsDialogValueStreamViewRemoveProjectCommand :
      ViewModelCommand<CreateValueStreamsDialogValueStreamViewModel>
   {
      public override void Execute(CreateValueStreamsDialogValueStreamViewModel contextViewModel, object contextView)
      {
         CreateValueStreamsDialogPortfolioViewModel portfolioViewModel =
            contextViewModel.GetParentViewModel<CreateValueStreamsDialogPortfolioViewModel>();

         // A project without an id is cleared but not queued. The same happens when there is no
         // portfolio parent.
         if (portfolioViewModel != null && contextViewModel.ValueStreamProject != null &&
             contextViewModel.ValueStreamProject.EntityId != null)
         {
            portfolioViewModel.AddProjectToRemovalQueue(contextViewModel.ValueStreamProject.EntityId);
         }
         // Clearing both fields lets the create-project command run again and build a fresh
         // dialog.
         contextViewModel.CreateProjectDialog = null;
         contextViewModel.ValueStreamProject = null;
      }
   }
}
