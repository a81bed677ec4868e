/*
 * Defines a WPF attached property, StyleSheet, with which any DependencyObject can carry a
 * StyleSheetViewModel; it is read and written through the static Get and Set accessors and
 * defaults to null.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.StyledFlowDocument
{
    public class StyledDocument
    {
        public static StyleSheetViewModel GetStyleSheet(DependencyObject obj)
        {
            return (StyleSheetViewModel) obj.GetValue(StyleSheetProperty);
        }

        public static void SetStyleSheet(DependencyObject obj, StyleSheetViewModel value)
        {
            obj.SetValue(StyleSheetProperty, value);
        }

        public static readonly DependencyProperty StyleSheetProperty =
            DependencyProperty.RegisterAttached("StyleSheet", typeof(StyleSheetViewModel), typeof(StyledDocument), new PropertyMetadata(null));

     }
}
