using System.Windows;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.DependencyPropertyHelpers
{
    /// <summary>
    /// IsEnabled="False" keeps an element from showing the error state of its bindings: its
    /// validation error template is removed. True (the default) leaves the template as it is.
    /// </summary>
    public static class BindingErrorState
    {
        public static readonly DependencyProperty IsEnabledProperty = DependencyProperty.RegisterAttached("IsEnabled",
            typeof(bool), typeof(BindingErrorState), new PropertyMetadata(true, OnIsEnabledChanged));

        public static bool GetIsEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsEnabledProperty);
        }

        public static void SetIsEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(IsEnabledProperty, value);
        }

        private static void OnIsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                d.ClearValue(Validation.ErrorTemplateProperty);
            }
            else
            {
                Validation.SetErrorTemplate(d, null);
            }
        }
    }
}
