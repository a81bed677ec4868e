namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    //Merge Conflict Kinds: merge / validation error / entity deleted
    public enum XmiImportConflictKind
    {
        Attribute,

        Validation,

        DeletedInSource,

        DeletedInTarget,

        FileStream,

        Unchanged
    }
}
