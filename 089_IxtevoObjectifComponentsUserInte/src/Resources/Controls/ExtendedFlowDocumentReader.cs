/*
 * Declares an attached boolean DocumentNavigationVisible whose default is true, so any element
 * that never sets it reads true; this class only stores and returns the value and does not act on
 * it.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
    public class ExtendedFlowDocumentReader : DependencyObject
    {

        public static readonly DependencyProperty DocumentNavigationVisibleProperty =
            DependencyProperty.RegisterAttached("DocumentNavigationVisible", typeof(bool), typeof(ExtendedFlowDocumentReader),
                new FrameworkPropertyMetadata(true));

        public static bool GetDocumentNavigationVisible(DependencyObject obj)
        {
            return (bool)obj.GetValue(DocumentNavigationVisibleProperty);
        }

        public static void SetDocumentNavigationVisible(DependencyObject obj, bool value)
        {
            obj.SetValue(DocumentNavigationVisibleProperty, value);
        }
    }
}
