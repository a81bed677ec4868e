/*
 * Edits one view group inside the navigation bar dialog, for either the personal or the
 * organization navigation bar dialog. Execute finds the owning dialog model and sends control to
 * the matching edit method. That method builds a ViewGroupDialogModel through the matching
 * InitDialog overload and shows it. If the user confirms, it copies the name, project groups and
 * privacy back onto the view group. A top-level group whose privacy changes is moved between the
 * dialog model's public and private lists and placed last. The dialog model is removed from the
 * ViewModelFactory whether the dialog is confirmed or cancelled.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewDatas;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels.Commands
{
  /// <summary>Edit a navigation bar viewgroup</summary>
  [CommandContext(typeof (NavigationBarDialogViewGroupViewModel))]
  [CommandRequiredAccessRight(AccessKind.Write)]
  [CommandPosition(100)]
  public class NavigationBarDialogViewGroupViewCommandsEditCommand : ViewModelCommand<ViewModel>
  {
    /// <summary>
    /// Provides the reference to the model service.
    /// </summary>
    protected string ModelServiceId
    {
      get
      {
        // InitDialog passes this service id, together with OperationId, to
        // ViewModelService.ExecuteOperation to build the ViewGroupDialogModel.
        return "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceServices.ViewGroupService";
      }
    }

    /// <summary>
    /// Provides the id of the operation that will create the dialog view model.
    /// </summary>
    protected string OperationId
    {
      get
      {
        return "QueryViewGroupDialog";
      }
    }

    /// <summary>Execute the command.</summary>
    /// <param name="contextViewModel">The view model affected by this command.</param>
    /// <param name="contextView">The GUI element that triggered this command.</param>
    public override void Execute(ViewModel contextViewModel, object contextView)
    {
      // The direct parent is usually the dialog model itself. For a nested group the parent is
      // another view group, so the code walks up to the nearest NavigationBarDialogModel, or to an
      // OrganizationNavigationBarDialogModel if there is none. The cast to ViewModel gives both
      // operands of ?? a common type.
      ViewModel parentViewModel = contextViewModel.ParentViewModel;
      if (parentViewModel is NavigationBarDialogViewGroupViewModel)
        parentViewModel = (ViewModel) contextViewModel.GetParentViewModel<NavigationBarDialogModel>() ?? contextViewModel.GetParentViewModel<OrganizationNavigationBarDialogModel>();
      // If the resolved parent is neither dialog model type, no case matches and the command does
      // nothing.
      switch (parentViewModel)
      {
        case NavigationBarDialogModel _:
          this.NavigationBarDialogEditViewGroupCommand(contextViewModel, contextView, (NavigationBarDialogModel) parentViewModel);
          break;
        case OrganizationNavigationBarDialogModel _:
          this.OrganizationNavigationBarDialogEditViewGroupCommand(contextViewModel, contextView, (OrganizationNavigationBarDialogModel) parentViewModel);
          break;
      }
    }

    private void NavigationBarDialogEditViewGroupCommand(
      ViewModel contextViewModel,
      object contextView,
      NavigationBarDialogModel navigationBarDialogModel)
    {
      // A context that is not a NavigationBarDialogViewGroupViewModel ends the command silently;
      // no dialog is created.
      if (!(contextViewModel is NavigationBarDialogViewGroupViewModel viewGroup))
        return;
      ViewGroupDialogModel viewGroupDialogModel = this.InitDialog(viewGroup, navigationBarDialogModel);
      // Changes are applied only when ShowDialog returns true. On either path the dialog model is
      // removed from the factory.
      if (ViewModelService.ViewService.ShowDialog(viewGroupDialogModel, contextView))
      {
        ViewModelFactory.RemoveViewModelInstanceFromFactory(viewGroupDialogModel);
        // Privacy is handled only when the user changed it. The group is moved and the flag is
        // then set, in that order, because the branch below reads the old value of
        // viewGroup.IsPrivate.
        if (viewGroup.IsPrivate != viewGroupDialogModel.IsPrivate)
        {
          // Only top-level groups live in the public and private lists. A nested group just takes
          // the new flag, and InitDialog already ties a nested group's privacy to its parent.
          if (!(viewGroup.ParentViewModel is NavigationBarDialogViewGroupViewModel))
          {
            // The old value true means the group goes from private to public. It is appended, so
            // its Position becomes the new count minus one. For example, with 3 public groups
            // before the move the count becomes 4 and the Position becomes 3.
            if (viewGroup.IsPrivate)
            {
              navigationBarDialogModel.RemovePrivateViewGroup(viewGroup);
              navigationBarDialogModel.AddPublicViewGroup(viewGroup);
              viewGroup.Position = navigationBarDialogModel.PublicViewGroups.Count - 1;
            }
            else
            {
              navigationBarDialogModel.RemovePublicViewGroup(viewGroup);
              navigationBarDialogModel.AddPrivateViewGroup(viewGroup);
              viewGroup.Position = navigationBarDialogModel.PrivateViewGroups.Count - 1;
            }
          }
          viewGroup.IsPrivate = viewGroupDialogModel.IsPrivate;
        }
        viewGroup.Name = viewGroupDialogModel.Name;
        // The project group assignment from the dialog replaces the group's current assignment.
        viewGroup.SetProjectGroups(viewGroupDialogModel.ProjectGroups);
      }
      else
        ViewModelFactory.RemoveViewModelInstanceFromFactory(viewGroupDialogModel);
    }

    /// <summary>
    /// Initializes and returns the dialog for the given view group.
    /// </summary>
    /// <param name="viewGroup"></param>
    /// <param name="navigationBarDialogModel"></param>
    /// <returns></returns>
    public ViewGroupDialogModel InitDialog(
      NavigationBarDialogViewGroupViewModel viewGroup,
      NavigationBarDialogModel navigationBarDialogModel)
    {
      // The operation receives the view group as both its context and its input. The result is
      // cast explicitly, so any other returned type throws InvalidCastException.
      ViewGroupDialogModel modelByExecuteOperation = (ViewGroupDialogModel) ViewModelService.ExecuteOperation(this.ModelServiceId, this.OperationId, viewGroup, viewGroup, null, false);
      modelByExecuteOperation.IsAdmin = navigationBarDialogModel.IsAdmin;
      // Both flags use the same check: an admin, a new group whose stereotype may be created, or
      // an existing group with write access.
      modelByExecuteOperation.IsProjectGroupAssignmentEnabled = this.CanManipulateProjectGroupAssignmentKinds(modelByExecuteOperation, viewGroup);
      modelByExecuteOperation.CanEditGroupKind = this.CanManipulateProjectGroupAssignmentKinds(modelByExecuteOperation, viewGroup);
      modelByExecuteOperation.CanCreatePrivateViewGroup = navigationBarDialogModel.ArePrivateViewGroupsEnabled;
      // The dialog opens read-only when CanEditGroup(true) is false for the group.
      modelByExecuteOperation.IsReadOnly = !viewGroup.CanEditGroup(true);
      modelByExecuteOperation.Name = viewGroup.Name;
      // A nested group copies its parent's privacy and may not be made private on its own. This
      // keeps a child's privacy equal to its parent's.
      if (viewGroup.ParentViewModel is NavigationBarDialogViewGroupViewModel viewModelParent)
      {
        modelByExecuteOperation.ParentViewGroupIsPrivate = viewModelParent.IsPrivate;
        modelByExecuteOperation.CanCreatePrivateViewGroup = false;
        modelByExecuteOperation.IsPrivate = viewModelParent.IsPrivate;
      }
      return modelByExecuteOperation;
    }

    /// <summary>Edit a viewgroup from organization navigation bar</summary>
    /// <param name="contextViewModel">The view model affected by this command.</param>
    /// <param name="contextView">The GUI element that triggered this command.</param>
    /// <param name="orgNavigationBarDialogModel">Organization navigation bar dialog model</param>
    private void OrganizationNavigationBarDialogEditViewGroupCommand(
      ViewModel contextViewModel,
      object contextView,
      OrganizationNavigationBarDialogModel orgNavigationBarDialogModel)
    {
      if (!(contextViewModel is NavigationBarDialogViewGroupViewModel viewGroup))
        return;
      // Calls the overload that takes the organization dialog model; that overload derives the
      // dialog's rights differently.
      ViewGroupDialogModel viewGroupDialogModel = this.InitDialog(viewGroup, orgNavigationBarDialogModel);
      if (ViewModelService.ViewService.ShowDialog(viewGroupDialogModel, contextView))
      {
        ViewModelFactory.RemoveViewModelInstanceFromFactory(viewGroupDialogModel);
        // Same move-then-set order as the personal variant: a top-level group switches between the
        // organization model's lists and is placed last; a nested group only updates its flag.
        if (viewGroup.IsPrivate != viewGroupDialogModel.IsPrivate)
        {
          if (!(viewGroup.ParentViewModel is NavigationBarDialogViewGroupViewModel))
          {
            if (viewGroup.IsPrivate)
            {
              orgNavigationBarDialogModel.RemovePrivateViewGroup(viewGroup);
              orgNavigationBarDialogModel.AddPublicViewGroup(viewGroup);
              viewGroup.Position = orgNavigationBarDialogModel.PublicViewGroups.Count - 1;
            }
            else
            {
              orgNavigationBarDialogModel.RemovePublicViewGroup(viewGroup);
              orgNavigationBarDialogModel.AddPrivateViewGroup(viewGroup);
              viewGroup.Position = orgNavigationBarDialogModel.PrivateViewGroups.Count - 1;
            }
          }
          viewGroup.IsPrivate = viewGroupDialogModel.IsPrivate;
        }
        viewGroup.Name = viewGroupDialogModel.Name;
        viewGroup.SetProjectGroups(viewGroupDialogModel.ProjectGroups);
      }
      else
        ViewModelFactory.RemoveViewModelInstanceFromFactory(viewGroupDialogModel);
    }

    /// <summary>
    /// Initializes and returns the dialog for the given view group.
    /// </summary>
    /// <param name="viewGroup"></param>
    /// <param name="orgNavigationBarDialogModel"></param>
    /// <returns></returns>
    public ViewGroupDialogModel InitDialog(
      NavigationBarDialogViewGroupViewModel viewGroup,
      OrganizationNavigationBarDialogModel orgNavigationBarDialogModel)
    {
      // Unlike the personal overload, only admins may edit the group kind here. Read-only depends
      // on the dialog model's own write access, not on CanEditGroup, and
      // IsProjectGroupAssignmentEnabled is not set.
      ViewGroupDialogModel modelByExecuteOperation = (ViewGroupDialogModel) ViewModelService.ExecuteOperation(this.ModelServiceId, this.OperationId, viewGroup, viewGroup, null, false);
      modelByExecuteOperation.IsAdmin = orgNavigationBarDialogModel.IsAdmin;
      modelByExecuteOperation.CanEditGroupKind = orgNavigationBarDialogModel.IsAdmin;
      modelByExecuteOperation.CanCreatePrivateViewGroup = orgNavigationBarDialogModel.ArePrivateViewGroupsEnabled;
      modelByExecuteOperation.IsReadOnly = !modelByExecuteOperation.HasWriteAccessKind;
      modelByExecuteOperation.Name = viewGroup.Name;
      // Nested groups inherit privacy from their parent, as in the personal overload.
      if (viewGroup.ParentViewModel is NavigationBarDialogViewGroupViewModel viewModelParent)
      {
        modelByExecuteOperation.ParentViewGroupIsPrivate = viewModelParent.IsPrivate;
        modelByExecuteOperation.CanCreatePrivateViewGroup = false;
        modelByExecuteOperation.IsPrivate = viewModelParent.IsPrivate;
      }
      return modelByExecuteOperation;
    }

    /// <summary>Determines whether this command can be executed in the current context.</summary>
    /// <param name="contextViewModel">The view model affected by this command.</param>
    /// <returns>true, if the command can be executed; otherwise, false.</returns>
    public override bool CanExecute(ViewModel contextViewModel)
    {
      // The command is offered only for view groups whose CanEditGroup(true) returns true.
      return contextViewModel is NavigationBarDialogViewGroupViewModel dialogViewGroupViewModel && dialogViewGroupViewModel.CanEditGroup(true);
    }

    /// <summary>
    /// Decides whether the user may change project group assignment and group kind.
    /// </summary>
    private bool CanManipulateProjectGroupAssignmentKinds(
      ViewGroupDialogModel dialogModel,
      NavigationBarDialogViewGroupViewModel viewGroupViewModel)
    {
      // Admins always may. A group with no EntityId, that is a new one, requires the workspace
      // menu to exist and to allow creating a "ViewGroup" element. A group with an EntityId
      // depends on its HasWriteAccessKind.
      if (dialogModel.IsAdmin)
        return true;
      return viewGroupViewModel.EntityId == null ? ApplicationService.WorkspaceMenu != null && ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfContextStereoType("ViewGroup") : viewGroupViewModel.HasWriteAccessKind;
    }
  }
}
