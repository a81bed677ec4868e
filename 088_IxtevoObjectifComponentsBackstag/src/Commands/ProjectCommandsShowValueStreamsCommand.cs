/*
 * Opens the value streams view of the project that is the active workspace context. The
 * ValueStreamsViewModel is queried under a busy cursor, which finally resets even on failure, and
 * then cached. It is opened in the document content host after the workspace is made visible.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
	[CommandPosition(100)]
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Project")]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class ProjectCommandsShowValueStreamsCommand: GenericProceedToNextViewCmd<ValueStreamsViewModel>, IGenericConfigurableCommand
	{
		/// <inheritdoc />
		protected override void ShowView(ValueStreamsViewModel viewModelToShow)
		{
			ApplicationService.WorkspaceIsVisible = true;
			WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToShow);
		}

		/// <inheritdoc />
		public override ValueStreamsViewModel QueryViewModelToProceed(ViewModel contextViewModel)
		{
			try
			{
				ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy,
					typeof(ProjectMenuViewModel));

				var viewModelToProceed =
					ViewModelService.QueryViewModel<ValueStreamsViewModel>(DevianceContextEntityId, ViewModelQueryDepth);

				// The model is cached before it is returned, so ShowView receives a model already
				// held in the view model cache.
				ViewModelCache.CacheViewModel(viewModelToProceed);
				return viewModelToProceed;
			}
			finally
			{
				ViewModelService.CursorService.ResetOverrideCursor();
			}
		}

		/// <inheritdoc />
		public override bool CanExecute(ViewModel contextViewModel)
		{
			if (DevianceContextEntityId != null)
			{
				// Compares string forms: the command is enabled only for the project whose Id
				// equals the active context id, and disabled when there is no context entity.
				return DevianceContextEntityId.Id == WorkspaceService.GetActiveContextId().ToString();
			}

			return false;
		}

		/// <inheritdoc />
		public override bool IsAdministrativeCommand => false;
	}
}
