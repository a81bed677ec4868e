/*
 * Opens a dialog for creating a new DirectoryProduct and decides when that command is offered.
 * Both Execute overloads end in the three-argument one. That overload builds the dialog view model
 * from DevianceContextEntityId, attaches the optional result callback and shows the dialog modally
 * over contextView. BeginExecute runs the same path as a task, keeps IsWorking set while it runs
 * and passes any task exceptions to ErrorProvider. CanExecute combines the base check with create
 * access on the context entity and workspace-menu permission for the DirectoryProduct type.
 */
using System;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{
    // Automatisch generierter Command des Typs: DirectoryProductCommandsCreateDirectoryProductCommand

    /// <summary>
    /// DirectoryProductCommandsCreateDirectoryProductCommand 
    /// </summary>
    /// <remarks>
    /// Generischer Command fuer den Elementtyp Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct.
    /// </remarks>
    [IsSessionContextIndependent]
    [GenericeCommandForEntityType(typeof(DirectoryProduct))]
    [CommandCreatingTypes(typeof(DirectoryProduct))]
    [CommandPosition(700)]
    public class DirectoryProductCommandsCreateDirectoryProductCommand : GenericCreateViewWithDialogCmd<DirectoryProductDialogViewModel>, IAsyncViewModelCommand
    {
        /// <summary/>
        /// <param name="contextViewModel"/>
        /// <param name="contextView"/>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // Passing null leaves the dialog view model without a ProcessResultAction, so nothing
            // is called back with the result.
            Execute(contextViewModel, contextView, null);
        }

        /// <summary/>
        /// <param name="contextViewModel"/>
        /// <param name="contextView"/>
        /// <param name="processResultAction"/>
        public override void Execute(ViewModel contextViewModel, object contextView, Action<ViewModel> processResultAction)
        {
            var directoryProductDialogViewModel = ViewModelService.InitViewModel<DirectoryProductDialogViewModel>(DevianceContextEntityId);
            // The callback is assigned before ShowDialog, so it is already set when the dialog
            // opens.
            directoryProductDialogViewModel.ProcessResultAction = processResultAction;
            ViewModelService.ViewService.ShowDialog(directoryProductDialogViewModel, contextView);
        }

        /// <summary>
        /// Asynchron
        /// </summary>
        /// <param name="contextViewModel"/>
        /// <param name="contextView"/>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            // IsWorking is raised before the task starts and is cleared only in the continuation,
            // so it stays true for the whole run.
            IsWorking = true;
            var execTask = Task.Factory.StartNew(() =>
                Execute(contextViewModel, contextView));
            // The continuation runs however the task ends. On a fault, each inner exception of the
            // AggregateException goes to ErrorProvider, and then IsWorking is cleared.
            execTask.ContinueWith((Task task) =>
            {
                if (execTask.IsFaulted && (execTask.Exception != null))
                {
                    foreach (var ex in execTask.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(ex);
                    }
                }
                IsWorking = false; 
            });
        }

        /// <summary/>
        /// <param name="contextViewModel"/>
        public override bool CanExecute(ViewModel contextViewModel)
        {
            // All parts must hold, and they are evaluated left to right with short-circuiting. A
            // false base check skips the rest, and a null contextViewModel yields false before
            // EntityId is read. The type is given as its full name string, with null as the second
            // argument.
            return base.CanExecute(contextViewModel) &&
                (contextViewModel != null &&
                 (contextViewModel).EntityId.HasCreateAccessKind() &&
                 CoreComponent.CoreViewServices.ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType(
                     "Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct", null));
        }


        /// <summary/>
        public override bool IsAvailableOnReferencesControl
        {
            get
            {
                return true;
            }
        }

    }
}
