/*
 * Whether all required references were resolved or one is missing.
 */
namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    public enum RequiredReferencesState
    {
        MissingReference,
        AllResolved,
    }
}
