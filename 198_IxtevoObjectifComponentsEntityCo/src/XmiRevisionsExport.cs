/*
 * Writes an XMI document from a prepared RevisionExportContext. WriteProjectRevisionAsXmi writes
 * its parts in a fixed order. It starts with the XMI root, then an ExportInfo element holding
 * product attributes and one entry per exported project. Next come all parentless entities still
 * awaiting export, except organization and project revisions, then the organization revision
 * itself, then a FileStreams element, and finally it closes the root. The context must already
 * hold the marked entities, the exported projects and the file stream list, and each entity is
 * written by the exporter that the context returns for its type. The XmlWriter is left open for
 * the caller.
 */
using System;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    public static class XmiRevisionsExport
    {
        /// <summary>
        /// Each argument must be non-null, otherwise ArgumentNullException is thrown before
        /// anything is written.
        /// </summary>
        public static void WriteProjectRevisionAsXmi(object organizationRevisionId, XmlWriter xmlWriter, RevisionExportContext context)
        {
            if (organizationRevisionId == null)
            {
                throw new ArgumentNullException("organizationRevisionId");
            }

            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }

            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            WriteXmiRootStart(xmlWriter);
            WriteExportInfo(xmlWriter, context);
            // Parentless entities are written before the organization, so they come before it in
            // the document.
            WriteTopLevelEntityAsXmi(xmlWriter, context);

            var organizationRevision = EntityManager.Load<OrganizationRevision>(organizationRevisionId, context);
            // The identifier pairs the revision type and revision id with the organization's own
            // id, which is read from the loaded revision.
            var organizationId = new EntityIdentifier(typeof(OrganizationRevision), organizationRevisionId, organizationRevision.OrganizationId);
            WriteEntity(organizationId, xmlWriter, context);

            // File stream content goes last, after all entities have been written.
            WriteFileStreams(xmlWriter, context);

            WriteXmiRoolEnd(xmlWriter);
        }

        private static void WriteExportInfo(XmlWriter xmlWriter, RevisionExportContext exportContext)
        {
            xmlWriter.WriteStartElement("ExportInfo");

            // An element's attributes must come before any child content, otherwise XmlWriter
            // throws InvalidOperationException. That is why the product attributes are written
            // before the ProjectExportInfo children.
            WriteProductExportInfo(xmlWriter, exportContext);

            // Keys are context entity ids that later feed the IsExternal check. Values that are
            // not a ProjectRevision are skipped.
            foreach (var export in exportContext.ExportedProjects)
            {
                var project = export.Value as ProjectRevision;
                if (project != null)
                {
                    var projectXmiId = exportContext.ProjectRevisionExportInstance.GetXmiId(project, exportContext);
                    AddProjectExportedContextInfo(xmlWriter, exportContext, project, projectXmiId, export.Key);
                }
            }

            xmlWriter.WriteEndElement();
        }

        private static void WriteProductExportInfo(XmlWriter xmlWriter, RevisionExportContext exportContext)
        {
            // SchemaVersion is read through the session, and the export context kind is turned
            // into its XML text by the context's XmlEnumConvert.
            xmlWriter.WriteAttributeString("SchemaVersion", exportContext.NHibernateSession.GetCurrentDatabaseSchemaVersion());
            xmlWriter.WriteAttributeString("Product", ProductExtensions.GetProductName());
            xmlWriter.WriteAttributeString("ProductVersion", ProductExtensions.GetProductVersion());
            xmlWriter.WriteAttributeString("ExportContext", exportContext.XmlEnumConvert.ToString(exportContext.ExportContextKind));
        }

        private static void AddProjectExportedContextInfo(XmlWriter xmlWriter, RevisionExportContext context, ProjectRevision project, string xmiId, long contextEntityId)
        {
            xmlWriter.WriteStartElement("ProjectExportInfo");

            // Only ProjectKind.TemplateProject counts as a template.
            var isTemplate = project.ProjectKind == ProjectKind.TemplateProject;
            // A project whose key is not among the caller's context ids is flagged external. For
            // example, context ids {5} with key 7 give IsExternal true, and with key 5 they give
            // false.
            var isExternal = !context.ContainsProjectOrOrganization(contextEntityId);
            AddBaseExportContextInfo(xmlWriter, project, xmiId, isTemplate, isExternal);
            AddContextMigrationInfo(xmlWriter, project.IsMigratedFromOtherSystem, project.MigrationGuid);

            xmlWriter.WriteEndElement();
        }

        private static void AddBaseExportContextInfo(XmlWriter xmlWriter, IElementRevision contextEntity, string xmiId, bool isTemplate, bool isExternal)
        {
            xmlWriter.WriteAttributeString("XmiId", xmiId);
            xmlWriter.WriteAttributeString("Uuid", contextEntity.Uuid.ToString());
            xmlWriter.WriteAttributeString("Ouid", contextEntity.Ouid.ToString());
            xmlWriter.WriteAttributeString("Cuid", contextEntity.Cuid.ToString());
            // XmlConvert writes booleans in lowercase, as true or false.
            xmlWriter.WriteAttributeString("IsTemplate", XmlConvert.ToString(isTemplate));
            xmlWriter.WriteAttributeString("IsExternal", XmlConvert.ToString(isExternal));
        }

        private static void AddContextMigrationInfo(XmlWriter xmlWriter, bool isMigratedFromOtherSystem, Guid migrationGuid)
        {
            xmlWriter.WriteAttributeString("IsMigratedFromOtherSystem", XmlConvert.ToString(isMigratedFromOtherSystem));
            // Guid.ToString uses the default format: 32 hex digits in hyphen-separated groups.
            xmlWriter.WriteAttributeString("MigrationGuid", migrationGuid.ToString());
        }

        private static void WriteTopLevelEntityAsXmi(XmlWriter xmlWriter, RevisionExportContext context)
        {
            // Keeps making passes while any parentless entity that is neither an organization nor
            // a project revision remains. The loop ends only when writing has taken these out of
            // RemainingEntitiesToExport, and any that writing adds are caught by the next check.
            while (context.EntityExportInformation.RemainingEntitiesToExport.Where(e => !e.HasParent && e.Type != typeof(OrganizationRevision) && e.Type != typeof(ProjectRevision)).Count() > 0)
            {
                // ToList takes a snapshot of the matches, so the remaining set can change while
                // this pass writes entities.
                foreach (var entityIdentifier in context.EntityExportInformation.RemainingEntitiesToExport.Where(e => !e.HasParent && e.Type != typeof(OrganizationRevision) && e.Type != typeof(ProjectRevision)).ToList())
                {
                    WriteEntity(entityIdentifier, xmlWriter, context);
                }
            }
        }

        private static void WriteEntity(EntityIdentifier entityIdentifier, XmlWriter xmlWriter, RevisionExportContext context)
        {
            // The element name is the Name of the EntityType given by the
            // RevisionedEntityTypeAttribute on the revision type, not the name of the revision
            // type itself.
            var revisionedEntityAttribute = RevisionedEntityTypeAttribute.GetFromType(entityIdentifier.Type);
            var entityExport = context.GetExporterInstance(entityIdentifier.Type);
            entityExport.Write(entityIdentifier, revisionedEntityAttribute.EntityType.Name, xmlWriter, context);
        }

        private static void WriteFileStreams(XmlWriter xmlWriter, RevisionExportContext context)
        {
            xmlWriter.WriteStartElement("FileStreams");

            foreach (var fileStreamContent in context.FileStreamInformation.GetFileStreams())
            {
                // Each file stream's owning entity is fetched by type and id and handed, together
                // with its identifier, to the exporter for that type.
                var entity = EntityManager.Get(fileStreamContent.EntityIdentifier.Type, fileStreamContent.EntityIdentifier.EntityId, context);
                var entityExport = context.GetExporterInstance(fileStreamContent.EntityIdentifier.Type);
                entityExport.WriteFileStreams(entity, fileStreamContent.EntityIdentifier, xmlWriter, context);
            }

            xmlWriter.WriteEndElement();
        }

        private static void WriteXmiRootStart(XmlWriter xmlWriter)
        {
            // Opens the root element with the xmi prefix bound to the XMI namespace, and version
            // 2.1 is written as an attribute on it. Every later element is nested inside this
            // root.
            xmlWriter.WriteStartElement("xmi", "XMI", "http://www.omg.org/XMI");
            xmlWriter.WriteAttributeString("xmi", "version", "http://www.omg.org/XMI", "2.1");
        }

        private static void WriteXmiRoolEnd(XmlWriter xmlWriter)
        {
            // WriteEndElement closes the innermost open element, so this closes the root only if
            // every child element has already been closed.
            xmlWriter.WriteEndElement();
        }
    }
}
