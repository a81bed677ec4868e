/*
 * Selects all text in a TextBox when it gains keyboard focus, once per visit: the flag set on
 * selection is cleared only by LostFocus.
 */
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Behaviors
{
    public class SelectOnFocusTextBoxBehavior : Behavior<TextBox>
    {
        /// <summary>
        /// Set when the text is selected. While it is set, keyboard focus arriving again without a
        /// LostFocus in between, such as on returning to the window, keeps the current selection.
        /// </summary>
        private bool _isEditMode;
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.GotKeyboardFocus += AssociatedObject_GotKeyboardFocus;
            AssociatedObject.LostFocus += AssociatedObject_LostFocus;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.GotKeyboardFocus -= AssociatedObject_GotKeyboardFocus;
            AssociatedObject.LostFocus -= AssociatedObject_LostFocus;
        }

        private void AssociatedObject_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (AssociatedObject != null)
            {
                if (!_isEditMode)
                {
                    // A disabled or read-only box leaves the flag clear, so its text is selected
                    // on the first focus after it becomes editable.
                    if (AssociatedObject.IsEnabled && !AssociatedObject.IsReadOnly)
                    {
                        _isEditMode = true;
                        AssociatedObject.SelectAll();
                    }
                }
            }
        }

        private void AssociatedObject_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            if (AssociatedObject != null)
            {
                _isEditMode = false;
            }
        }
    }
}
