/*
 * Saves a user dialog by creating the user when it has no EntityId or updating it otherwise, then
 * closes the dialog view. Both paths call the database user service and refresh the active user.
 * Creating adds a warning with the login when the result's BooleanResult is true. Updating
 * refreshes the backstage user board when the edited user is the current one and has just left
 * administrative mode. BeginExecute runs Execute as a task and reports its exceptions.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Threading.Tasks;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
	/// <summary>Command to save the data of a user dialog.</summary>
	[Ixtevo.RiaFramework.RiaViewModel.Commands.CommandPositionAttribute(2100)]
	[Ixtevo.RiaFramework.RiaViewModel.Commands.CommandRequiredAccessRightAttribute(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Write | Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Create)]
	public class UserDialogSaveCommand : global::Ixtevo.RiaFramework.RiaViewModel.Commands.ViewModelCommand<global::Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.UserDialogModel>, global::Ixtevo.RiaFramework.RiaViewModel.IAsyncViewModelCommand
	{
		public override void Execute(global::Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.UserDialogModel contextViewModel, object contextView)
		{
			// A null EntityId marks a user that has not been stored yet.
			if (contextViewModel.EntityId == null)
			{
				CreateUser(contextViewModel);
			}
			else
			{
				UpdateUser(contextViewModel);
			}
			// The dirty flag is cleared before the view closes. IsWorking is cleared here and
			// again by the BeginExecute continuation.
			contextViewModel.IsDirty = false;
			base.IsWorking = false;
			global::Ixtevo.RiaFramework.RiaViewModel.ViewModelService.ViewService.CloseView(contextView);
		}

		private void CreateUser(global::Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.UserDialogModel contextViewModel)
		{
			global::Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ResultViewModel resultViewModel = global::Ixtevo.RiaFramework.RiaViewModel.ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.DatabaseUserService", "CreateUser", contextViewModel, contextViewModel, null) as global::Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ResultViewModel;
			contextViewModel.IsDirty = false;
			global::Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.WorkspaceService.RefreshActiveUser();
			// A null result skips the warning. Only a true BooleanResult adds one carrying the
			// login.
			if (resultViewModel != null && resultViewModel.BooleanResult)
			{
				string message = $"_MESSAGE_|UserValidationExtension_Validation_DatabaseUserAlreadyExists|{contextViewModel.DatabaseUserLogin}";
				global::Ixtevo.RiaFramework.RiaViewModel.OutputProvider.Instance.AddMessage(global::Ixtevo.RiaFramework.RiaServiceInterface.MessageType.Warning, message);
			}
		}

		private void UpdateUser(global::Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.UserDialogModel contextViewModel)
		{
			// The mode is read before the update so it can be compared with the value seen
			// afterwards.
			bool isAdministrativeMode = contextViewModel.UsersView.IsAdministrativeMode;
			global::Ixtevo.RiaFramework.RiaViewModel.ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.DatabaseUserService", "UpdateUser", contextViewModel, contextViewModel, null);
			contextViewModel.IsDirty = false;
			global::Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.WorkspaceService.RefreshActiveUser();
			// Example: true before and false after gives true. True before and true after gives
			// false. False before also gives false.
			bool leftAdministrativeMode = isAdministrativeMode && !contextViewModel.UsersView.IsAdministrativeMode;

			if (contextViewModel.IsCurrentUserEdit && leftAdministrativeMode) {
				var backStageContent = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ApplicationService.Backstage.BackstageContent;
				// The backstage content is matched by full type name, and only a
				// UserBoardViewModel there is refreshed. Null or any other content is left alone.
				if (backStageContent != null && backStageContent.GetType().FullName == "Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.UserBoardViewModel") {
					Ixtevo.RiaFramework.RiaViewModel.ViewModelService.RefreshViewModel(Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ApplicationService.Backstage.BackstageContent);
				}
			}
		}

		public void BeginExecute(global::Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel, object contextView)
		{
			// IsWorking is set before the task starts. The continuation runs on success and on
			// failure, hands every inner exception to the ErrorProvider and clears IsWorking.
			base.IsWorking = true;
			Task beginExecute = Task.Factory.StartNew(delegate
			{
				Execute((global::Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.UserDialogModel)contextViewModel, contextView);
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
