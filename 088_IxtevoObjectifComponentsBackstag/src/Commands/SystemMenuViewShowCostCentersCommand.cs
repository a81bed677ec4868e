/*
 * Opens the cost centers view from the system menu. It is offered only when the active database
 * user is an administrator. QueryViewModelToProceed reuses the first CostCentersViewModel already
 * open in a pane. Otherwise it queries a new one through the "QueryCostCenters" operation and
 * caches it. ShowViewToProceed then makes the workspace visible and opens the view in the document
 * content host, and the system menu view model is the only one listed for refresh.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{

	[CommandRequiredAccessRight(AccessKind.Write)]
	[CommandPosition(700)]
	public class SystemMenuViewShowCostCentersCommand : ExecuteAndProceedCmd<SystemMenuViewModel, CostCentersViewModel>
	{
		protected override string ModelServiceId => "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.CostCenterService";
		protected override string OperationId => "QueryCostCenters";

		protected override List<ViewModel> GetViewModelsToRefresh(SystemMenuViewModel contextViewModel)
		{
			return new List<ViewModel>() { contextViewModel };
		}

		public override bool CanExecute(SystemMenuViewModel contextViewModel)
		{
			// With no active database user the command is unavailable, rather than failing on the
			// IsAdministrator read.
			return ApplicationService.ActiveDatabaseUser != null && ApplicationService.ActiveDatabaseUser.IsAdministrator;
		}

		public override bool IsAdministrativeCommand
		{
			get
			{
				return true;
			}
		}
		protected override bool GetExecuteAsync(SystemMenuViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}
		public override void Execute(SystemMenuViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}

		protected override void ShowViewToProceed(CostCentersViewModel viewModelToProceed)
		{
			ApplicationService.WorkspaceIsVisible = true;
			WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToProceed, true);
		}

		/// <summary>
		/// Returns the last active <see cref="CostCentersViewModel"/> (derived from <see cref="ViewModel"/>) in the <see cref="PaneService"/> or queries and caches a new one, if no related view could be found
		/// </summary>
		/// <param name="contextViewModel"></param>
		/// <returns></returns>
		public override CostCentersViewModel QueryViewModelToProceed(SystemMenuViewModel contextViewModel)
		{
			try
			{
				ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(SystemMenuViewModel));

				List<ViewModel> paneViewModels = WpfViewService.PaneService.GetPaneViewModels(cur => cur is CostCentersViewModel).ToList();

				// An already open cost centers view is returned as is, so a second invocation does
				// not query or cache again.
				if (paneViewModels.Count > 0)
					return (CostCentersViewModel)paneViewModels.FirstOrDefault();

				var viewModels = ViewModelCache.GetViewModels(cur => cur is CostCentersViewModel).ToList();

				// A direct cast, so a non-null result of any other type throws
				// InvalidCastException. A throw lands in the finally below.
				CostCentersViewModel newViewModel = (CostCentersViewModel)ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, contextViewModel, Enumerable.Empty<ViewModel>());
				// Only a newly queried instance is cached. A reused pane instance is not cached
				// again.
				ViewModelCache.CacheViewModel(newViewModel);
				return newViewModel;
			}
			finally
			{
				// The cursor is reset on both return paths and when the query throws.
				ViewModelService.CursorService.ResetOverrideCursor();
			}
		}
	}
}
