/*
 * For a port entity, asks BlockOpenDiagramsService for a diagram-selection dialog and shows it.
 * The dialog model is removed from the view-model factory once the dialog closes, whatever the
 * result. When the service returns no dialog, nothing is shown.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.IViewServiceDelegates;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Port")]
    [CommandPosition(200)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class PortCommandsGotoDiagramsCommand : GenericViewModelCommand
    {

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            SelectDiagramsDialogModel viewModelToShow = this.QueryViewModelToProceed(contextViewModel);
            ShowView(viewModelToShow);
        }
		public SelectDiagramsDialogModel QueryViewModelToProceed(ViewModel contextViewModel)
		{
			// Passes the command's DevianceContextEntityId along with the context model. The
			// result may be null.
			return BlockOpenDiagramsService.QueryDialog(contextViewModel, this.DevianceContextEntityId);			
		}

		private void ShowView(SelectDiagramsDialogModel viewModelToShow)
		{
			// A null dialog model means there is nothing to show, and the method returns silently.
			if (viewModelToShow is null)
			{
				return;
			}
			// The callback runs for any DialogResult, so the model leaves the factory whether the
			// dialog is confirmed or cancelled.
			ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, delegate(DialogResult result)
			{
				ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow);
			});
		}
	}
}
