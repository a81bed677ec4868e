/*
 * Opens the create-value-streams dialog for the project that is the active workspace context.
 * QueryViewModelToProceed builds the dialog model, gives it a portfolio view queried at depth 0,
 * and caches it. ShowView opens it as a dialog whose close callback removes the model from the
 * view model factory.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
	[CommandPosition(0)]
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Project")]
	[CommandRequiredAccessRight(AccessKind.Create)]
	public class ProjectCommandsCreateValueStreamsCommand : GenericProceedToNextViewCmd<CreateValueStreamsDialogModel>, IGenericConfigurableCommand
	{
		/// <inheritdoc />
		public override CreateValueStreamsDialogModel QueryViewModelToProceed(ViewModel contextViewModel)
		{
			var dialogModel = new CreateValueStreamsDialogModel();
			dialogModel.Init(null, null, contextViewModel);
			var projectView =
				ViewModelService.QueryViewModel<CreateValueStreamsDialogPortfolioViewModel>(
					DevianceContextEntityId, 0);
			dialogModel.ShowProjectsView(projectView);
			ViewModelCache.CacheViewModel(dialogModel);
			return dialogModel;
		}

		/// <inheritdoc />
		protected override void ShowView(CreateValueStreamsDialogModel viewModelToShow)
		{
			// A null model means nothing was queried, so no dialog is shown.
			if (viewModelToShow == null)
			{
				return;
			}

			ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null,
				result => ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true));
		}
		
		/// <inheritdoc />
		public override bool CanExecute(ViewModel contextViewModel)
		{
			if (DevianceContextEntityId != null)
			{
				// Example: a context entity Id of "7" and an active context id of 7 compare as "7"
				// == "7", which is true; the command for any other project returns false.
				return DevianceContextEntityId.Id == WorkspaceService.GetActiveContextId().ToString();
			}

			// Without a context entity the command is disabled.
			return false;
		}

		/// <inheritdoc />
		public override bool IsAdministrativeCommand => false;
	}
}
