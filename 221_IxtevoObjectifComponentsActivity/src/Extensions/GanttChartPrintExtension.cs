/*
 * Declares IsPrintContext, an attached boolean dependency property that defaults to false, with
 * static get and set accessors that work on any DependencyObject.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using DlhSoft.Windows.Shapes;
using DlhSoft.Windows.Controls;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Extensions
{
    class GanttChartPrintExtension
    {
        public static readonly DependencyProperty IsPrintContextProperty =
            DependencyProperty.RegisterAttached("IsPrintContext", typeof(bool), typeof(GanttChartPrintExtension), new PropertyMetadata(false));
        public static bool GetIsPrintContext(DependencyObject obj)
        {
            // Unboxing to bool works for every object because the registration fixes the type as
            // bool with a false default.
            return (bool)obj.GetValue(IsPrintContextProperty);
        }
        public static void SetIsPrintContext(DependencyObject obj, bool value)
        {
            obj.SetValue(IsPrintContextProperty, value);
        }
    }
}
