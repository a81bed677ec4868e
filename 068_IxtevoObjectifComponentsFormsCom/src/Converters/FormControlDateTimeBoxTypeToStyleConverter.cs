/*
 * Chooses a WPF Style for a date, time or date-time editor from a FormControlDateTimeBoxType
 * value, and can pick a validating variant. The five styles are looked up once by resource key in
 * the static constructor and kept in static readonly fields. Convert therefore only selects among
 * styles that already exist, and later changes to application resources are not seen. A converter
 * parameter equal to "Validation" switches the Date and DateTime cases to their validating styles.
 * Conversion runs one way only.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
    public class FormControlDateTimeBoxTypeToStyleConverter : IValueConverter
    {
        #region Construction

        /// <summary>
        /// Static constructor
        /// </summary>
        static FormControlDateTimeBoxTypeToStyleConverter()
        {
            // C# runs the initializer for Instance before this body, so Instance exists before any
            // style is loaded. Each lookup falls back to an empty Style when its key is missing,
            // so none of these fields ends up null.
            FormControlDateBoxStyle = GetStyleResource("DefaultXamDateEditorStyle");
            FormControlTimeBoxStyle = GetStyleResource("DefaultXamTimeEditorStyle");
            FormControlDateTimeBoxStyle = GetStyleResource("DefaultXamDateTimeEditorStyle");
            FormControlDateBoxValidatingStyle = GetStyleResource("DefaultXamDateEditorWithValidationStyle");
            FormControlDateTimeBoxValidatingStyle = GetStyleResource("DefaultXamDateTimeEditorWithValidationStyle");
        }

        #endregion

        #region Members

        /// <summary>
        /// Single shared instance. The converter holds no per-instance state, so one object can
        /// serve every binding.
        /// </summary>
        public static readonly FormControlDateTimeBoxTypeToStyleConverter Instance = new FormControlDateTimeBoxTypeToStyleConverter();

        private static readonly System.Windows.Style FormControlDateBoxStyle;

        private static readonly System.Windows.Style FormControlTimeBoxStyle;

        private static readonly System.Windows.Style FormControlDateTimeBoxStyle;

        private static readonly System.Windows.Style FormControlDateBoxValidatingStyle;

        private static readonly System.Windows.Style FormControlDateTimeBoxValidatingStyle;
        #endregion

        #region Methods

        /// <summary>
        /// Convert method converts FormControlDateTimeBoxType to the corresponding Style
        /// </summary>
        /// <param name="value">Value to convert</param>
        /// <param name="targetType">Target type</param>
        /// <param name="parameter">Converter parameter</param>
        /// <param name="culture">Culture</param>
        /// <returns>FormControlDateBox, FormControlTimeBox or FormControlDateTimeBox style</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null or a value of any other type returns here, so the target keeps its current
            // style and nothing is thrown.
            if (value is FormControlDateTimeBoxType == false)
            {
                return Binding.DoNothing;
            }

            FormControlDateTimeBoxType dateTimeBoxType = (FormControlDateTimeBoxType)value;
            // The parameter must match "Validation" exactly, including case. Any other string, or
            // a parameter that is not a string, selects the plain style.
            string parameterString = parameter as string;
            switch (dateTimeBoxType)
            {
                case FormControlDateTimeBoxType.Date:
                    if(parameterString == "Validation")
                    {
                        return FormControlDateBoxValidatingStyle;
                    }
                    return FormControlDateBoxStyle;

                // Time has no validating variant, so the parameter is ignored in this case.
                case FormControlDateTimeBoxType.Time:
                    return FormControlTimeBoxStyle;

                case FormControlDateTimeBoxType.DateTime:
                    if (parameterString == "Validation")
                    {
                        return FormControlDateTimeBoxValidatingStyle;
                    }
                    return FormControlDateTimeBoxStyle;

                default:
                    {
                        // Reached only for a value outside the three named members, such as an
                        // integer cast to the enum.
                        throw new ArgumentOutOfRangeException("Unknown FormControlDateTimeBoxType: " + dateTimeBoxType.ToString(), "value");
                    }
            }
        }


        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Get style resource
        /// </summary>
        /// <param name="resourceName">Resource name</param>
        private static System.Windows.Style GetStyleResource(string resourceName)
        {
            // TryFindResource searches the application's resources and returns null when the key
            // is absent instead of throwing. Any result that is not a Style gets the same empty
            // Style, which applies no setters.
            object resourceResult = Application.Current.TryFindResource(resourceName);
            if (resourceResult is System.Windows.Style)
            {
                return (System.Windows.Style)resourceResult;
            }

            return new System.Windows.Style();
        }
        #endregion
    }
}
