/*
 * Calculates a burnup chart from an open user story board pane and shows it in a modal dialog.
 * QueryViewModelToProceed runs the named agile earned value operation with the pane as context and
 * refresh target. Execute wraps that in a busy cursor and passes the result to ShowViewToProceed.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
[CommandPosition(1000)]
[CommandRequiredAccessRight(AccessKind.Read)]
public class UserStoryBoardPaneShowBurnupChartCommand : ExecuteAndProceedCmd<UserStoryBoardPaneModel, BurnupChartInstancePaneDialogModel>
{
	protected override string ModelServiceId => "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.AgileEarnedValueService";

	protected override string OperationId => "CalculateBurnupChartPaneDialog";

	/// <inheritdoc />
	protected override List<ViewModel> GetViewModelsToRefresh(UserStoryBoardPaneModel contextViewModel)
	{
		return new List<ViewModel> { contextViewModel };
	}
	
	/// <inheritdoc />
	public override BurnupChartInstancePaneDialogModel QueryViewModelToProceed(UserStoryBoardPaneModel contextViewModel)
	{
		// Inputs come from the base class; the refresh list holds only the board pane.
		var inputViewModels = GetInputViewModels(contextViewModel);
		var viewModelsToRefresh = GetViewModelsToRefresh(contextViewModel);
		
		// Execute is called
		return ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, inputViewModels, viewModelsToRefresh) as BurnupChartInstancePaneDialogModel;
	}

	/// <inheritdoc />
	public override void Execute(UserStoryBoardPaneModel contextViewModel, object contextView)
	{
		ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(BurnupChartInstancePaneDialogModel));
		try
		{
			var viewModelToProceed = QueryViewModelToProceed(contextViewModel);
				
			// The busy cursor is cleared before the dialog is shown, so it isn't left on while the
			// dialog is open.
			ViewModelService.CursorService.ResetOverrideCursor();

			ShowViewToProceed(viewModelToProceed);
		}
		finally
		{
			// Resets again so the cursor is also cleared when the query throws before the first
			// reset.
			ViewModelService.CursorService.ResetOverrideCursor();
		}
	}
	
	/// <summary>
	/// Shows the View of the ViewModel <see cref="BurnupChartInstancePaneDialogModel"/>
	/// </summary>
	/// <param name="viewModelToProceed">ViewModel to show</param>
	protected override void ShowViewToProceed(BurnupChartInstancePaneDialogModel viewModelToProceed)
	{
		// A null result, including a failed cast, shows no dialog.
		if (viewModelToProceed == null)
		{
			return;
		}

		// The chart opens as a dialog through the view service, not as a pane.
		ViewModelService.ViewService.ShowDialog(viewModelToProceed, null);
	}

	/// <inheritdoc />
	public override ViewModel Execute(UserStoryBoardPaneModel contextViewModel, bool executeAsync)
	{
		// Always returns null.
		return null;
	}
}
}
