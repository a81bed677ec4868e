/*
 * Saves a user dialog, then replaces it in the same window with a freshly initialized dialog for
 * the next new user. SaveDialogAndInitNew creates or updates the user, refreshes the active user,
 * may add a warning, and builds the next dialog through InitDialog. Execute then reattaches the
 * parent, copies static data, swaps the window's data context, focuses the first field and drops
 * the old model from the factory. BeginExecute runs Execute as a task and reports its exceptions.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.RiaFramework.RiaServiceInterface;
using static Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.WpfViewService;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
	/// <summary>Command to save the data of a user dialog and create a new dialog.</summary>
	[Ixtevo.RiaFramework.RiaViewModel.Commands.CommandPositionAttribute(2200)]
	[Ixtevo.RiaFramework.RiaViewModel.Commands.CommandRequiredAccessRightAttribute(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Create)]
	public class UserDialogSaveAndNewCommand : global::Ixtevo.RiaFramework.RiaViewModel.Commands.ViewModelCommand<global::Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.UserDialogModel>, global::Ixtevo.RiaFramework.RiaViewModel.IAsyncViewModelCommand
	{
		/// <summary>
		/// One service id serves both saving the user and initializing the next dialog.
		/// </summary>
		private const string ModelServiceId = "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.DatabaseUserService";

		public override void Execute(global::Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.UserDialogModel contextViewModel, object contextView)

		{
			List<global::Ixtevo.RiaFramework.RiaViewModel.ViewModel> hierarchyViewModels = new List<global::Ixtevo.RiaFramework.RiaViewModel.ViewModel>();
			if (contextViewModel.ParentViewModel != null) {
				hierarchyViewModels.Add(contextViewModel.ParentViewModel);
			}

			// A null new dialog ends the command before the window is touched, so the old dialog
			// stays in place.
			UserDialogModel newDialogModel = SaveDialogAndInitNew(contextViewModel);
			if (newDialogModel == null) {
				return;
			}

			newDialogModel.SetParentViewModel(contextViewModel.ParentViewModel);

			// Copying happens after the parent is set and before the window switches, so the new
			// dialog already holds the carried-over data when it becomes the data context.
			DialogSaveAndNewService.CopyStaticDialogData(contextViewModel, newDialogModel);
			PaneService.ChangeWindowDataContext(contextViewModel, newDialogModel);

			PaneService.FocusFirstElement(newDialogModel);

			// The old model is removed last, after it has served as the copy source and been
			// detached from the window.
			global::Ixtevo.RiaFramework.RiaViewModel.ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);
		}

		/// <summary>Stores the user dialog and inits the view with new empty data for a new user.</summary>
		/// <param name="contextViewModel">The view model.</param>
		/// <returns>The new user dialog.</returns>
		public UserDialogModel SaveDialogAndInitNew(UserDialogModel contextViewModel)
		{
			// An empty list of related view models is passed, unlike the save-only command, which
			// passes null. A user with an EntityId is already saved, so it is updated rather than
			// created.
			ResultViewModel resultViewModel = ViewModelService.ExecuteOperation(ModelServiceId, contextViewModel.EntityId == null ? "CreateUser" : "UpdateUser", contextViewModel, contextViewModel, Enumerable.Empty<ViewModel>()) as ResultViewModel;
			// The active user is refreshed before the result is inspected, so the refresh happens
			// whether or not a result came back.
			WorkspaceService.RefreshActiveUser();
			if (resultViewModel == null)
			{
				return InitDialog(contextViewModel.UsersView);
			}
			// A true BooleanResult adds a warning built from the already-exists message key and
			// the login, but the next dialog is still returned.
			if (resultViewModel.BooleanResult)
			{
				string message = $"_MESSAGE_|UserValidationExtension_Validation_DatabaseUserAlreadyExists|{contextViewModel.DatabaseUserLogin}";
				OutputProvider.Instance.AddMessage(MessageType.Warning, message);
			}
			return InitDialog(contextViewModel.UsersView);
		}

		/// <summary>Inits the user dialog.</summary>
		public UserDialogModel InitDialog(UsersViewModel contextViewModel)
		{
			UserDialogModel userDialogModel = new UserDialogModel();
			// The local model is seeded with the active organization's EntityId, then replaced by
			// the model returned from InitializeUserDialog.
			userDialogModel.InitNew(WorkspaceService.GetActiveOrganization().EntityId);
			userDialogModel = (UserDialogModel)ViewModelService.InitViewModelByExecuteOperation(ModelServiceId, "InitializeUserDialog", userDialogModel, userDialogModel);
			// These assignments come after server initialization, so they override it: the users
			// view link is kept, passwords are cleared, and SQL Server authentication and all
			// export/import rights are preselected.
			userDialogModel.UsersView = contextViewModel;
			userDialogModel.IsNew = true;
			userDialogModel.Password = string.Empty;
			userDialogModel.SecurePassword = null;
			userDialogModel.SecureVerificationPassword = null;
			userDialogModel.CurrentAuthentication = AuthenticationKind.SqlServerAuthentication;
			userDialogModel.ExportImportRights = ExportImportRights.All;
			return userDialogModel;
		}

		public void BeginExecute(global::Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel, object contextView)
		{
			// IsWorking stays true until the continuation, which runs on success or fault and
			// sends each inner exception to the ErrorProvider.
			base.IsWorking = true;
			Task beginExecute = Task.Factory.StartNew(delegate
			{
				Execute((UserDialogModel)contextViewModel, contextView);
			});
			beginExecute.ContinueWith(delegate (Task t)
			{
				if (beginExecute.IsFaulted && beginExecute.Exception != null)
				{
					foreach (Exception innerException in beginExecute.Exception.InnerExceptions)
					{
						global::Ixtevo.RiaFramework.RiaViewModel.ErrorProvider.Instance.AddError(innerException);
					}
				}
				base.IsWorking = false;
			});
		}
	}
}
