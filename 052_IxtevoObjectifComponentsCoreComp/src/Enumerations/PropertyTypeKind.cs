namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations
{
    /// <summary>
    /// Implicit values from zero. Many kinds exist, so add new ones only at the end; inserting a
    /// kind in the middle changes the number of every later kind.
    /// </summary>
    public enum PropertyTypeKind
    {
        Text,
        Number,
        Currency,
        Boolean,
        Date,
        DateTime,
        Picture,
        Enum,   
        EditableNumberEnum,
        EditableTextEnum,
        DetailGrid,
        Icon,
        NumberWithUnit,
        PercentageAsNumber,
        PercentageAsDouble,
        StateWithPosition, 
        Double,
        XHtml,
        Link,
        StringWithIcon, 
        StateWithPositionAndIcon,
        EMail, 
        FormulaNumeric, 
        AssignedResourceInitials, 
        AssignedResource, 
        Initials, 
        ProductlineWeblink,
        Guid,
        Float,
        Rating,
        Color,
        Decimal,
        Duration,
        Binary,
        Blob,
        Unknown
    }
}
