/*
 * Lets XAML bind an HTML string to a WebBrowser through the attached Html property, so that each
 * change of the value hands the new markup to the browser by navigating to it as a string.
 */
namespace Ixtevo.Objectif.Components.ProductComponent.ProductXaml.Behaviors
{
    using System.Windows;
    using System.Windows.Controls;

    public class BrowserBehavior
    {
        public static readonly DependencyProperty HtmlProperty =
            DependencyProperty.RegisterAttached(
                "Html",
                typeof(string),
                typeof(BrowserBehavior),
                new FrameworkPropertyMetadata(OnHtmlChanged));
        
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
            var wb = dependencyObject as WebBrowser;

            if (wb != null)
            {
                // A null or non-string value becomes a non-breaking-space entity, so the browser
                // still gets a document and null is never passed in.
                wb.NavigateToString(e.NewValue as string ?? "&nbsp;");
            }
        }
    }
}
