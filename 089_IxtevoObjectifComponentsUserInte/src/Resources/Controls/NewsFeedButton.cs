/*
 * A button type with two dependency properties that styles and bindings can read: an
 * unread-entries flag defaulting to false, and a state typed as UserBoardButton's state enum
 * defaulting to Backstage. Its static constructor points the default style key at its own type, so
 * a theme style keyed on NewsFeedButton is applied.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
    public class NewsFeedButton : Button
    {
        public static readonly DependencyProperty HasUnreadEntriesProperty =
            DependencyProperty.Register(nameof(HasUnreadEntries),typeof(bool),typeof(NewsFeedButton),new FrameworkPropertyMetadata(false));

        public static readonly DependencyProperty StateProperty =
            DependencyProperty.Register(nameof(State), typeof(UserBoardButton.UserBoardButtonState), typeof(NewsFeedButton),
                new FrameworkPropertyMetadata(UserBoardButton.UserBoardButtonState.Backstage));

        /// <summary>
        /// Without this override the control would keep Button's default style key and take
        /// Button's theme style.
        /// </summary>
        static NewsFeedButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(NewsFeedButton),
                new FrameworkPropertyMetadata(typeof(NewsFeedButton)));
        }

        public UserBoardButton.UserBoardButtonState State
        {
            get => (UserBoardButton.UserBoardButtonState)GetValue(StateProperty);
            set => SetValue(StateProperty, value);
        }

        public bool HasUnreadEntries
        {
            get => (bool)GetValue(HasUnreadEntriesProperty);
            set => SetValue(HasUnreadEntriesProperty, value);
        }
    }
}
