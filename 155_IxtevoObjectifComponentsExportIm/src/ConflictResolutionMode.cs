namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    public enum ConflictResolutionMode
    {
        /// <summary>Resolve automatically</summary>
        Automatic,

        /// <summary>Restore the target version</summary>
        Restore,

        /// <summary>Resolved manually</summary>
        Manual,

        /// <summary>Ignore conflict</summary>
        Ignore,
        ReplaceSelectedElement
    }
}
