/*
 * A checkbox-based toolbar button that, on load, finds a popup in its own visual tree, a list view
 * named FormsListView in that popup, and a sibling radio button. When all three are found,
 * releasing the left mouse button over the list checks the radio button and closes the popup.
 * While the popup is open, presses on this button whose target is the popup's root are marked
 * handled. Lookups stop at the first missing piece, and then no handlers are attached.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
    public class ToolbarFormsButton : CheckBox
    {
        static ToolbarFormsButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ToolbarFormsButton),
                new FrameworkPropertyMetadata(typeof(ToolbarFormsButton)));
        }

        private AnchoredPopup? _formsPopup;
        private ListView? _formsListView;
        private ToolbarRadioButton? _toolbarRadioButton;

        public ToolbarFormsButton()
        {
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            _formsPopup = FindChildFormsPopup(this);
            if (_formsPopup == null)
            {
                return;
            }

            // FindName searches the popup's name scope; a missing name or a non-ListView element
            // yields null through the as cast.
            _formsListView = _formsPopup.FindName("FormsListView") as ListView;
            if (_formsListView == null)
            {
                return;
            }

            _toolbarRadioButton = FindToolbarRadioButton();
            if (_toolbarRadioButton == null)
            {
                return;
            }

            // Handlers are attached only after all three lookups succeed, which is what the
            // null-forgiving uses in the handlers rely on.
            _formsListView.MouseLeftButtonUp += SelectStateMachine!;

            PreviewMouseDown += PreventClick!;
        }

        private void SelectStateMachine(object sender, MouseButtonEventArgs e)
        {
            _toolbarRadioButton!.IsChecked = true;
            _formsPopup!.IsOpen = false;
        }

        private void PreventClick(object sender, MouseButtonEventArgs e)
        {
            // The full type name is compared as a string because the popup root type is not
            // public.
            if(_formsPopup!.IsOpen && e.Device.Target.GetType().FullName == "System.Windows.Controls.Primitives.PopupRoot")
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Depth-first search that checks each child before its subtree, so the first popup met in
        /// that order is returned; null if none.
        /// </summary>
        private AnchoredPopup? FindChildFormsPopup(DependencyObject parent)
        {
            var childrenCount = VisualTreeHelper.GetChildrenCount(parent);

            for (var i = 0; i < childrenCount; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);

                if (child is AnchoredPopup customPopup)
                {
                    return customPopup;
                }

                var result = FindChildFormsPopup(child);
                if (result != null)
                {
                    return result;
                }
            }

            return null;
        }

        private ToolbarRadioButton? FindToolbarRadioButton()
        {
            // Checks only the direct children of the immediate visual parent.
            var parent = VisualTreeHelper.GetParent(this);
            var childrenCount = VisualTreeHelper.GetChildrenCount(parent);

            for (var i = 0; i < childrenCount; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);

                if (child is ToolbarRadioButton customButton)
                {
                    return customButton;
                }
            }

            return null;
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            // Only Loaded and Unloaded are detached, so a later reload runs no lookups, and the
            // list and press handlers stay attached.
            Loaded -= OnLoaded;
            Unloaded -= OnUnloaded;
        }
    }
}
