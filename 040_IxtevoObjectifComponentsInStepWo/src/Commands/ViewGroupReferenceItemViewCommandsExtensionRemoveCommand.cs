using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels.Commands
{
  /// <summary>Remove a viewGroup</summary>
  [CommandContext(typeof (ViewGroupReferenceItemViewModel))]
  [CommandRequiredAccessRight(AccessKind.Delete)]
  [CommandPosition(100)]
  public class ViewGroupReferenceItemViewCommandsExtensionRemoveCommand : ViewModelCommand<ViewModel>
  {
    /// <summary>Execute the command.</summary>
    /// <param name="contextViewModel">The view model affected by this command.</param>
    /// <param name="contextView">The GUI element that triggered this command.</param>
    public override void Execute(ViewModel contextViewModel, object contextView)
    {
      // Only reference items directly under a navigation bar view group can be removed; other
      // parents make this a no-op.
      if (!(contextViewModel is ViewGroupReferenceItemViewModel viewModelToRemove) || !(contextViewModel.ParentViewModel is NavigationBarDialogViewGroupViewModel parentViewModel))
        return;
      parentViewModel.RemoveItemFromChildViewGroupReferenceItems(viewModelToRemove);
    }

    /// <summary>Determines whether this command can be executed in the current context.</summary>
    /// <param name="contextViewModel">The view model affected by this command.</param>
    /// <returns>true, if the command can be executed; otherwise, false.</returns>
    public override bool CanExecute(ViewModel contextViewModel)
    {
      if (!(contextViewModel is ViewGroupReferenceItemViewModel) || !(contextViewModel.ParentViewModel is NavigationBarDialogViewGroupViewModel viewModelParent))
        return false;
      // In a project, admins, holders of delete rights on the item, or owners of a private parent
      // group may remove; without a project, write access on the parent group decides.
      return WorkspaceService.GetActiveProject() != null ? viewModelParent.IsAdmin || contextViewModel.HasDeleteAccessKind || viewModelParent.IsPrivate : viewModelParent.HasWriteAccessKind;
    }
  }
}
