/*
 * Runs the Train operation of the IntentRecognitionService for a VoiceAssistantViewModel. The only
 * view model refreshed afterwards is the context view model. BeginExecute runs Execute on a
 * background task, keeps IsWorking set while the task runs and passes any fault to ErrorProvider.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using System.Threading.Tasks;
namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels.Commands
{
    /// <summary>
    /// Trains an AI in the VoiceAssistantView
    /// </summary>
    [CommandPosition(200)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class VoiceAssistantViewTrainCommand : ExecuteCmd<VoiceAssistantViewModel>, IAsyncViewModelCommand
    {
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesServices.IntentRecognitionService";

        protected override string OperationId => "Train";

        /// <summary>
        /// The only view model refreshed is the one whose model was trained.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(VoiceAssistantViewModel contextViewModel)
        {
            return new()
            {
                contextViewModel
            };
        }

        protected override bool GetExecuteAsync(VoiceAssistantViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(VoiceAssistantViewModel contextViewModel, object contextView)
        {
            // The operation's result is discarded. There is no try/catch here, so a failure faults
            // the background task started by BeginExecute.
            ViewModelService.ExecuteOperation(
                ModelServiceId,
                OperationId,
                contextViewModel,
                new List<ViewModel> { contextViewModel }
                );
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;

            // The cast to VoiceAssistantViewModel throws inside the task for any other context
            // type, and the continuation reports that exception.
            Task task = Task.Factory.StartNew(() => Execute((VoiceAssistantViewModel)contextViewModel, contextView));

            // The continuation runs in every case, so IsWorking is cleared after both success and
            // failure.
            task.ContinueWith(a =>
            {
                if (task.IsFaulted && task.Exception != null)
                {
                    // Show errors, because async exceptions are delayed and would otherwise just swallowed
                    foreach (var error in task.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(error);
                    }
                }

                IsWorking = false;
            });
        }
    }
}
