/*
 * Removes the currently selected flow-property relationship from a port dialog. The command is
 * enabled only when the base allows it and a relationship is selected.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
  [CommandPosition(2300)]
  [CommandRequiredAccessRight(AccessKind.Write)]
  public class PortDialogRemoveFlowPropertiesCommand : ViewModelCommand<PortDialogModel>
  {
    public override void Execute(PortDialogModel contextViewModel, object contextView)
    {
      // Execute checks the selection again, so calling it without CanExecute and with nothing
      // selected does nothing.
      if (contextViewModel.SelectedFlowProperty != null)
      {
        // The instance is removed from the view-model factory before it is taken out of the
        // relationship list.
        ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel.SelectedFlowProperty);
        contextViewModel.RemoveItemFromChildPortFlowPropertyRships(contextViewModel.SelectedFlowProperty);
      }
    }

    public override bool CanExecute(PortDialogModel contextViewModel)
    {
      return base.CanExecute(contextViewModel) && contextViewModel.SelectedFlowProperty != null;
    }
  }
}
