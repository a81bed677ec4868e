using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{

  /// <summary>
  /// Defines a command to save a database user.
  /// </summary>
  [CommandPosition(1100)]
  [CommandRequiredAccessRight(AccessKind.All)]
  public class DatabaseUserDialogSaveCommand : ViewModelCommand<DatabaseUserDialogModel>, IAsyncViewModelCommand
  {
    /// <summary>
    /// The Backstage Model Service Id
    /// </summary>       
    private const string ModelServiceId = DatabaseUserService.ModelServiceId;

    /// <summary>
    /// Executes the command.
    /// </summary>
    /// <param name="contextViewModel">The context view model.</param>
    /// <param name="contextView">The context view.</param>
    public override void Execute(DatabaseUserDialogModel contextViewModel, object contextView)
    {
      // A null EntityId means the user has never been saved, so it is created; otherwise it is
      // updated.
      if (contextViewModel.EntityId == null)
      {
        CreateUser(contextViewModel);
      }
      else
      {
        UpdateUser(contextViewModel);
      }

      contextViewModel.IsDirty = false;
      // IsWorking is cleared before the view closes; when run through BeginExecute it is cleared
      // again in the continuation.
      IsWorking = false;

      //Close dialog
      ViewModelService.ViewService.CloseView(contextView);
    }

    /// <summary>
    /// Creates the user.
    /// </summary>
    /// <param name="contextViewModel">The context view model.</param>
    private void CreateUser(DatabaseUserDialogModel contextViewModel)
    {
      ViewModelService.ExecuteOperation(ModelServiceId, "CreateDatabaseUser", contextViewModel, contextViewModel, Enumerable.Empty<ViewModel>());
      RefreshUsers(contextViewModel.DatabaseUsersView);
      contextViewModel.IsDirty = false;
    }

    /// <summary>
    /// Updates the user.
    /// </summary>
    /// <param name="contextViewModel">The context view model.</param>
    private void UpdateUser(DatabaseUserDialogModel contextViewModel)
    {
      _ = ViewModelService.ExecuteOperation(ModelServiceId, "UpdateDatabaseUser", contextViewModel, contextViewModel, (IEnumerable<ViewModel>)null);
      // An update can start from either the database users list or the license management view,
      // and only the one that is set is refreshed.
      if (contextViewModel.DatabaseUsersView is not null)
      {
        RefreshUsers(contextViewModel.DatabaseUsersView);
      }
      else if (contextViewModel.LicenseManagementView is not null)
      {
        contextViewModel.LicenseManagementView.Refresh(false);
      }

      contextViewModel.IsDirty = false;
    }

    private void RefreshUsers(DatabaseUsersViewModel usersViewModel)
    {
      if (usersViewModel is null)
      {
        return;
      }

      // A failed refresh is ignored so the saved user stays saved and the dialog still closes.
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

      // Execute runs on a pool thread, so exceptions never reach the caller and are collected in
      // the continuation.
      Task executeTask = Task.Factory.StartNew(() => Execute((DatabaseUserDialogModel)contextViewModel, contextView));

      //Async => will not wait
      _ = executeTask.ContinueWith(delegate
      {
        // Every inner exception of the task is reported on its own, not just the first one.
        if (executeTask.IsFaulted && (executeTask.Exception is not null))
        {
          foreach (Exception executeExc in executeTask.Exception.InnerExceptions)
          {
            ErrorProvider.Instance.AddError(executeExc);
          }
        }

        // IsWorking is reset whether Execute succeeded or failed.
        IsWorking = false;
      });
    }
  }
}
