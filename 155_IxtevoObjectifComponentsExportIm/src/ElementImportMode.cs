/*
 * Modes for importing a single element: create, merge, pattern extension, the two variant merges,
 * or external scope.
 */
namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    public enum ElementImportMode
    {
        Create,
        Merge,
        ExtendByPattern,
        MergeToVariant,
        MergeFromVariant,
        ProcessExternalScope
    }
}
