/*
 * Removes a context element entry from its parent ChildCustomizedViewTypeViewModel; the user must
 * hold delete rights.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Commands
{
  [CommandRequiredAccessRight(AccessKind.Delete), CommandPosition(700)]
  public class CustomizedViewTypeContextViewRemoveContextElementCommand : ViewModelCommand<CustomizedViewTypeContextViewModel>
  {
    public override void Execute(CustomizedViewTypeContextViewModel contextViewModel, object contextView)
  { 
    if( contextViewModel == null)
    {
      return;
    }
    
    // The as-cast yields null for any other parent type, and the next check turns that into a
    // silent no-op.
    var parentViewModel = contextViewModel.ParentViewModel as ChildCustomizedViewTypeViewModel;

    if( parentViewModel == null )
    {
      return;
    }

    // The removal goes through the parent, which receives the entry itself.
    parentViewModel.RemoveItemFromContextElements(contextViewModel);
  }
  }
}
