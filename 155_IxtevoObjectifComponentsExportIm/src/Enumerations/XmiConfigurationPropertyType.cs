/*
 * Value types a configuration property can take, from scalars such as Boolean and Long to pictures
 * and list types.
 */
namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations
{
    public enum XmiConfigurationPropertyType
    {
        Boolean,
        Date,
        DateTime,
        Double,
        Enum,
        Link,
        Long,
        String,
        LargeString,
        DateMonthProperty,
        PictureProperty,
        DateList,
        StringList,
        EnumList
    }
}
