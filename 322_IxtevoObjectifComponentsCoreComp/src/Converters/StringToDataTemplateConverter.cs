/*
 * Chooses a DataTemplate resource for a string by normalizing the string into a resource key. The
 * key format and the default template key are properties that can be set from XAML. Lookup order
 * is the derived key, then DefaultDataTemplateName, then the fixed fallback key, then an empty
 * template.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
    [ValueConversion(typeof(string), typeof(DataTemplate))]
    public class StringToDataTemplateConverter : FrameworkElement, IValueConverter
    {
        private const string FallBackDataTemplateName = "FallBackNodeDataTemplate";

        private string _dataTemplateNameFormat = "{0}DataTemplate";

        /// <summary>
        /// {0} receives the normalized value; a format without it produces the same key for every
        /// value.
        /// </summary>
        public string DataTemplateNameFormat
        {
            get { return _dataTemplateNameFormat; }
            set { _dataTemplateNameFormat = value; }
        }

        private string _defaultDataTemplateName = "PackageNodeDataTemplate";

        /// <summary>
        /// Second key tried, before the fixed fallback key; it defaults to the package node
        /// template.
        /// </summary>
        public string DefaultDataTemplateName
        {
            get { return _defaultDataTemplateName; }
            set { _defaultDataTemplateName = value; }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            DataTemplate found = null;

            if (value is string && typeof(DataTemplate).IsAssignableFrom(targetType))
            {
                // Dots are kept, unlike in the style converter. "Core.Package-1" becomes
                // "Core.Package1", which gives the key "Core.Package1DataTemplate" with the
                // default format.
                string normalizedValue = Regex.Replace((string)value, "[^.0-9a-zA-Z]", "");
                string dataTemplateName = string.Format(_dataTemplateNameFormat, normalizedValue);

                found = Application.Current.TryFindResource(dataTemplateName) as DataTemplate;
            }

            if (found == null)
            {
                // Reached for non-string values, for a target type that is not DataTemplate, and
                // when the derived key has no template.
                found = Application.Current.TryFindResource(_defaultDataTemplateName) as DataTemplate;
            }

            if (found == null)
            {
                found = Application.Current.TryFindResource(FallBackDataTemplateName) as DataTemplate;
            }

            return found ?? new DataTemplate();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
