/*
 * Adds a new, empty project group with a unique default name to the project users view.
 * SetupDialog prefills the dialog's name field, and InsertDialogModel inserts nothing and returns
 * null. Execute compares the group count before and after the base run and selects the last group
 * only when the count grew.
 */
using System;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
  [CommandPosition(400)]
  public class ProjectUsersViewAddGroupCommand
    : CreateViewWithDialogCmd<ProjectUsersViewModel, ProjectGroupDialogModel, ProjectGroupEntryViewModel>
  {
    /// <summary>
    /// The string "ProjectGroups" matches the collection this command reads for name checks and
    /// selection.
    /// </summary>
    public ProjectUsersViewAddGroupCommand()
      : base("ProjectGroups")
    {}

    /// <summary>
    /// Tries the base name, then appends a rising counter starting at 1: with "Group" and "Group
    /// (1)" present, the loop returns "Group (2)". Names are compared exactly, so case matters.
    /// </summary>
    private static string GetUniqueGroupName(ProjectUsersViewModel projectUsersViewModel)
    {
      var baseName = LocalizationService.Localize("ProjectUsersViewAddGroupCommand_GroupBaseName").ToString();
      // A result prefixed with "@" is read as a missing translation and falls back to "Group".
      if (baseName.StartsWith("@"))
        baseName = "Group";
      string currentName = baseName;
      int i = 1;
      while (projectUsersViewModel.ProjectGroups.Any(g => g.Name == currentName))
      {
        currentName = string.Format("{0} ({1})", baseName, i++);
      }
      return currentName;
    }

    public override bool CanExecute(ProjectUsersViewModel contextViewModel)
    {
      if (contextViewModel == null)
        return false;

      // Both the base checks and administrative mode must pass.
      return base.CanExecute(contextViewModel) && contextViewModel.IsAdministrativeMode;
    }

    protected override void SetupDialog(ProjectUsersViewModel contextViewModel, ProjectGroupDialogModel dialogModel)
    {
      dialogModel.Name = GetUniqueGroupName(contextViewModel);
    }

    public override ProjectGroupEntryViewModel InsertDialogModel(ProjectUsersViewModel contextViewModel,
      ProjectGroupDialogModel dialogModel, bool executeAsync)
    {
      // nothing to insert, because we only add empty group.
      return null;
    }

    public override void Execute(ProjectUsersViewModel contextViewModel, object contextView)
    {
      var groupCountBefore = contextViewModel.ProjectGroups.Count();
      base.Execute(contextViewModel, contextView);
      // Assumes the base execute appended the new group last. Selection changes only when a
      // group was actually added.
      if (contextViewModel.ProjectGroups.Count() <= groupCountBefore)
        return;
      // The new group is taken to be the last one; it becomes both the selected group and the
      // selected item.
      contextViewModel.SelectedProjectGroup = contextViewModel.ProjectGroups.Last();
      contextViewModel.SelectedItem = contextViewModel.SelectedProjectGroup;
    }
  }
}
