/*
 * Sends the utterance on a VoiceAssistantViewModel to the PredictUtterance operation of the
 * IntentRecognitionService. The result is stored on the view model. When exactly one prediction
 * item comes back, that item's default command runs on the view service's thread. Every request is
 * first written to the cognitive services usage history. BeginExecute runs Execute on a background
 * task and sends faults to ErrorProvider.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;

using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels.Handlers;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels.Commands
{
    /// <summary>
    /// This command finds the best treatable utterabce and executes its default command (write template)
    /// </summary>
    [CommandPosition(100)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class VoiceAssistantViewPredictUtteranceCommand : ExecuteCmd<VoiceAssistantViewModel>, IAsyncViewModelCommand
    {
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesServices.IntentRecognitionService";

        protected override string OperationId => "PredictUtterance";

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
            // The request is logged before the service call, so failed predictions also appear in
            // the history.
            CognitiveServicesUsageHistoryHandler.Instance.AddMessageToHistory($"IntentRecognition - Requested voice command: '{contextViewModel.Utterance}'");
            try
            {
                // The whole view model is sent as the argument and is also the only entry in the
                // list of view models. The result is assigned through an "as" cast.
                contextViewModel.IntentRecognitionPrediction = ViewModelService.ExecuteOperation(
                        ModelServiceId,
                        OperationId,
                        contextViewModel,
                        new List<ViewModel> { contextViewModel }
                    ) as IntentRecognitionPredictionResultViewModel;

                // With zero or several items nothing runs automatically, and the prediction stays
                // on the view model. For example, two items leave the choice open, while one item
                // triggers its default command.
                if (contextViewModel.IntentRecognitionPrediction.PredictionItems.Count == 1)
                {
                    var predictedItem = contextViewModel.IntentRecognitionPrediction.PredictionItems.First();

                    // Execute normally runs on a background task started by BeginExecute, so the
                    // default command is handed to the view service's Dispatch.
                    ViewModelService.ViewService.Dispatch(() =>
                    {
                        predictedItem.ExecuteDefaultCommand(contextViewModel);
                    });
                }
            }
            catch
            {
                // On any failure IsLoading is cleared before the exception is rethrown. The
                // rethrow faults the task, and BeginExecute's continuation then reports the error.
                contextViewModel.IsLoading = false;
                throw;
            }
        }

        /// <summary>
        /// Unlike the other asynchronous commands here, contextView defaults to null.
        /// </summary>
        public void BeginExecute(ViewModel contextViewModel, object contextView = null)
        {
            IsWorking = true;

            Task task = Task.Factory.StartNew(() => Execute((VoiceAssistantViewModel)contextViewModel, contextView));

            // IsWorking is reset after every run, whether it faulted or not.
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
