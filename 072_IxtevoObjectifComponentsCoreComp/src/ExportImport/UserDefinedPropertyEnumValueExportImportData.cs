/*
 * Holds one enum value of a user-defined property: a name and its position.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.ExportImport
{
    internal class UserDefinedPropertyEnumValueExportImportData
    {
        public string Name { get; set; }
        public long Position { get; set; }
    }
}
