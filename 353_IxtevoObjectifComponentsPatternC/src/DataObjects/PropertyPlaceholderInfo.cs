/*
 * Holds an immutable property name, property kind and value to set, all fixed by the constructor.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternServices.DataObjects;

public class PropertyPlaceholderInfo
{
    public PropertyPlaceholderInfo(string propertyName, PropertyTypeKind propertyTypeKind, object value)
    {
        PropertyName = propertyName;
        PropertyTypeKind = propertyTypeKind;
        ValueToSet = value;
    }

    public string PropertyName { get; }
    public PropertyTypeKind PropertyTypeKind { get; }
    /// <summary>
    /// Typed as object, so nothing here checks the value against PropertyTypeKind, and null is
    /// accepted.
    /// </summary>
    public object ValueToSet { get; }
}
