/*
 * Stores a REST API mapping configuration as XML text and reads it back. Serialize writes the
 * current shape after stamping Version. CreateFromSerializedString first tries that shape; if
 * XmlSerializer throws, it falls back to DeserializeOldAzureConfiguration, which reads the older
 * AzureRestApiConfiguration shape and copies its project and mappings into a new instance. Blank
 * input, or text that neither shape accepts, yields null rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas.Configurations
{
    [Serializable]
    public class AdditionalRestApiConfiguration
    {
        private const string CURRENT_VERION = "2.0";

        public bool IsCurrentVersion()
        {
            // Uses an ordinal, case-sensitive comparison. For example, "2.0" is current, while
            // null, "1.0" or an instance read through the fallback (whose Version stays null) is
            // not.
            return Version == CURRENT_VERION;
        }

        /// <summary>
        /// Written as an attribute of the root element rather than as a child element.
        /// </summary>
        [XmlAttribute]
        public string Version { get; set; }

        public string ProjectId { get; set; }

        public string ProjectName { get; set; }

        public bool Saved { get; set; }

        public List<RestApiArtifactMappingConfiguration> ArtifactMappings { get; set; }

        public string Serialize()
        {
            var xmlSerializer = new XmlSerializer( GetType() );
            var writer = new StringWriter();

            // Stamps the instance itself, so after Serialize returns IsCurrentVersion is true,
            // even for an object that was read from old data.
            Version = CURRENT_VERION;

            xmlSerializer.Serialize( writer, this );
            return writer.ToString();
        }

        public static AdditionalRestApiConfiguration CreateFromSerializedString( string serializedData )
        {
            // Null, empty or whitespace-only input returns null without trying either shape.
            if( string.IsNullOrWhiteSpace( serializedData ) ) return null;
            AdditionalRestApiConfiguration restApiConfiguration;
            try
            {
                var xmlSerializer = new XmlSerializer( typeof(AdditionalRestApiConfiguration) );
                var stringReader = new StringReader( serializedData );
                restApiConfiguration = (AdditionalRestApiConfiguration)xmlSerializer.Deserialize( stringReader );
            }
            catch( Exception )
            {
                // Any exception goes to the older shape. This includes a root element named
                // AzureRestApiConfiguration, which this type's serializer rejects.
                restApiConfiguration = DeserializeOldAzureConfiguration( serializedData );
            }

            return restApiConfiguration;
        }

        /// <summary>
        /// Older root shape. It must stay public because XmlSerializer handles only public types.
        /// </summary>
        [Serializable]
        public class AzureRestApiConfiguration
        {
            public string AzureProjectId { get; set; }

            public string AzureProjectName { get; set; }

            public List<RestApiArtifactMappingConfiguration> ArtifactMappings { get; set; }
        }

        private static AdditionalRestApiConfiguration DeserializeOldAzureConfiguration( string serializedData )
        {
            try
            {
                var xmlSerializer = new XmlSerializer( typeof(AzureRestApiConfiguration) );
                var stringReader = new StringReader( serializedData );
                var azureRestApiConfiguration =
                    (AzureRestApiConfiguration)xmlSerializer.Deserialize( stringReader );
                // Saved and Version are left at their defaults, false and null.
                return new AdditionalRestApiConfiguration
                {
                    ProjectId = azureRestApiConfiguration.AzureProjectId,
                    ProjectName = azureRestApiConfiguration.AzureProjectName,
                    ArtifactMappings = azureRestApiConfiguration.ArtifactMappings
                };
            }
            catch( Exception )
            {
                // Text that fails both shapes ends here with null.
                return null;
            }
        }
    }
}
