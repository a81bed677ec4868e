using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.MappingModel;
using Ixtevo.Objectif.Components.EntityComponent.ExportColumns;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.ImportExportCommon.CacheManagement;
using Ixtevo.Objectif.Contracts.Ria;
using Ixtevo.Objectif.Levels.Ria.AccessScopes.Attributes;
using Ixtevo.Objectif.Persistence.Ria.DataPersistenceEntities;
using NHibernate.Linq;
using Ixtevo.Objectif.Entities.Diagrams.EntityDiagrams.Exceptions;
using Ixtevo.Objectif.Entities.Proxies;
using NHibernate;
using NHibernate.Proxy;
using Ixtevo.Objectif.Components.EntityExtensions.Extensions;
using Ixtevo.Objectif.Components.EntityRevisionExtensions.Contracts;
using Ixtevo.Objectif.DefaultElements;
using Ixtevo.Objectif.Diagrams.EntityDiagrams.Contracts;
using Ixtevo.Objectif.Dialogs.EntityDialogs.Contracts;
using Ixtevo.Objectif.Entities.ActionsMod;
using Ixtevo.Objectif.Entities.DataDefs;
using Ixtevo.Objectif.Entities.Diagrams.DiagramLanguage;
using Ixtevo.Objectif.Entities.Diagrams.FreeFloatingElements;
using Ixtevo.Objectif.Entities.EntityRevisions;
using Ixtevo.Objectif.Entities.GenericDataModSpec;
using Ixtevo.Objectif.Entities.LogicModSpec;
using Ixtevo.Objectif.Entities.RelationbaseComponent.Enums;
using Ixtevo.Objectif.Entities.SubjectAreas;
using Ixtevo.Objectif.EntityConstants;
using Ixtevo.Objectif.EntityExtensions.ActionsMod;
using Ixtevo.Objectif.EntityExtensions.ConnectionItems;
using Ixtevo.Objectif.EntityExtensions.DataMod;
using Ixtevo.Objectif.EntityExtensions.DataSpecs;
using Ixtevo.Objectif.EntityExtensions.Diagrams;
using Ixtevo.Objectif.EntityExtensions.Dialogs;
using Ixtevo.Objectif.EntityExtensions.GenericDataModSpec;
using Ixtevo.Objectif.EntityExtensions.Irm;
using Ixtevo.Objectif.EntityExtensions.Outputs;
using Ixtevo.Objectif.EntityExtensions.ProcessInformation;
using Ixtevo.Objectif.EntityExtensions.SecurityEntities;
using Ixtevo.Objectif.EntityExtensions.Tables;
using Ixtevo.Objectif.EntityRevisionExtensions;
using Ixtevo.Objectif.EntityRevisionExtensions.Extensions;
using Ixtevo.Objectif.Conceptualization.SpecialElements;
using Ixtevo.Objectif.FreeFloatingElements.EntityFreeFloatingElements.Contracts;
using Ixtevo.Objectif.Irms.EntityIrms.Contracts;
using Ixtevo.Objectif.Logic.EntityLogicMod.Contracts;
using Ixtevo.Objectif.Projects.EntityProjects.Contracts;
using Ixtevo.Objectif.RelationAnalysis.ObjectifRelationAnalysis.Contracts;
using Ixtevo.Objectif.Rest.Proxies;
using Ixtevo.Objectif.SubjectAreas.EntitySubjectAreas.Contracts;
using Ixtevo.Objectif.Table.EntityTable.Contracts;
using Ixtevo.Objectif.Tables.EntityTableMod.Contracts;
using Ixtevo.Objectif.ViewPoints.EntityViewPoints.Contracts;
using Ixtevo.Objectif.ViewPoints.EntityViewPoints.Contracts.Proxies;
using Ixtevo.Objectif.Workspaces.EntityWorkspaces.Contracts;
using Ixtevo.Objectif.Workspaces.EntityWorkspaces.Contracts.Proxies;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    public partial class RevisionExportContext : RevisionExportContextBase
    {
        /// <summary>
        /// Revision cache that the export reads from. The field is not readonly, so code in this
        /// class may assign or replace it after construction; it stays null until something assigns
        /// it, so any read before that point gets null.
        /// </summary>
        private IEntityRevisionCache _revisionExportCache;
    }
}
