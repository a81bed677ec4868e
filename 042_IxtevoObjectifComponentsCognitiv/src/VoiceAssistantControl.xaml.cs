/*
 * Turns speech or typed text into an utterance on a VoiceAssistantViewModel and starts intent
 * prediction for it. Speech path: the toggle starts Azure recognition, and the first recognised
 * result is appended to the utterance, stops recognition and triggers prediction. Typed path:
 * Return copies the text box into the utterance and predicts. PredictUtterance raises IsLoading
 * before starting the command, and the view model's IntentRecognitionPrediction change
 * notification lowers it and writes found elements to the usage history. IsLoading is the guard
 * against overlapping predictions, and the feature flag is checked at each entry point.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Microsoft.CognitiveServices.Speech;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Extensions;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels.Commands;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels.Handlers;

#pragma warning disable S2223

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent
{
    namespace CognitiveServicesXaml.Controls
    {
        /// <summary>
        /// Interaction logic for VoiceAssistantControl.xaml
        /// </summary>
        public partial class VoiceAssistantControl : UserControl
        {
            #region Constructor

            /// <summary>
            /// Each time DataContext becomes a VoiceAssistantViewModel, its PropertyChanged is
            /// hooked; any other value, including null, is ignored.
            /// </summary>
            public VoiceAssistantControl()
            {
                InitializeComponent();
                DataContextChanged += ( s, e ) =>
                {
                    if ( !( e.NewValue is VoiceAssistantViewModel data ) )
                    {
                        return;
                    }

                    data .PropertyChanged += VoiceAssistant_PropertyChanged;
                };
            }

            #endregion

            #region Event handling methods

            /// <summary>
            /// Any reported change of IntentRecognitionPrediction clears IsLoading, whether the new
            /// value is null or a result. Speech recognition is switched off only when a result is
            /// present.
            /// </summary>
            private void VoiceAssistant_PropertyChanged( Object sender, PropertyChangedEventArgs e )
            {
                if ( ! ( sender is VoiceAssistantViewModel voiceAssistant ) )
                {
                    return;
                }

                if ( e.PropertyName == "IntentRecognitionPrediction" )
                {
                    voiceAssistant.IsLoading = false;

                    if ( voiceAssistant.IntentRecognitionPrediction is not null )
                    {
                        voiceAssistant.IsSpeechRecognitionActive = false;
                        // Example: two items give "A (Class, P1);B (Actor, P2);". With no
                        // prediction items the string stays empty, and nothing is added to the
                        // history.
                        var predictionItems = string.Empty;

                        foreach( var predictionItem in voiceAssistant.IntentRecognitionPrediction.PredictionItems )
                        {
                            predictionItems += $"{predictionItem.Name} ({predictionItem.StereoTypeName}, {predictionItem.ParentPackageName});";
                        }

                        if ( !string.IsNullOrEmpty( predictionItems ) )
                        {
                            CognitiveServicesUsageHistoryHandler.Instance.AddMessageToHistory( $"IntentRecognition - Found elements: {predictionItems}" );
                        }
                    }
                }
            }

            /// <summary>
            /// The IsLoading check comes before the prediction is cleared so an in-flight request
            /// keeps its state. The prediction is cleared before the whitespace check so a blank
            /// utterance still removes the old result. The catch resets IsLoading only when
            /// BeginExecute throws synchronously. Otherwise IsLoading stays true until the
            /// prediction change notification arrives.
            /// </summary>
            private void PredictUtterance( VoiceAssistantViewModel voiceAssistant )
            {
                if ( voiceAssistant is null || voiceAssistant.IsLoading )
                {
                    return;
                }

                voiceAssistant.IntentRecognitionPrediction = null;

                if ( string.IsNullOrWhiteSpace( voiceAssistant.Utterance ) )
                {
                    return;
                }

                voiceAssistant.IsLoading = true;

                try
                {
                    new VoiceAssistantViewPredictUtteranceCommand().BeginExecute( voiceAssistant );
                }
                catch
                {
                    voiceAssistant.IsLoading = false;
                }
            }

            /// <summary>
            /// Checking the toggle resets the utterance and prediction, then starts recognition
            /// only when the configured provider is exactly "Microsoft Azure". With any other
            /// provider nothing is started. Unchecking stops recognition.
            /// </summary>
            private void SpeechToText_Click( object sender, RoutedEventArgs e )
            {
                if ( !ApplicationService.IsVoiceAssistantFeatureEnabled
                     || !( DataContext is VoiceAssistantViewModel voiceAssistant )
                     || voiceAssistant.IsLoading )
                {
                    return;
                }

                var serviceProvider = ApplicationService.ApplicationSettings.SpeechToTextSettings.ServiceProvider;

                if ( (sender as ToggleButton)?.IsChecked is true )
                {
                    voiceAssistant.Utterance = string.Empty;
                    voiceAssistant.IntentRecognitionPrediction = null;

                    if ( serviceProvider == "Microsoft Azure" )
                    {
                        // Removing before adding keeps exactly one subscription however often the
                        // toggle is pressed.
                        SpeechRecognitionService.SpeechRecognitionResultEvent -= SpeechRecognizedHandler;
                        SpeechRecognitionService.SpeechRecognitionResultEvent += SpeechRecognizedHandler;
                        // The active flag takes the value AzureRecognition returns.
                        voiceAssistant.IsSpeechRecognitionActive = SpeechRecognitionService.AzureRecognition();
                    }
                }
                else
                {
                    CancelSpeechRecognition( voiceAssistant );
                }
            }


            /// <summary>
            /// Takes the view model from the application's VoiceAssistant rather than from
            /// DataContext. Recognition stops after the first result. With a null view model the
            /// service is still stopped, and PredictUtterance returns at once.
            /// </summary>
            private void SpeechRecognizedHandler( Object sender, SpeechRecognitionEventArgs e )
            {
                if ( !ApplicationService.IsVoiceAssistantFeatureEnabled )
                {
                    return;
                }

                var interpretedSpeech = e.Result.Text;
                var voiceAssistant = ApplicationService.Application.VoiceAssistant.ToViewModel() as VoiceAssistantViewModel;

                if ( voiceAssistant is not null )
                {
                    // Appends to the utterance; the toggle has already cleared it when recognition
                    // started.
                    voiceAssistant.Utterance += interpretedSpeech;
                }

                CancelSpeechRecognition( voiceAssistant );
                PredictUtterance( voiceAssistant );
            }

            /// <summary>
            /// Errors from stopping the service are swallowed so the active flag is still reset
            /// afterwards.
            /// </summary>
            private void CancelSpeechRecognition( VoiceAssistantViewModel voiceAssistant )
            {
                try
                {
                    SpeechRecognitionService.StopSpeechRecognition();
                }
                catch { }

                if ( voiceAssistant is null )
                {
                    return;
                }

                voiceAssistant.IsSpeechRecognitionActive = false;
            }

            /// <summary>
            /// Only the Return key triggers prediction.
            /// </summary>
            private void IntentRecognition_KeyUp( Object sender, KeyEventArgs e )
            {
                if ( e.Key != Key.Return && e.Key != Key.Return ) 
                {
                    return;
                }

                if ( !ApplicationService.IsVoiceAssistantFeatureEnabled )
                {
                    return;
                }

                var dataViewModel = DataContext as VoiceAssistantViewModel;

                if ( dataViewModel.IsLoading )
                {
                    return;
                }

                // Whatever is in the text box replaces the utterance, including any text
                // recognised from speech.
                dataViewModel.Utterance = utteranceToPredict.Text;
                PredictUtterance( dataViewModel );
            }

            #endregion
        }
    }
}
