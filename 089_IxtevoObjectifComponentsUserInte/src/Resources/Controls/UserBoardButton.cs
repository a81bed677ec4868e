/*
 * A Button with a State dependency property, either Backstage or Workspace with Backstage as the
 * default, and a default style keyed by its own type, so a theme style keyed by UserBoardButton
 * supplies its template.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
    public class UserBoardButton : Button
    {

        public enum UserBoardButtonState
        {
            Backstage = 0,
            Workspace = 1,
        }

        public UserBoardButtonState State
        {
            get { return (UserBoardButtonState)GetValue(StateProperty); }
            set { SetValue(StateProperty, value); }
        }

        public static readonly DependencyProperty StateProperty;

        /// <summary>
        /// StateProperty has no initializer and is assigned here, before the default style key is
        /// overridden.
        /// </summary>
        static UserBoardButton()
        {
            StateProperty = DependencyProperty.Register("State", typeof(UserBoardButtonState),
                typeof(UserBoardButton),
                new FrameworkPropertyMetadata(UserBoardButtonState.Backstage));

            DefaultStyleKeyProperty.OverrideMetadata(typeof(UserBoardButton),
                new FrameworkPropertyMetadata(typeof(UserBoardButton)));
        }

        public UserBoardButton():base()
        {
        }
    }
}
