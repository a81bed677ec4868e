namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    // Export type of the XMI export
    public enum ExportType
    {
        // Default export mode
        Default,

        // Used for Restore export mode
        Restore,

        // Used for RevisionCompare export mode
        RevisionCompare,

        // Used for the export of a pattern
        Pattern,

        // Used for the export of a variant
        Variant,

        // Used for the export of merged template data
        MergeFromTemplate,
        UPGRADE
    }
}
