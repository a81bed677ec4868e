/*
 * A button type with one dependency property, State, typed as UserBoardButton's state enum and
 * defaulting to Backstage. Its static constructor sets the default style key to its own type, so a
 * theme style keyed on VoiceAssistantButton is used instead of Button's.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
    public class VoiceAssistantButton : Button
    {
        public static readonly DependencyProperty StateProperty =
            DependencyProperty.Register(nameof(State), typeof(UserBoardButton.UserBoardButtonState), typeof(VoiceAssistantButton),
                new FrameworkPropertyMetadata(UserBoardButton.UserBoardButtonState.Backstage));

        static VoiceAssistantButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(VoiceAssistantButton),
                new FrameworkPropertyMetadata(typeof(VoiceAssistantButton)));
        }

        public UserBoardButton.UserBoardButtonState State
        {
            get => (UserBoardButton.UserBoardButtonState)GetValue(StateProperty);
            set => SetValue(StateProperty, value);
        }
    }
}
