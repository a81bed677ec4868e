/*
 * Holds the choices for creating an organization or project on import: a template flag fixed at
 * construction, plus three dictionaries that each instance creates empty and exposes by reference.
 * Callers fill these dictionaries in place; the dictionaries themselves cannot be replaced.
 * Placeholder and configuration property settings are keyed by string, and project start dates by
 * Guid.
 */
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Settings
{
    public class CreateOrgOrProjectImportSettings
    {
        private readonly bool _createAsTemplate;
        private readonly IDictionary<string, CreateOrgOrProjectPlaceholderSetting> _placeholders =
            new Dictionary<string, CreateOrgOrProjectPlaceholderSetting>();

        private readonly IDictionary<Guid, DateTime> _projectStartDates =
            new Dictionary<Guid, DateTime>();

        private readonly IDictionary<string, CreateOrgOrProjectConfigurationPropertySetting> _properties =
            new Dictionary<string, CreateOrgOrProjectConfigurationPropertySetting>();

        public CreateOrgOrProjectImportSettings(bool createAsTemplate)
        {
            _createAsTemplate = createAsTemplate;
        }

        public bool CreateAsTemplate => _createAsTemplate;

        public IDictionary<string, CreateOrgOrProjectPlaceholderSetting> Placeholders => _placeholders;

        public IDictionary<Guid, DateTime> ProjectStartDates => _projectStartDates;

        public IDictionary<string, CreateOrgOrProjectConfigurationPropertySetting> Properties => _properties;
    }
}
