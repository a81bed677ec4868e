/*
 * Saves the cumulative flow diagram dialog and swaps in a freshly initialised dialog model in the
 * same window. Execute first saves through the dialog service's insert-and-init operation. It then
 * copies static data onto the new model, rebinds and focuses the window, and only then drops the
 * old model from the factory. BeginExecute runs Execute on a task and sends failures to the error
 * provider.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    [CommandPosition(1900)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class CumulativeFlowDiagramDialogSaveAndNewCommand : ViewModelCommand<CumulativeFlowDiagramDialogModel>, IAsyncViewModelCommand
    {
        private const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DialogService";
        private const string OperationId = "InsertAndInitViewData";

        /// <summary>
        /// The context model goes in as both the context and the input. The result is cast, so a
        /// result of another type raises InvalidCastException.
        /// </summary>
        public CumulativeFlowDiagramDialogModel SaveDialogAndInitNew(CumulativeFlowDiagramDialogModel contextViewModel)
        {
            return (CumulativeFlowDiagramDialogModel)ViewModelService.ExecuteOperation(
                ModelServiceId,
                OperationId,
                contextViewModel,
                contextViewModel,
                new List<ViewModel>());
        }

        public override void Execute(CumulativeFlowDiagramDialogModel contextViewModel, Object contextView)
        {
            CumulativeFlowDiagramDialogModel newDialogViewModel = SaveDialogAndInitNew(contextViewModel);
            DialogSaveAndNewService.CopyStaticDialogData(contextViewModel, newDialogViewModel);
            WpfViewService.PaneService.ChangeWindowDataContext(contextViewModel, newDialogViewModel);
            WpfViewService.PaneService.FocusFirstElement(newDialogViewModel);
            // The three calls above still read the old model, so it is removed from the factory
            // only after them.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);
        }

        public void BeginExecute(ViewModel contextViewModel, Object contextView)
        {
            IsWorking = true;

            // Returns at once while the save and swap run on a task. IsWorking is set beforehand
            // so the command shows as busy.
            var t = Task.Factory.StartNew(() => Execute((CumulativeFlowDiagramDialogModel)contextViewModel, contextView));

            // Runs after success or failure. Each inner exception of a faulted task goes to the
            // error provider, and IsWorking is cleared in every case.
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
