/*
 * Carries exported identity and status data for an organization: names, ids, migration data and
 * flags such as external, template or valid reference.
 */
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Abstractions;
 
namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Models
{
    public class OrganizationExportInfo : IContextExportInfo
    {
        public bool IsExternal { get; set; }
        public bool IsMigratedFromOtherSystem { get; set; }
        public bool IsTemplate { get; set; }
        public bool IsValidReference { get; set; }
        public string MigrationGuid { get; set; }
        public string Name { get; set; }
        public string Ouid { get; set; }
        public string ShortName { get; set; }
        public string Uuid { get; set; }
        public string XmiId { get; set; }
    }
}
