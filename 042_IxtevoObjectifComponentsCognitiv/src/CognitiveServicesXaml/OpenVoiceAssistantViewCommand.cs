/*
 * Defines a routed UI command that opens the voice assistant by simulating a click on a registered
 * voice assistant button. Setting the attached boolean property to true on such a button stores it
 * in a static field. The static constructor binds the command at class level to FrameworkElement,
 * so executing it from any element finds a handler, and that handler raises Click on the stored
 * button. One button is held at a time, the last one registered.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesXaml
{
    public class OpenVoiceAssistantViewCommand : RoutedUICommand
    {
        private static readonly RoutedUICommand _openVoiceAssistantViewComand;

        public static readonly DependencyProperty RegisterVoiceAssistantButtonProperty =
            DependencyProperty.RegisterAttached("RegisterVoiceAssistantButton", typeof(bool),
                typeof(OpenVoiceAssistantViewCommand), new PropertyMetadata(OnRegisterVoiceAssistantButtonChanged));

        /// <summary>
        /// Shared by all elements; stays null until the attached property is set to true on a
        /// button, and each later registration replaces it.
        /// </summary>
        private static UserInterfaceComponent.UiCore.Resources.Controls.VoiceAssistantButton _voiceAssistantButton;

        public static RoutedUICommand Instance => _openVoiceAssistantViewComand;

        static OpenVoiceAssistantViewCommand()
        {
            _openVoiceAssistantViewComand = new RoutedUICommand("OpenVoiceAssistantView", "OpenVoiceAssistantView",
                typeof(OpenVoiceAssistantViewCommand));

            // The class-level binding on FrameworkElement lets any element be the command target
            // without its own CommandBinding.
            CommandManager.RegisterClassCommandBinding(typeof(FrameworkElement),
                new CommandBinding(_openVoiceAssistantViewComand, Executed, CanExecute));
        }

        public static bool GetRegisterVoiceAssistantButton(DependencyObject obj)
        {
            return (bool) obj.GetValue(RegisterVoiceAssistantButtonProperty);
        }

        public static void SetRegisterVoiceAssistantButton(DependencyObject obj, bool value)
        {
            obj.SetValue(RegisterVoiceAssistantButtonProperty, value);
        }

        private static void OnRegisterVoiceAssistantButtonChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            // Elements other than a VoiceAssistantButton are ignored even if the property is set
            // on them.
            if (!(d is UserInterfaceComponent.UiCore.Resources.Controls.VoiceAssistantButton voiceAssistantButton))
            {
                return;
            }

            // Setting the property to false leaves the stored button in place.
            if ((bool) e.NewValue)
            {
                _voiceAssistantButton = voiceAssistantButton;
            }
        }

        public static void Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Before any button has registered, executing the command does nothing.
            if (_voiceAssistantButton == null)
            {
                return;
            }

            // Raising ButtonBase.ClickEvent runs the button's click handlers as if the user had
            // clicked it.
            _voiceAssistantButton.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }

        public static void CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }
    }
}
