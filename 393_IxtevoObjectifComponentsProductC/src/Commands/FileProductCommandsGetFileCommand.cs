/*
 * Offers a read-only action on a FileProduct that passes DevianceContextEntityId, the context view
 * model and the view to FileProductService.GetFile. BeginExecute runs the same call as a task,
 * keeps IsWorking true until it finishes and reports each exception of a faulted task to
 * ErrorProvider. There is no CanExecute override, so availability rests on the base class and the
 * declared Read access right.
 */
using System;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Interfaces;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{
    // Automatisch generierter Command des Typs: FileProductCommandsGetFileCommand

    /// <summary>
    /// FileProductCommandsGetFileCommand 
    /// </summary>
    /// <remarks>
    /// Generischer Command für den Elementtyp Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct.<br />
    /// Dieser Command verwendet in seinem Ausführungsablauf die Klasse FileProductService.
    /// </remarks>
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    [GenericeCommandForEntityType(typeof(FileProduct))]
    [CommandPosition(700)]
    public class FileProductCommandsGetFileCommand : GenericViewModelCommand, IAsyncViewModelCommand
    {
        /// <summary/>
        /// <param name="contextViewModel"/>
        /// <param name="contextView"/>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // The command adds nothing before or after this call.
            FileProductService.GetFile(DevianceContextEntityId, contextViewModel, contextView);
        }

        /// <summary>
        /// Asynchron
        /// </summary>
        /// <param name="contextViewModel"/>
        /// <param name="contextView"/>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            // Set before the task is created, so the flag is already true when BeginExecute
            // returns.
            IsWorking = true;
            var execTask = Task.Factory.StartNew(() =>
                Execute(contextViewModel, contextView));
            execTask.ContinueWith((Task task) =>
            {
                // IsFaulted is checked together with a non-null Exception. A cancelled or
                // successful task skips reporting and only clears IsWorking.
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
    }
}
