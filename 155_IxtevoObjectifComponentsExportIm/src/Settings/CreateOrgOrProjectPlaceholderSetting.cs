/*
 * Pairs a replacement name with the Guids of the projects or organizations it applies to. Both are
 * set once in the constructor, and the list is kept as the same reference the caller passed in.
 */
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Settings
{
    public class CreateOrgOrProjectPlaceholderSetting
    {
        public CreateOrgOrProjectPlaceholderSetting(
            string replacementName,
            IList<Guid> contexts)
        {
            ReplacementName = replacementName;
            ContextProjectsOrOrganizations = contexts;
        }

        public string ReplacementName { get; private set; }

        public IList<Guid> ContextProjectsOrOrganizations { get; private set; }
    }
}
