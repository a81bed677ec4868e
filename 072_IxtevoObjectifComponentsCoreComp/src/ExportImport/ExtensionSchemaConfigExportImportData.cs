/*
 * Deserialization target for a schema config entry; ContextStereoTypeHierarchy is the
 * '|'-separated stereotype path resolved during import.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.ExportImport
{
    internal class ExtensionSchemaConfigExportImportData
    {
        public string Name { get; set; }
        public string EntityOrWrapperType { get; set; }
        public string ContextStereoTypeHierarchy { get; set; }
        public string Description { get; set; }
    }
}
