/*
 * Command, at position 800 and requiring read access, that runs the value stream service's
 * RefreshValueStreamWithPackages operation for a source value stream view. It shares its service
 * id and its refresh list, holding only the context view model, with the backlogs refresh command
 * at position 700; only the operation id and position differ. BeginExecute runs Execute on a
 * background task, sets IsWorking while it runs and reports each inner exception of a faulted task
 * to ErrorProvider.
 */
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
  using Ixtevo.RiaFramework.RiaAccessScopes;
  using Ixtevo.RiaFramework.RiaViewModel;
  using Ixtevo.RiaFramework.RiaViewModel.Commands;
  using System;
  using System.Collections.Generic;
  using System.Threading.Tasks;

    [CommandPositionAttribute(800)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class CreateValueStreamsDialogSourceValueStreamViewRefreshProjectPackagesCommand
        : ExecuteCmd<CreateValueStreamsDialogSourceValueStreamViewModel>, IAsyncViewModelCommand
    {
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.ValueStreamService"; }
        }

        protected override string OperationId
        {
            get { return "RefreshValueStreamWithPackages"; }
        }

        protected override List<ViewModel> GetViewModelsToRefresh(
            CreateValueStreamsDialogSourceValueStreamViewModel contextViewModel)
        {
            // Only the source value stream view itself is named for refreshing after the
            // operation.
            return new List<ViewModel> { contextViewModel };
        }

        protected override bool GetExecuteAsync(CreateValueStreamsDialogSourceValueStreamViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(CreateValueStreamsDialogSourceValueStreamViewModel contextViewModel,
            object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            // The cast to the source value stream view model happens inside the task, so a wrong
            // type faults the task and is reported below instead of reaching the caller.
            var task = Task.Factory.StartNew(() =>
            {
                Execute((CreateValueStreamsDialogSourceValueStreamViewModel)contextViewModel, contextView);
            });
            // Each inner exception of a faulted task goes separately to ErrorProvider; IsWorking
            // is cleared afterwards on success and failure alike.
            task.ContinueWith(a =>
                {
                    if (task.IsFaulted && task.Exception != null)
                    {
                        foreach (Exception inner in task.Exception.InnerExceptions)
                        {
                            ErrorProvider.Instance.AddError(inner);
                        }
                    }

                    IsWorking = false;
                });
        }
    }
}
