/*
 * Starts continuous speech recognition using the credentials, region and language from the
 * application settings. Each recognized phrase is forwarded to whoever has set
 * SpeechRecognitionResultEvent. A shared TaskCompletionSource acts as the stop signal:
 * StopSpeechRecognition completes it, and the background continuation then stops the recognizer.
 * AzureRecognition returns false when setup fails and true once recognition has been started.
 */
using System;
using System.Threading.Tasks;
using log4net;
using Microsoft.CognitiveServices.Speech;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices
{
    public static class SpeechRecognitionService
    {
        public static Action<object, SpeechRecognitionEventArgs> SpeechRecognitionResultEvent;
        private static TaskCompletionSource<int> _stopRecognition;
        public static Action DisableButtonEvent;
        public static bool   AzureRecognition()
        {
            // Signals any earlier session to stop before a new one replaces the stop signal.
            if (_stopRecognition != null)
            {
               StopSpeechRecognition();
            }

            var speechToTextSettings = ApplicationService.ApplicationSettings.SpeechToTextSettings;
            var consumerKey = speechToTextSettings.SubscriptionKey;
            var serviceRegion = speechToTextSettings.ServiceRegion;
            var speechRecognitionLanguage = speechToTextSettings.DefaultLanguage;
            // Only empty strings are rejected here; the user gets a localized credentials error.
            if (consumerKey == "" || serviceRegion == "")
            {
                OutputProvider.Instance.AddMessage(MessageType.Error, LocalizationService.Localize("SpeechToText_InvalidCredentialsError").ToString());
                return false;
            }

            // A new stop signal is created for this session; the continuation below waits on it.
            _stopRecognition = new TaskCompletionSource<int>();
            
            var config = SpeechConfig.FromSubscription(consumerKey, serviceRegion);
            config.SpeechRecognitionLanguage = speechRecognitionLanguage;
            SpeechRecognizer recognizer = null;
            try
            {
                recognizer = new SpeechRecognizer(config);
            }
            catch (Exception exception)
            {
                // Missing-microphone failures are recognized by these error codes in the message
                // text. They get a localized user message, while any other error goes to the error
                // provider.
                if (exception.Message.Contains("SPXERR_MIC_NOT_AVAILABLE") || exception.Message.Contains("SPXERR_MIC_NOT_FOUND"))
                {
                    OutputProvider.Instance.AddMessage(MessageType.Error, LocalizationService.Localize("SpeechToText_NoMicrophoneError").ToString());
                    ErrorProvider.Instance.LogError(exception.Message, exception);
                }
                else
                {
                    ErrorProvider.Instance.AddError(exception);
                }
                if (_stopRecognition != null)
                {
                    StopSpeechRecognition();
                }
                return false;
            }
            // After the start finishes, the continuation blocks a pool thread until the stop
            // signal completes, then stops the recognizer.
            recognizer.StartContinuousRecognitionAsync().ContinueWith(t =>
            {
                Task.WaitAny(_stopRecognition.Task);
                recognizer.StopContinuousRecognitionAsync();
            });
            // The handler is attached only after starting, so results recognized before this line
            // are not forwarded.
            recognizer.Recognized += HandleRecognizedEvent;
            
            return true;
        }

        static void HandleRecognizedEvent(object sender, SpeechRecognitionEventArgs e)
        {
            SpeechRecognitionResultEvent?.Invoke(sender, e);
        }

        public static void StopSpeechRecognition()
        {
            // TrySetResult leaves an already completed signal unchanged, so repeated stop calls
            // have no further effect.
            _stopRecognition.TrySetResult(0);
        }
    }
}
