/*
 * Shows a link held in the Link dependency property and opens it through
 * LinkControlHelper.TryOpenCurrentLink in one of two ways: a mouse press with Ctrl held, or a
 * plain double-click. The two handlers test the Ctrl modifier in opposite ways, so each gesture is
 * handled by only one of them.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Resources.Helpers;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Resources.Controls
{
    public partial class LinkUserPropertyControl : UserControl
    {
        public static readonly DependencyProperty LinkProperty = DependencyProperty.Register(nameof(Link), typeof(string), typeof(LinkUserPropertyControl));

        public LinkUserPropertyControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Location of the linked element dependency property.
        /// </summary>
        public string Link
        {
            get { return (string)GetValue(LinkProperty); }
            set { SetValue(LinkProperty, value); }
        }

        private void LinkedElementName_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Without Ctrl, a single press does nothing, and opening is left to the double-click
            // handler.
            if (!Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
            {
                return;
            }

            LinkControlHelper.TryOpenCurrentLink(Link);
        }

        private void LinkedElementName_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // With Ctrl held, the mouse-down handler already opened the link on each press, so the
            // double-click is ignored.
            if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
            {
                return;
            }

            LinkControlHelper.TryOpenCurrentLink(Link);
        }
    }
}
