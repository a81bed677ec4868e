/*
 * Adds an administrator-only command for Organization entities that opens the cost centers view in
 * the document area. QueryViewModelToProceed first reuses a cost centers view model already open
 * in a pane. Otherwise it runs the service operation named by ModelServiceId and OperationId and
 * caches the result. ShowViewToProceed then makes the workspace visible and opens the returned
 * view model.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;


namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
	[CommandPosition(400)]
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Organization")]
	[CommandRequiredAccessRight(AccessKind.None)]
	public class OrganizationCommandsShowCostCentersCommand : GenericExecuteAndProceedCmd<CostCentersViewModel>, IGenericConfigurableCommand
	{
		/// <summary>
		/// Returns the id of the service to be used with this cmd.
		/// </summary>
		protected override string ModelServiceId
		{
			get { return "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.CostCenterService"; }
		}

		/// <summary>
		/// The id of the service operation to be used.
		/// </summary>
		protected override string OperationId
		{
			get { return "QueryCostCenters"; }
		}

		/// <summary>
		/// After execution, only the view model the command was invoked from is refreshed.
		/// </summary>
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


		/// <summary>
		/// The null check short-circuits before IsAdministrator is read, so with no active database
		/// user this returns false instead of throwing.
		/// </summary>
		public override bool CanExecute(ViewModel contextViewModel)
		{
			return ApplicationService.ActiveDatabaseUser != null && ApplicationService.ActiveDatabaseUser.IsAdministrator;
		}

		/// <summary>
		/// The command is visible exactly when it can run, so non-administrators never see it.
		/// </summary>
		public override bool IsVisible(ViewModel contextViewModel)
		{
			return CanExecute(contextViewModel);
		}

		public override bool IsAdministrativeCommand
		{
			get { return true; }
		}

		protected override void ShowViewToProceed(CostCentersViewModel viewModelToProceed)
		{
			ApplicationService.WorkspaceIsVisible = true;
			WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToProceed, true, true, false);
		}

		public override CostCentersViewModel QueryViewModelToProceed(ViewModel contextViewModel)
		{
			try
			{
				// The wait cursor covers the whole lookup; the finally block resets it on every
				// exit, including the early return and a failed cast.
				ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(SystemMenuViewModel));

				List<ViewModel> paneContentViewModels;

				paneContentViewModels =
					WpfViewService.PaneService.GetPaneViewModels(cur => cur is CostCentersViewModel).ToList();
				// An already open cost centers pane wins: its first match is returned without a
				// service call and without caching it again. The is-predicate rejects nulls, so
				// the cast yields a real instance.
				if (paneContentViewModels.Count > 0)
				{
					return (CostCentersViewModel)paneContentViewModels.FirstOrDefault();
				}

				paneContentViewModels = ViewModelCache.GetViewModels(cur => cur is CostCentersViewModel).ToList();

				// The context view model is passed as both operation arguments; a result of any
				// other type makes the cast throw InvalidCastException.
				CostCentersViewModel result = (CostCentersViewModel)ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, contextViewModel);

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
