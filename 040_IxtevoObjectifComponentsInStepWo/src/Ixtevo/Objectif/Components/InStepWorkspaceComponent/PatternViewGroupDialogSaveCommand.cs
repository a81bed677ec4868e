/*
 * Saves a pattern view group dialog. The model first leaves the view model factory. A model
 * without an EntityId is then inserted under its parent, with the association chosen by the
 * owner's type, and one with an EntityId is updated. After that the dirty flag is cleared and the
 * view closed. BeginExecute runs Execute as a task and reports its faults to ErrorProvider.
 */
using System;
using System.Threading.Tasks;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent
    .InStepWorkspaceViewModels.Commands
{
    [CommandRequiredAccessRight(AccessKind.Create | AccessKind.Write)]
    [CommandPosition(200)]
    public class PatternViewGroupDialogSaveCommand :
        ViewModelCommand<PatternViewGroupDialogModel>, IAsyncViewModelCommand
    {
        public override void Execute(
          PatternViewGroupDialogModel contextViewModel,
          object contextView)
        {
            ViewModelFactory.RemoveViewModelInstanceFromFactory(
                contextViewModel, true);

            if (contextViewModel.EntityId == null)
            {
                // save in current group, after or in the parent root ViewGroup of the new ViewGroup.
                string association;
                // determine the target where to append the new ViewGroup.
                switch (contextViewModel.OwnerEntityId.EntityTypeId)
                {
                    case
                      "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern"
                    :
                        association = "AdditionalChildren";
                        break;

                    case
                        "Ixtevo.Objectif.Components.EntityComponent.Entities.ViewGroup"
                    :
                        association = "ChildViewGroups";
                        break;

                    // Any other owner type throws before anything is written, so the model is
                    // already out of the factory while the view stays open.
                    default:
                        throw new NotImplementedException(
                          "Cannot save entity");
                }

                // The queried-back PatternViewGroupViewModel that this returns is not used here.
                ViewModelService.InsertViewModelAndQueryResult<PatternViewGroupViewModel>(
                  contextViewModel.ParentViewModel, contextViewModel,
                  association);
            }
            else
            {
                // save in current group, after or in the parent of the group
                ViewModelService.UpdateViewModel(contextViewModel);
            }

            // These steps run only when the save did not throw. On failure the dialog remains
            // open.
            contextViewModel.IsDirty = false;
            IsWorking = false;
            ViewModelService.ViewService.CloseView(contextView);
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            // Started through Task.Factory.StartNew, so BeginExecute returns at once. A context
            // that is not a PatternViewGroupDialogModel fails the cast inside the task and is
            // reported like any other fault.
            var task = Task.Factory.StartNew(() =>
                    Execute((PatternViewGroupDialogModel)contextViewModel, contextView));
            task.ContinueWith((t) =>
            {
                if (task.IsFaulted && task.Exception != null)
                {
                    foreach (var exception in task.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(exception);
                    }
                }

                // Reset on success and failure alike. Execute already clears it after a successful
                // save.
                IsWorking = false;
            });
        }
    }
}
