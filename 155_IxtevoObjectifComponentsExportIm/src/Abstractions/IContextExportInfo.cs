/*
 * Shape of the export record kept for one project or organization: its identifiers XmiId, Uuid and
 * Ouid, its names, a migration id, and template, external, migration and reference-validity flags,
 * all settable.
 */
namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Abstractions
{
    public interface IContextExportInfo
    {
        bool IsExternal { get; set; }

        bool IsMigratedFromOtherSystem { get; set; }

        bool IsTemplate { get; set; }

        bool IsValidReference { get; set; }

        string MigrationGuid { get; set; }

        string Name { get; set; }

        string Ouid { get; set; }

        string ShortName { get; set; }

        string Uuid { get; set; }

        string XmiId { get; set; }
    }
}
