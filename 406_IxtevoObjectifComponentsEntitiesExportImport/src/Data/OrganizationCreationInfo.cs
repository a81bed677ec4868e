using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Settings;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.Data
{
    /// <summary>
    /// What a new organization created from an XMI file is named, and where it goes.
    /// </summary>
    public class OrganizationCreationInfo
    {
        public bool IsMigrationFromOtherDatabase { get; set; }

        public string OrganizationName { get; set; }

        public string OrganizationShortName { get; set; }

        public Guid ParentOrganizationUuid { get; set; }

        public object TopMostOrganizationId { get; set; }

        /// <summary>Uuid of an exported organization to the entity that takes its place.</summary>
        public IDictionary<string, object> OrganizationToOwnerOrganizationMapping { get; set; }

        public CreateOrgOrProjectImportSettings CreateOrganizationSettings { get; set; }
    }
}
