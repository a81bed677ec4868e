using System.Collections.Generic;
using System.Reflection;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternServices.DataObjects
{
    /// <summary>
    /// Describes one text property of an entity that placeholder replacement works on.
    /// </summary>
    public class TextPropertyInfo
    {
        public string PropertyName { get; set; }

        public bool IsWrapperProperty { get; set; }

        public PropertyInfo PropertyInfo { get; set; }

        /// <summary>
        /// Paired with PropertyInfo, presumably for a plain-text counterpart of the same property.
        /// </summary>
        public PropertyInfo PlainTextPropertyInfo { get; set; }

        public bool IsRtf { get; set; }
    }

    /// <summary>
    /// This class contains the placeholder information for patterns and text documents.
    /// </summary>
    public class TextPlaceholderInfo
    {
        /// <summary>
        /// Create a placeholder info object
        /// </summary>
        /// <param name="placeholderName"></param>
        /// <param name="isNamePlaceholder"></param>
        public TextPlaceholderInfo(string placeholderName, bool isNamePlaceholder)
            : this(placeholderName, null, isNamePlaceholder)
        {
        }

        /// <summary>
        /// Create a placeholder info object
        /// </summary>
        /// <param name="placeholderName"></param>
        /// <param name="placeholderValue"></param>
        /// <param name="isNamePlaceholder"></param>
        public TextPlaceholderInfo(string placeholderName, string placeholderValue, bool isNamePlaceholder)
        {
            IsNamePlaceholder = isNamePlaceholder;
            PlaceholderName = placeholderName;
            PlaceholderValue = placeholderValue;
            // Starts empty, never null.
            AvailableReplacements = new List<string>();
        }

        /// <summary>
        /// Flag indicating whether the placeholder is used for naming
        /// </summary>
        public bool IsNamePlaceholder { get; set; }

        /// <summary>
        /// The placeholder name
        /// </summary>
        public string PlaceholderName { get; private set; }

        /// <summary>
        /// The placeholder value
        /// </summary>
        public string PlaceholderValue { get; set; }

        /// <summary>
        /// Collection with available text replacements
        /// </summary>
        public IList<string> AvailableReplacements { get; private set; }
    }
}
