/*
 * Attached boolean property that makes a TextBox select all its text on a third rapid click.
 * Setting it to false removes the handler, and elements that are not TextBoxes are ignored.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Behaviors
{
    public class SelectAllOnTripleClickAttachedBehavior
    {
        public static readonly DependencyProperty SelectAllOnTripleClickProperty =
        DependencyProperty.RegisterAttached("SelectAllOnTripleClick", typeof(bool),
            typeof(SelectAllOnTripleClickAttachedBehavior),
            new UIPropertyMetadata(false, OnSelectAllOnTripleClickChanged));

        public static bool GetSelectAllOnTripleClick(DependencyObject obj)
        {
            return (bool)obj.GetValue(SelectAllOnTripleClickProperty);
        }

        public static void SetSelectAllOnTripleClick(DependencyObject obj, bool value)
        {
            obj.SetValue(SelectAllOnTripleClickProperty, value);
        }

        private static void OnSelectAllOnTripleClickChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var txtBox = d as TextBox;
            if (txtBox == null)
            {
                return;
            }
            if (!(e.NewValue is bool))
            {
                return;
            }
            if ((bool)e.NewValue)
            {
                txtBox.PreviewMouseDown += OnTextBoxTripleClicked;
            }
            else
            {
                txtBox.PreviewMouseDown -= OnTextBoxTripleClicked;
            }
        }

        /// <summary>
        /// PreviewMouseDown tunnels for any mouse button, so the ClickCount test alone decides. The
        /// event is left unhandled, so the TextBox still processes the click itself.
        /// </summary>
        private static void OnTextBoxTripleClicked(object sender, MouseButtonEventArgs e)
        {
            var txtBox = sender as TextBox;
            if (txtBox == null)
            {
                return;
            }
            // Disabled and read-only boxes keep their current selection.
            if (!txtBox.IsEnabled || txtBox.IsReadOnly)
            {
                return;
            }
            if (e.ClickCount != 3) return;

            txtBox.SelectAll();
        }
    }
}
