/*
 * Exports an extension command revision to XMI. Its own values become attributes, and its
 * stereotype and extension become XMI id references. It writes no child elements or file streams.
 * MarkDependencies queues the parent project, records the command as a child in that project's
 * ExtensionCommands collection, and queues the stereotype and extension it points at. The private
 * helpers resolve each related entity through the context's RevisionExportCache and wrap it in an
 * EntityIdentifier whose runtime type selects the exporter. Uuid, Ouid, Cuid and the XMI id are
 * built from the command's own fields.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using System;
    using System.Xml;

    public class ExtensionCommandRevisionExport : EntityRevisionExportBase<ExtensionCommandRevision, RevisionExportContext>
    {
        /// <summary>
        /// Name, IsTopLevelCommandInContextMenu, ContextMenuGroupName and Weight are always
        /// written. Icon and Localizations are written only when ExportProperty allows the named
        /// property and the value is non-null; otherwise the attribute is omitted. XmlConvert gives
        /// culture-independent text, so a true flag is written as true in any locale.
        /// </summary>
        public override void WriteXmiValueAttributes(ExtensionCommandRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            writer.WriteAttributeString("Name", entity.Name);
            writer.WriteAttributeString("IsTopLevelCommandInContextMenu", XmlConvert.ToString(entity.IsTopLevelCommandInContextMenu));
            writer.WriteAttributeString("ContextMenuGroupName", entity.ContextMenuGroupName);
            if (ExportProperty("Icon", context) && entity.Icon != null)
            {
                // The Icon bytes are written as Base64 text; for example, the bytes 1, 2, 3 become
                // AQID.
                writer.WriteAttributeString("Icon", Convert.ToBase64String(entity.Icon));
            }
            if (ExportProperty("Localizations", context) && entity.Localizations != null)
            {
                writer.WriteAttributeString("Localizations", entity.Localizations);
            }
            writer.WriteAttributeString("Weight", XmlConvert.ToString(entity.Weight));
        }

        public override void WriteXmiReferenceAttributes(ExtensionCommandRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // Both references are written as the target exporters' XMI ids. The stereotype goes
            // through the exporter for the IStereoTypeRevision interface, and the extension goes
            // through the extension exporter.
            writer.WriteAttributeString("StereoType", context.IStereoTypeRevisionExportInstance.GetXmiId(entity.GetStereoType(context.RevisionExportCache), context));
            writer.WriteAttributeString("Extension", context.ExtensionRevisionExportInstance.GetXmiId(entity.GetExtension(context.RevisionExportCache), context));
        }

        /// <summary>
        /// The command has no file streams or nested object elements, so this override and the two
        /// after it write nothing.
        /// </summary>
        public override void WriteFileStreamReferences(ExtensionCommandRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteFileStreams(ExtensionCommandRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteXmiObjectElements(ExtensionCommandRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void MarkDependencies(ExtensionCommandRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // Setting HasParent flags the command's identifier as owned. AddMarkedChildEntity then
            // files the command under the project's ExtensionCommands collection, after the
            // project itself has been queued for export.
            EntityIdentifier projectIdentifier = GetParentProjectIdentifier(entity, context);
            entityIdentifier.HasParent = true;
            context.GetExporterInstance(projectIdentifier.Type).MarkForExport(projectIdentifier, context);
            AddMarkedChildEntity(projectIdentifier, "ExtensionCommands", entityIdentifier, context);

            // The stereotype and extension are marked because WriteXmiReferenceAttributes writes
            // their XMI ids. Each exporter is chosen from the runtime type held in the identifier.
            EntityIdentifier associatedStereoTypeIdentifier = GetAssociatedStereoTypeIdentifier(entity, context);
            context.GetExporterInstance(associatedStereoTypeIdentifier.Type).MarkForExport(associatedStereoTypeIdentifier, context);

            EntityIdentifier associatedExtensionIdentifier = GetAssociatedExtensionIdentifier(entity, context);
            context.GetExporterInstance(associatedExtensionIdentifier.Type).MarkForExport(associatedExtensionIdentifier, context);
        }

        /// <summary>
        /// The command has no children to mark; its tie to the project is recorded upward in
        /// MarkDependencies instead.
        /// </summary>
        public override void MarkChildren(ExtensionCommandRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
        }

        /// <summary>
        /// Uuid, Ouid and Cuid are read straight from the entity and converted with XmlConvert,
        /// whereas the directory product reference exporter delegates them.
        /// </summary>
        public override string GetUuid(ExtensionCommandRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }
        
        /// <summary>
        /// Returns null when the command has no project in the cache. Otherwise it pairs the
        /// project's runtime type with EntityManager's identifier.
        /// </summary>
        private static EntityIdentifier GetParentProjectIdentifier(ExtensionCommandRevision entity, RevisionExportContext context)
        {
            ProjectRevision parent = entity.GetProject(context.RevisionExportCache);
            if (parent != null) 
            {
                return new EntityIdentifier(parent.GetType(), EntityManager.GetIdentifier(parent, context));
            }
            return null;
        }

        public override string GetOuid(ExtensionCommandRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        public override string GetCuid(ExtensionCommandRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        public override Object GetEntityIdentifier(ExtensionCommandRevision entity, RevisionExportContext context)
        {
            return entity.ExtensionCommandId;
        }

        /// <summary>
        /// Built the same way as in the other revision exporters. For example, a type name Widget
        /// with ExtensionCommandId 7 gives Widget_7.
        /// </summary>
        public override string GetXmiId(ExtensionCommandRevision entity, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute typeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            return string.Format("{0}_{1}", typeAttribute.EntityType.Name, GetEntityIdentifier(entity, context));
        }

        /// <summary>
        /// The stereotype's runtime type, not the IStereoTypeRevision interface, goes into the
        /// identifier, so the concrete stereotype's exporter is chosen. Returns null when no
        /// stereotype is found.
        /// </summary>
        private EntityIdentifier GetAssociatedStereoTypeIdentifier(ExtensionCommandRevision entity, RevisionExportContext context)
        {
            IStereoTypeRevision associated = entity.GetStereoType(context.RevisionExportCache);
            if (associated == null)
            {
                return null;
            }
            return new EntityIdentifier(associated.GetType(), EntityManager.GetIdentifier(associated, context));
        }

        /// <summary>
        /// The type attribute names the revisioned entity type, qualified by the context's entities
        /// namespace.
        /// </summary>
        public override void WriteTypeAttribute(ExtensionCommandRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute typeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(typeAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        /// <summary>
        /// The context's revision point is stamped onto the fetched command before it is returned.
        /// </summary>
        public override ExtensionCommandRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            ExtensionCommandRevision entity = base.GetEntity(entityIdentifier, context);
            entity.ContextRevisionPointId = context.ContextRevisionPointId;
            return entity;
        }

        /// <summary>
        /// Resolves the extension through the cache and returns null when there is none. Otherwise
        /// it pairs the extension's runtime type with EntityManager's identifier.
        /// </summary>
        private EntityIdentifier GetAssociatedExtensionIdentifier(ExtensionCommandRevision entity, RevisionExportContext context)
        {
            ExtensionRevision associated = entity.GetExtension(context.RevisionExportCache);
            if (associated == null)
            {
                return null;
            }
            return new EntityIdentifier(associated.GetType(), EntityManager.GetIdentifier(associated, context));
        }
    }
}
