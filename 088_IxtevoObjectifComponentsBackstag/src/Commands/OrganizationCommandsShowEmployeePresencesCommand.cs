/*
 * Adds a command for Organization entities that opens the employee presence recording view in the
 * document area. Unlike the other commands here, it does not override CanExecute or IsVisible, so
 * its availability is decided by the base class. Each run queries the EmployeePresenceService
 * operation QueryEmployeePresences, caches the result, and lets ShowViewToProceed make the
 * workspace visible and open it.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;


namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
	[CommandPosition(500)]
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Organization")]
	[CommandRequiredAccessRight(AccessKind.None)]
	public class OrganizationCommandsShowEmployeePresencesCommand : GenericExecuteAndProceedCmd<EmployeePresenceRecordingViewModel>, IGenericConfigurableCommand
	{
		/// <summary>
		/// Returns the id of the service to be used with this cmd.
		/// </summary>
		protected override string ModelServiceId
		{
			get { return "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.EmployeePresenceService"; }
		}

		/// <summary>
		/// The id of the service operation to be used.
		/// </summary>
		protected override string OperationId
		{
			get { return "QueryEmployeePresences"; }
		}

		protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
		{
			return new List<ViewModel> { contextViewModel };
		}

		protected override bool GetExecuteAsync(ViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}

		protected override void ShowViewToProceed(EmployeePresenceRecordingViewModel viewModelToProceed)
		{
			ApplicationService.WorkspaceIsVisible = true;
			WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToProceed, true, true, false);
		}

		public override EmployeePresenceRecordingViewModel QueryViewModelToProceed(ViewModel contextViewModel)
		{
			try
			{
				// The cursor override is keyed to PersonalMenuViewModel rather than
				// SystemMenuViewModel. The finally block resets it even if the query or the cast
				// fails.
				ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(PersonalMenuViewModel));

				// There is no check for an already open pane, so every execution fetches and opens
				// a new view model. A result of another type throws InvalidCastException at this
				// cast.
				EmployeePresenceRecordingViewModel result = (EmployeePresenceRecordingViewModel)ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, contextViewModel);

				// Each fresh result is cached before being returned.
				ViewModelCache.CacheViewModel(result);
				return result;
			}
			finally
			{
				ViewModelService.CursorService.ResetOverrideCursor();
			}
		}
	}
}
