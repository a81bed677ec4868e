/*
 * Shows an ExecutionKind as localized text. The enum value is mapped to a localization key for the
 * active context, and that key is then resolved through the localization manager. Any other value
 * passes through unchanged, and the conversion works one way only.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Extensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryXaml.Resources.Converter
{
    public class ExecutionKindLocalizationConverter : IValueConverter
    {
        public static ExecutionKindLocalizationConverter Instance = new ExecutionKindLocalizationConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is ExecutionKind)
            {
                var executionKind = (ExecutionKind)value;
                var localizationKey = executionKind.GetLocalizationKeyForActiveContext();

                // The as cast gives null when Localize returns something other than a string.
                return LocalizationManager.Instance.Localize(localizationKey, true) as string;
            }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
