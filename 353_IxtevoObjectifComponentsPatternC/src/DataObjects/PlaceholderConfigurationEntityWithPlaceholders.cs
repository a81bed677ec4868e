/*
 * Ties an entity's unique identifier to its property placeholders for XML serialization as type
 * Entity, and also carries display data that is not serialized.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternServices.DataObjects;

[XmlType("Entity")]
public class PlaceholderConfigurationEntityWithPlaceholders
{
    public PlaceholderConfigurationEntityWithPlaceholders()
    {
        // A new instance starts with an empty list, so Properties is not null before anything is
        // added.
        Properties = new List<PlaceholderConfigurationEntityPropertyPlaceholder>();
    }

    public string UniqueIdentifier { get; set; }

    /// <summary>
    /// Only UniqueIdentifier and Properties are written to XML; this and the other ignored fields
    /// are empty after deserialization.
    /// </summary>
    [XmlIgnore]
    public string EntityId { get; set; }

    [XmlIgnore]
    public string Name { get; set; }

    [XmlIgnore]
    public string StereoTypeHierarchy { get; set; }

    [XmlIgnore]
    public string QualifiedPath { get; set; }

    [XmlIgnore]
    public string StereoTypeName { get; set; }

    public List<PlaceholderConfigurationEntityPropertyPlaceholder> Properties { get; set; }
}
