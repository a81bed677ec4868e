/*
 * Saves the cumulative flow diagram dialog and closes its view. Execute inserts a model that has
 * no entity id yet and updates one that has, then clears the dirty flag and closes the view.
 * BeginExecute runs Execute on a task and passes any exceptions to the error provider.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Threading.Tasks;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    [CommandPosition(2000)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class CumulativeFlowDiagramDialogSaveCommand : ViewModelCommand<CumulativeFlowDiagramDialogModel>, IAsyncViewModelCommand
    {
        public override void Execute(CumulativeFlowDiagramDialogModel contextViewModel, Object contextView)
        {
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);

            // A null EntityId means the diagram was never stored, so it is inserted and the result
            // queried; otherwise the existing entity is updated.
            if (contextViewModel.EntityId == null)
            {
                ViewModelService.InsertViewModelAndQueryResult<CumulativeFlowDiagramViewModel>(contextViewModel);
            }
            else
            {
                ViewModelService.UpdateViewModel(contextViewModel);
            }

            // Reached only if the insert or update did not throw. On failure the model stays dirty
            // and the view stays open.
            contextViewModel.IsDirty = false;
            IsWorking = false;
            ViewModelService.ViewService.CloseView(contextView);
        }

        public void BeginExecute(ViewModel contextViewModel, Object contextView)
        {
            IsWorking = true;

            var t = Task.Factory.StartNew(() => Execute((CumulativeFlowDiagramDialogModel)contextViewModel, contextView));

            t.ContinueWith(a =>
            {
                if (t.IsFaulted && t.Exception != null)
                {
                    foreach (var e in t.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(e);
                    }
                }

                IsWorking = false;
            });
        }
    }
}
