using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Filters;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
  /// <summary>
  /// Command, capable of granting the selected rights to the selected user or group in the view, by implicitly displaying a selection dialog.
  /// </summary>
  [CommandPosition(200)]
  [CommandRequiredAccessRight(AccessKind.Write)]
  public class ElementAccessRightDialogGrantPermissionsCommand : SelectFromDialogAndProcessCmd<ElementAccessRightDialogModel, SelectProjectGroupOrUsersDialogModel>
  {
    /// <summary>
    /// The browser query for the selection dialog is resolved by this service id and the operation
    /// below, so both strings must match the names registered on the service side.
    /// </summary>
    protected override string ModelServiceId
    {
      get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
    }

    protected override string OperationId
    {
      get { return "QueryBrowserForSelectProjectGroupOrUsers"; }
    }

    /// <inheritdoc cref="SelectFromDialogAndProcessCmd{G,S}.ProcessSelection"/>
    public override IEnumerable<ViewModel> ProcessSelection(ElementAccessRightDialogModel contextViewModel, SelectProjectGroupOrUsersDialogModel dialogModel)
    {
      // An empty selection leaves the granted rights untouched; the null return means no view
      // models are handed back to the caller in either branch.
      if (!dialogModel.SelectedElements.Any())
      {
        return null;
      }

      // Get projectGroups and/or projectUsers from the selection.
      IList<ViewModel> selectedGroups = dialogModel.SelectedElements.ToList();

      // Add these groups and/or users to the list in the dialog.
      contextViewModel.AddRightsForSelectedItems(selectedGroups, true);

      return null;
    }

    /// <summary>
    /// This method allows you to adjust the browsers properties.
    /// </summary>
    /// <param name="contextViewModel">contextviewmodel. can be null.</param>
    /// <param name="dialogModel">the Dialogmodel</param>
    protected override void SetupDialog(ElementAccessRightDialogModel contextViewModel, SelectProjectGroupOrUsersDialogModel dialogModel)
    {
      // A granted entry with neither a project group nor a project user makes this an empty access
      // group, and then no default user is preselected in the dialog.
      bool isEmptyAccessGroup = contextViewModel.GrantedPermissions.Any(gp => gp.ProjectGroupId == null && gp.ProjectUserId == null);
      if (isEmptyAccessGroup) { return; }
      dialogModel.InitDefaultUser();
    }

    /// <inheritdoc cref="SelectFromDialogAndProcessCmd{ContextViewModel,DialogModel}.Execute"/>
    public override void Execute(ElementAccessRightDialogModel contextViewModel, object contextView)
    {
      base.Execute(contextViewModel, contextView);
    }

    protected override IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> GetFilters(ElementAccessRightDialogModel contextViewModel)
    {
      List<Ixtevo.RiaFramework.RiaFilter.Filter> filters = new List<Ixtevo.RiaFramework.RiaFilter.Filter>();

      // Without an active project no filters are returned, so the browser shows every project user
      // and group, including those that already hold rights.
      if (WorkspaceService.GetActiveProject() != null)
      {
        List<string> selected;

        // Project Users
        selected = contextViewModel.GrantedPermissions.Where(gp => gp.ProjectUserId != null).Select(gp => gp.ProjectUserId.Id).ToList();
        filters.AddElementHasIdsFilter(selected, "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser", "ProjectUsers");

        // Project Groups
        selected = contextViewModel.GrantedPermissions.Where(gp => gp.ProjectGroupId != null).Select(gp => gp.ProjectGroupId.Id).ToList();
        filters.AddElementHasIdsFilter(selected, "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroup", "ProjectGroups");
      }
      return filters;
    }
  }

  [CommandPosition(300)]
  [CommandRequiredAccessRight(AccessKind.Write)]
  public class ElementAccessRightDialogRemovePermissionsCommand : ViewModelCommand<ElementAccessRightDialogModel>
  {
    /// <inheritdoc cref="ViewModelCommand{ContextViewModel}.Execute"/>
    public override void Execute(ElementAccessRightDialogModel contextViewModel, object contextView)
    {
      // Repeats the CanExecute check because Execute can be called directly, bypassing the enabled
      // state of the command.
      if (!CanExecute(contextViewModel))
      {
        return;
      }

      contextViewModel.RemoveSelectedRight();
    }

    /// <inheritdoc cref="ViewModelCommand{ContextViewModel}.CanExecute"/>
    /// <summary>Returns true if the command can be executed.</summary>
    /// <remarks>It executes only if the selected item in the view is valid</remarks>
    /// <result>true if the selected items are valid for the command</result>
    public override bool CanExecute(ElementAccessRightDialogModel contextViewModel)
    {
      // Only a selected, non-inherited entry can be removed; a null model or no selection also
      // disables the command.
      return contextViewModel != null && contextViewModel.SelectedView != null && !contextViewModel.SelectedView.IsInherited; // Cannot remove inherited rights at the moment
    }
  }

  /// <summary>
  /// Command, capable of granting the selected rights to a selected user of the current organization.
  /// </summary>
  [CommandPosition(400)]
  [CommandRequiredAccessRight(AccessKind.Write)]
  public class ElementAccessRightDialogGrantOrgPermissionsCommand : SelectFromDialogAndProcessCmd<ElementAccessRightDialogModel, SelectOrganizationUsersDialogModel>
  {
    protected override string ModelServiceId
    {
      get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
    }

    protected override string OperationId
    {
      get { return "QueryBrowserForSelectOrganizationUsers"; }
    }
    /// <inheritdoc cref="SelectFromDialogAndProcessCmd{G,S}.ProcessSelection"/>
    public override IEnumerable<ViewModel> ProcessSelection(ElementAccessRightDialogModel contextViewModel, SelectOrganizationUsersDialogModel dialogModel)
    {
      if (!dialogModel.SelectedElements.Any())
      {
        return null;
      }

      // Get users from the selection.
      IList<ViewModel> selectedUsers = dialogModel.SelectedElements.ToList();

      // Add these users to the list in the dialog.
      contextViewModel.AddRightsForSelectedItems(selectedUsers, false);

      return null;
    }

    /// <inheritdoc cref="SelectFromDialogAndProcessCmd{ContextViewModel,DialogModel}.Execute"/>
    public override void Execute(ElementAccessRightDialogModel contextViewModel, object contextView)
    {
      base.Execute(contextViewModel, contextView);
    }

    protected override IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> GetFilters(ElementAccessRightDialogModel contextViewModel)
    {
      List<Ixtevo.RiaFramework.RiaFilter.Filter> filters = new List<Ixtevo.RiaFramework.RiaFilter.Filter>();

      // Without an active organization no filters are returned, so the browser is left unfiltered.
      if (WorkspaceService.GetActiveOrganization() != null)
      {
        // Organization Users
        List<string> orgUserIds = contextViewModel.GrantedPermissions.Where(gp => gp.UserId != null).Select(gp => gp.UserId.Id).ToList();
        filters.AddElementHasIdsFilter(orgUserIds, "Ixtevo.Objectif.Components.EntityComponent.Entities.User", "Users");
      }

      return filters;
    }

    /// <summary>
    /// This method allows you to adjust the browsers properties.
    /// </summary>
    /// <param name="contextViewModel">contextviewmodel. can be null.</param>
    /// <param name="dialogModel">the Dialogmodel</param>
    protected override void SetupDialog(ElementAccessRightDialogModel contextViewModel, SelectOrganizationUsersDialogModel dialogModel)
    {
      // Here an empty access group also has no organization user, so an entry holding only a
      // UserId still gets the default user preselected.
      bool isEmptyAccessGroup = contextViewModel.GrantedPermissions.Any(gp => gp.ProjectGroupId == null && gp.ProjectUserId == null && gp.UserId == null);
      if (isEmptyAccessGroup) { return; }
      dialogModel.InitDefaultUser();
    }
  }
}
