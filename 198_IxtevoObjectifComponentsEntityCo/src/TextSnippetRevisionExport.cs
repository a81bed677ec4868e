/*
 * Exports a text snippet revision to XMI. It writes Name, Content and Position as values, and
 * writes the XMI ids of its optional context project and organization as references. It has no
 * children or file streams. Instead of marking children, MarkDependencies links the snippet
 * upward. It marks the snippet's stereotype for export and records the snippet under that
 * stereotype's "TextSnippets" role. It also marks the context project and organization when they
 * exist. Uuid, Ouid and Cuid are formatted from the snippet's own fields.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    using System.Xml;
    using ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using EntityRevisions;

    public class TextSnippetRevisionExport : EntityRevisionExportBase<TextSnippetRevision, RevisionExportContext>
    {
        public override void WriteXmiValueAttributes(TextSnippetRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // Name and Content are written without a null check, unlike the optional reference
            // attributes.
            writer.WriteAttributeString("Name", entity.Name);
            writer.WriteAttributeString("Content", entity.Content);
            // XmlConvert formats Position in the culture-independent XML form.
            writer.WriteAttributeString("Position", XmlConvert.ToString(entity.Position));
        }

        public override void WriteXmiReferenceAttributes(TextSnippetRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // Each reference is written as the XMI id that the project or organization exporter
            // produces. The attribute is left out when the snippet has no such context.
            ProjectRevision contextProject = entity.GetContextProject(context.RevisionExportCache);
            if (contextProject != null)
            {
                writer.WriteAttributeString("ContextProject", context.ProjectRevisionExportInstance.GetXmiId(contextProject, context));
            }

            OrganizationRevision contextOrganization = entity.GetContextOrganization(context.RevisionExportCache);
            if (contextOrganization != null)
            {
                writer.WriteAttributeString("ContextOrganization", context.OrganizationRevisionExportInstance.GetXmiId(contextOrganization, context));
            }
        }

        /// <summary>
        /// A snippet has no file streams, so both stream methods write nothing.
        /// </summary>
        public override void WriteFileStreamReferences(TextSnippetRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteFileStreams(TextSnippetRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteXmiObjectElements(TextSnippetRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            // No child entities
        }

        public override void MarkDependencies(TextSnippetRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // The snippet is tied to the stereotype returned by the revision export cache. The
            // identifier uses the stereotype's concrete runtime type, so the matching exporter is
            // chosen.
            EntityIdentifier parentStereoTypeIdentifier = GetParentStereoTypeIdentifier(entity, context);

            // The snippet is flagged as having a parent. Its stereotype is marked for export, and
            // the snippet is then recorded under the stereotype's "TextSnippets" role. A parent
            // exporter can read it back by that role, as the functional scope exporter does with
            // its own roles.
            entityIdentifier.HasParent = true;
            context.GetExporterInstance(parentStereoTypeIdentifier.Type).MarkForExport(parentStereoTypeIdentifier, context);
            AddMarkedChildEntity(parentStereoTypeIdentifier, "TextSnippets", entityIdentifier, context);

            // The context project and organization are marked with MarkForExport, and only when
            // they are present. These are the same entities that WriteXmiReferenceAttributes names
            // by XMI id.
            EntityIdentifier associatedContextProjectIdentifier = GetAssociatedContextProjectIdentifier(entity, context);
            if (associatedContextProjectIdentifier != null)
            {
                context.GetExporterInstance(associatedContextProjectIdentifier.Type).MarkForExport(associatedContextProjectIdentifier, context);
            }

            EntityIdentifier associatedContextOrganizationIdentifier = GetAssociatedContextOrganizationIdentifier(entity, context);
            if (associatedContextOrganizationIdentifier != null)
            {
                context.GetExporterInstance(associatedContextOrganizationIdentifier.Type).MarkForExport(associatedContextOrganizationIdentifier, context);
            }
        }

        public override void MarkChildren(TextSnippetRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // No children to mark
        }

        /// <summary>
        /// The three ids come straight from the snippet's fields through XmlConvert. The functional
        /// scope exporter, by contrast, gets them from the element exporter.
        /// </summary>
        public override string GetUuid(TextSnippetRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        /// <summary>
        /// This returns null when the cache gives no stereotype for the snippet. Otherwise it pairs
        /// the stereotype's runtime type with its EntityManager key.
        /// </summary>
        private static EntityIdentifier GetParentStereoTypeIdentifier(TextSnippetRevision entity, RevisionExportContext context)
        {
            IStereoTypeRevision defaultImplementationOfIStereoTypeRevision = entity.GetStereoType(context.RevisionExportCache);
            return defaultImplementationOfIStereoTypeRevision == null
                       ? null
                       : new EntityIdentifier(defaultImplementationOfIStereoTypeRevision.GetType(), EntityManager.GetIdentifier(defaultImplementationOfIStereoTypeRevision, context));
        }

        public override string GetOuid(TextSnippetRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        public override string GetCuid(TextSnippetRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        /// <summary>
        /// This returns null when the snippet has no context project, and MarkDependencies then
        /// skips marking one.
        /// </summary>
        private EntityIdentifier GetAssociatedContextProjectIdentifier(TextSnippetRevision entity, RevisionExportContext context)
        {
            ProjectRevision defaultImplementationOfProjectRevision = entity.GetContextProject(context.RevisionExportCache);
            return defaultImplementationOfProjectRevision != null
                       ? new EntityIdentifier(defaultImplementationOfProjectRevision.GetType(), EntityManager.GetIdentifier(defaultImplementationOfProjectRevision, context))
                       : null;
        }

        /// <summary>
        /// The raw TextSnippetId is the identifier, and GetXmiId uses it.
        /// </summary>
        public override object GetEntityIdentifier(TextSnippetRevision entity, RevisionExportContext context)
        {
            return entity.TextSnippetId;
        }

        /// <summary>
        /// This works the same way as the project helper, for the context organization.
        /// </summary>
        private EntityIdentifier GetAssociatedContextOrganizationIdentifier(TextSnippetRevision entity, RevisionExportContext context)
        {
            OrganizationRevision defaultImplementationOfOrganizationRevision = entity.GetContextOrganization(context.RevisionExportCache);
            return defaultImplementationOfOrganizationRevision != null
                       ? new EntityIdentifier(defaultImplementationOfOrganizationRevision.GetType(), EntityManager.GetIdentifier(defaultImplementationOfOrganizationRevision, context))
                       : null;
        }

        /// <summary>
        /// The XMI id is the type name from RevisionedEntityTypeAttribute, an underscore, then
        /// TextSnippetId. For example, type name "Snippet" with id 7 gives "Snippet_7".
        /// </summary>
        public override string GetXmiId(TextSnippetRevision entity, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            return string.Format("{0}_{1}", revisionedEntityTypeAttribute.EntityType.Name, this.GetEntityIdentifier(entity, context));
        }

        /// <summary>
        /// This writes the xmi:type attribute, qualified by the context's entities namespace, in
        /// the same way as the functional scope exporter.
        /// </summary>
        public override void WriteTypeAttribute(TextSnippetRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(revisionedEntityTypeAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        /// <summary>
        /// After the base load, the context's revision point is stamped on the entity, so it
        /// carries the revision point of the current export.
        /// </summary>
        public override TextSnippetRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            TextSnippetRevision entity = base.GetEntity(entityIdentifier, context);
            entity.ContextRevisionPointId = context.ContextRevisionPointId;
            return entity;
        }
    }
}
