/*
 * Picks the foreground brush for a relationship browser from an application resource keyed by the
 * view model's target stereotype name, falling back to a grey brush.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
    public class RelationshipBrowserForegroundConverter
        : IValueConverter
    {
        public static RelationshipBrowserForegroundConverter Instance
            = new RelationshipBrowserForegroundConverter();

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // If the MediumGrayFourColorBrush resource is missing or not a Brush, a fixed grey
            // SolidColorBrush is created instead.
            Brush defaultForegroundBrush = (Application.Current.TryFindResource(UserInterfaceComponent.UiCore.Brushes.MediumGrayFourColorBrush) as Brush)
                ?? new SolidColorBrush(Color.FromRgb(0xCD, 0xCD, 0xCD));

            if (value == null)
            {
                return defaultForegroundBrush;
            }

            // Any non-null value that is not a RelationshipBrowserViewModel throws
            // InvalidCastException.
            RelationshipBrowserViewModel relationshipBrowserViewModel = (RelationshipBrowserViewModel)value;

            // A stereotype name "Class" looks up "ClassNodeActiveDecoratorBackgroundColorBrush";
            // whatever resource is found is returned without a type check.
            return (Application.Current.TryFindResource(string.Format("{0}NodeActiveDecoratorBackgroundColorBrush", relationshipBrowserViewModel.TargetStereoTypeName)) ?? defaultForegroundBrush);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
