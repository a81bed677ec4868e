/*
 * Names of the XML attributes and elements used for export info. Several Attribute_ values are the
 * keys read when project and organization export records are parsed, and the Element_ values are
 * the element names. The XML reader extensions write the same names as string literals rather than
 * using these constants, so renaming a value here must be repeated there or the names stop
 * matching.
 */
namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Constants
{
    public static class XmiExportConstants
    {
        public const string Attribute_Cuid = "Cuid";
        public const string Attribute_ExportContext = "ExportContext";
        public const string Attribute_IsExportContext = "IsExportContext";
        public const string Attribute_IsExternal = "IsExternal";
        public const string Attribute_IsMigratedFromOtherSystem = "IsMigratedFromOtherSystem";
        public const string Attribute_IsTemplate = "IsTemplate";
        public const string Attribute_MigrationGuid = "MigrationGuid";
        public const string Attribute_Name = "Name";
        public const string Attribute_Ouid = "Ouid";
        public const string Attribute_Product = "Product";
        public const string Attribute_ProductVersion = "ProductVersion";
        public const string Attribute_SchemaVersion = "SchemaVersion";
        public const string Attribute_ShortName = "ShortName";
        public const string Attribute_Uuid = "Uuid";
        public const string Attribute_XmiId = "XmiId";

        public const string Element_ExportInfo = "ExportInfo";
        public const string Element_OrganizationExportInfo = "OrganizationExportInfo";
        public const string Element_ProjectExportInfo = "ProjectExportInfo";
    }
}
