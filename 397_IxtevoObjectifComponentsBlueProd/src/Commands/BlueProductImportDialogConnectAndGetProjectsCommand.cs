/*
 * Runs the service operation "ConnectAndQueryProjects" for the import dialog model through the
 * base execute command, refreshing only that model afterwards. Execute clears the previous import
 * status and raises IsConnecting before delegating to the base command. BeginExecute runs Execute
 * on a background task, then a continuation reports any task exceptions to ErrorProvider and
 * clears both IsWorking and IsConnecting, whether the task succeeded or faulted.
 */
using System;
using System.Collections.Generic;
using log4net;
using Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Threading.Tasks;

namespace Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportViewModels.Commands
{
    [CommandPosition(600)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class BlueProductImportDialogConnectAndGetProjectsCommand : ExecuteCmd<BlueProductImportDialogModel>, IAsyncViewModelCommand
    {
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.BlueProductImportService";
        protected override string OperationId => "ConnectAndQueryProjects";

        protected override List<ViewModel> GetViewModelsToRefresh(BlueProductImportDialogModel contextViewModel)
        {
            return new List<ViewModel> { contextViewModel };
        }

        protected override bool GetExecuteAsync(BlueProductImportDialogModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(BlueProductImportDialogModel contextViewModel, object contextView)
        {
            // Clearing status first keeps success, failure or warning flags from an earlier import
            // from showing during a new connect.
            contextViewModel.ResetImportStatus();
            contextViewModel.IsConnecting = true;
			base.Execute(contextViewModel, contextView);
        }
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            var beginExecute = Task.Factory.StartNew(() =>
            {
                Execute((BlueProductImportDialogModel)contextViewModel, contextView);
            });
            // IsConnecting is reset here rather than in Execute, so it stays true until the
            // background task has ended.
            beginExecute.ContinueWith(x =>
            {
                if (beginExecute.IsFaulted && beginExecute.Exception != null)
                {
                    // A faulted task wraps its errors in an AggregateException; each inner one is
                    // reported separately.
                    foreach (var exception in beginExecute.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(exception);
                    }
                }
                IsWorking = false;
                ((BlueProductImportDialogModel)contextViewModel).IsConnecting = false;
            });
        }
    }
}
