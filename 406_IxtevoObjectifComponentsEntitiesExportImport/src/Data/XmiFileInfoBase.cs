namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.Data
{
    /// <summary>
    /// What a scan of an XMI file tells about its header and about the project or organization it
    /// was exported from. Strings stay as written in the file; an empty Uuid means that no fitting
    /// context was found.
    /// </summary>
    public abstract class XmiFileInfoBase
    {
        public string Uuid { get; set; }

        /// <summary>Uuid of the organization that owned the context when it was exported (Ouid).</summary>
        public string OwnerUuid { get; set; }

        public string Name { get; set; }

        public string ShortName { get; set; }

        public string ExportProductName { get; set; }

        public string ExportProductVersion { get; set; }

        public string ExportProductSchemaVersion { get; set; }

        public bool IsTemplate { get; set; }

        public bool IsMigratedFromOtherSystem { get; set; }

        public string MigrationGuid { get; set; }

        /// <summary>True when the file says the context was migrated and names the migration.</summary>
        public bool HasMigratedFromOtherSystemInfo
        {
            get { return IsMigratedFromOtherSystem && !string.IsNullOrEmpty(MigrationGuid); }
        }
    }
}
