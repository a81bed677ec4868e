using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.ExportImport
{
    /// <summary>
    /// Data class for one user defined property in the JSON export and import; optional members are
    /// written only when they hold a value.
    /// </summary>
    internal class UserDefinedPropertyExportImportData
    {
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the data type.
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Gets or sets the default value.
        /// </summary>
        public object DefaultValue { get; set; }

        /// <summary>
        /// Gets or sets the data for the the different enum values.
        /// </summary>
        [JsonConverter(typeof(UserDefinedPropertyEnumValueConverter))]
        public IEnumerable<UserDefinedPropertyEnumValueExportImportData> EnumValues;

        /// <summary>
        /// Gets or sets the specified format for large text properties e.g. HTML.
        /// </summary>
        public string LargeTextFormat { get; set; }

        /// <summary>
        /// Gets or sets the name of the inverse property.
        /// </summary>
        public string InversePropertyName { get; set; }

        /// <summary>
        /// Gets or sets the accepted stereo type hierarchy for this property.
        /// </summary>
        public string AcceptedStereoTypeHierarchy { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the property is a global.
        /// </summary>
        public bool IsGlobal { get; set; }

        /// <summary>
        /// The converter on EnumValues reads arrays of strings, objects or a mix; null or empty
        /// lists are not written at all, so readers must accept a missing member.
        /// </summary>
        public bool ShouldSerializeEnumValues()
        {
            return EnumValues != null && EnumValues.Any();
        }

        /// <summary>
        /// The ShouldSerialize methods below skip null and empty strings, so they stay out of the
        /// JSON.
        /// </summary>
        public bool ShouldSerializeLargeTextFormat()
        {
            return !string.IsNullOrEmpty(LargeTextFormat);
        }

        public bool ShouldSerializeAcceptedStereoTypeHierarchy()
        {
            return !string.IsNullOrEmpty(AcceptedStereoTypeHierarchy);
        }

        public bool ShouldSerializeInversePropertyName()
        {
            return !string.IsNullOrEmpty(InversePropertyName);
        }
    }
}
