/*
 * Lets the user pick Active Directory domain users in a dialog and adds them as users of the
 * active organization. Execute asks QueryDialog for the selection dialog model, which is filled
 * with the organization user context and the existing organization users. It then shows the
 * dialog. On confirmation, ProcessSelection builds one UserDialogModel per selected account, and
 * InsertNewUsers sends them to the model service in a single InsertUsers operation while a busy
 * cursor is shown. After that, the users view and the workspace's active user are refreshed.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageServices;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Enums;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{

  /// <summary>
  /// Defines a command to create a user from the active directory.
  /// </summary>
  [CommandPosition(600)]
  [CommandRequiredAccessRight(AccessKind.Create)]
  public class UsersViewCreateUserFromActiveDirectoryCommand : SelectFromDialogAndProcessCmd<UsersViewModel, SelectDomainUsersDialogModel>
  {
    /// <summary>
    /// The id of the business logic model service responsible for this command.
    /// </summary>
    protected override string ModelServiceId
    {
      get { return DatabaseUserService.ModelServiceId; }
    }

    /// <summary>
    /// The operation id on the model service, which executes this command.
    /// </summary>
    protected override string OperationId
    {
      // This is the same operation name that InsertNewUsers passes directly to ExecuteOperation.
      get { return "InsertUsers"; }
    }

    /// <summary>
    /// Processes the selection.
    /// </summary>
    /// <param name="contextViewModel">The context view model.</param>
    /// <param name="dialogModel">The dialog model.</param>
    public override IEnumerable<ViewModel> ProcessSelection(UsersViewModel contextViewModel, SelectDomainUsersDialogModel dialogModel)
    {
      // The selection is copied once, so the count check and the loop work on the same list.
      List<DomainUserViewModel> activeAdUsers = dialogModel.SelectedUsers.ToList();
      ViewModel organization = WorkspaceService.GetActiveOrganization();
      // An active organization is required because its EntityId initialises every new user.
      // Without one, or without a selection, nothing is inserted.
      if (activeAdUsers.Count == 0 || organization is null)
      {
        return Enumerable.Empty<ViewModel>();
      }

      EntityId entityId = organization.EntityId;
      List<UserDialogModel> selectedAdUsersDialogModels = new List<UserDialogModel>();
      foreach (var selectedADUser in activeAdUsers)
      {
        // The login joins the domain NetBIOS name and the account name with a backslash. For
        // example, domain CORP and account jdoe give CORP\jdoe.
        string fullDatabaseUserLogin = dialogModel.SelectedDomain.DomainNetBiosName + "\\" + selectedADUser.SamAccountName;
        // If any selected login already exists in Users, the method returns here. None of the
        // selection is inserted, including users already built in earlier iterations.
        if (contextViewModel.Users.Any(cur => cur.DatabaseUserLogin == fullDatabaseUserLogin))
        {
          return Enumerable.Empty<ViewModel>();
        }

        UserDialogModel newUser = new UserDialogModel();
        newUser.InitNew(entityId);
        newUser.IsAdministrator = selectedADUser.IsAdministrator;
        newUser.UsersView = contextViewModel;
        newUser.DatabaseUserFullName = selectedADUser.Name;
        newUser.DatabaseUserLogin = fullDatabaseUserLogin;
        // Each new user gets an empty password, cleared secure passwords, Windows authentication
        // and all export/import rights.
        newUser.IsNew = true;
        newUser.Password = string.Empty;
        newUser.SecurePassword = null;
        newUser.SecureVerificationPassword = null;
        newUser.CurrentAuthentication = CoreComponent.CoreViewServices.Enumerations.AuthenticationKind.WindowsAuthentication;
        newUser.DatabaseUserEMail = selectedADUser.EMail;
        newUser.DatabaseUserInitials = selectedADUser.Initials;
        newUser.DatabaseUserMobile = selectedADUser.Mobile;
        newUser.DatabaseUserPhone = selectedADUser.Phone;
        newUser.ExportImportRights = ExportImportRights.All;
        selectedAdUsersDialogModels.Add(newUser);
      }

      // The whole selection is inserted in one call before the view is refreshed.
      InsertNewUsers(contextViewModel, selectedAdUsersDialogModels);

      // The users view is refreshed so the inserted users appear. Then the workspace's active user
      // is refreshed.
      ViewModelService.RefreshViewModel(contextViewModel);

      WorkspaceService.RefreshActiveUser();

      return Enumerable.Empty<ViewModel>();
    }

    private void InsertNewUsers(ViewModel contextViewModel, IEnumerable<UserDialogModel> newUsers)
    {
      // With an empty list, the method returns before the cursor is changed.
      if(!newUsers.Any())
      {
        return;
      }

      // The busy cursor is reset in the finally block, so it is cleared even if the insert throws.
      ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(UserDialogModel));

      try
      {
        // The context view model is passed as the output. A non-empty StringResult is reported as
        // an error, but the loop below still runs.
        ResultViewModel? result = ViewModelService.ExecuteOperation(DatabaseUserService.ModelServiceId, "InsertUsers", contextViewModel, newUsers, new[] { contextViewModel }) as ResultViewModel;
        if(result != null && !(string.IsNullOrEmpty(result.StringResult)))
        {
          ErrorProvider.Instance.AddError(new GeneralError(result.StringResult, string.Empty));
        }
        // The new and dirty flags are cleared only when the operation returns without throwing.
        foreach(var newUser in newUsers)
        {
          newUser.IsNew = false;
          newUser.IsDirty = false;
        }
      }
      finally
      {
        ViewModelService.CursorService.ResetOverrideCursor();
      }
    }

    /// <summary>
    /// Provides the input view models for the given <paramref name="contextViewModel"/>,
    /// which are needed to call the business logic.
    /// </summary>
    /// <param name="contextViewModel">The context.</param>
    /// <returns>A collection of infrastructure view models.</returns>
    protected override IEnumerable<ViewModel> GetInputViewModels(UsersViewModel contextViewModel)
    {
      List<ViewModel> inputViewModels = new List<ViewModel>();
      inputViewModels.Add(contextViewModel);
      // The organization's entity context view is added only when an organization is active.
      // Otherwise only the users view is passed.
      ViewModel organization = WorkspaceService.GetActiveOrganization();
      if(organization != null)
      {
        inputViewModels.Add(EntityContextViewService.CreateEntityContextView(organization.EntityId, organization.OwnerEntityId));
      }

      return inputViewModels;
    }

    /// <summary>
    /// Retrieves the model for the associated view.
    /// </summary>
    /// <param name="contextViewModel">The context view model.</param>
    /// <returns>the created view model.</returns>
    public override SelectDomainUsersDialogModel QueryDialog(UsersViewModel contextViewModel)
    {
      SelectDomainUsersDialogModel? dialogModel = ViewModelService.ExecuteOperation(DatabaseUserService.ModelServiceId, "QuerySelectDomainUsersDialog", contextViewModel, executeAsync: false) as SelectDomainUsersDialogModel;
      if (dialogModel is null)
      {
        return null;
      }

      dialogModel.UserCreationContext = UserCreationContext.Organization;

      // The existing organization users are fetched from the user service and handed to the
      // dialog. The cast expects the operation to return this view model.
      ExistingOrganizationUsersViewModel existingOrganizationUsersViewModel = (ExistingOrganizationUsersViewModel)ViewModelService.ExecuteOperation(UserService.ModelServiceId, "GetExistingOrganizationUsers", contextViewModel, contextViewModel, Enumerable.Empty<ViewModel>())!;
      dialogModel.ExistingOrganizationUsers = existingOrganizationUsersViewModel.ExistingOrganizationUsers;
      return dialogModel;
    }

    /// <summary>
    /// Executes the command on the given context view model and the given context view.
    /// </summary>
    /// <param name="contextViewModel">The context view model.</param>
    /// <param name="contextView">The context view.</param>
    public override void Execute(UsersViewModel contextViewModel, object contextView)
    {
      SelectDomainUsersDialogModel dialogModel = QueryDialog(contextViewModel);
      // If no dialog model comes back, the command ends without showing anything.
      if (dialogModel is null)
      {
        return;
      }

      // Domain loading is started before the dialog is shown.
      dialogModel.InitDomainsAsync();

      try
      {
        bool? result = ViewModelService.ViewService.ShowDialog(dialogModel, contextView);
        // Only an explicit true result processes the selection. False or null counts as a cancel.
        if (result == true)
        {
          ProcessSelection(contextViewModel, dialogModel);
        }
        else
        {
          OnCancelDialog(contextViewModel, dialogModel);
        }
      }
      finally
      {
        // The dialog is disposed after processing, after a cancel, or when an exception is thrown.
        OnDisposeDialog(dialogModel);
      }
    }

  }
}
