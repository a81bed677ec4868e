/*
 * Removes the selected parent stereotype aggregation from a stereotype detail view.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
	[CommandPosition(3200)]
	[CommandRequiredAccessRight(AccessKind.Create)]
	public class StereoTypeDetailViewDeleteStereoTypeAggregationCommand : ViewModelCommand<StereoTypeDetailViewModel>
	{
		public override void Execute(StereoTypeDetailViewModel contextViewModel, object contextView)
		{
			contextViewModel.RemoveItemFromParentStereoTypeAggregations(contextViewModel.SelectedStereoTypeAggregation);
		}

		public override bool CanExecute(StereoTypeDetailViewModel contextViewModel)
		{
			// Enabled only when an aggregation is selected and it is not built in. Execute does no
			// check of its own and passes the selection straight to the remove call.
			return base.CanExecute(contextViewModel)
			       && contextViewModel.SelectedStereoTypeAggregation != null
			       && !contextViewModel.SelectedStereoTypeAggregation.BuildIn;
		}  
	}
}
