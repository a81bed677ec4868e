namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    // State of the child merge process
    public enum ChildMergeState
    {
        // A merge was triggered
        Merged,

        // No merge was triggered yet
        None,

        // Triggered merge should be ignored
        Ignored,
    }
}
