namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    // The level of detail for export
    public enum ExportState
    {
        // Export as much detail as possible
        Full,

        // Export just a stub
        Stub,

        // Shortly reference a previous export
        None
    }
}
