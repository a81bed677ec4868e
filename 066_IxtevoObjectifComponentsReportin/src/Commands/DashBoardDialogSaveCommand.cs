using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Commands
{
    [CommandPosition(400)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class DashBoardDialogSaveCommand: ViewModelCommand<DashBoardDialogModel>
    {
        public override void Execute(DashBoardDialogModel contextViewModel, object contextView)
        {
            // only to be 100% save => because the same object could be placed below a property
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, withChildren: true);

            // new or existing viewmodel => depending on the id must not be null or empty
            if (contextViewModel.EntityId == null)
            {
                ViewModelService.InsertViewModelAndQueryResult<DashBoardDialogModel>(contextViewModel.ParentViewModel, contextViewModel, "AdditionalChildren");
            }
            else
            {
                // updates the viewmodel to and queries the result (the query result is automatically set at the given viewmodel)
                ViewModelService.UpdateViewModel(contextViewModel);
            }

            // The model is marked clean and idle before the dialog is closed.
            contextViewModel.IsDirty = false;
            IsWorking = false;

            ViewModelService.ViewService.CloseView(contextView);
        }

        public override bool CanExecute(DashBoardDialogModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }
    }
}
