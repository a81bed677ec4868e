/*
 * Hides all three captions of an association link in one step. CanExecute enables the command
 * while any of the source, target or edge labels is showing. Execute clears all three flags and
 * then hands the view model to the view model service.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaDiagram.Handler;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
  [CommandPosition(2400)]
  [CommandRequiredAccessRight(AccessKind.Write)]
  public class BlockAssociationLinkViewHideCaptionsCommand : ViewModelCommand<BlockAssociationLinkViewModel>
  {
    public override bool CanExecute(BlockAssociationLinkViewModel contextViewModel)
    {
      if (contextViewModel == null)
      {
        return false;
      }

      // True if even one label is visible. For example, a link showing only its edge label still
      // offers this command.
      return contextViewModel.IsTargetLabelVisible || contextViewModel.IsSourceLabelVisible || contextViewModel.IsEdgeLabelVisible;

    }

    public override void Execute(BlockAssociationLinkViewModel contextViewModel, 
                                 object contextView)
    {
      contextViewModel.IsSourceLabelVisible = false;
      contextViewModel.IsTargetLabelVisible = false;
      contextViewModel.IsEdgeLabelVisible = false;
      // Called once, after all three flags are set, so the update sees the finished state rather
      // than a partial one.
      ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel);
    }
  }
}
