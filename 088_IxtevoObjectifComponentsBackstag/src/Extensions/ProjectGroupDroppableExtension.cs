/*
 * Decides which view models may be dragged onto a project group entry and whether a given drop is
 * accepted. Users, groups, member users and member groups are the only draggable kinds. A drop is
 * refused when the enclosing users view is not in administrative mode. Otherwise it is refused
 * when it would drop a group onto itself or a member back onto the group that already holds it.
 * Copy drops are allowed.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Extensions
{
  public class ProjectGroupDroppableExtension : ViewModelDroppable<ViewModel, ProjectGroupEntryViewModel>
  {
    public override bool IsCopyAllowed
    {
      get
      {
        return true;
      }
    }

    public override bool IsDraggable(ViewModel dragViewModel, DragDropType dropType)
    {
      if (dragViewModel is ProjectUserEntryViewModel)
        return true;

      if (dragViewModel is ProjectGroupEntryViewModel)
        return true;

      if (dragViewModel is ProjectGroupMemberUserViewModel)
        return true;

      if (dragViewModel is ProjectGroupMemberGroupViewModel)
        return true;

      return false;
    }

    public override bool IsDroppableOn(ViewModel dragViewModel, ProjectGroupEntryViewModel targetViewModel, DragDropType dropType)
    {
      // When no enclosing project users view is found, the administrative-mode check is skipped
      // and only the type checks decide.
      var parentView = ViewModelNavigationService.FindParentViewModel<ProjectUsersViewModel>(dragViewModel);
      if (parentView != null && !parentView.IsAdministrativeMode)
        return false;

      if (dragViewModel is ProjectUserEntryViewModel)
        return true;

      if (dragViewModel is ProjectGroupEntryViewModel && dragViewModel != targetViewModel)
          return true;

      if (dragViewModel is ProjectGroupMemberUserViewModel && dragViewModel.ParentViewModel != targetViewModel)
          return true;

      // A member group is also refused when its entity matches the target group's entity, compared
      // without version, so a group cannot be added as a member of itself.
      if (dragViewModel is ProjectGroupMemberGroupViewModel && dragViewModel.ParentViewModel != targetViewModel && !dragViewModel.EntityId.EqualsIgnoreVersion(targetViewModel.EntityId))
          return true;

      return false;
    }
  }
}
