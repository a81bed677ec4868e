using System.Windows;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Behaviors
{
    /// <summary>
    /// Attached window settings. CanMaximize left unset reads as null: the window has not said
    /// whether it can be maximized.
    /// </summary>
    public static class WindowCustomizer
    {
        public static readonly DependencyProperty CanMaximizeProperty =
            DependencyProperty.RegisterAttached("CanMaximize", typeof(bool?), typeof(WindowCustomizer), new PropertyMetadata(null));

        public static bool? GetCanMaximize(DependencyObject obj)
        {
            return (bool?)obj.GetValue(CanMaximizeProperty);
        }

        public static void SetCanMaximize(DependencyObject obj, bool? value)
        {
            obj.SetValue(CanMaximizeProperty, value);
        }
    }
}
