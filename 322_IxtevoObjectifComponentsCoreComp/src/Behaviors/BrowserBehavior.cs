/*
 * Renders HTML on a WebBrowser through an attached property that a binding can set. Each change of
 * the value makes the browser display the new string directly, rather than navigate to a URI.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Behaviors
{
    public class BrowserBehavior
    {
        public static readonly DependencyProperty HtmlProperty = DependencyProperty.RegisterAttached(
            "Html", typeof(string), typeof(BrowserBehavior), new FrameworkPropertyMetadata(OnHtmlChanged));

        [AttachedPropertyBrowsableForType(typeof(WebBrowser))]
        public static string GetHtml(WebBrowser d)
        {
            return (string)d.GetValue(HtmlProperty);
        }

        public static void SetHtml(WebBrowser d, string value)
        {
            d.SetValue(HtmlProperty, value);
        }

        static void OnHtmlChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            var webBrowser = dependencyObject as WebBrowser;
            // Elements that are not a WebBrowser are ignored. A null or non-string value is
            // replaced by a non-breaking space entity, so the browser shows a blank page rather
            // than receiving null.
            webBrowser?.NavigateToString(e.NewValue as string ?? "&nbsp;");
        }
    }
}
