using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Settings;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.Data
{
    /// <summary>
    /// What a new project created from an XMI file is named, and where it goes.
    /// </summary>
    public class ProjectCreationInfo
    {
        public bool IsMigrationFromOtherDatabase { get; set; }

        public string ProjectName { get; set; }

        public string ProjectShortName { get; set; }

        /// <summary>Uuid of the organization that becomes the owner of the new project.</summary>
        public Guid OrganizationUuid { get; set; }

        public object TopMostOrganizationId { get; set; }

        /// <summary>Uuid of an exported context (project or organization) to the entity that takes its place.</summary>
        public IDictionary<string, object> ProjectToOwnerOrganizationMapping { get; set; }

        public CreateOrgOrProjectImportSettings CreateProjectSettings { get; set; }
    }
}
