/*
 * Removes the selected relationship reference from the relation-group dialog, with no confirmation
 * step. It can run only when the base check passes and the current selection is a spec relation
 * reference.
 */
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Commands
{
  [CommandPosition(1100)]
  public class RelationGroupDialogRemoveRelationshipCommand : DeleteViewCmd<RelationGroupDialogModel>
  {
    public override void DeleteViewModel(RelationGroupDialogModel contextViewModel, bool executeAsync)
    {
      contextViewModel.RemoveItemFromSpecRelationReferences(contextViewModel.SelectedRelationship as SpecRelationReferenceViewModel);
    }

    public override bool CanExecute(RelationGroupDialogModel contextViewModel)
    {
      return base.CanExecute(contextViewModel) && contextViewModel.SelectedRelationship is SpecRelationReferenceViewModel;
    }

    public override bool IsConfirmEnabled
    {
      get
      {
        // Always false, so deletion happens without asking the user.
        return false;
      }
    }
  }
}
