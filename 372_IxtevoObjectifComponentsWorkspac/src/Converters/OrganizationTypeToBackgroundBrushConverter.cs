/*
 * Maps an OrganizationKind value to a background brush taken from application resources. Template
 * organizations get the template brush; every other kind gets the standard organization brush.
 * Lookups go through TryFindResource, so a missing key gives null rather than an exception.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Brushes = Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Brushes;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceXaml.Converters
{
    /// <summary>
    /// Converter to translate Organization Type (of enumeration OrganizationKind) to Background Brush.
    /// </summary>
    [ValueConversion(typeof(OrganizationKind), typeof(Brush))]
    public class OrganizationTypeToBackgroundBrushConverter : IValueConverter
    {
        /// <summary>
        /// Singleton instance.
        /// </summary>
        public static OrganizationTypeToBackgroundBrushConverter Instance = new OrganizationTypeToBackgroundBrushConverter();

        /// <summary>
        /// Converts Organization Type (of enumeration OrganizationKind) to Background Brush.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            SolidColorBrush brush = null;
            try
            {
                // A null value, or one that is not an OrganizationKind, makes this unboxing throw.
                // The catch then leaves brush null, so the fallback below applies.
                if ((OrganizationKind)value == OrganizationKind.TemplateOrganization)
                {
                    brush = Application.Current.TryFindResource(Brushes.OrganisationTemplateColorBrush) as SolidColorBrush;
                }
                else
                {
                    brush = Application.Current.TryFindResource(Brushes.OrganisationColorBrush) as SolidColorBrush;
                }
            }
            catch (Exception)
            {
            }

            // The fallback covers failed casts and resources that are missing or are not a
            // SolidColorBrush. This second lookup is returned untyped and can itself be null.
            return brush ??  Application.Current.TryFindResource(Brushes.OrganisationColorBrush);
        }

        /// <summary>
        /// <inheritdoc />
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
