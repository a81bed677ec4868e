/*
 * Attached property that makes a chosen routed event on an element install the Ctrl+M shortcut for
 * the voice assistant command. The property value is the routed event itself, and changing it
 * moves one shared handler from the old event to the new one. When that event is raised, the
 * handler adds a key binding to the application's main window that invokes
 * OpenVoiceAssistantViewCommand.Instance.
 */
using System.Windows;
using System.Windows.Input;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesXaml
{
    public class VoiceAssistantViewHelper : DependencyObject
    {
        public static readonly DependencyProperty RegisterOpenVoiceAssistantViewShortcutProperty =
            DependencyProperty.RegisterAttached("RegisterOpenVoiceAssistantViewShortcut", typeof(RoutedEvent), typeof(VoiceAssistantViewHelper),
                new PropertyMetadata(OnRegisterOpenVoiceAssistantViewShortcutChanged));

        /// <summary>
        /// One delegate instance is kept so that RemoveHandler detaches exactly what AddHandler
        /// attached.
        /// </summary>
        private static readonly RoutedEventHandler _registerOpenVoiceAssistantViewShortcutEventHandler =
            RegisterOpenVoiceAssistantViewShortcutEventHandler;

        public static RoutedEvent GetRegisterOpenVoiceAssistantViewShortcut(DependencyObject obj)
        {
            return (RoutedEvent) obj.GetValue(RegisterOpenVoiceAssistantViewShortcutProperty);
        }

        public static void SetRegisterOpenVoiceAssistantViewShortcut(DependencyObject obj, RoutedEvent value)
        {
            obj.SetValue(RegisterOpenVoiceAssistantViewShortcutProperty, value);
        }

        private static void OnRegisterOpenVoiceAssistantViewShortcutChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            if (!(d is FrameworkElement element))
            {
                return;
            }

            // Clearing or replacing the value first detaches the handler from the previous event,
            // so it is not left subscribed there.
            if (e.OldValue != null)
            {
                element.RemoveHandler((RoutedEvent) e.OldValue, _registerOpenVoiceAssistantViewShortcutEventHandler);
            }

            if (e.NewValue != null)
            {
                element.AddHandler((RoutedEvent) e.NewValue, _registerOpenVoiceAssistantViewShortcutEventHandler);
            }
        }

        private static void RegisterOpenVoiceAssistantViewShortcutEventHandler(object sender, RoutedEventArgs e)
        {
            var mainWindow = Application.Current.MainWindow;
            // Before a main window exists, the event is ignored and no shortcut is registered.
            if (mainWindow == null)
            {
                return;
            }

            // Ctrl+M is routed to the shared command, whose class-level handler clicks the
            // registered voice assistant button.
            var inputBinding = new InputBinding(OpenVoiceAssistantViewCommand.Instance,
                new KeyGesture(Key.M, ModifierKeys.Control));

            mainWindow.InputBindings.Add(inputBinding);
        }
    }
}
