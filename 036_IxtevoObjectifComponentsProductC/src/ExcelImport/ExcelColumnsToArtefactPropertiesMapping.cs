using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductServices.ExcelImport
{
    /// <summary>
    /// Saved per file as XML under a key built from the artefact type name; property changes can
    /// make old XML unreadable, which DeserializeFromXml reports as null.
    /// </summary>
    public class ExcelColumnsToArtefactPropertiesMapping
    {
        public string TargetOwnerId { get; set; }

        public string IdentifiedBy { get; set; }

        public bool IdentifiedByIdentifier { get; set; }

        public bool CreateNewArtefacts { get; set; }

        public bool ChangeExistingArtefacts { get; set; }

        /// <summary>
        /// Gets or sets the default stereo type name for the new artefacts.
        /// </summary>
        public string DefaultStereoTypeForNewArtefactsName { get; set; }

        public WorkloadUnit WorkloadUnit { get; set; }

        public List<ExcelColumnToArtefactPropertyMapping> ExcelColumnToArtefactPropertyMappings { get; set; }

        public string CsvSeparator { get; set; }

        /// <summary>
        /// Serializes the current instance to XML.
        /// </summary>
        public string Serialize()
        {
            XmlSerializer xmlizer = new XmlSerializer(GetType());
            StringWriter writer = new StringWriter();
            xmlizer.Serialize(writer, this);
            return writer.ToString();
        }

        /// <summary>
        /// Deserializes the xml to an instance of this class.
        /// </summary>
        public static ExcelColumnsToArtefactPropertiesMapping DeserializeFromXml(string xmlString)
        {
            if (string.IsNullOrWhiteSpace(xmlString))
            {
                // Null, empty or whitespace XML means no saved mapping, the same result as a
                // failed deserialization.
                return null;
            }

            ExcelColumnsToArtefactPropertiesMapping settings = null;

            // Try deserializing. Silently ignore any exceptions thrown via deserializing that can/will occur if new properties with private setters are added.
            // If this happens we just migrate to new settings the next time the user defines new mappings.
            // There is no need to catch any specific exception because we ignore them all.
            try
            {
                XmlSerializer xmlia = new XmlSerializer(typeof(ExcelColumnsToArtefactPropertiesMapping));
                StringReader reader = new StringReader(xmlString);
                settings = xmlia.Deserialize(reader) as ExcelColumnsToArtefactPropertiesMapping;
                reader.Close();
            }
            catch (Exception)
            {
                // ignored
            }

            // Null here means the caller treats the file as unmapped.
            return settings;
        }
    }
}
