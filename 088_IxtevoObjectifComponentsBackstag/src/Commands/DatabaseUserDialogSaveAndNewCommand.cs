using System.Collections.Generic;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
  /// <summary>
  /// Defines a command to save a database user and create a new one.
  /// </summary>
  [CommandPosition(1200)]
  [CommandRequiredAccessRight(AccessKind.Create)]
  public class DatabaseUserDialogSaveAndNewCommand : ViewModelCommand<DatabaseUserDialogModel>, IAsyncViewModelCommand
  {
    /// <summary>
    /// The Backstage Model Service Id
    /// </summary>
    private const string ModelServiceId = DatabaseUserService.ModelServiceId;

    /// <summary>
    /// Executes the command on the given context view model and the given context view.
    /// </summary>
    /// <param name="contextViewModel">The context view model.</param>
    /// <param name="contextView">The context view.</param>
    public override void Execute(DatabaseUserDialogModel contextViewModel, object contextView)
    {
      DatabaseUserDialogModel newUserDialog = SaveDialogAndInitNew(contextViewModel);
      // A null dialog keeps the current window unchanged.
      if(newUserDialog is null)
      {
        return;
      }

      // The new dialog takes the old one's parent and static data before it replaces the window
      // content, so the window never shows a partly set up model.
      newUserDialog.SetParentViewModel(contextViewModel.ParentViewModel);
      DialogSaveAndNewService.CopyStaticDialogData(contextViewModel, newUserDialog);

      WpfViewService.PaneService.ChangeWindowDataContext(contextViewModel, newUserDialog);
      WpfViewService.PaneService.FocusFirstElement(newUserDialog);

      // The old dialog model is removed from the factory only after the window has switched to the
      // new one.
      ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);
    }

    /// <summary>
    /// Saves the Dialog and inits a new Dialog.
    /// </summary>
    /// <param name="contextViewModel">The context view model.</param>
    /// <returns>The new user dialog.</returns>
    public DatabaseUserDialogModel SaveDialogAndInitNew(DatabaseUserDialogModel contextViewModel)
    {
      // The parent view model is passed to the save operation only when it exists. A user with an
      // EntityId is already saved, so it is updated rather than created.
      List<ViewModel> inputViewModels = [];
      if (contextViewModel.ParentViewModel is not null)
      {
        inputViewModels.Add(contextViewModel.ParentViewModel);
      }

      ViewModelService.ExecuteOperation(ModelServiceId, contextViewModel.EntityId == null ? "CreateDatabaseUser" : "UpdateDatabaseUser", contextViewModel, contextViewModel, inputViewModels);
      RefreshUsers(contextViewModel.DatabaseUsersView);

      // A new dialog is built only after the create and refresh have finished; if the create
      // throws, no new dialog is made.
      return InitDialog(contextViewModel);
    }

    /// <summary>
    /// Initializes the Dialog.
    /// </summary>
    /// <param name="contextViewModel">The context view model.</param>
    /// <returns>DatabaseUserDialogModel</returns>
    public DatabaseUserDialogModel InitDialog(DatabaseUserDialogModel contextViewModel)
    {
      DatabaseUserDialogModel newUserDialog = new DatabaseUserDialogModel();
      newUserDialog.InitNew();
      // The service may return a different instance than the one passed in, so its result is used
      // from here on.
      newUserDialog = (DatabaseUserDialogModel)ViewModelService.InitViewModelByExecuteOperation(ModelServiceId, "InitializeDatabaseUserDialog", newUserDialog, newUserDialog);

      newUserDialog.CanLogin = true;
      newUserDialog.IsNew = true;
      newUserDialog.Password = string.Empty;
      newUserDialog.SecurePassword = null;
      newUserDialog.SecureVerificationPassword = null;
      // The defaults match those for domain users: Windows sign-in, no password and all export and
      // import rights.
      newUserDialog.CurrentAuthentication = CoreComponent.CoreViewServices.Enumerations.AuthenticationKind.WindowsAuthentication;
      newUserDialog.ExportImportRights = EntityComponent.EntityEnums.ExportImportRights.All;
      // The product-wide export and import setting and the users list are carried over from the
      // previous dialog.
      newUserDialog.ProductExportImportAllRights = contextViewModel.ProductExportImportAllRights;
      newUserDialog.DatabaseUsersView = contextViewModel.DatabaseUsersView;
      return newUserDialog;
    }

    private void RefreshUsers(DatabaseUsersViewModel usersViewModel)
    {
      if (usersViewModel is null)
      {
        return;
      }

      try
      {
        List<ViewModel> inputViewModels = [usersViewModel];
        ViewModel[] outputViewModels = [usersViewModel];
        _ = ViewModelService.ExecuteOperation(ModelServiceId, "RefreshDatabaseUsers", usersViewModel, inputViewModels, outputViewModels);
      }
      catch
      {
        // Assume that this has worked, because it is done blind by a UI request, which could have done different things.
      }
    }

    /// <summary>
    /// Executes the command asynchronously on the given contextViewModel and method will not wait for it to finish.
    /// </summary>
    /// <param name="contextViewModel">The context view model.</param>
    /// <param name="contextView">The context view.</param>
    public void BeginExecute(ViewModel contextViewModel, object contextView)
    {
      IsWorking = true;

      // Execute runs on a pool thread; the continuation reports faults and clears IsWorking in
      // every case.
      System.Threading.Tasks.Task executeTask = System.Threading.Tasks.Task.Factory.StartNew(() => Execute((DatabaseUserDialogModel)contextViewModel, contextView));

      //Async => will not wait
      _ = executeTask.ContinueWith(delegate
      {
        if (executeTask.IsFaulted && (executeTask.Exception is not null))
        {
          foreach (System.Exception executeExc in executeTask.Exception.InnerExceptions)
          {
            ErrorProvider.Instance.AddError(executeExc);
          }
        }

        IsWorking = false;
      });
    }
  }
}
