using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using System.Globalization;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsCommon
{
    /// <summary>
    /// Extensions with Control pipline logic
    /// Purpose of these extensions is client, admin and designer code sharing
    /// Currently there is no better solution through architecture in place
    /// </summary>
    public static class FormControlViewExtensions
    {
        /// <summary>
        /// Create an unique name that identifies the form control.
        /// </summary>
        /// <param name="control">The form control.</param>
        /// <returns>An unique form control name or part of it if the form control was not defined correctly.</returns>
        public static string CreateUniqueName(this IFormControlView control)
        {
            // The last segment of the full type name is used, so a nested type keeps its outer
            // type's prefix joined with '+', fails the prefix checks below and is returned as it
            // stands.
            var name = control.GetType().FullName.Split('.').Last();
            // Names that are empty, not prefixed with FormControl or FormLayout, or not suffixed
            // with ViewModel or ViewData come back without a GUID, so they are not unique.
            if (string.IsNullOrEmpty(name) || !name.StartsWith("FormControl") && !name.StartsWith("FormLayout") || !name.EndsWith("ViewModel") && !name.EndsWith("ViewData"))
                return name;
            // FormLayout types keep "Layout" because only "Form" is cut off. For example
            // FormLayoutViewModel becomes "LayoutViewModel", then "LayoutView" once the suffix is
            // removed.
            name = name.StartsWith("FormLayout") ? name.Substring("Form".Length) : name.Substring("FormControl".Length);
            name = name.EndsWith("ViewModel") ? name.Substring(0, name.Length - "ViewModel".Length) : name.Substring(0, name.Length - "ViewData".Length);
            name = !string.IsNullOrEmpty(name) ? name : "Control"; // in case of FormControlViewData or FormControlViewModel
            // Every call appends a new GUID, so calling twice for the same control gives two
            // different names. For example FormControlTextBoxViewData gives "TextBox_" followed by
            // a GUID.
            return string.Format("{0}_{1}", name, Guid.NewGuid());
        }

        /// <summary>
        /// Return the name of a FormControl and remove the FormControl prefix
        /// <para>E.g. FormControlTextBoxViewData -> TextBox</para>
        /// </summary>
        /// <param name="control">FormControl to get name of, must not be null and must be a real FormControl</param>
        /// <returns>Name of the form control without FormControl prefix</returns>
        public static string GetShortTechnicalName(this IFormControlView control)
        {
            return control.GetType().GetShortTechnicalName();
        }

        /// <summary>
        /// Returns the name of a FormControl Type (maybe FormLayout)
        /// </summary>
        /// <param name="controlType">FormControl to get name of, must not be null and must be a real FormControl</param>
        /// <returns>Name of the form control without FormControl and ViewModel / ViewData</returns>
        public static string GetShortTechnicalName(this Type controlType)
        {
            // Only types assignable to IFormControlView are accepted. Any other type throws
            // ArgumentException.
            if (!typeof (IFormControlView).IsAssignableFrom(controlType))
                throw new ArgumentException("This function is for form controls only.", "controlType");
            var name = controlType.Name;
            // Every FormLayoutView type maps to the single name "Layout", whatever follows the
            // prefix.
            if (name.StartsWith("FormLayoutView"))
                return "Layout";
            if (!name.StartsWith("FormControl"))
                throw new ArgumentException("The given control name does not start with FormControl.", "control");
            var shortName = name.Substring("FormControl".Length);
            if (shortName.EndsWith("ViewData"))
                return shortName.Substring(0, shortName.Length - "ViewData".Length);
            if (shortName.EndsWith("ViewModel"))
                return shortName.Substring(0, shortName.Length - "ViewModel".Length);
            // A FormControl type without a ViewData or ViewModel suffix throws instead of
            // returning a partial name.
            throw new NotSupportedException("The given control name does not end with ViewData or ViewModel");
        }

    }

    public static class SupportedTypesHelper
    {

        /// <summary>
        /// Supported Data types simply define the list of additional PropertyTypeTypes allowed to use with (see FormBindingHandler.PropertyTypeOfPropertyPathFitsTargetProperty) 
        /// </summary>
        public static IEnumerable<string> GetAdditionalTypes(string typeName)
        {
            // Both the full and the short CLR name are accepted. The name is returned exactly as
            // passed, followed by the extra types that may bind to it.
            if (typeName == typeof(string).FullName || typeName == typeof(string).Name)
            {
                //inherit to string: Unknown, Numeric, DecimalNumeric, Enum, TextBlock
                return new List<string>
                {
                    typeName,
                    typeof(int).FullName,
                    typeof(long).FullName,
                    PropertyTypeType.PTT_STRINGPROPERTY.ToString(),  //initial
                    PropertyTypeType.PTT_NUMERICPROPERTY.ToString(),
                    PropertyTypeType.PTT_DOUBLEPROPERTY.ToString(),
                    PropertyTypeType.PTT_ENUMPROPERTY.ToString(),
                    PropertyTypeType.PTT_LARGESTRINGPROPERTY.ToString()
                };
            }
            if (typeName == typeof(bool).FullName || typeName == typeof(bool).Name)
            {
                return new List<string> { typeName, PropertyTypeType.PTT_BOOLEANPROPERTY.ToString() };
            }
            // DateTime and nullable DateTime share one list. The nullable short name is
            // "Nullable`1", so that check also matches other nullable types with the same short
            // name.
            if (typeName == typeof(DateTime).FullName || typeName == typeof(DateTime).Name
                || typeName == typeof(DateTime?).FullName || typeName == typeof(DateTime?).Name)
            {
                var list = new List<string> { typeof(DateTime).FullName,
                typeof(DateTime?).FullName,
                PropertyTypeType.PTT_DATEPROPERTY.ToString(),
                PropertyTypeType.PTT_DATETIMEPROPERTY.ToString() };
                // When the short name was passed, it is appended so the list still contains the
                // name the caller gave.
                if (!list.Contains(typeName))
                    list.Add(typeName);
                return list;
            }
            // Any other type accepts only itself.
            return new List<string> { typeName };
        }
    }

    public static class QueryPropertySpecialValues
    {
        /// <summary>
        /// Use this for generating a dummy value which can be visualized in the gui.
        /// </summary>
        public static string NoSelection { get { return "-1"; } }

        /// <summary>
        /// Use this for generating a dummy value which can be visualized in the gui.
        /// </summary>
        public static string PleaseSelect { get { return "-2"; } }

        /// <summary>
        /// Compares by string value, so only "-1" and "-2" count as dummy selections.
        /// </summary>
        public static bool IsDummySelection(string value)
        {
            return value == NoSelection || value == PleaseSelect;
        }
    }

    [Serializable]
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/FormsComponent/FormsCommon")]
    [KnownType(typeof(BindingSpecialDefaultValueKind))]
    public class BindingSpecialDefaultValue
    {

        [DataMember]
        public BindingSpecialDefaultValueKind Type { get; set; }

        [DataMember]
        public int? DateTimeNowDelayedInDays { get; set; }

        /// <inheritdoc />
        public override string ToString()
        {
            // The output format "{BindingSpecialDefaultValue Type=X, DateTimeNowDelayedInDays=N}"
            // is what ConvertFromString parses. Changing this text breaks the round trip.
            var builder = new StringBuilder(string.Format("{{BindingSpecialDefaultValue Type={0}", Type.ToString()));
            if (DateTimeNowDelayedInDays.HasValue)
                builder.Append(string.Format(", DateTimeNowDelayedInDays={0}", DateTimeNowDelayedInDays.Value));
            builder.Append("}");
            return builder.ToString();
        }

        public static BindingSpecialDefaultValue ConvertFromString(string serializedValue)
        {
            // Null, empty or unframed input gives null, not a default instance.
            if (string.IsNullOrEmpty(serializedValue)
                || !serializedValue.StartsWith("{BindingSpecialDefaultValue")
                || !serializedValue.EndsWith("}"))
                return null;

            var defaultValue = new BindingSpecialDefaultValue();
            var substring = serializedValue;
            // Type must come before DateTimeNowDelayedInDays, because the search for the second
            // key continues only after the point where Type was found.
            var indexOfType = substring.IndexOf("Type=");
            if (indexOfType != -1)
            {
                substring = substring.Substring(indexOfType + "Type=".Length);
                var value = GetNextSubstring(substring);
                // Any Type text other than DateTimeNow, including unknown names, maps to
                // Undefined.
                if (value == BindingSpecialDefaultValueKind.DateTimeNow.ToString())
                    defaultValue.Type = BindingSpecialDefaultValueKind.DateTimeNow;
                else
                    defaultValue.Type = BindingSpecialDefaultValueKind.Undefined;
            }
            var indexOfDateTimeNowDelayedInDays = substring.IndexOf("DateTimeNowDelayedInDays=");
            if (indexOfDateTimeNowDelayedInDays != -1)
            {
                substring = substring.Substring(indexOfDateTimeNowDelayedInDays + "DateTimeNowDelayedInDays=".Length);
                var value = GetNextSubstring(substring);
                // A value that is not an integer throws FormatException. Example:
                // "{BindingSpecialDefaultValue Type=DateTimeNow, DateTimeNowDelayedInDays=3}"
                // gives DateTimeNow with 3 days.
                defaultValue.DateTimeNowDelayedInDays = int.Parse(value, CultureInfo.InvariantCulture);
            }
            return defaultValue;
        }

        /// <summary>
        /// Returns the text up to the next comma. If there is no comma, the value is the last one
        /// and its final character, the closing brace, is dropped. For example "3}" becomes "3".
        /// </summary>
        private static string GetNextSubstring(string substring)
        {
            var nextPropertyIndex = substring.IndexOf(',');
            if (nextPropertyIndex == -1)
                return substring.Substring(0, substring.Length - 1); // don't include closing }
            return substring.Substring(0, nextPropertyIndex);
        }
    }
}
