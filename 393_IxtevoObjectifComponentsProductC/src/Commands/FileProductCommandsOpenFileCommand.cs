/*
 * Opens a file product or revision as the default command, either synchronously through Execute or
 * in the background through BeginExecute. Execute opens the file through the file-product service
 * and then records the element as opened in the access history. BeginExecute runs Execute on a
 * task, sets IsWorking while it runs, and reports failures to the error provider.
 */
using System;
using System.Threading.Tasks;

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Services;

using log4net;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{
    /// <summary>
    /// Command for opening a FileProduct 
    /// </summary>
    [CommandPosition(300)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.FileProductRevision")]
    [DefaultCommand]
    [IsSessionContextIndependent]
    [CommandRequiredAccessRight(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Read)]
    public class FileProductCommandsOpenFileCommand : GenericViewModelCommand, IAsyncViewModelCommand
    {
        override public void Execute(ViewModel contextViewModel, object contextView)
        {
            Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Services.FileProductService.OpenFile(DevianceContextEntityId);

            // History is recorded only after OpenFile returns normally; if it throws, nothing is
            // added.
            var vm = new SimpleElementViewModel();
            vm.Init(DevianceContextEntityId);
            ViewModelService.AddViewModelsToElementAccessHistory(TypeOfElementAccess.Opened, vm);
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;

            // Starts Execute on a new task via Task.Factory.StartNew, so BeginExecute returns at
            // once.
            Task t = Task.Factory.StartNew(() =>
            {
                Execute(contextViewModel, contextView);
            });

            t.ContinueWith((c) =>
            {
                // The continuation runs whether the task succeeded or faulted. A fault's
                // AggregateException is unpacked and each inner exception is reported on its own.
                if (t.IsFaulted && t.Exception != null)
                {
                    foreach (var exception in t.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(exception);
                    }
                }

                // Reset in every outcome, including a fault, so the working state does not stay on
                // after an error.
                IsWorking = false;
            });

        }

    }
}
