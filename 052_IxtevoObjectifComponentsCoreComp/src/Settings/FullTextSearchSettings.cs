using System;
using System.IO;
using System.Xml.Serialization;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Settings
{
    /// <summary>
    /// Data object for the full text search settings.
    /// </summary>
    [Serializable]
    public class FullTextSearchSettings
    {
        /// <summary>
        /// Gets or sets a value indicating whether is search with query.
        /// </summary>
        public bool IsSearchWithQuery { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether is cross project search.
        /// </summary>
        public bool IsCrossProject { get; set; }

        /// <summary>
        /// Gets or sets the last selected stereo type uuid.
        /// </summary>
        public string LastSelectedStereoTypeUuid { get; set; }

        /// <summary>
        /// Gets or sets the last selected instance id.
        /// </summary>
        public string LastSelectedQueryInstanceUuid { get; set; }

        /// <summary>
        /// Serializes this instance.
        /// </summary>
        /// <returns>The serialized string.</returns>
        public string Serialize()
        {
            XmlSerializer serializer = new XmlSerializer(this.GetType());
            StringWriter stringWriter = new StringWriter();
            serializer.Serialize(stringWriter, this);
            return stringWriter.ToString();
        }

        /// <summary>
        /// Deserializes the specified serialized data.
        /// </summary>
        /// <param name="serializedData">The serialized data.</param>
        /// <returns>The deserialized object.</returns>
        public static FullTextSearchSettings Deserialize(string serializedData)
        {
            // Blank input gives null; a parse failure also gives null through the catch below.
            if (string.IsNullOrWhiteSpace(serializedData))
            {
                return null;
            }

            FullTextSearchSettings obj = null;
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(FullTextSearchSettings));
                StringReader stringReader = new StringReader(serializedData);
                obj = (FullTextSearchSettings)serializer.Deserialize(stringReader);
            }
            catch
            {
                // Do nothing here, because if it fails the null is returned
            }

            return obj;
        }
    }
}
