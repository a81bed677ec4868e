/*
 * A ContentControl that adds a Header dependency property of any object type, default null, so its
 * template can show a header beside the content.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
    /// <summary>
    /// Description of ContentPaneContainer.
    /// </summary>
    public class ContentPaneContainer : ContentControl
    {
        public static readonly DependencyProperty HeaderProperty =
            DependencyProperty.Register("Header", typeof(object), typeof(ContentPaneContainer));

        public object Header
        {
            get { return GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }
    }
}
