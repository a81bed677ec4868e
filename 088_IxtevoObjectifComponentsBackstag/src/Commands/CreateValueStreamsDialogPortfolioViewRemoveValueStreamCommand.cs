/*
 * Removes the selected value stream from the portfolio page. If the stream has a project with an
 * id, that id is queued for removal first, which lets the assign command's browser offer the
 * project again. CanExecute adds the need for a selection to the base check.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
   [CommandPosition(400)]
   [CommandRequiredAccessRight(AccessKind.Write)]
   public class CreateValueStreamsDialogPortfolioViewRemoveValueStreamCommand : ViewModelCommand<CreateValueStreamsDialogPortfolioViewModel>
   {
      public override void Execute(CreateValueStreamsDialogPortfolioViewModel contextViewModel, object contextView)
      {
         if (contextViewModel.SelectedValueStream == null)
            return;

         var valueStreamProject = contextViewModel.SelectedValueStream.ValueStreamProject;
         if (valueStreamProject != null && valueStreamProject.EntityId != null)
         {
            contextViewModel.AddProjectToRemovalQueue(valueStreamProject.EntityId);
         }

         // The stream is removed even when it had no project id to queue.
         contextViewModel.RemoveItemFromContainedValueStreams(contextViewModel.SelectedValueStream);
      }

      public override bool CanExecute(CreateValueStreamsDialogPortfolioViewModel contextViewModel)
      {
         return base.CanExecute(contextViewModel) && contextViewModel.SelectedValueStream != null;
      }
   }
}
