using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// What a partial export writes: the context project or organization, its topmost
    /// organization, the kind of context and the entities to export fully (id to entity type).
    /// </summary>
    public class XmiExportInfo
    {
        public XmiExportInfo(object contextId, object topmostOrganizationId, ExportContextKind exportContextKind,
            IDictionary<object, Type> entitiesToExportFully)
        {
            ContextId = contextId;
            TopmostOrganizationId = topmostOrganizationId;
            ExportContextKind = exportContextKind;
            EntitiesToExportFully = entitiesToExportFully ?? new Dictionary<object, Type>();
        }

        public object ContextId { get; private set; }

        public object TopmostOrganizationId { get; private set; }

        public ExportContextKind ExportContextKind { get; private set; }

        public IDictionary<object, Type> EntitiesToExportFully { get; private set; }
    }
}
