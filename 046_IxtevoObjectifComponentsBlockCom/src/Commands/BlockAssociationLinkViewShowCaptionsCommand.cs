/*
 * Shows all three captions of an association link in one step. CanExecute enables the command
 * while any of the source, target or edge labels is hidden. Execute sets all three flags and then
 * hands the view model to the view model service.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaDiagram.Handler;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
  [CommandPosition(2500)]
  [CommandRequiredAccessRight(AccessKind.Write)]
  public class BlockAssociationLinkViewShowCaptionsCommand : ViewModelCommand<BlockAssociationLinkViewModel>
  {
    public override bool CanExecute(BlockAssociationLinkViewModel contextViewModel)
    {
      if (contextViewModel == null)
      {
        return false;
      }

      // True if at least one label is hidden. For example, only the target hidden gives true,
      // while all three shown gives false.
      return !contextViewModel.IsSourceLabelVisible || !contextViewModel.IsTargetLabelVisible || !contextViewModel.IsEdgeLabelVisible;
    }

    public override void Execute(BlockAssociationLinkViewModel contextViewModel, 
                                 object contextView)
    {
      contextViewModel.IsSourceLabelVisible = true;
      contextViewModel.IsTargetLabelVisible = true;
      contextViewModel.IsEdgeLabelVisible = true;
      // Called once, after every flag is set, passing the same model as both arguments.
      ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel);
    }
  }
}
