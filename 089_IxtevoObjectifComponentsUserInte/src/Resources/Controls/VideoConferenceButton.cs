/*
 * A WPF button with one bindable State value (Backstage or Workspace, default Backstage) for its
 * template to react to. The static constructor keys its default style to VideoConferenceButton, so
 * that style replaces the Button style.
 */
using System.Windows;
using System.Windows.Controls;


namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
    public class VideoConferenceButton : Button
    {
        /// <summary>
        /// Nested in this class, so this is a separate type from the like-named enum in ChatButton,
        /// and values of one cannot be assigned to the other.
        /// </summary>
        public enum UserBoardButtonState
        {
            Backstage,
            Workspace
        }

        public static readonly DependencyProperty StateProperty =
            DependencyProperty.Register("State",
                                        typeof(UserBoardButtonState),
                                        typeof(VideoConferenceButton),
                                        new FrameworkPropertyMetadata(UserBoardButtonState.Backstage));

        public UserBoardButtonState State
        {
            get
            {
                return (UserBoardButtonState)GetValue(StateProperty);
            }

            set
            {
                SetValue(StateProperty, value);
            }
        }

        static VideoConferenceButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(VideoConferenceButton),
                                                     new FrameworkPropertyMetadata(typeof(VideoConferenceButton)));
        }
    }
}
