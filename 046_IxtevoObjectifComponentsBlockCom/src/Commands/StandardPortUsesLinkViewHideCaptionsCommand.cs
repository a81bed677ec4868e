/*
 * Hides the single edge label of a standard-port uses link. CanExecute is true only while that
 * label shows and false for null. Execute clears the flag and passes the model to the view model
 * service.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
  [CommandPosition(1600)]
  [CommandRequiredAccessRight(AccessKind.Write)]
  public class StandardPortUsesLinkViewHideCaptionsCommand : ViewModelCommand<StandardPortUsesLinkViewModel>
  {
    public override bool CanExecute(StandardPortUsesLinkViewModel contextViewModel)
    {
      if (contextViewModel == null)
      {
        return false;
      }
      // A link whose edge label is already hidden does not offer this command.
      return contextViewModel.IsEdgeLabelVisible;
    }

    public override void Execute(StandardPortUsesLinkViewModel contextViewModel, object contextView)
    {
      contextViewModel.IsEdgeLabelVisible = false;
      // Called after the flag change so the update carries the new state.
      ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel);
    }
  }
}
