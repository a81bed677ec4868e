/*
 * Saves the project user dialog. An entry without an EntityId goes to DatabaseUserService
 * "CreateProjectUser", and any other entry goes to UserService "UpdateProjectUser". Both paths
 * clear the dirty flag and refresh the active user. Execute then clears the busy flag and closes
 * the view. BeginExecute runs Execute on a background task. Its continuation reports each inner
 * exception to ErrorProvider and clears the busy flag whether the task failed or not.
 */
using System;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
	[CommandPosition(2200)]
	[CommandRequiredAccessRight(AccessKind.None)]
	public class ProjectUserDialogSaveCommand : ViewModelCommand<ProjectUserDialogModel>, IAsyncViewModelCommand
	{
		

		public override void Execute(ProjectUserDialogModel contextViewModel, object contextView)
		{
			if (contextViewModel.EntityId == null)
			{
				CreateProjectUser(contextViewModel);
			}
			else
			{
				UpdateProjectUser(contextViewModel);
			}

			contextViewModel.IsDirty = false;
			// Cleared here before closing. When the command was started through BeginExecute, the
			// continuation clears it again after the task ends.
			base.IsWorking = false;
			
			// Reached only if neither operation threw, so a failed save leaves the dialog open.
			ViewModelService.ViewService.CloseView(contextView);
		}

		/// <summary>
		/// stores the new user database user and the new database user credentials 
		/// and sets the new project information for the user
		/// </summary>
		private void CreateProjectUser(ProjectUserDialogModel contextViewModel)
		{	
			//create new user
			ResultViewModel backResult = ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.DatabaseUserService", "CreateProjectUser", contextViewModel, contextViewModel, null) as ResultViewModel;
			
			contextViewModel.IsDirty = false;
			
			WorkspaceService.RefreshActiveUser();

			// A null result, or one that is not a ResultViewModel, skips the warning, but the
			// dirty flag and active user have already been updated.
			if (backResult == null)
				return;

			// A true BooleanResult only adds a warning naming the dialog's database user login.
			// The operation has already run and is not undone.
			if (backResult.BooleanResult)
			{
				string message = $"_MESSAGE_|ProjectUserValidationExtension_Validation_DatabaseUserOrUserAlreadyExists|{contextViewModel.User.DatabaseUser.Login}";
				OutputProvider.Instance.AddMessage(MessageType.Warning, message);
			}
		}

		/// <summary>
		/// updates the user group, user database user and the user database user credentials
		/// and sets the project information for the user
		/// </summary>
		private void UpdateProjectUser(ProjectUserDialogModel contextViewModel)
		{
			// Captured before the update so it can be compared with the mode afterwards.
			bool wasAdministrativeMode = contextViewModel.ProjectUsersView.IsAdministrativeMode;

			ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.UserService", "UpdateProjectUser", contextViewModel, contextViewModel, null);

			contextViewModel.IsDirty = false;
			WorkspaceService.RefreshActiveUser();

			// True only for a change from on to off. For example, true before and false after
			// gives true, while false before and false after gives false.
			bool isModeOutOfAdministrative = wasAdministrativeMode && !contextViewModel.ProjectUsersView.IsAdministrativeMode;

			//Check, if current user edit -> update user board
			if (contextViewModel.IsCurrentUserEdit && isModeOutOfAdministrative)
			{
				var backstageContent = ApplicationService.Backstage.BackstageContent;
				// The comparison uses the exact runtime type name, so an instance of a derived
				// type does not match.
				if ((null != backstageContent) && backstageContent.GetType().FullName == "Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.UserBoardViewModel")
				{
					ViewModelService.RefreshViewModel(ApplicationService.Backstage.BackstageContent, 0);
				}
			}
		}

		public void BeginExecute(ViewModel contextViewModel, object contextView)
		{
			base.IsWorking = true;

			// Execute runs on a thread pool thread, so its exceptions surface only through the
			// task.
			var task = Task.Factory.StartNew(() =>
			{
				Execute((ProjectUserDialogModel)contextViewModel, contextView);
			});

			// The continuation runs whether the task faulted or completed.
			task.ContinueWith((Task t) =>
			{
				if (task.IsFaulted && task.Exception != null)
				{
					foreach (var innerException in task.Exception.InnerExceptions)
					{
						// Each exception wrapped in the task's AggregateException is reported
						// separately.
						ErrorProvider.Instance.AddError(innerException);
					}
				}

				base.IsWorking = false;
			});
		}
	}
}
