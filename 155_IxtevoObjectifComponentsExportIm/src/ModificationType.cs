/*
 * Which side was modified: the source, the target, both, or neither.
 */
namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    public enum ModificationType
    {
        Source,
        Target,
        Both,
        None
    }
}
