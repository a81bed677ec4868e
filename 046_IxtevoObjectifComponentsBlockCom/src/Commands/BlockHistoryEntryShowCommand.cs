/*
 * Shows a block history entry as a read-only block dialog. QueryViewModelToProceed creates a new
 * BlockDialogModel for the entry and marks it read-only. ShowView opens it as a dialog whose close
 * callback removes that instance from the view model factory.
 */
using System.Windows;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.IViewServiceDelegates;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
  [CommandPosition(0)]
  [CommandRequiredAccessRight(AccessKind.Read)]
  [IsSessionContextIndependent]
  public class BlockHistoryEntryShowCommand : ProceedToNextViewCmd<BlockHistoryEntryModel, BlockDialogModel>
  {
    public override BlockDialogModel QueryViewModelToProceed(BlockHistoryEntryModel contextViewModel)
    {
      // CreateNew requests a fresh instance, which the close callback later removes from the
      // factory.
      BlockDialogModel blockModel = ViewModelService.QueryViewModel<BlockDialogModel>(contextViewModel, QueryBehaviour.CreateNew);
      blockModel.IsReadOnly = true;

      return blockModel;
    }

    protected override void ShowView(BlockDialogModel viewModelToShow)
    {
      ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, delegate(DialogResult result)
      {
        // Runs for any dialog result, so the created instance is dropped whether the dialog is
        // confirmed or cancelled.
        ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true);
      });
    }
  }
}
