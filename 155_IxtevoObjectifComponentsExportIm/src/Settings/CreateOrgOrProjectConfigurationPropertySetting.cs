/*
 * Describes one configuration property to set when an organization or project is created. The
 * name, the XmiConfigurationPropertyType and the Guids of the contexts it applies to are fixed at
 * construction. The value is held in one of five nullable slots that stay null until they are
 * assigned. The context list is stored as passed, with no copy and no null check.
 */
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Settings
{
    public class CreateOrgOrProjectConfigurationPropertySetting
    {
        public CreateOrgOrProjectConfigurationPropertySetting(
            string propertyName,
            XmiConfigurationPropertyType propertyType,
            IList<Guid> contexts)
        {
            PropertyName = propertyName;
            PropertyType = propertyType;
            ContextProjectsOrOrganizations = contexts;
        }

        public IList<Guid> ContextProjectsOrOrganizations { get; private set; }

        public string PropertyName { get; private set; }

        public XmiConfigurationPropertyType PropertyType { get; private set; }

        public bool? ValueAsBool { get; set; }

        public DateTime? ValueAsDateTime { get; set; }

        public double? ValueAsDouble { get; set; }

        public long? ValueAsLong { get; set; }

        public string ValueAsText { get; set; }
    }
}
