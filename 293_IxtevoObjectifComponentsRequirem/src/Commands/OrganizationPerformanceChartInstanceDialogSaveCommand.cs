/*
 * Saves the performance chart instance dialog. The model is removed from the view model factory
 * together with its force-visible registration, then saved, marked clean, and its view closed.
 * BeginExecute runs this on a task and passes each inner exception to the error provider.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Threading.Tasks;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
	[CommandPositionAttribute(1100)]
	[CommandRequiredAccessRightAttribute(AccessKind.None)]
	public class OrganizationPerformanceChartInstanceDialogSaveCommand : ViewModelCommand<OrganizationPerformanceChartInstanceDialogModel>, IAsyncViewModelCommand
	{
		public override void Execute(OrganizationPerformanceChartInstanceDialogModel contextViewModel, object contextView)
		{
			ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, removeForceVisible: true);
			// A null EntityId means the entity is not stored yet, so the model is inserted under
			// its parent with the "AdditionalChildren" name. Any set id means an existing entity,
			// which is updated.
			if (contextViewModel.EntityId == null)
			{
				ViewModelService.InsertViewModelAndQueryResult(contextViewModel.ParentViewModel, contextViewModel, "AdditionalChildren");
			}
			else
			{
				ViewModelService.UpdateViewModel(contextViewModel);
			}
			contextViewModel.IsDirty = false;
			IsWorking = false;
			ViewModelService.ViewService.CloseView(contextView);
		}
		public void BeginExecute(ViewModel contextViewModel, object contextView)
		{
			IsWorking = true;
			Task bae = Task.Factory.StartNew(() =>
			{
				this.Execute((OrganizationPerformanceChartInstanceDialogModel)contextViewModel, contextView);
			});

			// The continuation runs on success and on failure, so IsWorking is cleared in both
			// cases.
			bae.ContinueWith((a) =>
			{
				if (bae.IsFaulted && bae.Exception != null)
				{
					foreach (var error in bae.Exception.InnerExceptions)
					{
						ErrorProvider.Instance.AddError(error);
					}
				}
				IsWorking = false;
			});
		}
	}
}
