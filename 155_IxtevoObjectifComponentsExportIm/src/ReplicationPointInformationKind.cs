/*
 * Two kinds of replication point: a branch or a merge.
 */
namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    public enum ReplicationPointInformationKind
    {
        Branch,
        Merge
    }
}
