// Stand-in for the Speech SDK (Microsoft.CognitiveServices.Speech.csharp, not served), the client of the Azure
// speech-to-text cloud service, which can't be reached here. Plain, with the members the project calls: the
// settings are kept, and creating a recognizer reports that no recognition service is available, so the callers
// take their "recognizer could not be created" path.
using System;
using System.Threading.Tasks;

namespace Microsoft.CognitiveServices.Speech
{
    public class SpeechConfig
    {
        private SpeechConfig(string subscriptionKey, string region)
        {
            SubscriptionKey = subscriptionKey;
            Region = region;
        }

        public string SubscriptionKey { get; private set; }

        public string Region { get; private set; }

        public string SpeechRecognitionLanguage { get; set; }

        public static SpeechConfig FromSubscription(string subscriptionKey, string region)
        {
            if (subscriptionKey == null)
                throw new ArgumentNullException("subscriptionKey");
            if (region == null)
                throw new ArgumentNullException("region");
            return new SpeechConfig(subscriptionKey, region);
        }
    }

    public class SpeechRecognitionResult
    {
        public SpeechRecognitionResult(string text)
        {
            Text = text;
        }

        public string Text { get; private set; }
    }

    public class SpeechRecognitionEventArgs : EventArgs
    {
        public SpeechRecognitionEventArgs(SpeechRecognitionResult result)
        {
            Result = result;
        }

        public SpeechRecognitionResult Result { get; private set; }
    }

    public sealed class SpeechRecognizer : IDisposable
    {
        public SpeechRecognizer(SpeechConfig speechConfig)
        {
            if (speechConfig == null)
                throw new ArgumentNullException("speechConfig");
            throw new PlatformNotSupportedException("No speech recognition service is available here.");
        }

        public event EventHandler<SpeechRecognitionEventArgs> Recognized;

        public Task StartContinuousRecognitionAsync()
        {
            throw new PlatformNotSupportedException("No speech recognition service is available here.");
        }

        public Task StopContinuousRecognitionAsync()
        {
            return Task.FromResult(0);
        }

        public void Dispose()
        {
        }
    }
}
