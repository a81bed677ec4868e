/*
 * Lets the user edit the Active Directory import settings for database users. The database user
 * service supplies a settings dialog model, which is shown as a modal dialog over the context
 * view. The edited model is sent back to the same service only when ShowDialog returns true, so a
 * cancelled dialog changes nothing.
 */
using System.Linq;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
	[CommandPosition(400)]
	[CommandRequiredAccessRight(AccessKind.None)]
	public class DatabaseUsersViewConfigureActiveDirectoryImportSettingsCommand
		: ViewModelCommand<DatabaseUsersViewModel>
	{
		/// <inheritdoc />
		public override void Execute(DatabaseUsersViewModel contextViewModel, object contextView)
		{
			var dialogModel = QueryDialog(contextViewModel);
			// Because of the as cast, QueryDialog yields null when the operation returns nothing
			// or an object of another type, and then no dialog opens.
			if (dialogModel == null)
			{
				return;
			}

			if (ViewModelService.ViewService.ShowDialog(dialogModel, contextView))
			{
				UpdateSettings(dialogModel);
			}
		}

		private ActiveDirectoryImportSettingsDialogModel QueryDialog(DatabaseUsersViewModel contextViewModel)
		{
			return ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.DatabaseUserService",
					"QueryActiveDirectoryImportSettings",
					contextViewModel, false) as
				ActiveDirectoryImportSettingsDialogModel;
		}

		private void UpdateSettings(ActiveDirectoryImportSettingsDialogModel dialogModel)
		{
			ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.DatabaseUserService",
				"UpdateActiveDirectoryImportSettings",
				dialogModel, dialogModel, Enumerable.Empty<RiaFramework.RiaFilter.Filter>(), Enumerable.Empty<ViewModel>());
		}
	}
}
