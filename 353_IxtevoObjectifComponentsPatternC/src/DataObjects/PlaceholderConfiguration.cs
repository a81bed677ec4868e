using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternServices.DataObjects
{
    /// <summary>
    /// The XML-serialisable settings that hold the allowed placeholder values, both global and per
    /// entity.
    /// </summary>
    public class PlaceholderConfiguration
    {
        public PlaceholderConfiguration()
        {
            // Lists start empty, so a freshly built configuration serialises with empty arrays
            // instead of omitting them.
            Placeholders = new List<PlaceholderConfigurationPlaceholderDefinition>();
            EntityPlaceholders = new List<PlaceholderConfigurationEntityWithPlaceholders>();
        }

        /// <summary>
        /// List of pattern placeholders and valid values
        /// </summary>
        public List<PlaceholderConfigurationPlaceholderDefinition> Placeholders { get; set; }

        /// <summary>
        /// List of entities with their corresponding placeholder
        /// </summary>
        [XmlArray("EntityPropertyPlaceholders")]
        public List<PlaceholderConfigurationEntityWithPlaceholders> EntityPlaceholders { get; set; }

        /// <summary>
        /// Writes to a StringWriter, whose declared encoding is UTF-16 in the XML header.
        /// </summary>
        public string Serialize()
        {
            var serializer = new XmlSerializer(typeof(PlaceholderConfiguration));
            var writer = new StringWriter();
            serializer.Serialize(writer, this);

            return writer.ToString();
        }

        /// <summary>
        /// Returns null both for blank input and for input that fails to parse, so callers cannot
        /// tell the two apart.
        /// </summary>
        public static PlaceholderConfiguration Deserialize(string serializedData)
        {
            if (string.IsNullOrWhiteSpace(serializedData))
            {
                return null;
            }

            PlaceholderConfiguration placeholderConfiguration = null;

            try
            {
                var serializer = new XmlSerializer(typeof(PlaceholderConfiguration));
                var reader = new StringReader(serializedData);
                placeholderConfiguration = (PlaceholderConfiguration)serializer.Deserialize(reader);
            }
            catch (Exception)
            {
                // If the deserialization fails due to corrupted data then just return null
            }

            return placeholderConfiguration;
        }
    }

    /// <summary>
    /// A placeholder name together with its allowed values.
    /// </summary>
    public class PlaceholderConfigurationPlaceholderDefinition
    {
        public PlaceholderConfigurationPlaceholderDefinition()
        {
            Values = new List<PlaceholderConfigurationPlaceholderValue>();
        }

        /// <summary>
        /// Obsolete placeholders are written into the serialized XML but should be ignored when reading the settings
        /// </summary>
        [XmlIgnore]
        public bool IsObsolete { get; set; }

        /// <summary>
        /// Placeholder name e.g. {$xyz}
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// List of valid values for this placeholder
        /// </summary>
        public List<PlaceholderConfigurationPlaceholderValue> Values { get; set; }
    }

    /// <summary>
    /// IsDefault marks the value that is preselected for an entity.
    /// </summary>
    public class PlaceholderConfigurationPlaceholderValue
    {
        /// <summary>
        /// The placeholder value
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Flag wheter the value has been marked as default for the corresponding entity
        /// </summary>
        public bool IsDefault { get; set; }
    }
}
