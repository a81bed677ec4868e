/*
 * Finds a DataTemplate resource whose key is the parameter, then the stereotype name, then
 * "DataTemplate". If that fails it falls back to the key built from the parameter alone, and
 * finally to an empty template. For example, parameter "Node" and value "Actor" try
 * "NodeActorDataTemplate" first, then "NodeDataTemplate".
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
    public class StereotypeToDataTemplateConverter : IValueConverter
    {
        public static StereotypeToDataTemplateConverter Instance = new StereotypeToDataTemplateConverter();

        /// <summary>
        /// {0} receives the parameter and {1} the stereotype name; the names are used unchanged,
        /// without any normalization.
        /// </summary>
        private string _dataTemplateNameFormat = "{0}{1}DataTemplate";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            DataTemplate found = null;

            if (value is string && parameter is string && typeof(DataTemplate).IsAssignableFrom(targetType))
            {
                string stereotypeName = (string)value;
                string dataTemplateBaseName = (string)parameter;
                string dataTemplateName = string.Format(_dataTemplateNameFormat, dataTemplateBaseName, stereotypeName);

                found = Application.Current.TryFindResource(dataTemplateName) as DataTemplate;
            }

            // The fallback needs only a string parameter, so it also covers a non-string value and
            // a target type that is not DataTemplate.
            if (found == null && parameter is string)
            {
                string dataTemplateBaseName = (string)parameter;
                string dataTemplateName = string.Format(_dataTemplateNameFormat, dataTemplateBaseName, string.Empty);

                found = Application.Current.TryFindResource(dataTemplateName) as DataTemplate;
            }

            if (found == null)
            {
                // An empty template is returned so the binding never gets null.
                found = new DataTemplate();
            }

            return found;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
