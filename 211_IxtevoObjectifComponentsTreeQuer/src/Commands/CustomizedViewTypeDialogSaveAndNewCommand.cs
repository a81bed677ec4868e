using System;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Commands
{
    [CommandRequiredAccessRight(AccessKind.Create)]
    [CommandPosition(1600)]
    public class CustomizedViewTypeDialogSaveAndNewCommand : ViewModelCommand<CustomizedViewTypeDialogModel>, IAsyncViewModelCommand
    {
        private const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DialogService";
        private const string OperationId = "InsertAndInitViewData";

        /// <summary>
        /// Saves the dialog and swaps a fresh dialog model into the same window, so the dialog
        /// never closes.
        /// </summary>
        public override void Execute(CustomizedViewTypeDialogModel contextViewModel, object contextView)
        {
            var newDialogViewModel =
                ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, contextViewModel)
                    as CustomizedViewTypeDialogModel;

            // Set ParentViewModel bevor WindowDataContext geändert wird!!!
            newDialogViewModel.SetParentViewModel(contextViewModel.ParentViewModel);

            // Copy static data from old ViewModel to new ViewModel
            DialogSaveAndNewService.CopyStaticDialogData(contextViewModel, newDialogViewModel);

            // Re-use existing window by replacing its DataContext
            WpfViewService.PaneService.ChangeWindowDataContext(contextViewModel, newDialogViewModel);
            // Set input focus
            WpfViewService.PaneService.FocusFirstElement(newDialogViewModel);

            // Remove old ViewModel from factory
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel);
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            // Runs on a worker task; faults surface only through ErrorProvider, never to the
            // caller.
            var worker = System.Threading.Tasks.Task.Factory.StartNew(() => Execute((CustomizedViewTypeDialogModel)contextViewModel, contextView));

            // Callback method, called when Work completes			
            worker.ContinueWith(c =>
            {
                if (worker.IsFaulted)
                {
                    // Add errors to ErrorService
                    if (worker.Exception != null)
                    {
                        foreach (var ex in worker.Exception.InnerExceptions)
                        {
                            ErrorProvider.Instance.AddError(ex);
                        }
                    }
                }

                // Reset Working IsWorking flag to false
                IsWorking = false;
            });
        }

        /// <summary>
        /// With no context type, or a Project or Organization context, saving is allowed; otherwise
        /// a context element must be assigned.
        /// </summary>
        public override bool CanExecute(CustomizedViewTypeDialogModel contextViewModel)
        {
            // CanSave bzw. DialogSaveCommand.CanExecute das auch speichern verhindert wird auch im CanExecute gewertet
            if (contextViewModel == null)
            {
                return false;
            }

            // Wenn noch kein Kontext ausgewählt wurde, dann speichern.
            if (String.IsNullOrWhiteSpace(contextViewModel.ContextElementFullTypeName) || String.IsNullOrWhiteSpace(contextViewModel.ContextElementStereoTypeName))
            {
                return true;
            }

            // Wenn der Kontext Project oder Organization ist, dann braucht der nicht ausgewählt zu sein, um "Neu Anlegen" zu ermöglichen.
            string elementFullTypeName = contextViewModel.ContextElementFullTypeName;

            if (elementFullTypeName.Equals("Ixtevo.Objectif.Components.EntityComponent.Entities.Project", StringComparison.InvariantCultureIgnoreCase) ||
                elementFullTypeName.Equals("Ixtevo.Objectif.Components.EntityComponent.Entities.Organization", StringComparison.InvariantCultureIgnoreCase))
            {
                return true;
            }

            return contextViewModel.ContextElementId != null;
        }
    }
}
