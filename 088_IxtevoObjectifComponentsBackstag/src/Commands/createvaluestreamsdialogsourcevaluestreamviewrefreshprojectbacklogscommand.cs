/*
 * Command, at position 700 and requiring read access, that runs the value stream service's
 * RefreshValueStreamWithBacklogsView operation for a source value stream view. The overrides give
 * the base ExecuteCmd the service id, the operation id and the list of view models to refresh,
 * which holds only the context view model. BeginExecute runs Execute on a background task, sets
 * IsWorking while it runs and reports each inner exception of a faulted task to ErrorProvider.
 */
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
  using Ixtevo.RiaFramework.RiaAccessScopes;
  using Ixtevo.RiaFramework.RiaViewModel;
  using Ixtevo.RiaFramework.RiaViewModel.Commands;
  using System;
  using System.Collections.Generic;
  using System.Threading.Tasks;

    [CommandPositionAttribute(700)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class CreateValueStreamsDialogSourceValueStreamViewRefreshProjectBacklogsCommand
        : ExecuteCmd<CreateValueStreamsDialogSourceValueStreamViewModel>, IAsyncViewModelCommand
    {
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.ValueStreamService"; }
        }

        protected override string OperationId
        {
            get { return "RefreshValueStreamWithBacklogsView"; }
        }

        protected override List<ViewModel> GetViewModelsToRefresh(
            CreateValueStreamsDialogSourceValueStreamViewModel contextViewModel)
        {
            // A new one-item list on each call, naming the source value stream view as the only
            // view model to refresh.
            return new List<ViewModel> { contextViewModel };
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
            // type faults the task and reaches ErrorProvider rather than the caller.
            var task = Task.Factory.StartNew(() =>
            {
                Execute((CreateValueStreamsDialogSourceValueStreamViewModel)contextViewModel, contextView);
            });
            // Faults are unpacked from the task's AggregateException so each inner exception is
            // reported on its own; IsWorking is reset after reporting, whether or not the task
            // failed.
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
