/*
 * Outcomes of a comparison: equal, altered, or a reference is missing.
 */
namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    public enum ComparisionState
    {
        Equal,
        Altered,
        MissingReference,
    }
}
