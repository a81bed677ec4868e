using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageServices;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Enums;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{

  /// <summary>
  /// Defines a command to create a database user from the active directory.
  /// </summary>
  [CommandPosition(300)]
  [CommandRequiredAccessRight(AccessKind.Create)]
  public class DatabaseUsersViewCreateDatabaseUserFromActiveDirectoryCommand : SelectFromDialogAndProcessCmd<DatabaseUsersViewModel, SelectDomainUsersDialogModel>
  {
    /// <summary>
    /// Processes the selection and creates the database users.
    /// </summary>
    /// <param name="contextViewModel">The context view model.</param>
    /// <param name="dialogModel">The dialog model.</param>
    /// <returns>An empty collection.</returns>
    public override IEnumerable<ViewModel> ProcessSelection(DatabaseUsersViewModel contextViewModel, SelectDomainUsersDialogModel dialogModel)
    {
      // The selection is copied once so the count check and the loop below see the same set of
      // users.
      List<DomainUserViewModel> activeAdUsers = dialogModel.SelectedUsers.ToList();
      // Without a domain no login can be built, so nothing is inserted and the list is not
      // refreshed.
      if (activeAdUsers.Count == 0 || dialogModel.SelectedDomain == null)
      {
        return Enumerable.Empty<ViewModel>();
      }

      List<DatabaseUserDialogModel> selectedAdUsersDialogModels = new List<DatabaseUserDialogModel>();
      foreach (var selectedADUser in activeAdUsers)
      {
        // The login has the form NETBIOS\account, for example a domain "CORP" and account "jdoe"
        // give "CORP\jdoe".
        string domainUserLogin = dialogModel.SelectedDomain.DomainNetBiosName + "\\" + selectedADUser.SamAccountName;
        // One login that already exists ends the whole command: none of the selected users are
        // inserted, not even those before it.
        if (contextViewModel.DatabaseUsers.Any(cur => cur.Login == domainUserLogin))
        {
          return Enumerable.Empty<ViewModel>();
        }

        DatabaseUserDialogModel newUser = new DatabaseUserDialogModel();
        newUser.InitNew();
        newUser.IsAdministrator = selectedADUser.IsAdministrator;
        newUser.DatabaseUsersView = contextViewModel;
        newUser.FullName = selectedADUser.Name;
        newUser.Login = domainUserLogin;
        newUser.CanLogin = true;
        newUser.IsNew = true;
        newUser.Password = string.Empty;
        newUser.SecurePassword = null;
        newUser.SecureVerificationPassword = null;
        // Domain accounts sign in through Windows, so the password fields stay empty and both
        // secure passwords stay null.
        newUser.CurrentAuthentication = CoreComponent.CoreViewServices.Enumerations.AuthenticationKind.WindowsAuthentication;
        newUser.EMail = selectedADUser.EMail;
        newUser.Initials = selectedADUser.Initials;
        newUser.Mobile = selectedADUser.Mobile;
        newUser.Phone = selectedADUser.Phone;
        newUser.ExportImportRights = ExportImportRights.All;
        selectedAdUsersDialogModels.Add(newUser);
      }

      // All new users go to the service in a single InsertDatabaseUsers call, and the list is
      // refreshed afterwards.
      InsertNewUsers(contextViewModel, selectedAdUsersDialogModels);
      RefreshUsers(contextViewModel);

      return Enumerable.Empty<ViewModel>();
    }

    private void InsertNewUsers(ViewModel contextViewModel, IEnumerable<DatabaseUserDialogModel> newUsers)
    {
      // An empty batch makes no service call and leaves the cursor alone.
      if(!newUsers.Any())
      {
        return;
      }

      // The busy cursor is reset in the finally block even when the insert throws.
      ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(DatabaseUserDialogModel));

      try
      {
        ViewModelService.ExecuteOperation(DatabaseUserService.ModelServiceId, "InsertDatabaseUsers", contextViewModel, newUsers, Enumerable.Empty<ViewModel>());
        // The dialog models are marked saved only after the operation returns, so a failed insert
        // leaves them new and dirty.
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
    /// Executes the command on the given context view model and the given context view.
    /// </summary>
    /// <param name="contextViewModel">The context view model.</param>
    /// <param name="contextView">The context view.</param>
    public override void Execute(DatabaseUsersViewModel contextViewModel, object contextView)
    {
      // A null dialog model from the service means there is nothing to show, so the command ends
      // without opening or disposing a dialog.
      SelectDomainUsersDialogModel dialogModel = QueryDialog(contextViewModel);
      if (dialogModel is null)
      {
        return;
      }

      // Domain loading is started and not awaited, so the dialog can open while domains are still
      // being filled in.
      dialogModel.InitDomainsAsync();

      try
      {
        // Only an explicit true from the dialog processes the selection; false and null both count
        // as cancel.
        bool? result = ViewModelService.ViewService.ShowDialog(dialogModel, contextView);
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
        // The dialog is disposed whether processing succeeds, is cancelled or throws.
        OnDisposeDialog(dialogModel);
      }
    }

    /// <summary>
    /// Retrieves the model for the associated view.
    /// </summary>
    /// <param name="contextViewModel">The context view model.</param>
    /// <returns>the created view model.</returns>
    public override SelectDomainUsersDialogModel QueryDialog(DatabaseUsersViewModel contextViewModel)
    {
      SelectDomainUsersDialogModel? dialogModel = ViewModelService.ExecuteOperation(DatabaseUserService.ModelServiceId, "QuerySelectDomainUsersDialog", contextViewModel, executeAsync: false) as SelectDomainUsersDialogModel;
      if (dialogModel is null)
      {
        return null;
      }

      dialogModel.UserCreationContext = UserCreationContext.Database;
      // The dialog receives the current database users so it can show which accounts already
      // exist.
      dialogModel.ExistingDatabaseUsers = contextViewModel.DatabaseUsers;

      return dialogModel;
    }

    /// <summary>
    /// Provides the input view models for the given <paramref name="contextViewModel"/>,
    /// which are needed to call the business logic.
    /// </summary>
    /// <param name="contextViewModel">The context.</param>
    /// <returns>A collection of infrastructure view models.</returns>
    protected override IEnumerable<ViewModel> GetInputViewModels(DatabaseUsersViewModel contextViewModel)
    {
      return new List<ViewModel>() { contextViewModel };
    }

    private void RefreshUsers(DatabaseUsersViewModel usersViewModel)
    {
      // A null list means there is nothing to refresh.
      if (usersViewModel is null)
      {
        return;
      }

      try
      {
        IEnumerable<ViewModel> inputViewModels = GetInputViewModels(usersViewModel);
        List<ViewModel> outputViewModels = new List<ViewModel>();
        outputViewModels.Add(usersViewModel);
        // The same users view is both input and output, so the operation writes the fresh list
        // back into it.
        _ = ViewModelService.ExecuteOperation(DatabaseUserService.ModelServiceId, "RefreshDatabaseUsers", usersViewModel, inputViewModels, outputViewModels);
      }
      catch
      {
        // Assume that this has worked, because it is done blind by a UI request, which could have done different things.
      }
    }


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
      get { return "InsertDatabaseUsers"; }
    }
  }
}
