/*
 * Maps one entity property to a placeholder name and serializes to XML as an element of type
 * EntityProperty.
 */
using System.Xml.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternServices.DataObjects;

[XmlType("EntityProperty")]
public class PlaceholderConfigurationEntityPropertyPlaceholder
{
    /// <summary>
    /// XmlSerializer needs this public parameterless constructor.
    /// </summary>
    public PlaceholderConfigurationEntityPropertyPlaceholder()
    {
    }

    public string PropertyName { get; set; }

    public string PlaceholderName { get; set; }

    public PropertyTypeKind PropertyTypeKind { get; set; }

    /// <summary>
    /// IsDateTime and LocalizationKey are not written to XML, so after deserialization they are
    /// false and null until set again.
    /// </summary>
    [XmlIgnore]
    public bool IsDateTime { get; set; }

    [XmlIgnore]
    public string LocalizationKey { get; set; }

    public bool IsRequestedByActivity { get; set; }
}
