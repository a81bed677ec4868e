/*
 * A WPF button that carries two bindable values for its template: State (Backstage or Workspace,
 * default Backstage) and HasUnreadMessages (default false). The static constructor keys its
 * default style to ChatButton itself.
 */
using System.Windows;
using System.Windows.Controls;


namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
    public class ChatButton : Button
    {
        public enum UserBoardButtonState
        {
            Backstage,
            Workspace
        }

        public static readonly DependencyProperty StateProperty =
            DependencyProperty.Register("State",
                                        typeof(UserBoardButtonState),
                                        typeof(ChatButton),
                                        new FrameworkPropertyMetadata(UserBoardButtonState.Backstage));
        /// <summary>
        /// Nothing in this class sets the flag, so a binding or caller must set it before the
        /// template can show an unread state.
        /// </summary>
        public static readonly DependencyProperty HasUnreadMessagesProperty =
            DependencyProperty.Register("HasUnreadMessages",
                                        typeof(bool),
                                        typeof(ChatButton),
                                        new FrameworkPropertyMetadata(false));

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

        public bool HasUnreadMessages
        {
            get
            {
                return (bool)GetValue(HasUnreadMessagesProperty);
            }

            set
            {
                SetValue(HasUnreadMessagesProperty, value);
            }
        }

        /// <summary>
        /// Runs once for the type, before first use. Without this override the control would take
        /// the inherited Button style instead of a style keyed to ChatButton.
        /// </summary>
        static ChatButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ChatButton),
                                                     new FrameworkPropertyMetadata(typeof(ChatButton)));
        }
    }
}
