/*
 * Opens a dialog for creating a FileProduct from a DirectoryProduct context: the attributes
 * register the command for DirectoryProduct and name FileProduct as the created type. The
 * two-argument Execute forwards to the three-argument one. That overload initialises a
 * FileProductDialogViewModel with DevianceContextEntityId, hands it the result callback and shows
 * it modally. BeginExecute wraps Execute in a task with IsWorking and ErrorProvider reporting.
 * CanExecute checks the base rule, create access on the context entity and menu permission for
 * FileProduct.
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
    // Automatisch generierter Command des Typs: DirectoryProductCommandsCreateFileProductCommand

    /// <summary>
    /// DirectoryProductCommandsCreateFileProductCommand 
    /// </summary>
    /// <remarks>
    /// Generischer Command fuer den Elementtyp Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct.
    /// </remarks>
    [IsSessionContextIndependent]
    [GenericeCommandForEntityType(typeof(DirectoryProduct))]
    [CommandCreatingTypes(typeof(FileProduct))]
    [CommandPosition(600)]
    public class DirectoryProductCommandsCreateFileProductCommand : GenericCreateViewWithDialogCmd<FileProductDialogViewModel>, IAsyncViewModelCommand
    {
        /// <summary/>
        /// <param name="contextViewModel"/>
        /// <param name="contextView"/>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // Without a result callback, the dialog's ProcessResultAction is left null.
            Execute(contextViewModel, contextView, null);
        }

        /// <summary/>
        /// <param name="contextViewModel"/>
        /// <param name="contextView"/>
        /// <param name="processResultAction"/>
        public override void Execute(ViewModel contextViewModel, object contextView, Action<ViewModel> processResultAction)
        {
            // The dialog view model is built from DevianceContextEntityId; contextViewModel itself
            // is not passed on.
            var fileProductDialogViewModel = ViewModelService.InitViewModel<FileProductDialogViewModel>(DevianceContextEntityId);
            fileProductDialogViewModel.ProcessResultAction = processResultAction;
            ViewModelService.ViewService.ShowDialog(fileProductDialogViewModel, contextView);
        }

        /// <summary>
        /// Asynchron
        /// </summary>
        /// <param name="contextViewModel"/>
        /// <param name="contextView"/>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            // IsWorking stays true from here until the continuation below has run.
            IsWorking = true;
            var execTask = Task.Factory.StartNew(() =>
                Execute(contextViewModel, contextView));
            execTask.ContinueWith((Task task) =>
            {
                // Both checks must hold. Each inner exception is reported separately, so a task
                // that failed with two exceptions produces two ErrorProvider entries.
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
            // The permission string names FileProduct, the created type, and not DirectoryProduct,
            // which the command is registered for. A null context view model makes the result
            // false without touching EntityId.
            return base.CanExecute(contextViewModel) &&
                (contextViewModel != null &&
                 (contextViewModel).EntityId.HasCreateAccessKind() &&
                 CoreComponent.CoreViewServices.ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType(
                     "Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct", null));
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
