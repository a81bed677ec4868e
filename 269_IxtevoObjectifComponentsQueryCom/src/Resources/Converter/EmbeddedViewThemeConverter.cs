using System;
using System.Windows.Data;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryXaml.Resources.Converter
{
    /// <summary>
    /// Converter for choosing theme depending on whether view is embedded.
    /// This is capable of converting view model or a flag.
    /// </summary>
    public class EmbeddedViewThemeConverter : IValueConverter
    {
        public static EmbeddedViewThemeConverter Instance = new EmbeddedViewThemeConverter();

        private const string DefaultTheme = "IxteVo";
        private const string EmbeddedTheme = "IxteVoLight";

        /// <summary>
        /// Returns the theme name for the given view model or embedded flag.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A view model is judged by its position: only one with no parent gets the default
            // theme, and any nested one gets the light theme.
            var viewModel = value as ViewModel;
            if (viewModel != null)
            {
                // is this the top-most view model?
                if (viewModel.ParentViewModel == null)
                {
                    return DefaultTheme;
                }
                return EmbeddedTheme;
            }
            // A bare flag is also accepted, for views that know whether they are embedded without
            // a view model.
            if (value is bool)
            {
                var isEmbeddedFlag = (bool)value;
                if (isEmbeddedFlag)
                {
                    return EmbeddedTheme;
                }
                return DefaultTheme;
            }
            // Null or any other type falls back to the default theme.
            return DefaultTheme;
        }

        /// <summary>
        /// Convert back it not implemented.
        /// </summary>
        /// <exception cref="NotImplementedException"></exception>
        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
