using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.Data;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Abstractions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Constants;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Extensions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Pattern;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Settings;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate.Criterion;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Export and import of the live entities as XMI. A file holds a root element, an ExportInfo
    /// header (product, version, schema version, kind of export and one ProjectExportInfo or
    /// OrganizationExportInfo per context; the one exported carries IsExportContext) and the
    /// content element with one element per top-level entity. Entities are written and read by the
    /// per-entity exporters (EntityExportBase) and importers (EntityImportBase) found in the loaded
    /// assemblies; a mapped entity type without one is written by EntityExport and read by
    /// EntityImport.
    /// </summary>
    public class EntitiesExportImport
    {
        private const string Element_Root = "XMI";
        private const string Element_Content = "XMI.content";
        private const string Attribute_IsStub = "IsStub";
        private const string Attribute_ProjectKind = "ProjectKind";
        private const string Attribute_IsSelectionExport = "IsSelectionExport";
        private const string EntitiesNamespace = "urn:Ixtevo.Objectif.Components.EntityComponent.Entities";

        private const string ExportContext_Project = "Project";
        private const string ExportContext_PartialProject = "PartialProject";
        private const string ExportContext_Organization = "Organization";
        private const string ExportContext_PartialOrganization = "PartialOrganization";

        public EntitiesExportImport() : this(false)
        {
        }

        /// <param name="generateCuid">Whether imported entities get new common unique ids.</param>
        public EntitiesExportImport(bool generateCuid)
        {
            _generateCuid = generateCuid;
            ImportContext = new ImportContext { Configuration = new ImportConfiguration(generateCuid) };
        }

        private readonly bool _generateCuid;

        /// <summary>The uuid of each exported context that a creation places under another owner, to that owner.</summary>
        private IDictionary<string, object> _contextOwners;

        /// <summary>The configuration of the import context; a context handed in without one gets a new one.</summary>
        private ImportConfiguration Configuration
        {
            get { return ImportContext.Configuration ?? (ImportContext.Configuration = new ImportConfiguration(_generateCuid)); }
        }

        /// <summary>The context of the last import, with its XMI id to entity mappings.</summary>
        public ImportContext ImportContext { get; set; }

        #region Scanning

        /// <summary>
        /// Reads the header of a full project export. Any other export leaves the Uuid empty.
        /// </summary>
        public static void ScanXmiForFullProject(Stream stream, ref XmiFileProjectInfo projectInfo)
        {
            projectInfo = projectInfo ?? new XmiFileProjectInfo();
            ScanHeader(stream, projectInfo, ExportContext_Project, true);
        }

        /// <summary>
        /// Reads the header of a full or partial project export. Any other export leaves the Uuid empty.
        /// </summary>
        public static void ScanXmiForProject(Stream stream, ref XmiFileProjectInfo projectInfo)
        {
            projectInfo = projectInfo ?? new XmiFileProjectInfo();
            ScanHeader(stream, projectInfo, ExportContext_Project, false);
        }

        /// <summary>
        /// Reads the header of an organization export. With verifyExportKind only a full
        /// organization export fills the Uuid.
        /// </summary>
        public static void ScanXmiForOrganization(Stream stream, bool verifyExportKind, ref XmiFileOrganizationInfo organizationInfo)
        {
            organizationInfo = organizationInfo ?? new XmiFileOrganizationInfo();
            ScanHeader(stream, organizationInfo, ExportContext_Organization, verifyExportKind);
        }

        /// <summary>
        /// Reads only the ExportInfo header. A seekable stream is put back where it was, so it can
        /// be imported afterwards.
        /// </summary>
        private static void ScanHeader(Stream stream, XmiFileInfoBase info, string contextKind, bool fullExportOnly)
        {
            long position = stream.CanSeek ? stream.Position : 0;
            string contextElement = contextKind == ExportContext_Project
                ? XmiExportConstants.Element_ProjectExportInfo
                : XmiExportConstants.Element_OrganizationExportInfo;

            using (var reader = XmlReader.Create(stream, new XmlReaderSettings { CloseInput = false, IgnoreWhitespace = true }))
            {
                if (!reader.ReadToFollowing(XmiExportConstants.Element_ExportInfo))
                {
                    return;
                }

                info.ExportProductName = reader.GetExportInfoProductName();
                info.ExportProductVersion = reader.GetExportInfoProductVersion();
                info.ExportProductSchemaVersion = reader.GetExportInfoProductSchemaVersion();
                string exportContext = reader.GetAttribute(XmiExportConstants.Attribute_ExportContext) ?? string.Empty;
                bool kindMatches = fullExportOnly
                    ? exportContext == contextKind
                    : exportContext == contextKind || exportContext == "Partial" + contextKind;

                using (var header = reader.ReadSubtree())
                {
                    while (kindMatches && header.Read())
                    {
                        if (header.NodeType == XmlNodeType.Element && header.LocalName == contextElement &&
                            IsTrue(header.GetAttribute(XmiExportConstants.Attribute_IsExportContext)))
                        {
                            ReadContextInfo(header, info);
                            break;
                        }
                    }
                }
            }

            if (stream.CanSeek)
            {
                stream.Position = position;
            }
        }

        private static void ReadContextInfo(XmlReader reader, XmiFileInfoBase info)
        {
            info.Uuid = reader.GetAttribute(XmiExportConstants.Attribute_Uuid);
            info.OwnerUuid = reader.GetAttribute(XmiExportConstants.Attribute_Ouid);
            info.Name = reader.GetAttribute(XmiExportConstants.Attribute_Name);
            info.ShortName = reader.GetAttribute(XmiExportConstants.Attribute_ShortName);
            info.IsTemplate = IsTrue(reader.GetAttribute(XmiExportConstants.Attribute_IsTemplate));
            info.IsMigratedFromOtherSystem = IsTrue(reader.GetAttribute(XmiExportConstants.Attribute_IsMigratedFromOtherSystem));
            info.MigrationGuid = reader.GetAttribute(XmiExportConstants.Attribute_MigrationGuid);

            var projectInfo = info as XmiFileProjectInfo;
            if (projectInfo != null)
            {
                projectInfo.IsStub = IsTrue(reader.GetAttribute(Attribute_IsStub));
                string projectKind = reader.GetAttribute(Attribute_ProjectKind);
                projectInfo.HasProjectKind = !string.IsNullOrEmpty(projectKind);
                if (projectInfo.HasProjectKind)
                {
                    projectInfo.ProjectKind = (ProjectKind)Enum.Parse(typeof(ProjectKind), projectKind);
                }
            }
        }

        private static bool IsTrue(string value)
        {
            return !string.IsNullOrEmpty(value) && XmlConvert.ToBoolean(value);
        }

        #endregion

        #region Export

        /// <summary>
        /// Writes the given entities of a project, with their children, as XMI.
        /// </summary>
        /// <param name="isSelectionExport">Whether the entities are a selection of the user's; the header records it.</param>
        public void ExportPartialProjectAsXmi(RiaSession session, XmiExportInfo exportInfo, Stream stream, bool revisionsEnabled,
            long replicationPointId, ExportType exportType, bool isSelectionExport = false,
            EntityDuplicationExportInfo entityDuplicationExportInfo = null)
        {
            WriteXmi(session, exportInfo, stream, ExportContext_PartialProject, revisionsEnabled, replicationPointId, exportType,
                new long[0], entityDuplicationExportInfo, isSelectionExport);
        }

        /// <summary>
        /// Writes the given entities of an organization, with their children, as XMI; the child
        /// organizations count as exported contexts too.
        /// </summary>
        public void ExportPartialOrganizationAsXmi(RiaSession session, XmiExportInfo exportInfo, Stream stream, bool revisionsEnabled,
            long replicationPointId, IList<long> childOrganizationIds, ExportType exportType,
            EntityDuplicationExportInfo entityDuplicationExportInfo = null)
        {
            WriteXmi(session, exportInfo, stream, ExportContext_PartialOrganization, revisionsEnabled, replicationPointId, exportType,
                childOrganizationIds ?? new long[0], entityDuplicationExportInfo);
        }

        /// <summary>
        /// Writes a whole project, owned by its organizations up to the topmost one.
        /// </summary>
        /// <param name="isSelectionExport">Whether the user asked for the export; the header records it.</param>
        public void ExportProjectAsXmi(RiaSession session, object projectId, object topmostOrganizationId, Stream stream,
            bool revisionsEnabled, long replicationPointId, bool isSelectionExport)
        {
            var exportInfo = new XmiExportInfo(projectId, topmostOrganizationId, ExportContextKind.Project,
                new Dictionary<object, Type> { { projectId, typeof(Project) } });
            WriteXmi(session, exportInfo, stream, ExportContext_Project, revisionsEnabled, replicationPointId, ExportType.Default,
                new long[0], null, isSelectionExport);
        }

        /// <summary>
        /// Writes a whole organization, with its child organizations as exported contexts.
        /// </summary>
        public void ExportOrganizationAsXmi(RiaSession session, object organizationId, object topmostOrganizationId, Stream stream,
            bool revisionsEnabled, long replicationPointId)
        {
            var organization = session.Get<Organization>(organizationId);
            var exportInfo = new XmiExportInfo(organizationId, topmostOrganizationId, ExportContextKind.Organization,
                new Dictionary<object, Type> { { organizationId, typeof(Organization) } });
            WriteXmi(session, exportInfo, stream, ExportContext_Organization, revisionsEnabled, replicationPointId, ExportType.Default,
                organization.GetChildOrganizationIds(session.GetNHibernateSession()), null);
        }

        private static void WriteXmi(RiaSession session, XmiExportInfo exportInfo, Stream stream, string exportContextKind,
            bool revisionsEnabled, long replicationPointId, ExportType exportType, IEnumerable<long> childOrganizationIds,
            EntityDuplicationExportInfo duplicationInfo, bool isSelectionExport = false)
        {
            var context = new ExportContextBase
            {
                RiaSession = session,
                NHibernateSession = session.GetNHibernateSession(),
                ExportContextKind = exportInfo.ExportContextKind,
                AreRevisionsEnabled = revisionsEnabled,
                ReplicationPointId = replicationPointId,
                ExportType = exportType,
                EntitiesNamespace = EntitiesNamespace,
                XmlEnumConvert = new XmlEnumConvertBase()
            };
            context.AddContextProjectOrOrganization(Convert.ToInt64(exportInfo.ContextId));
            context.AddContextProjectOrOrganizations(childOrganizationIds);

            using (var writer = XmlWriter.Create(stream, new XmlWriterSettings { CloseOutput = false, Indent = true }))
            {
                writer.WriteStartDocument();
                writer.WriteStartElement(Element_Root);
                writer.WriteAttributeString("xmlns", "entities", null, EntitiesNamespace);

                writer.WriteStartElement(XmiExportConstants.Element_ExportInfo);
                var product = Assembly.GetEntryAssembly() ?? typeof(EntitiesExportImport).Assembly;
                writer.WriteAttributeString(XmiExportConstants.Attribute_Product,
                    product.GetCustomAttribute<AssemblyProductAttribute>()?.Product ?? product.GetName().Name);
                writer.WriteAttributeString(XmiExportConstants.Attribute_ProductVersion, product.GetName().Version.ToString());
                writer.WriteAttributeString(XmiExportConstants.Attribute_SchemaVersion, context.NHibernateSession.GetCurrentDatabaseSchemaVersion());
                writer.WriteAttributeString(XmiExportConstants.Attribute_ExportContext, exportContextKind);
                if (isSelectionExport)
                {
                    writer.WriteAttributeString(Attribute_IsSelectionExport, XmlConvert.ToString(true));
                }
                WriteContextInfo(session, exportInfo, exportContextKind, writer);
                writer.WriteEndElement();

                WriteContent(context, exportInfo.EntitiesToExportFully, duplicationInfo, writer);
                writer.WriteEndElement();
                writer.WriteEndDocument();
            }
        }

        /// <summary>
        /// Writes the content element: the entities to export fully with all they own and, as
        /// stubs, the entities they reference, each by the exporter of its type.
        /// </summary>
        internal static void WriteContent(ExportContextBase context, IDictionary<object, Type> entitiesToExportFully,
            EntityDuplicationExportInfo duplicationInfo, XmlWriter writer)
        {
            var handledTypes = new HashSet<Type>();
            foreach (var pair in FindHandlers(typeof(EntityExportBase<,>), typeof(ExportContextBase)))
            {
                context.AddExporterInstance(pair.Key, (IEntityExport)Activator.CreateInstance(pair.Value));
                handledTypes.Add(pair.Key);
            }
            foreach (var type in MappedEntity.MappedTypes(context.NHibernateSession).Where(handledTypes.Add))
            {
                context.AddExporterInstance(type, (IEntityExport)Activator.CreateInstance(typeof(EntityExport<>).MakeGenericType(type)));
            }

            writer.WriteStartElement(Element_Content);
            foreach (var entity in entitiesToExportFully)
            {
                if (duplicationInfo == null || !duplicationInfo.IsExcludedFromExport(Convert.ToInt64(entity.Key)))
                {
                    GetExporter(context, entity.Value).MarkForExportWithChildren(new EntityIdentifier(entity.Value, entity.Key), context);
                }
            }

            // Writing an entity can mark further ones (its references), so read until none is left.
            List<EntityIdentifier> remaining;
            while ((remaining = context.EntityExportInformation.RemainingEntitiesToExport.ToList()).Count > 0)
            {
                foreach (var identifier in remaining)
                {
                    if (duplicationInfo != null && duplicationInfo.IsExcludedFromExport(Convert.ToInt64(identifier.Id)))
                    {
                        context.EntityExportInformation.MarkAsExported(identifier);
                        continue;
                    }

                    GetExporter(context, identifier.Type).Write(identifier, identifier.Type.Name, writer, context);
                }
            }

            writer.WriteEndElement();
        }

        private static IEntityExport GetExporter(ExportContextBase context, Type entityType)
        {
            try
            {
                return context.GetExporterInstance(entityType);
            }
            catch (KeyNotFoundException)
            {
                throw new ExportException("No exporter found for entity type '" + entityType.FullName + "'.");
            }
        }

        /// <summary>
        /// Writes the header entries of the organizations above the exported project or organization,
        /// from the topmost organization given down, marked IsExternal, then the entry of the exported
        /// one, marked IsExportContext.
        /// </summary>
        private static void WriteContextInfo(RiaSession session, XmiExportInfo exportInfo, string exportContextKind, XmlWriter writer)
        {
            bool isProject = exportContextKind == ExportContext_Project || exportContextKind == ExportContext_PartialProject;
            var project = isProject ? session.Get<Project>(exportInfo.ContextId) : null;
            var organization = isProject ? null : session.Get<Organization>(exportInfo.ContextId);
            var owners = new List<Organization>();
            for (var owner = isProject ? project.ParentOrganization : organization.ParentOrganization; owner != null && exportInfo.TopmostOrganizationId != null; owner = owner.ParentOrganization)
            {
                owners.Insert(0, owner);
                if (Convert.ToInt64(exportInfo.TopmostOrganizationId) == owner.Id)
                {
                    break;
                }
            }
            foreach (var owner in owners)
            {
                writer.WriteStartElement(XmiExportConstants.Element_OrganizationExportInfo);
                WriteContextAttributes(writer, typeof(Organization), owner.Id, owner.Uuid, owner.ParentOrganization?.Uuid, owner.Name,
                    owner.ShortName, owner.IsMigratedFromOtherSystem, owner.MigrationGuid, XmiExportConstants.Attribute_IsExternal);
                writer.WriteEndElement();
            }

            if (isProject)
            {
                writer.WriteStartElement(XmiExportConstants.Element_ProjectExportInfo);
                WriteContextAttributes(writer, typeof(Project), exportInfo.ContextId, project.Uuid, project.Owner?.Uuid, project.Name,
                    project.ShortName, project.IsMigratedFromOtherSystem, project.MigrationGuid, XmiExportConstants.Attribute_IsExportContext);
                writer.WriteAttributeString(Attribute_ProjectKind, project.ProjectKind.ToString());
                writer.WriteAttributeString(Attribute_IsStub, XmlConvert.ToString(
                    exportContextKind == ExportContext_PartialProject && !exportInfo.EntitiesToExportFully.Keys.Any(id => Equals(Convert.ToInt64(id), Convert.ToInt64(exportInfo.ContextId)))));
            }
            else
            {
                writer.WriteStartElement(XmiExportConstants.Element_OrganizationExportInfo);
                WriteContextAttributes(writer, typeof(Organization), exportInfo.ContextId, organization.Uuid, organization.ParentOrganization?.Uuid,
                    organization.Name, organization.ShortName, organization.IsMigratedFromOtherSystem, organization.MigrationGuid, XmiExportConstants.Attribute_IsExportContext);
            }

            writer.WriteEndElement();
        }

        private static void WriteContextAttributes(XmlWriter writer, Type type, object id, Guid uuid, Guid? ownerUuid, string name,
            string shortName, bool isMigrated, Guid migrationGuid, string markAttribute)
        {
            writer.WriteAttributeString(XmiExportConstants.Attribute_XmiId, string.Format("{0}_{1}", type.Name, id));
            writer.WriteAttributeString(XmiExportConstants.Attribute_Uuid, uuid.ToString());
            writer.WriteAttributeString(XmiExportConstants.Attribute_Ouid, ownerUuid?.ToString() ?? string.Empty);
            writer.WriteAttributeString(XmiExportConstants.Attribute_Name, name ?? string.Empty);
            writer.WriteAttributeString(XmiExportConstants.Attribute_ShortName, shortName ?? string.Empty);
            writer.WriteAttributeString(XmiExportConstants.Attribute_IsMigratedFromOtherSystem, XmlConvert.ToString(isMigrated));
            writer.WriteAttributeString(XmiExportConstants.Attribute_MigrationGuid, migrationGuid.ToString());
            writer.WriteAttributeString(markAttribute, XmlConvert.ToString(true));
        }

        #endregion

        #region Import

        /// <summary>
        /// Fills an empty database from a template export, keeping the uuids of the file.
        /// </summary>
        public void CreateDatabaseFromXmiStream(Stream stream, RiaSession session)
        {
            var configuration = Configuration;
            configuration.ImportType = ImportType.CreateDatabase;
            configuration.ImportMode = ImportMode.Create;
            configuration.ApplyUuid = true;
            ReadXmi(stream, session);
        }

        /// <summary>
        /// Creates a new project from a project export under the organization named in the
        /// creation info, renames it as given and runs the after-import action.
        /// </summary>
        /// <returns>The id of the new project.</returns>
        public object CreateProjectFromXmiStream(RiaSession session, Stream stream, ProjectCreationInfo projectCreationInfo,
            Action<RiaSession, Project, CreateOrgOrProjectImportSettings> afterImportAction)
        {
            object projectId = CreateContextFromXmiStream(session, stream, projectCreationInfo.CreateProjectSettings,
                projectCreationInfo.ProjectToOwnerOrganizationMapping, ImportContext.XmiFileProjects.Values);
            var project = session.Get<Project>(projectId);
            if (!string.IsNullOrEmpty(projectCreationInfo.ProjectName))
            {
                project.Name = projectCreationInfo.ProjectName;
            }
            if (!string.IsNullOrEmpty(projectCreationInfo.ProjectShortName))
            {
                project.ShortName = projectCreationInfo.ProjectShortName;
            }

            afterImportAction?.Invoke(session, project, projectCreationInfo.CreateProjectSettings);
            return projectId;
        }

        /// <summary>
        /// Creates the entities of a pattern (or of a copy) under the mapped owners of the context.
        /// </summary>
        public void ApplyCreatingPattern(Stream stream, object topmostOrganizationId, object contextId, RiaSession session,
            Guid patternUuid, IList<Guid> subPatternUuids, IDictionary<string, object> patternBoundaryToOwnerMap,
            IDictionary<string, string> patternBoundaryToNameMapping, IDictionary<string, PlaceholderTarget> placeholderTargetMap,
            Action<object, string> patternEntitySaveAction, bool isCopyOperation,
            EntityDuplicationExportInfo entityDuplicationExportInfo = null)
        {
            var configuration = Configuration;
            configuration.ImportType = ImportType.CreatePattern;
            configuration.ImportMode = ImportMode.CreateFromPattern;
            configuration.IsCopyOperation = isCopyOperation;
            ImportContext.PatternUuid = patternUuid;
            ImportContext.SubPatternUuids = subPatternUuids;
            ImportContext.PatternBoundaryEntityToOwnerMapping = patternBoundaryToOwnerMap;
            ImportContext.PatternBoundaryEntityToNameMapping = patternBoundaryToNameMapping;
            ImportContext.PatternPlaceholderToEntityMap = placeholderTargetMap;
            ImportContext.PatternEntitySaveAction = patternEntitySaveAction;
            ImportContext.EntityDuplicationExportInfo = entityDuplicationExportInfo;
            ImportContext.AddContextProjectOrOrganization(Convert.ToInt64(contextId));

            ReadXmi(stream, session);
        }

        /// <summary>
        /// Extends an element by a pattern: the pattern's context elements are merged into the
        /// element to extend, the other entities are created under the mapped owners.
        /// </summary>
        public void ApplyDockingPattern(Stream stream, object topmostOrganizationId, object contextId, RiaSession session,
            Guid patternUuid, IList<Guid> patternContextUuids, IList<Guid> subPatternUuids, IElement entityToExtend,
            IDictionary<string, object> patternBoundaryToOwnerMap, IDictionary<string, string> patternBoundaryToNameMapping,
            IDictionary<string, PlaceholderTarget> placeholderTargetMap, Action<object, string> patternEntitySaveAction)
        {
            var configuration = Configuration;
            configuration.ImportType = ImportType.ExtendByPattern;
            configuration.ImportMode = ImportMode.ExtendByPattern;
            ImportContext.NHibernateSession = session.GetNHibernateSession();
            ImportContext.PatternUuid = patternUuid;
            ImportContext.PatternContextUuids = patternContextUuids;
            ImportContext.SubPatternUuids = subPatternUuids;
            ImportContext.EntityToExtendIdentifier = EntityIdentifier.CreateFromEntity(entityToExtend, ImportContext);
            ImportContext.EntityToExtendOwnerIdentifier = entityToExtend.Owner == null ? null : EntityIdentifier.CreateFromEntity(entityToExtend.Owner, ImportContext);
            ImportContext.PatternBoundaryEntityToOwnerMapping = patternBoundaryToOwnerMap;
            ImportContext.PatternBoundaryEntityToNameMapping = patternBoundaryToNameMapping;
            ImportContext.PatternPlaceholderToEntityMap = placeholderTargetMap;
            ImportContext.PatternEntitySaveAction = patternEntitySaveAction;
            ImportContext.AddContextProjectOrOrganization(Convert.ToInt64(contextId));

            ReadXmi(stream, session);
        }

        /// <summary>
        /// Restores a project or organization from an earlier export of it: entities still there
        /// are merged, missing ones are created again.
        /// </summary>
        public void RestoreSystemOrOrganizationFromXmiStream(Stream stream, object topmostOrganizationId, object projectOrOrganizationId, RiaSession session)
        {
            var configuration = Configuration;
            configuration.ImportType = ImportType.Restore;
            configuration.ImportMode = ImportMode.Merge;
            configuration.ApplyUuid = true;
            configuration.IsSameContext = true;
            ImportContext.AddContextProjectOrOrganization(Convert.ToInt64(projectOrOrganizationId));
            ReadXmi(stream, session);
        }

        /// <summary>
        /// Merges an export of a project into that project (import of a project file into its system).
        /// </summary>
        public void UpdateSystemFromXmiStream(Stream stream, object topmostOrganizationId, long projectId, RiaSession session, ImportType importType)
        {
            var configuration = Configuration;
            configuration.ImportType = importType;
            configuration.ImportMode = ImportMode.Merge;
            configuration.ApplyUuid = true;
            ImportContext.AddContextProjectOrOrganization(projectId);
            ReadXmi(stream, session);
        }

        /// <summary>
        /// Compares a project export with the given project without changing it: the file's
        /// project (mapped in originalToVariantMap to the project it is merged into) is merged in
        /// check mode, and the conflicts found are returned and kept in the import context.
        /// </summary>
        public IList<ConflictInformation> FindDifferenceFromXmiToProject(Stream stream, object topmostOrganizationId, Project contextProject,
            ImportType importType, bool importInSameProject, RiaSession session, IList<Guid> ownerUuids,
            IDictionary<string, KeyValuePair<object, object>> originalToVariantMap, bool isVariantInProject, bool generateCuid)
        {
            var configuration = StartComparison(ownerUuids, originalToVariantMap, isVariantInProject, generateCuid);
            configuration.ImportType = importType;
            configuration.ImportMode = ImportMode.CheckOnlyMergeIntoVariant;
            configuration.MergeContext = VariantMergeContext.Project;
            configuration.IsSameContext = importInSameProject;
            return FindDifference(stream, contextProject.Id, session);
        }

        /// <summary>
        /// Compares an export of originals with their variants in the given project or
        /// organization (the variant each original is merged into is mapped in originalToVariantMap)
        /// without changing them; returns the conflicts found.
        /// </summary>
        public IList<ConflictInformation> FindDifferenceFromXmiToVariant(Stream stream, object topmostOrganizationId, IElement contextProjectOrOrganization,
            RiaSession session, IList<Guid> ownerUuids, IDictionary<string, KeyValuePair<object, object>> originalToVariantMap,
            bool isVariantInProject, bool generateCuid)
        {
            var configuration = StartComparison(ownerUuids, originalToVariantMap, isVariantInProject, generateCuid);
            configuration.ImportType = ImportType.MergeVariant;
            configuration.ImportMode = ImportMode.CheckOnlyMergeIntoVariant;
            configuration.MergeContext = contextProjectOrOrganization is Organization ? VariantMergeContext.Organization : VariantMergeContext.Project;
            return FindDifference(stream, contextProjectOrOrganization.Id, session);
        }

        /// <summary>
        /// Compares an export of variants with their originals in the given project (the original
        /// each variant is merged into is mapped in variantToOriginalMap) without changing them;
        /// returns the conflicts found.
        /// </summary>
        public IList<ConflictInformation> FindDifferenceFromXmiToOriginal(Stream stream, object topmostOrganizationId, Project contextProject,
            bool isSameContext, RiaSession session, IList<Guid> ownerUuids, IDictionary<string, KeyValuePair<object, object>> variantToOriginalMap,
            bool isVariantInProject, bool generateCuid)
        {
            var configuration = StartComparison(ownerUuids, variantToOriginalMap, isVariantInProject, generateCuid);
            configuration.ImportType = ImportType.MergeVariant;
            configuration.ImportMode = ImportMode.CheckOnlyMergeFromVariant;
            configuration.MergeContext = VariantMergeContext.Project;
            configuration.IsSameContext = isSameContext;
            return FindDifference(stream, contextProject.Id, session);
        }

        /// <summary>
        /// Merges the export compared before (by FindDifferenceFromXmiToProject or
        /// FindDifferenceFromXmiToVariant) into the variants: the conflicts marked OverrideTarget
        /// are applied.
        /// </summary>
        public void UpdateVariantFromXmiStream(Stream stream, object topmostOrganizationId, object systemId, RiaSession session)
        {
            UpdateFromComparison(stream, ImportMode.MergeIntoVariant, systemId, session);
        }

        /// <summary>
        /// Merges the export compared before by FindDifferenceFromXmiToOriginal into the originals:
        /// the conflicts marked OverrideTarget are applied.
        /// </summary>
        public void UpdateOriginalFromXmiStream(Stream stream, object topmostOrganizationId, object systemId, RiaSession session)
        {
            UpdateFromComparison(stream, ImportMode.MergeFromVariant, systemId, session);
        }

        /// <summary>
        /// Creates variants of the exported originals: each original whose owner is one of
        /// originalOwnerUuids is created again under the owner mapped to its uuid, named as mapped
        /// (the save action gets the new entity and its name before it is saved).
        /// </summary>
        public void ApplyCreateVariant(Stream stream, object topmostOrganizationId, object contextId, RiaSession session,
            IList<Guid> originalOwnerUuids, IDictionary<string, object> originalToOwnerMap, IDictionary<string, string> variantToNameMap,
            Action<object, string> variantEntitySaveAction)
        {
            var configuration = Configuration;
            configuration.ImportType = ImportType.CreateVariant;
            configuration.ImportMode = ImportMode.CreateVariant;
            ImportContext.VariantOriginalParentEntities = originalOwnerUuids;
            ImportContext.OriginalVariantEntityToOwnerMapping = originalToOwnerMap;
            ImportContext.VariantOriginalEntityToNameMapping = variantToNameMap;
            ImportContext.VariantEntitySaveAction = variantEntitySaveAction;
            ImportContext.AddContextProjectOrOrganization(Convert.ToInt64(contextId));
            ReadXmi(stream, session);
        }

        /// <summary>
        /// A new import context for a comparison: conflicts are resolved by the user. The entities
        /// of the map (the one merged into, and its owner) are handed to the importers as variant
        /// entity information.
        /// </summary>
        private ImportConfiguration StartComparison(IList<Guid> ownerUuids, IDictionary<string, KeyValuePair<object, object>> sourceToTargetMap,
            bool isVariantInProject, bool generateCuid)
        {
            ImportContext = new ImportContext { Configuration = new ImportConfiguration(generateCuid) };
            var configuration = ImportContext.Configuration;
            configuration.ConflictResolutionMode = ConflictResolutionMode.Manual;
            configuration.IsVariantInProject = isVariantInProject;
            ImportContext.VariantOriginalParentEntities = ownerUuids;
            foreach (var pair in sourceToTargetMap)
            {
                ImportContext.VariantSourceToTargetOwnerPair[pair.Key] = new KeyValuePair<object, object>(
                    ToVariantEntityInformation(pair.Value.Key), ToVariantEntityInformation(pair.Value.Value));
            }
            return configuration;
        }

        private static VariantEntityInformation ToVariantEntityInformation(object entity)
        {
            if (entity == null)
            {
                return null;
            }
            var element = entity as IElement;
            return new VariantEntityInformation
            {
                Entity = entity,
                HierarchicalEntityId = element == null ? null : string.Format("{0},", element.Id),
                HierarchicalEntityTypeId = string.Format("{0},", entity.GetType().FullName),
                HierarchicalOwnerId = string.Empty
            };
        }

        private IList<ConflictInformation> FindDifference(Stream stream, long contextId, RiaSession session)
        {
            ImportContext.AddContextProjectOrOrganization(contextId);
            ReadXmi(stream, session);
            return ImportContext.EntitiesToMerge;
        }

        /// <summary>
        /// The comparison's context is kept (its conflicts carry the user's choices); its variant
        /// entities are read again in this session.
        /// </summary>
        private void UpdateFromComparison(Stream stream, ImportMode importMode, object systemId, RiaSession session)
        {
            Configuration.ImportMode = importMode;
            foreach (var pair in ImportContext.VariantSourceToTargetOwnerPair.Values)
            {
                Reload(session, pair.Key as VariantEntityInformation);
                Reload(session, pair.Value as VariantEntityInformation);
            }
            ImportContext.AddContextProjectOrOrganization(Convert.ToInt64(systemId));
            ReadXmi(stream, session);
        }

        private static void Reload(RiaSession session, VariantEntityInformation info)
        {
            var element = info == null ? null : info.Entity as IElement;
            if (element != null)
            {
                info.Entity = session.QueryEntity<IElement>(element.Id);
            }
        }

        /// <summary>
        /// Creates a new organization from an organization export under the parent named in the
        /// creation info, renames it as given and runs the after-import action.
        /// </summary>
        /// <returns>The id of the new organization.</returns>
        public object CreateOrganizationFromXmiStream(RiaSession session, Stream stream, OrganizationCreationInfo organizationCreationInfo,
            Action<RiaSession, Organization, CreateOrgOrProjectImportSettings> afterImportAction)
        {
            object organizationId = CreateContextFromXmiStream(session, stream, organizationCreationInfo.CreateOrganizationSettings,
                organizationCreationInfo.OrganizationToOwnerOrganizationMapping, ImportContext.XmiFileOrganizations.Values);
            var organization = session.Get<Organization>(organizationId);
            if (!string.IsNullOrEmpty(organizationCreationInfo.OrganizationName))
            {
                organization.Name = organizationCreationInfo.OrganizationName;
            }
            if (!string.IsNullOrEmpty(organizationCreationInfo.OrganizationShortName))
            {
                organization.ShortName = organizationCreationInfo.OrganizationShortName;
            }

            afterImportAction?.Invoke(session, organization, organizationCreationInfo.CreateOrganizationSettings);
            return organizationId;
        }

        /// <summary>
        /// Creates the entities of a project or organization export as new ones; the exported
        /// owner contexts stand for the entities they are mapped to.
        /// </summary>
        /// <returns>The id of the created context, the first one of the file that is not external.</returns>
        private object CreateContextFromXmiStream<TInfo>(RiaSession session, Stream stream, CreateOrgOrProjectImportSettings settings,
            IDictionary<string, object> ownerMapping, IEnumerable<TInfo> contextInfos)
            where TInfo : ExportImportBaseComponent.XmiExportImport.Abstractions.IContextExportInfo
        {
            var configuration = Configuration;
            configuration.ImportType = ImportType.Import;
            configuration.ImportMode = ImportMode.Create;
            configuration.CreateOrgOrProjectImportSettings = settings;
            _contextOwners = ownerMapping == null ? null : new Dictionary<string, object>(ownerMapping, StringComparer.OrdinalIgnoreCase);

            ReadXmi(stream, session);

            var contextInfo = contextInfos.FirstOrDefault(c => !c.IsExternal);
            object contextId;
            if (contextInfo == null || !ImportContext.XmiIdToEntityIdMapping.TryGetEntityIdByXmiId(contextInfo.XmiId, out contextId))
            {
                throw new ImportException("The XMI file holds no project or organization to create.");
            }

            // Its owner, a stub of the file, is read after it: its path and its children's are
            // built again under the owner.
            session.Get<IElement>(contextId).ForceUpdateHierarchicalOwnerId();
            return contextId;
        }

        /// <summary>
        /// Reads the header into the context, then hands each top-level entity element to the
        /// importer of its type: created, or merged into the entity it matches when merging,
        /// comparing or creating variants.
        /// </summary>
        private void ReadXmi(Stream stream, RiaSession session)
        {
            ImportContext.RiaSession = session;
            ImportContext.NHibernateSession = session.GetNHibernateSession();
            ReadXmi(stream);
        }

        /// <summary>Reads the file in the session the import context holds.</summary>
        internal void ReadXmi(Stream stream)
        {
            var context = ImportContext;
            var configuration = Configuration;
            context.Initialize();

            using (var reader = XmlReader.Create(stream, new XmlReaderSettings { CloseInput = false, IgnoreWhitespace = true }))
            {
                reader.MoveToContent();
                int entityDepth = reader.Depth + 2;
                while (reader.Read())
                {
                    if (reader.NodeType != XmlNodeType.Element)
                    {
                        continue;
                    }

                    if (reader.LocalName == XmiExportConstants.Element_ExportInfo)
                    {
                        reader.CollectProjectOrOrganizationExportInfos(context.XmiFileProjects, context.XmiFileOrganizations);
                        context.XmiFileContextsInitialized = true;
                    }
                    else if (reader.Depth == entityDepth)
                    {
                        var importer = context.GetImporterInstanceByName(reader.LocalName);
                        if (importer == null)
                        {
                            throw new ImportException("No importer found for entity '" + reader.LocalName + "'.");
                        }

                        using (var entityReader = reader.ReadSubtree())
                        {
                            entityReader.Read();
                            object entity;
                            if ((configuration.ImportMode == ImportMode.Merge || configuration.ImportMode.IsImportInVariantMode() || configuration.ImportMode.IsImportInCheckMode())
                                && importer.TryGetEntity(entityReader, context, out entity) && entity != null)
                            {
                                importer.MergeEntityFromElement(context.NHibernateSession.GetIdentifier(entity), null, null, entityReader, context);
                            }
                            else
                            {
                                object existingId;
                                if (configuration.ImportMode == ImportMode.Create && entityReader.GetMtIsStub() == true && TryGetEntityOfStub(importer, entityReader, out existingId))
                                {
                                    // Read as a merge of a stub, which leaves the entity as it is.
                                    context.MergeXmiIdToEntityIdMapping[entityReader.GetXmiId()] = existingId;
                                }
                                importer.CreateEntityFromElement(null, null, entityReader, context);
                            }
                        }
                    }
                }
            }

            context.EnsureNoLeftoverReferences();
        }

        /// <summary>
        /// A stub stands for an entity outside the export: the owner of an exported context stands
        /// for the entity the creation maps that context to (its new owner), any other stub for the
        /// entity of its uuid (a stereotype, say) where the database holds one.
        /// </summary>
        private bool TryGetEntityOfStub(IEntityImport importer, XmlReader reader, out object entityId)
        {
            string uuid = reader.GetXmiUuid();
            object entity = null;
            var ownedContext = ImportContext.XmiFileProjects.Values.Cast<IContextExportInfo>().Concat(ImportContext.XmiFileOrganizations.Values)
                .FirstOrDefault(c => _contextOwners != null && c.Uuid != null && _contextOwners.ContainsKey(c.Uuid) && string.Equals(c.Ouid, uuid, StringComparison.OrdinalIgnoreCase));
            if (ownedContext != null)
            {
                entity = _contextOwners[ownedContext.Uuid];
            }
            else if (Guid.TryParse(uuid, out Guid guid) && MappedEntity.Metadata(importer.GetEntityType(), ImportContext).PropertyNames.Contains(MappedEntity.Uuid))
            {
                entity = ImportContext.NHibernateSession.CreateCriteria(importer.GetEntityType()).Add(Restrictions.Eq(MappedEntity.Uuid, guid)).UniqueResult();
            }

            entityId = entity == null ? null : ImportContext.NHibernateSession.GetIdentifier(entity);
            return entityId != null;
        }

        #endregion

        /// <summary>
        /// Finds the concrete classes deriving from the given exporter or importer base whose
        /// context type fits, as entity type to handler type.
        /// </summary>
        internal static IEnumerable<KeyValuePair<Type, Type>> FindHandlers(Type genericBase, Type contextType)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException ex)
                {
                    types = ex.Types.Where(t => t != null).ToArray();
                }

                foreach (var type in types.Where(t => t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters))
                {
                    for (var baseType = type.BaseType; baseType != null; baseType = baseType.BaseType)
                    {
                        if (baseType.IsGenericType && baseType.GetGenericTypeDefinition() == genericBase)
                        {
                            var arguments = baseType.GetGenericArguments();
                            if (arguments[1].IsAssignableFrom(contextType) && type.GetConstructor(Type.EmptyTypes) != null)
                            {
                                yield return new KeyValuePair<Type, Type>(arguments[0], type);
                            }
                            break;
                        }
                    }
                }
            }
        }
    }
}
